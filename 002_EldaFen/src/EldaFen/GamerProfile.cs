/*
 * Holds a player's profile and sends it to a backend through the base resource's Post and Host.
 * Every constructor copies the developer ID, app ID, app key and app secret from JM_Config's
 * server config. The Hashtable constructor first fills the fields from server data through
 * SetData. RegisterOrUpdate wraps the JSON built by ConstructData with those credentials and posts
 * it to /gamer_profile/register. TrackUsage posts a usage count keyed by GenericID to
 * /gamer_profile/track_usage. The static callbacks log responses only in non-release builds.
 */
using System;
using System.Collections;
using UnityEngine;

namespace EldaFen
{
	public class GamerProfile : JM_Resource
	{
		private string name = string.Empty;
		private string username = string.Empty;
		private string email = string.Empty;
		private string facebook_id = string.Empty;
		private string facebook_email = string.Empty;
		private string generic_id = string.Empty;
		
		private DateTime last_online_at;
		
		private string device_id_android = string.Empty;
		private string device_id_ios = string.Empty;
		private string device_id_wp8 = string.Empty;
		private string device_id_winrt = string.Empty;
		private string device_id_bb10 = string.Empty;
		
		private string device_token_ios = string.Empty;
		private string device_token_android = string.Empty;
		private string device_token_wp8 = string.Empty;
		private string device_token_winrt = string.Empty;
		private string device_token_bb10 = string.Empty;
		
		/// <summary>
		/// For the local player: credentials come from the server config and GenericID from
		/// JM_Config, and every other field stays an empty string.
		/// </summary>
		public GamerProfile ()
		{
			ServerConfig gc = JM_Config.instance.serverConfig;
			DeveloperID = gc.DeveloperID;
			AppID = gc.AppID;
			AppKey = gc.AppKey;
			AppSecret = gc.AppSecret;
			
			GenericID = JM_Config.GenericUserID;
		}
		
		/// <summary>
		/// Stores the given identity fields. The Android device ID is filled from the GCM device
		/// token, while each other platform's ID and every device token is set to "n/a".
		/// </summary>
		public GamerProfile (string name, string username, string email, string facebookID, string facebookEmail)
		{
			ServerConfig gc = JM_Config.instance.serverConfig;
			DeveloperID = gc.DeveloperID;
			AppID = gc.AppID;
			AppKey = gc.AppKey;
			AppSecret = gc.AppSecret;

			Name = name;
			Username = username;
			Email = email;
			FacebookEmail = facebookEmail;
			FacebookID = facebookID;
			GenericID = JM_Config.GenericUserID;
			
					DeviceIDIOS = "n/a";
					DeviceIDAndroid = EldaFen.JM_MobileSocialPlugins.GCM_GetDeviceToken();
					DeviceIDWP8 = "n/a";
					DeviceIDWinRT = "n/a";
					DeviceIDBB10 = "n/a";
				
					DeviceTokenIOS = "n/a";
					DeviceTokenAndroid = "n/a";
					DeviceTokenWP8 = "n/a";
					DeviceTokenWinRT = "n/a";
					DeviceTokenBB10 = "n/a";
		}
		
		/// <summary>
		/// SetData runs before the credentials are copied. FacebookID, FacebookEmail and
		/// LastOnlineAt are not read from data by this class's SetData.
		/// </summary>
		public GamerProfile (Hashtable data)
		{
			SetData(data);
			
			ServerConfig gc = JM_Config.instance.serverConfig;
			DeveloperID = gc.DeveloperID;
			AppID = gc.AppID;
			AppKey = gc.AppKey;
			AppSecret = gc.AppSecret;
		}
		
		public string Name{
			get { return name; }
			set { name = value; }
		}
		
		public string Username{
			get { return username; }
			set { username = value; }
		}
		
		public string Email{
			get { return email; }
			set { email = value; }
		}
		
		public string GenericID{
			get { return generic_id; }
			set { generic_id = value; }
		}
		
		public string FacebookID{
			get { return facebook_id; }
			set { facebook_id = value; }
		}
		
		public string FacebookEmail{
			get { return facebook_email; }
			set { facebook_email = value; }
		}
		
		public DateTime LastOnlineAt{
			get { return last_online_at; }
			set { last_online_at = value; }
		}
		
