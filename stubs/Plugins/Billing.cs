// Stands in for the native store billing plug-in: it answers by message to the receiver object it was given, and unpaid.
using UnityEngine;

public static class Billing
{
	static string receiver;

	// The stand-in's own: false unless a test's own call sets it; until then no purchase is paid.
	public static bool paid;

	public static void init(string pReceiver, string pPublicKey)
	{
		receiver = pReceiver;
	}

	public static void purchaseProduct(string pProductID)
	{
		if (paid)
			Send("OnIAPPurchaseSucceeded", pProductID);
		else
			Send("OnIAPPurchaseFailed", "Payment not made for " + pProductID);
	}

	// Restores what was paid for: nothing, unless paid.
	public static void restoreTransactions()
	{
		Send("RestoreTransactionResponseReceived", paid);
	}

	public static void checkBillingSupported()
	{
		Send("BillingSupported", "RESULT_OK");
	}

	public static string getPrice(string pProductID)
	{
		return "$0.99";
	}

	static void Send(string pMethod, object pMessage)
	{
		GameObject.Find(receiver).SendMessage(pMethod, pMessage, SendMessageOptions.DontRequireReceiver);
	}
}
