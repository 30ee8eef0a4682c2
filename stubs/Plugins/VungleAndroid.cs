// Stands in for the Vungle Android plug-in: no video is ever available.
using UnityEngine;

public class VungleAndroid
{
	public static void init(string appId) {
		Debug.Log("Vungle: init " + appId);
	}

	public static void onPause() {
		Debug.Log("Vungle: onPause");
	}

	public static void onResume() {
		Debug.Log("Vungle: onResume");
	}

	public static bool isVideoAvailable() {
		return false;
	}

	public static void displayIncentivizedAdvert(bool showCloseButton) {
		Debug.Log("Vungle: displayIncentivizedAdvert -> no video");
	}
}
