// Stand-ins for the billing plugins (Android in-app billing and Amazon's), written from their
// callers. The store is reached, but nothing can be bought here: every purchase answers unpaid
// (failed), at once, through the events such a plugin raises. Nothing here ever answers paid.
using System;

public static class IABAndroid
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> purchaseCancelledEvent;

	public static void init(string publicKey) { }

	public static void startCheckBillingAvailableRequest()
	{
		if (billingSupportedEvent != null) billingSupportedEvent(true);
	}

	public static void purchaseProduct(string productId)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent("Billing is not available for " + productId);
	}
}

public static class AmazonIAP
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<string> purchaseSuccessfulEvent;

	public static void initiateItemDataRequest(string[] items)
	{
		if (itemDataRequestFailedEvent != null) itemDataRequestFailedEvent();
	}
}
