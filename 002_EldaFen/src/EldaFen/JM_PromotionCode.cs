using System;
using System.Collections;
using UnityEngine;

namespace EldaFen
{
	/// <summary>
	/// One promotion code of a batch issued by the back end.
	/// </summary>
	public class JM_PromotionCode : JM_Resource
	{
		private string promotion_code = string.Empty;
		
		public JM_PromotionCode ()
		{
		}
		
		public JM_PromotionCode (Hashtable data)
		{
			SetData(data);
		}
		
		public string PromotionCode{
			get { return promotion_code; }
			set { promotion_code = value; }
		}
		
		/// <summary>
		/// The back end answers the batch's codes not yet published, as a JSON array of {promotion_code}.
		/// </summary>
		public void GetPromotionCodesList(int batchNo, Func<WWW, int> callbackFunction)
		{
			Hashtable ht = new Hashtable();
			ht.Add("batch_no", batchNo);
			
			Post(Host() + "/promotion_code/list", ht, callbackFunction);
		}
		
		/// <summary>
		/// Marks the code as given out on the back end, which then leaves it out of the batch's list.
		/// </summary>
		public void PublishCode(bool published)
		{
			Hashtable ht = new Hashtable();
			ht.Add("promotion_code", PromotionCode);
			ht.Add("published", published);
			
			Post(Host() + "/promotion_code/publish", ht, null);
		}
		
		public override void SetData(Hashtable data)
		{
			PromotionCode = JM_Utility.ParseString(data, "promotion_code");
			
			base.SetData(data);
		}
	}
}
