using System;

namespace EldaFen
{
	public enum JM_EventType
	{
		GCMRegistered,
		GCMUnRegistered
	}
	
	/// <summary>
	/// Hands the native plug-ins' messages on to C# listeners.
	/// </summary>
	public static class JM_Events
	{
		public static event Action<JM_EventType, string> pluginsEvent;
		
		public static void TriggerPluginsEvent(JM_EventType type, string message)
		{
			if (pluginsEvent != null) {
				pluginsEvent(type, message);
			}
		}
	}
}
