// Stands in for the "Advanced C# Messenger" (Callback<T>, Messenger<T>): listeners by event name, called by Invoke.
using System.Collections.Generic;

/// <summary>
/// Keeps each event name's handlers as one combined delegate; Invoke with no handlers does nothing.
/// </summary>
public delegate void Callback<T>(T arg);

public static class Messenger<T>
{
	static readonly Dictionary<string, Callback<T>> listeners = new Dictionary<string, Callback<T>>();

	public static void AddListener(string pEventType, Callback<T> pHandler)
	{
		Callback<T> handlers;
		listeners.TryGetValue(pEventType, out handlers);
		listeners[pEventType] = handlers + pHandler;
	}

	public static void RemoveListener(string pEventType, Callback<T> pHandler)
	{
		Callback<T> handlers;
		if (listeners.TryGetValue(pEventType, out handlers))
			listeners[pEventType] = handlers - pHandler;
	}

	public static void Invoke(string pEventType, T pArg)
	{
		Callback<T> handlers;
		if (listeners.TryGetValue(pEventType, out handlers) && handlers != null)
			handlers(pArg);
	}
}
