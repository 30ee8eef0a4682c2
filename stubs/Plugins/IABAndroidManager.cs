// Stands in for the Google Play in-app billing Android plug-in's manager: its billing events.
using System;
using UnityEngine;

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseFailedEvent;
#pragma warning disable 0067
	/// <summary>
	/// This stub never raises purchaseSucceededEvent, purchaseCancelledEvent or
	/// transactionRestoreFailedEvent, unlike the plug-in, which raises them on the billing
	/// service's replies.
	/// </summary>
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;
#pragma warning restore 0067

	internal static void RaiseBillingSupported(bool isSupported) {
		if(billingSupportedEvent != null) {
			billingSupportedEvent(isSupported);
		}
	}

	internal static void RaisePurchaseFailed(string productId, string reason) {
		if(purchaseFailedEvent != null) {
			purchaseFailedEvent(productId, reason);
		}
	}

	internal static void RaiseTransactionsRestored() {
		if(transactionsRestoredEvent != null) {
			transactionsRestoredEvent();
		}
	}
}
