// Stands in for the Google analytics component of the analytics prefab: records each event in Events and logs it.
using System.Collections.Generic;
using UnityEngine;

public class Google : MonoBehaviour
{
	// The stand-in's own: every event, in order, as "appName category action label value".
	public static readonly List<string> Events = new List<string>();

	public void logEvent(string pAppName, string pCategory, string pAction, string pLabel, int pValue)
	{
		string e = pAppName + " " + pCategory + " " + pAction + " " + pLabel + " " + pValue;
		lock (Events)
			Events.Add(e);
		Debug.Log("Google: " + e);
	}
}
