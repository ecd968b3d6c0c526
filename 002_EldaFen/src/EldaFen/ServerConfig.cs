using System;

namespace EldaFen
{
	/// <summary>
	/// The credentials every back-end request carries.
	/// </summary>
	[Serializable]
	public class ServerConfig
	{
		public int DeveloperID;
		public int AppID;
		public string AppKey = string.Empty;
		public string AppSecret = string.Empty;
	}
}