		public string DeviceIDIOS{
			get { return device_id_ios; }
			set { device_id_ios = value; }
		}
		
		public string DeviceIDAndroid{
			get { return device_id_android; }
			set { device_id_android = value; }
		}
		
		public string DeviceIDWP8{
			get { return device_id_wp8; }
			set { device_id_wp8 = value; }
		}
		
		public string DeviceIDWinRT{
			get { return device_id_winrt; }
			set { device_id_winrt = value; }
		}
		
		public string DeviceIDBB10{
			get { return device_id_bb10; }
			set { device_id_bb10 = value; }
		}
		
		public string DeviceTokenIOS{
			get { return device_token_ios; }
			set { device_token_ios = value; }
		}
		
		public string DeviceTokenAndroid{
			get { return device_token_android; }
			set { device_token_android = value; }
		}
		
		public string DeviceTokenWP8{
			get { return device_token_wp8; }
			set { device_token_wp8 = value; }
		}
		
		public string DeviceTokenWinRT{
			get { return device_token_winrt; }
			set { device_token_winrt = value; }
		}
		
		public string DeviceTokenBB10{
			get { return device_token_bb10; }
			set { device_token_bb10 = value; }
		}
		
		public void RegisterOrUpdate(Func<WWW, int> callbackFunction = null)
		{
			if(!JM_Config.bReleaseVersion)
			{
				Debug.Log("Registering/updating the gamer-profile");
			}
			
			// The "object" entry is ConstructData's JSON string, so the server receives encoded
			// JSON as a single field of the posted table.
			Hashtable ht = new Hashtable();
				ht.Add("developer_id", DeveloperID);
				ht.Add("app_id", AppID);
				ht.Add("app_key", AppKey);
				ht.Add("app_secret", AppSecret);
				ht.Add("object", ConstructData());
			
			// A null callback falls back to CallBackDefault, which only logs the result.
			if(callbackFunction == null)
				Post(Host() + "/gamer_profile/register", ht, CallBackDefault);
			else
				Post(Host() + "/gamer_profile/register", ht, callbackFunction);
		}
		
		/// <summary>
		/// Posts field_name and count_to_add together with this profile's GenericID; unlike
		/// RegisterOrUpdate, developer_id is not sent. Example: TrackUsage("games_played", 1) posts
		/// an object of {generic_id, "games_played", 1}.
		/// </summary>
		public void TrackUsage(string field_name, int count_to_add, Func<WWW, int> callbackFunction = null)
		{
			//Gamer ID
			Hashtable objTmp = new Hashtable();
				objTmp.Add("generic_id", GenericID);
				objTmp.Add("field_name", field_name);
				objTmp.Add("count_to_add", count_to_add);
			
			//Dev ID
			Hashtable ht = new Hashtable();
				ht.Add("app_id", AppID);
				ht.Add("app_key", AppKey);
				ht.Add("app_secret", AppSecret);
				ht.Add("object",  MiniJSONL.jsonEncode(objTmp));

			if(callbackFunction == null)
				Post(Host() + "/gamer_profile/track_usage", ht, CallBackDefault);
			else
				Post(Host() + "/gamer_profile/track_usage", ht, callbackFunction);
		}
		
		/// <summary>
		/// Reads each string field by key with JM_Utility.ParseString. The Facebook fields and
		/// LastOnlineAt keep their previous values. base.SetData runs last, after this class's
		/// fields are set.
		/// </summary>
		public override void SetData(Hashtable data)
		{
			Name = JM_Utility.ParseString(data, "name");
			Username = JM_Utility.ParseString(data, "username");
			Email = JM_Utility.ParseString(data, "email");
			GenericID = JM_Utility.ParseString(data, "generic_id");
			
			DeviceIDIOS = JM_Utility.ParseString(data, "device_id_ios");
			DeviceIDAndroid = JM_Utility.ParseString(data, "device_id_android");
			DeviceIDWP8 = JM_Utility.ParseString(data, "device_id_wp8");
			DeviceIDWinRT = JM_Utility.ParseString(data, "device_id_winrt");
			DeviceIDBB10 = JM_Utility.ParseString(data, "device_id_bb10");
			
			DeviceTokenIOS = JM_Utility.ParseString(data, "device_token_ios");
			DeviceTokenAndroid = JM_Utility.ParseString(data, "device_token_android");
			DeviceTokenWP8 = JM_Utility.ParseString(data, "device_token_wp8");
			DeviceTokenWinRT = JM_Utility.ParseString(data, "device_token_winrt");
			DeviceTokenBB10 = JM_Utility.ParseString(data, "device_token_bb10");
			
			base.SetData(data);
		}
		
