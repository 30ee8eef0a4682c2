// Stands in for the Amazon in-app purchasing Unity plug-in's manager: its purchase events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action<string> purchaseFailedEvent;
#pragma warning disable 0067
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
#pragma warning restore 0067

	internal static void RaisePurchaseFailed(string reason) {
		if(purchaseFailedEvent != null) {
			purchaseFailedEvent(reason);
		}
	}
}
