/*
 * Builds a promotion mailing list from two server requests and sends promotion emails.
 * GenerateMailingList resets the static lists and requests the emails. CallBackEmailsList turns
 * that reply into JM_Email objects and then requests the codes for the stored batch.
 * CallBackPromotionCodesList pairs codes with emails by position, and only after that sets
 * FinalDistributionEmailsList. The parameterless DistributePromotionEmailsWithDelay then publishes
 * each email with its code every 0.2 seconds, the jsonData overloads send emails straight from a
 * JSON array, and SendEmail posts a single mail.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections;

namespace EldaFen{
	public class EmailServer : JM_Resource {
		//	Email distribution list. Call GenerateMailingList first.

		public static ArrayList FinalDistributionEmailsList;
		/// <summary>
		/// Filled by CallBackPromotionCodesList in reply order; index i holds the code paired with
		/// email i.
		/// </summary>
		public static ArrayList promotionCodesList;
		/// <summary>
		/// Holds the decoded emails between the two callbacks; once the codes arrive, it is
		/// published as FinalDistributionEmailsList.
		/// </summary>
		static ArrayList emailsList;	
		
		static int developerID;
		/// <summary>
		/// Set by GenerateMailingList and read by CallBackEmailsList when it requests the codes.
		/// </summary>
		static int batchNo;

		public static void DistributePromotionEmails(string jsonData){

			// Only a JSON array is accepted; any other top-level value is logged in debug builds
			// and nothing is sent.
			if(MiniJSONL.jsonDecode(jsonData).GetType() != typeof(ArrayList))
			{
				if (!JM_Config.bReleaseVersion)
					Debug.Log("Wrong JSON data type");
				return;
			}
			
			ArrayList dataList = (ArrayList)(MiniJSONL.jsonDecode(jsonData));			
			// Each element must decode to a JSON object; the foreach cast to Hashtable throws on
			// any other element, after the earlier emails have already been sent.
			foreach (Hashtable data in dataList) {
				JM_Email email = new JM_Email( data );
				email.Send();
			}
		}

		//Attaching a Delay for every email sending process
		public static IEnumerator DistributePromotionEmailsWithDelay(string jsonData){
			if(MiniJSONL.jsonDecode(jsonData).GetType() != typeof(ArrayList))
			{
				if (!JM_Config.bReleaseVersion)
					Debug.Log("Wrong JSON data type");
				yield break;
			}
			
			ArrayList dataList = (ArrayList)(MiniJSONL.jsonDecode(jsonData));			
			foreach (Hashtable data in dataList) {				
				JM_Email email = new JM_Email( data );
				email.Send();
				// Works like DistributePromotionEmails, but waits 0.2 seconds after each send, so
				// 10 emails take about 2 seconds.
				yield return new WaitForSeconds(0.2f);
			}
		}

		//Attaching a Delay for every email sending process
		public static IEnumerator DistributePromotionEmailsWithDelay(){

			// FinalDistributionEmailsList stays null from GenerateMailingList until the codes
			// reply is handled, so a run started earlier ends at once.
			if (FinalDistributionEmailsList == null || promotionCodesList == null){
				if (!JM_Config.bReleaseVersion)
					Debug.Log("Email distribution list haven't ready.. Pleaee Generate the distribution list first");
				yield break;
			}

			int count = 0;
			// A later GenerateMailingList starts new lists; this run keeps the codes it started with.
			ArrayList codes = promotionCodesList;

			foreach (JM_Email email in FinalDistributionEmailsList) {
				// Emails past the last code have no code to send, so the distribution ends there.
				if (count >= codes.Count)
					yield break;

				email.Publish(true);

				// Email and code are matched by position: with 5 emails and 3 codes, emails 0 to 2
				// go out with codes 0 to 2 and the loop stops before email 3.
				JM_PromotionCode code = (JM_PromotionCode) codes[count];				
				code.PublishCode(true);

				count ++;
				yield return new WaitForSeconds(0.2f);
			}
		}

		public static void SendEmail(string name, string email, string promotion_code){
		
			if (!JM_Config.bReleaseVersion)
				Debug.Log("Sending mail to : " + email + ", Promotion Code : " + promotion_code);


			Hashtable postData = new Hashtable ();
			
			postData.Add ("from_name", JM_Config.instance.emailConfig.FromName);
			postData.Add ("from_address", JM_Config.instance.emailConfig.FromAddress);
			postData.Add ("subject", JM_Config.instance.emailConfig.Subject);
			postData.Add ("to_name", name);
			postData.Add ("to_email", email);
			postData.Add ("promotion_code", promotion_code);
			
			JM_Resource.Post (JM_Config.instance.MailServerHost + "/send_mail", postData, CallBackSendMail);
		}

		/// <summary>
		/// Drops earlier results, then requests the emails. The codes request for batch_no follows
		/// from inside CallBackEmailsList.
		/// </summary>
		public static void GenerateMailingList(int developer_id, int batch_no){

			// New lists, so a running distribution keeps its own; the list is not ready until the codes come.
			emailsList = new ArrayList ();
			promotionCodesList = new ArrayList ();
			FinalDistributionEmailsList = null;


			JM_Email email = new JM_Email ();	
			// The reply arrives later in CallBackEmailsList, which reads batchNo to request the
			// codes.
			email.GetEmailsList(developer_id, "whitecat", CallBackEmailsList);

			developerID = developer_id;
			batchNo = batch_no;
		}

		
		static int CallBackSendMail(WWW www){
			
			if (www.error != null) {
				if (!JM_Config.bReleaseVersion)
					Debug.Log ("Server returned status : " + www.error);

			} else {
				if (!JM_Config.bReleaseVersion)
					Debug.Log ("Mail Sent");
			}			
			return 0;
		}
		
		static int CallBackEmailsList(WWW www){
			
			if (www.error == null) {

				if(MiniJSONL.jsonDecode(www.text).GetType() != typeof(ArrayList))
				{
					if (!JM_Config.bReleaseVersion){
						Debug.Log("Wrong JSON data type");
						Debug.Log(www.text);
					}
					return 0;
				}
			
				ArrayList dataList = (ArrayList)(MiniJSONL.jsonDecode(www.text));
				
				
				foreach (Hashtable data in dataList) {
					
					JM_Email email = new JM_Email( data );
					emailsList.Add(email);
				}


				JM_PromotionCode code = new JM_PromotionCode ();
				// Codes are requested only after a successful emails reply, so a failed emails
				// request leaves FinalDistributionEmailsList null.
				code.GetPromotionCodesList(batchNo, CallBackPromotionCodesList);

				if (!JM_Config.bReleaseVersion)
					Debug.Log(www.text);
			} else {
				if (!JM_Config.bReleaseVersion)
					Debug.Log ("Server returned status : " + www.error);
			}
			return 0;
		}


		static int CallBackPromotionCodesList(WWW www){
			
			if (www.error == null) {

				if(MiniJSONL.jsonDecode(www.text).GetType() != typeof(ArrayList))
				{
					if (!JM_Config.bReleaseVersion){
						Debug.Log("Wrong JSON data type");
						Debug.Log(www.text);
					}
					return 0;
				}
				
				ArrayList dataList = (ArrayList)(MiniJSONL.jsonDecode(www.text));
				
				
				int count = 0;

				foreach (Hashtable data in dataList) {
					
					JM_PromotionCode code = new JM_PromotionCode( data );
					promotionCodesList.Add(code);

					// With 3 emails and 5 codes, codes 3 and 4 are stored in promotionCodesList
					// but given to no email; with fewer codes than emails, the extra emails keep
					// whatever PromotionCode they were built with.
					if (count < emailsList.Count){
						JM_Email email = (JM_Email)(emailsList[count]);
						email.PromotionCode = code.PromotionCode;	
						emailsList[count] = email;
						count ++;
					}

				}

				if (!JM_Config.bReleaseVersion){
					Debug.Log(www.text);

					Debug.Log("Email distribution count : " + emailsList.Count);
				}

				// This is the same list object as emailsList; the next GenerateMailingList starts
				// new lists.
				FinalDistributionEmailsList = emailsList;
			} else {
				if (!JM_Config.bReleaseVersion)
					Debug.Log ("Server returned status : " + www.error);
			}
			return 0;
		}
	}
}
