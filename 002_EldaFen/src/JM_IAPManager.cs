/*
 * Scene singleton that starts the billing plugin and maps ItemType values to store product IDs.
 * Store results come back through JM_StoreKitManager, whose game object name is passed to
 * Billing.init.
 */
using UnityEngine;

public class JM_IAPManager : MonoBehaviour
{
	/// <summary>
	/// The order must match item1 to item4, because BuyItem indexes the product array by the enum's
	/// integer value. For example, CoinsMediumPack (2) buys item3.
	/// </summary>
	public enum ItemType{
		UpgradeToFullVersion,
		CoinsSmallPack,
		CoinsMediumPack,
		CoinsLargePack
	}
	
	bool waiting = false;
	string[] restoreInAppStatusText;
	string formatedPriceText;
	
	string item1 =  "g10bio_fullversion_upgrade";
	string item2 =  "g10bio_coins_small_pack";
	string item3 =  "g10bio_coins_medium_pack";
	string item4 =  "g10bio_coins_large_pack";
	
	string iosSharedSecretKey = "YOUR_IOS_SHARED_SECRET";
	
	// Google Play Developer Console public key
	string GooglePlayBase64Key = "YOUR_GOOGLE_PLAY_BASE64_KEY";
	
	string SamsungItemGroupID = string.Empty;
	
	public static JM_IAPManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (JM_IAPManager)) as JM_IAPManager;
				if (s_Instance == null) {
					Debug.Log("Could not locate an JM_IAPManager object. \n You have to have exactly one JM_IAPManager in the scene.");
				}
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	
	private static JM_IAPManager s_Instance = null;


	void Start()
	{
		// Kept across scene loads so billing is set up only once.
		DontDestroyOnLoad(gameObject);
		
		// The store answers through JM_StoreKitManager's messages.
		Billing.init(EldaFen.JM_StoreKitManager.Instance.name, GooglePlayBase64Key);
	}
	
	public void BuyItem(ItemType type)
	{
		Billing.purchaseProduct(new string[] { item1, item2, item3, item4 }[(int)type]);
	}

	public void RestorePurchases()
	{
		Billing.restoreTransactions();
	}

	public void GetStatus()
	{
		Billing.checkBillingSupported();
	}

	public void GetPriceInfo()
	{
		// Looks up the price of item1 only, and stores the result in formatedPriceText.
		formatedPriceText = Billing.getPrice(item1);
	}
}
