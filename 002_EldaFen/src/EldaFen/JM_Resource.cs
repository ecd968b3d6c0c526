using System;
using System.Collections;
using UnityEngine;

namespace EldaFen
{
	/// <summary>
	/// Base of the records kept on the app back end: the app credentials, and posts whose finished
	/// request goes to a callback on a later frame.
	/// </summary>
	public class JM_Resource
	{
		private int developer_id;
		private int app_id;
		private string app_key = string.Empty;
		private string app_secret = string.Empty;
		
		public int DeveloperID{
			get { return developer_id; }
			set { developer_id = value; }
		}
		
		public int AppID{
			get { return app_id; }
			set { app_id = value; }
		}
		
		public string AppKey{
			get { return app_key; }
			set { app_key = value; }
		}
		
		public string AppSecret{
			get { return app_secret; }
			set { app_secret = value; }
		}
		
		public string Host()
		{
			return JM_Config.instance.ServerHost;
		}
		
		/// <summary>
		/// Posts each entry as a form field.
		/// </summary>
		public static void Post(string url, Hashtable data, Func<WWW, int> callbackFunction)
		{
			WWWForm form = new WWWForm();
			foreach (DictionaryEntry entry in data)
				form.AddField((string)entry.Key, entry.Value.ToString());
			
			Requests.Wait(new WWW(url, form), callbackFunction);
		}
		
		public virtual void SetData(Hashtable data)
		{
			int.TryParse(JM_Utility.ParseString(data, "developer_id"), out developer_id);
			int.TryParse(JM_Utility.ParseString(data, "app_id"), out app_id);
			AppKey = JM_Utility.ParseString(data, "app_key");
			AppSecret = JM_Utility.ParseString(data, "app_secret");
		}
		
		public virtual string ConstructData()
		{
			Hashtable ht = new Hashtable();
			ht.Add("developer_id", DeveloperID);
			ht.Add("app_id", AppID);
			ht.Add("app_key", AppKey);
			ht.Add("app_secret", AppSecret);
			
			return MiniJSONL.jsonEncode(ht);
		}
		
		/// <summary>
		/// Runs the waits, on one object kept across scenes.
		/// </summary>
		class Requests : MonoBehaviour
		{
			static Requests runner;
			
			public static void Wait(WWW www, Func<WWW, int> callbackFunction)
			{
				if (runner == null)
				{
					runner = new GameObject("_requests").AddComponent<Requests>();
					DontDestroyOnLoad(runner.gameObject);
				}
				runner.StartCoroutine(runner.Finish(www, callbackFunction));
			}
			
			IEnumerator Finish(WWW www, Func<WWW, int> callbackFunction)
			{
				yield return www;
				
				if (callbackFunction != null)
					callbackFunction(www);
			}
		}
	}
}
