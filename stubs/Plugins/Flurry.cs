// Stands in for the Flurry Android plug-in (FlurryAndroid): records each call in Calls and logs it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	// The stand-in's own: every call, in order, as "method arguments".
	public static readonly List<string> Calls = new List<string>();

	public static void onStartSession(string pApiKey, bool pFlag1, bool pFlag2, bool pFlag3)
	{
		Record("onStartSession " + pApiKey);
	}

	public static void onEndSession()
	{
		Record("onEndSession");
	}

	public static void logEvent(string pEventName, bool pIsTimed)
	{
		Record("logEvent " + pEventName + (pIsTimed ? " timed" : ""));
	}

	public static void logEvent(string pEventName, Dictionary<string, string> pParameters, bool pIsTimed)
	{
		Record("logEvent " + pEventName + " {" + string.Join(", ", pParameters.Select(p => p.Key + "=" + p.Value)) + "}" + (pIsTimed ? " timed" : ""));
	}

	public static void endTimedEvent(string pEventName)
	{
		Record("endTimedEvent " + pEventName);
	}

	static void Record(string pCall)
	{
		lock (Calls)
			Calls.Add(pCall);
		Debug.Log("Flurry: " + pCall);
	}
}
