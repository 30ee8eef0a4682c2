/*
 * Wraps Flurry analytics sessions and, on the Amazon market, Flurry interstitial ads, which
 * AdManager uses as video ads. Awake picks the key for the market before Start opens the session.
 * The session is closed on pause and opened again on resume. The static flurryAdAvailable flag
 * records whether an ad is ready: the ad-space events set it, pausing clears it, and
 * TriggerVideoAd consumes it. The static logging methods forward straight to the plugin.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flurry : MonoBehaviour
{
	public const string flurryAdSpace = "LUMA_AMAZON_KF";
	
	public GameObject AndroidManager;
	public GameObject AppleManager;
	
	public string applicationKey;
	
	protected static bool flurryAdAvailable = false;
	
	void Awake() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			// The key must be set here, in Awake, because Start and every resume pass it to
			// onStartSession.
			applicationKey = "YOUR_FLURRY_AMAZON_API_KEY";
		} else {
			applicationKey = "YOUR_FLURRY_GOOGLE_API_KEY";	
		}
		Object.Instantiate(AndroidManager);
	}
	
	void Start() {
		Begin();
	}
	
	void OnEnable() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			// Ad callbacks are hooked only on Amazon, the only market where AdManager asks Flurry
			// for video ads.
			FlurryAndroidManager.adAvailableForSpaceEvent += OnAdAvailableForSpaceEvent;
			FlurryAndroidManager.adNotAvailableForSpaceEvent += OnAdNotAvailableForSpaceEvent;
			FlurryAndroidManager.spaceDidReceiveAdEvent += OnSpaceDidReceiveAdEvent;
		}
	}
	
	void OnDisable() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			FlurryAndroidManager.adAvailableForSpaceEvent -= OnAdAvailableForSpaceEvent;
			FlurryAndroidManager.adNotAvailableForSpaceEvent -= OnAdNotAvailableForSpaceEvent;
			FlurryAndroidManager.spaceDidReceiveAdEvent -= OnSpaceDidReceiveAdEvent;
		}
	}

	/**
	 * Called when When the application looses focus or regains it
	 */
	void OnApplicationPause(bool pause) {
		if(!pause) {
			Begin();
		} else {
			FlurryAndroid.onEndSession();
			// Clearing the flag on pause means a fresh availability event is needed after resuming
			// before TriggerVideoAd will show anything.
			flurryAdAvailable = false;
		}
	}
	
	protected void OnAdAvailableForSpaceEvent(string adSpace) {
		// A fetch is requested for the same space and the ad is marked ready at once, without
		// waiting for spaceDidReceiveAdEvent.
		FlurryAndroid.fetchAdsForSpace(flurryAdSpace, FlurryAdSize.Interstitial_Landscape);
		flurryAdAvailable = true;
	}
	
	protected void OnAdNotAvailableForSpaceEvent(string adSpace) {
		
	}
	
	protected void OnSpaceDidReceiveAdEvent(string adSpace) {
		flurryAdAvailable = true;
	}
	
	private void OnLevelCompleted(object sender, LevelCompletedEventArgs e) {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile && !flurryAdAvailable) {
			FlurryAndroid.checkIfAdIsAvailable(flurryAdSpace, FlurryAdSize.Interstitial_Landscape, 1000);
		}
	}
	
	public void Begin() {
		FlurryAndroid.onStartSession(applicationKey, false, false);
	}
	
	public static void EndTimedEvent(string eventName) {
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters) {
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	public static void LogEvent(string eventName, bool isTimed) {
		FlurryAndroid.logEvent(eventName, isTimed);
	}
	
	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed) {
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}

	public static bool VideoAdAvailable() {
		return flurryAdAvailable;
	}
	
	public static bool TriggerVideoAd() {
		if(flurryAdAvailable) {
			// The flag is cleared before display, so a second call cannot show the same ad. When
			// no ad is ready, the method returns false without showing anything.
			flurryAdAvailable = false;	
			FlurryAndroid.displayAd(flurryAdSpace, FlurryAdSize.Interstitial_Landscape, 5000);
			return true;
		}
		return false;
	}
}