		/// <summary>
		/// Refreshes DeviceIDAndroid from the GCM token before building the table, so the stored
		/// property changes on every call. The ID and token tables are each encoded to a JSON
		/// string and then nested inside the outer JSON, so they arrive encoded twice.
		/// </summary>
		public override string ConstructData()
		{
			Hashtable ht = new Hashtable();
			Hashtable device_ids = new Hashtable();
			Hashtable device_tokens = new Hashtable();
			
					DeviceIDAndroid = JM_MobileSocialPlugins.GCM_GetDeviceToken();
					
					device_ids.Add("device_id_ios", DeviceIDIOS);
					device_ids.Add("device_id_android", DeviceIDAndroid);
					device_ids.Add("device_id_wp8", DeviceIDWP8);
					device_ids.Add("device_id_winrt", DeviceIDWinRT);
					device_ids.Add("device_id_bb10", DeviceIDBB10);
						
					device_tokens.Add("device_token_ios", DeviceTokenIOS);
					device_tokens.Add("device_token_android", DeviceTokenAndroid);
					device_tokens.Add("device_token_wp8", DeviceTokenWP8);
					device_tokens.Add("device_token_winrt", DeviceTokenWinRT);
					device_tokens.Add("device_token_bb10", DeviceTokenBB10);
			
			ht.Add("name", Name);
			ht.Add("username", Username);
			ht.Add("email", Email);
			ht.Add("facebook_id", FacebookID);
			ht.Add("facebook_email", FacebookEmail);
			// Taken from JM_Config.GenericUserID rather than the GenericID property, so a value
			// loaded by SetData is not the one sent.
			ht.Add("generic_id", JM_Config.GenericUserID);
			ht.Add("device_id", JM_MobileSocialPlugins.GetDeviceID());
			
			// All three timestamps are the current UTC time in DateTime's culture-dependent
			// default string format. They are rebuilt on each call, so created_at is resent as
			// "now" every time.
			ht.Add("created_at", DateTime.UtcNow.ToString());
			ht.Add("updated_at", DateTime.UtcNow.ToString());
			ht.Add("last_online_at", DateTime.UtcNow.ToString());

			ht.Add("device_ids", MiniJSONL.jsonEncode(device_ids));
			ht.Add("device_tokens", MiniJSONL.jsonEncode(device_tokens));
				
			// The string base.ConstructData returns is discarded; the result comes from ht alone.
			base.ConstructData();
			string json = MiniJSONL.jsonEncode(ht);
			
			return json;
		}
		
		/// <summary>
		/// Expects a JSON array of profile objects; any other top-level type is logged outside
		/// release builds and ignored. Each element is cast to Hashtable by the foreach, so a
		/// non-object element throws. One GamerProfile is built per element.
		/// </summary>
		private static int CallBackUserProfilesList(WWW www)
		{
			if (www.error == null)
			{
				// The response text is decoded here for the type check and decoded again below for
				// the cast.
				if(MiniJSONL.jsonDecode(www.text).GetType() != typeof(ArrayList))
				{
					if(!JM_Config.bReleaseVersion)
					{
						Debug.Log("Wrong JSON data type");
						Debug.Log( www.text );
					}
				
					return 0;
				}
				
				ArrayList jsonArray = (ArrayList)MiniJSONL.jsonDecode(www.text);

				foreach (Hashtable item in jsonArray) {
					new GamerProfile(item);
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// Logs the response body on success or the error text on failure, both only outside
		/// release builds, and returns 0 in every case.
		/// </summary>
		private static int CallBackDefault(WWW www)
		{
			if (www.error == null)
			{
				if(!JM_Config.bReleaseVersion)
				{
					Debug.Log("Updated the new gamer profile");
					Debug.Log( www.text );
				}
			}
			else
			{
				if(!JM_Config.bReleaseVersion)
				{
					Debug.Log( www.error );
				}
			}
			
			return 0;
		}
	}
}
