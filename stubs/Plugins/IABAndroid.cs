// Stands in for the Google Play in-app billing Android plug-in: billing is supported, nothing is ever bought.
using UnityEngine;

public class IABAndroid
{
	// Set only by tests: purchases succeed instead of failing unpaid.
	public static bool paidInTests = false;

	public static void init(string publicKey) {
		Debug.Log("IAB: init -> billing supported");
		IABAndroidManager.RaiseBillingSupported(true);
	}

	public static void purchaseProduct(string productId) {
		if(paidInTests) {
			Debug.Log("IAB: purchaseProduct " + productId + " -> purchaseSucceeded");
			IABAndroidManager.RaisePurchaseSucceeded(productId, string.Empty);
		} else {
			Debug.Log("IAB: purchaseProduct " + productId + " -> purchaseFailed (not paid)");
			IABAndroidManager.RaisePurchaseFailed(productId, "not paid");
		}
	}

	public static void restoreTransactions() {
		Debug.Log("IAB: restoreTransactions -> nothing restored");
		IABAndroidManager.RaiseTransactionsRestored();
	}

	public static void stopBillingService() {
		Debug.Log("IAB: stopBillingService");
	}
}
