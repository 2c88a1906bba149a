// Stand-ins for the billing plugins (Android in-app billing and Amazon's), written from their
// callers. Billing is not to be had here: every request answers unpaid through the events such a
// plugin raises, at once.
using System;

public static class IABAndroid
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseFailedEvent;

	public static void init(string publicKey) { }

	public static void startCheckBillingAvailableRequest()
	{
		if (billingSupportedEvent != null) billingSupportedEvent(false);
	}

	public static void purchaseProduct(string productId)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent("Billing is not available for " + productId);
	}
}

public static class AmazonIAP
{
	public static event Action itemDataRequestFailedEvent;

	public static void initiateItemDataRequest(string[] items)
	{
		if (itemDataRequestFailedEvent != null) itemDataRequestFailedEvent();
	}
}
