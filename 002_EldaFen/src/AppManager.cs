/*
 * Unity component with a private CheckVersion method that nothing in this class calls.
 */
using UnityEngine;

public class AppManager : MonoBehaviour {
	
	void CheckVersion()
	{
	}
}
