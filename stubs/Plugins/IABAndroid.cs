// Stands in for the Google Play in-app billing Android plug-in: billing is supported, nothing is ever bought.
using UnityEngine;

public class IABAndroid
{
	public static void init(string publicKey) {
		Debug.Log("IAB: init -> billing supported");
		IABAndroidManager.RaiseBillingSupported(true);
	}

	public static void purchaseProduct(string productId) {
		Debug.Log("IAB: purchaseProduct " + productId + " -> purchaseFailed (not paid)");
		IABAndroidManager.RaisePurchaseFailed(productId, "not paid");
	}

	public static void restoreTransactions() {
		Debug.Log("IAB: restoreTransactions -> nothing restored");
		IABAndroidManager.RaiseTransactionsRestored();
	}

	public static void stopBillingService() {
		Debug.Log("IAB: stopBillingService");
	}
}
