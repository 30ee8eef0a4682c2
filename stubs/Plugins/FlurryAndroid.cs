// Stands in for the Flurry Android plug-in: prints sessions and events; no ad is ever available.
using System.Collections.Generic;
using UnityEngine;

public enum FlurryAdSize
{
	Interstitial_Landscape
}

public class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds) {
		Debug.Log("Flurry: onStartSession " + apiKey);
	}

	public static void onEndSession() {
		Debug.Log("Flurry: onEndSession");
	}

	public static void logEvent(string eventName, bool isTimed) {
		Debug.Log("Flurry: logEvent " + eventName + (isTimed ? " (timed)" : ""));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) {
		List<string> pairs = new List<string>();
		foreach(KeyValuePair<string, string> pair in parameters) {
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("Flurry: logEvent " + eventName + " {" + string.Join(", ", pairs) + "}" + (isTimed ? " (timed)" : ""));
	}

	public static void endTimedEvent(string eventName) {
		Debug.Log("Flurry: endTimedEvent " + eventName);
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdSize adSize) {
		Debug.Log("Flurry: fetchAdsForSpace " + adSpace);
	}

	/// <summary>
	/// Always reports not available, raising the event inside this call; the plug-in answers from
	/// the ad network through its manager's events.
	/// </summary>
	public static void checkIfAdIsAvailable(string adSpace, FlurryAdSize adSize, long timeout) {
		Debug.Log("Flurry: checkIfAdIsAvailable " + adSpace + " -> not available");
		FlurryAndroidManager.RaiseAdNotAvailableForSpace(adSpace);
	}

	public static void displayAd(string adSpace, FlurryAdSize adSize, long timeout) {
		Debug.Log("Flurry: displayAd " + adSpace + " -> no ad");
	}
}
