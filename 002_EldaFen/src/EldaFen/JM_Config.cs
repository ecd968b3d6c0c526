using System;
using UnityEngine;

namespace EldaFen
{
	[Serializable]
	public class EmailConfig
	{
		public string FromName = "EldaFen";
		public string FromAddress = "promotions@mail.example";
		public string Subject = "Your promotion code";
	}
	
	/// <summary>
	/// The app's server and mail settings, held by one object of the first scene.
	/// </summary>
	public class JM_Config : MonoBehaviour
	{
		public static JM_Config instance;
		
		// Outside release builds the server classes log what they do.
		public static bool bReleaseVersion = false;
		
		public ServerConfig serverConfig = new ServerConfig();
		public EmailConfig emailConfig = new EmailConfig();
		public string ServerHost = "http://backend.example";
		public string MailServerHost = "http://mail.example";
		public string BundleID = "com.example.eldafen";
		
		void Awake()
		{
			instance = this;
		}
		
		/// <summary>
		/// This device's id on the back end: made on first use and kept in PlayerPrefs.
		/// </summary>
		public static string GenericUserID
		{
			get
			{
				if (!PlayerPrefs.HasKey("GenericUserID"))
				{
					PlayerPrefs.SetString("GenericUserID", GenerateUniqueID());
					PlayerPrefs.Save();
				}
				return PlayerPrefs.GetString("GenericUserID");
			}
		}
		
		public static string GenerateUniqueID()
		{
			return Guid.NewGuid().ToString();
		}
	}
}
