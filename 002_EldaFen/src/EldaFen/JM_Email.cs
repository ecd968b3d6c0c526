using System;
using System.Collections;
using UnityEngine;

namespace EldaFen
{
	/// <summary>
	/// One entry of the mailing list: name, address and the promotion code mailed to it.
	/// </summary>
	public class JM_Email : JM_Resource
	{
		private string name = string.Empty;
		private string email = string.Empty;
		private string promotion_code = string.Empty;
		
		public JM_Email ()
		{
		}
		
		public JM_Email (Hashtable data)
		{
			SetData(data);
		}
		
		public string Name{
			get { return name; }
			set { name = value; }
		}
		
		public string Email{
			get { return email; }
			set { email = value; }
		}
		
		public string PromotionCode{
			get { return promotion_code; }
			set { promotion_code = value; }
		}
		
		/// <summary>
		/// The back end answers the developer's list as a JSON array of {name, email}.
		/// </summary>
		public void GetEmailsList(int developerID, string key, Func<WWW, int> callbackFunction)
		{
			Hashtable ht = new Hashtable();
			ht.Add("developer_id", developerID);
			ht.Add("key", key);
			
			Post(Host() + "/email/list", ht, callbackFunction);
		}
		
		public void Send()
		{
			EmailServer.SendEmail(Name, Email, PromotionCode);
		}
		
		/// <summary>
		/// A published entry is mailed.
		/// </summary>
		public void Publish(bool published)
		{
			if (published)
				Send();
		}
		
		public override void SetData(Hashtable data)
		{
			Name = JM_Utility.ParseString(data, "name");
			Email = JM_Utility.ParseString(data, "email");
			PromotionCode = JM_Utility.ParseString(data, "promotion_code");
			
			base.SetData(data);
		}
	}
}
