// Stands in for the Amazon in-app purchasing Unity plug-in: nothing is ever bought.
using UnityEngine;

public class AmazonReceipt
{
	public string sku;
}

public class AmazonIAP
{
	// Set only by tests: purchases succeed instead of failing unpaid.
	public static bool paidInTests = false;

	public static void initiateItemDataRequest(string[] skus) {
		Debug.Log("AmazonIAP: initiateItemDataRequest " + string.Join(", ", skus));
	}

	public static void initiatePurchaseRequest(string sku) {
		if(paidInTests) {
			Debug.Log("AmazonIAP: initiatePurchaseRequest " + sku + " -> purchaseSuccessful");
			AmazonReceipt receipt = new AmazonReceipt();
			receipt.sku = sku;
			AmazonIAPManager.RaisePurchaseSuccessful(receipt);
		} else {
			Debug.Log("AmazonIAP: initiatePurchaseRequest " + sku + " -> purchaseFailed (not paid)");
			AmazonIAPManager.RaisePurchaseFailed("not paid");
		}
	}
}
