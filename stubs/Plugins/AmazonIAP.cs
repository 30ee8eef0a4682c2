// Stands in for the Amazon in-app purchasing Unity plug-in: nothing is ever bought.
using UnityEngine;

public class AmazonReceipt
{
	public string sku;
}

public class AmazonIAP
{
	public static void initiateItemDataRequest(string[] skus) {
		Debug.Log("AmazonIAP: initiateItemDataRequest " + string.Join(", ", skus));
	}

	public static void initiatePurchaseRequest(string sku) {
		Debug.Log("AmazonIAP: initiatePurchaseRequest " + sku + " -> purchaseFailed (not paid)");
		AmazonIAPManager.RaisePurchaseFailed("not paid");
	}
}
