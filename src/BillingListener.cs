/*
 * Routes the in-app billing plugins' events to the game for as long as this component is enabled:
 * Android support checks, Android and Amazon purchases and their failures go to the purchase menu,
 * UnlockManager or AlertPopUp. Only the handlers subscribed here are called, and each answers at
 * once without keeping state.
 */
using UnityEngine;

/// <summary>
/// Hears the billing plugins' answers and hands them to the level select: billing available opens
/// the purchase prompt, a purchase unlocks its level, and every failure or cancellation is told
/// in the alert.
/// </summary>
public class BillingListener : MonoBehaviour
{
	public PurchaseMenu purchaseMenu;

	/// <summary>
	/// OnDisable removes the same six handlers, so a disabled or destroyed listener stops receiving
	/// plugin events.
	/// </summary>
	void OnEnable()
	{
		IABAndroid.billingSupportedEvent += billingSupported;
		IABAndroid.purchaseSucceededEvent += purchaseSucceeded;
		IABAndroid.purchaseFailedEvent += purchaseFailed;
		IABAndroid.purchaseCancelledEvent += purchaseCancelled;
		AmazonIAP.itemDataRequestFailedEvent += itemDataRequestFailed;
		AmazonIAP.purchaseSuccessfulEvent += purchaseSuccessful;
	}

	void OnDisable()
	{
		IABAndroid.billingSupportedEvent -= billingSupported;
		IABAndroid.purchaseSucceededEvent -= purchaseSucceeded;
		IABAndroid.purchaseFailedEvent -= purchaseFailed;
		IABAndroid.purchaseCancelledEvent -= purchaseCancelled;
		AmazonIAP.itemDataRequestFailedEvent -= itemDataRequestFailed;
		AmazonIAP.purchaseSuccessfulEvent -= purchaseSuccessful;
	}

	public void billingSupported(bool supported)
	{
		if (supported)
		{
			purchaseMenu.ShowPurchaseMenu();
		}
		else
		{
			AlertPopUp.instance.InitializePopUp("noPayment");
		}
	}

	public void purchaseSucceeded(string productId)
	{
		UnlockManager.unlockManager.UnlockLevel(productId);
	}

	/// <summary>
	/// Amazon's success unlocks through UnlockLevelFire, while Android's goes through UnlockLevel.
	/// </summary>
	public void purchaseSuccessful(string sku)
	{
		UnlockManager.unlockManager.UnlockLevelFire(sku);
	}

	public void purchaseFailed(string error)
	{
		Debug.Log("Purchase failed: " + error);
		// The open purchase pop-up is closed first, then the alert names the failure.
		UnlockManager.unlockManager.purchasePopUp.SendMessage("ClosePopUp");
		AlertPopUp.instance.InitializePopUp("failedPurchase");
	}

	public void purchaseCancelled(string error)
	{
		UnlockManager.unlockManager.purchasePopUp.SendMessage("ClosePopUp");
		AlertPopUp.instance.InitializePopUp("cancelled");
	}

	public void itemDataRequestFailed()
	{
		AlertPopUp.instance.InitializePopUp("failedProduct");
	}
}
