/*
 * Scene singleton that receives store messages by method name and republishes each as a static C#
 * event, logging most of them. Purchase success and failure are both reported through
 * RequestPurchaseResponseReceived, as "RESULT_OK" or "RESULT_ERROR". This way, subscribers to
 * purchaseResponseEvent see one result string for either outcome. The events are static, so they
 * keep their handlers until those handlers unsubscribe.
 */
using UnityEngine;
using System;

namespace EldaFen
{
	public class JM_StoreKitManager : MonoBehaviour
	{
		private static JM_StoreKitManager s_Instance = null;
		
		/// <summary>
		/// Found with FindObjectOfType on first access and cached. If the scene has none, it logs
		/// and returns null.
		/// </summary>
		public static JM_StoreKitManager Instance
		{
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType(typeof (JM_StoreKitManager)) as JM_StoreKitManager;
					if (s_Instance == null) {
						Debug.Log("Could not locate an JM_StoreKitManager object. \n You have to have exactly one JM_StoreKitManager in the scene.");
					}
				}
				return s_Instance;
			}
		}
	
		/// <summary>
		/// Cleared on quit so the static field does not keep referring to a destroyed object.
		/// </summary>
		void OnApplicationQuit() {
			s_Instance = null;
		}
		// Use this for initialization
		void Start()
		{
		}
		
		#region Connect Callback functions
		void OnEnable()
		{			
		}
		
		void OnDisable()
		{
		}
		#endregion
		
		#region Billing Events
		
		/// <summary>
		/// Turns a success into the shared purchase response "RESULT_OK".
		/// </summary>
		void OnIAPPurchaseSucceeded(string productID)
		{
		    print( "Successfully purchased [" + productID + "]." );
			RequestPurchaseResponseReceived("RESULT_OK");
		}
		
		/// <summary>
		/// Logs the error text, but subscribers receive only "RESULT_ERROR", not the text.
		/// </summary>
		void OnIAPPurchaseFailed(string error)
		{
		    print( error );
			RequestPurchaseResponseReceived("RESULT_ERROR");
		}

		#endregion
		
		public static event Action<string> billingSupportedEvent;

		public void BillingSupported(string message)
		{
			if (billingSupportedEvent != null) {
				billingSupportedEvent(message);
			}
			Debug.Log("BillingSupported: " + message);
		}
		
		public static event Action<string> purchaseStateChangedEvent;

		public void PurchaseStateChanged(string message)
		{
			if (purchaseStateChangedEvent != null) {
				purchaseStateChangedEvent(message);
			}
			Debug.Log("PurchaseStateChanged: " + message);
		}
		
		public static event Action<string> purchaseResponseEvent;

		public void RequestPurchaseResponseReceived(string message)
		{
			if (purchaseResponseEvent != null) {
				purchaseResponseEvent(message);
			}
			Debug.Log("RequestPurchaseResponse: " + message);
		}
		
		public static event Action<string> responseErrorEvent;

		/// <summary>
		/// Unlike most forwarders here, this one and ResponseSuccessfulReceived do not log.
		/// </summary>
		public void ResponseErrorReceived(string message)
		{
			if (responseErrorEvent != null) {
				responseErrorEvent(message);
			}
		}
		
		public static event Action<string> responseSuccessfulEvent;

		public void ResponseSuccessfulReceived(string message)
		{
			if (responseSuccessfulEvent != null) {
				responseSuccessfulEvent(message);
			}
		}
		
		public static event Action<bool> restoreTransactionEvent;

		public void RestoreTransactionResponseReceived(bool val)
		{
			if (restoreTransactionEvent != null) {
				restoreTransactionEvent(val);
			}
			Debug.Log("RestoreTransactionResponse : " + val);
		}
		
		public static event Action<string> transactionErrorEvent;

		/// <summary>
		/// Forwards to transactionErrorEvent and logs the message.
		/// </summary>
		public void OnError(string message)
		{
			if (transactionErrorEvent != null) {
				transactionErrorEvent(message);
			}
			Debug.Log("On StoreKit Error: " + message);
		}
	}
}
