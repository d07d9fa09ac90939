// Stands in for the in-app billing plug-in: billing is supported, nothing is owned, a purchase answers unpaid.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo { }

public static class GoogleIAB
{
	// TEST ONLY: set by a test's own call to make purchaseProduct succeed; nothing in the game sets it.
	public static bool testOnlyPurchaseSucceeds;

	// TEST ONLY: switches purchases back to unpaid and forgets what was bought, so the next test starts on a new account.
	public static void testOnlyReset() { testOnlyPurchaseSucceeds = false; s_owned.Clear(); }

	static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

	public static void init(string publicKey) { GoogleIABManager.RaiseBillingSupported(); }

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(s_owned), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		if (s_owned.Exists(p => p.productId == sku))
			GoogleIABManager.RaisePurchaseFailed("Unable to buy item (response: 7:Item Already Owned)", 7);
		else if (!testOnlyPurchaseSucceeds)
			GoogleIABManager.RaisePurchaseFailed("Purchase not paid", 1);
		else
		{
			GooglePurchase purchase = new GooglePurchase { productId = sku };
			s_owned.Add(purchase);
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void RaisePurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
}
