/*
 * Runs the completion screen: on Start it subscribes the okay button and reports loading done, and
 * pressing the button loads the menu.
 */
using UnityEngine;

public class Complete : MonoBehaviour
{
	public UIButton buttonOkay;

	void Start()
	{
		Events_Set();

		GlobalReference.global.Load_Complete();
	}

	void OnDestroy()
	{
		Events_Clear();
	}

	void Events_Set()
	{
		buttonOkay.__pressed += new System.Action<GameObject>(Event_Button_Okay);
	}

	void Events_Clear()
	{
		buttonOkay.__pressed -= new System.Action<GameObject>(Event_Button_Okay);
	}

	void Event_Button_Okay(GameObject pCaller)
	{
		GlobalReference.global.Level_Menu();
	}
}
