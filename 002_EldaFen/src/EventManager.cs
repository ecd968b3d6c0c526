using System.Collections.Generic;

/// <summary>
/// Events by name. An event is made on first use by RegisterEvent, Get or AddListener, and
/// RegisterEvent returns the existing one with its listeners.
/// </summary>
public static class EventManager
{
	public delegate void EventDelegate(object pData);

	public enum EventScope
	{
		Global,
		Scene
	}

	private static Dictionary<string, EventObject> events = null;

	public static void Init()
	{
		if (events == null)
		{
			events = new Dictionary<string, EventObject>();
		}
	}

	public static EventObject RegisterEvent(string pName)
	{
		Init();
		EventObject item;
		if (!events.TryGetValue(pName, out item))
		{
			item = new EventObject();
			events.Add(pName, item);
		}
		return item;
	}

	public static EventObject Get(string pName)
	{
		return RegisterEvent(pName);
	}

	public static void AddListener(string pName, EventDelegate pListener)
	{
		RegisterEvent(pName).__called += pListener;
	}

	public static void RemoveListener(string pName, EventDelegate pListener)
	{
		Init();
		EventObject item;
		if (events.TryGetValue(pName, out item))
		{
			item.__called -= pListener;
		}
	}

	/// <summary>
	/// Drops the event and all its listeners.
	/// </summary>
	public static void Remove(string pName)
	{
		Init();
		events.Remove(pName);
	}
}
