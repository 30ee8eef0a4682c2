/*
 * Controls ads on Android: a bottom banner through MoPub, and rewarded video through Vungle or, on
 * the Amazon market, through Flurry. Static state is shared across calls (showAds, showBanner,
 * bannerSize and two generated interface sprites), so other code can call Load, ShowBanner and
 * ShowVideoAd without an instance. Awake reads the purchase state, Start creates the native
 * managers and the banner, and OnEnable hooks the purchase and plugin events. A successful
 * purchase turns ads off for the rest of the session, destroys the banner and both sprites, and
 * zeroes bannerSize so layout code reserves no room.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {
	
	/**
	 * Events occuring within this object
	 */
	public static System.EventHandler VideoAdCompleted;
	
	/**
	 * Reference to GameObjects
	 */
	public GameObject AppleMoPubManager;
	public GameObject AppleVungleManager;
	public GameObject AndroidMoPubManager;
	public GameObject AndroidVungleManager;
	
	/**
	 * Whether or not to actually show an ad for this session
	 */
	public static bool showAds;
	
	/**
	 * The size in points of the banner
	 */
	public static Vector2 bannerSize;
	
	/**
	 * A temporary solution to justify an offset for the banner below the game board.
	 */
	private static Prop_InterfaceNineSliceSprite bannerArea;
	private static Prop_InterfaceSprite removeAdNotice;
	public static bool showBanner = true;
	
	/**
	 * Initialization
	 */
	void Awake() {
		// Ads stay off for the whole session once any content has been bought; the value is read
		// once here and is changed later only by OnPurchaseSuccessfulEvent.
		showAds = !PurchaseManager.PurchasedContent;
	}
	
	void Start() {
		InitManager();
	}
	
	void OnEnable() {
		PurchaseManager.PurchaseSuccessfulEvent += new System.EventHandler(OnPurchaseSuccessfulEvent);
		AddListeners();
	}
	
	void OnDisable() {
		PurchaseManager.PurchaseSuccessfulEvent -= new System.EventHandler(OnPurchaseSuccessfulEvent);
		RemoveListeners();
	}
	
	/**
	 * Called when When the application looses focus or regains it
	 */
	void OnApplicationPause(bool pause) {
		if(!pause) {
			ResumeTarget();
		} else {
			PauseTarget();
		}
	}
	
	void OnPurchaseSuccessfulEvent(object sender, System.EventArgs e) {
		showAds = false;
		bannerSize = Vector2.zero;
		RemoveAdsTarget();
		if(bannerArea != null) {
			GameObject gameobject = bannerArea.gameObject;
			// The static reference is cleared before Destroy so that Load and ShowBanner see null
			// afterwards instead of a destroyed component.
			bannerArea = null;
			Destroy(gameobject);
		}
		if(removeAdNotice != null) {
			GameObject gameobject = removeAdNotice.gameObject;
			removeAdNotice = null;
			Destroy(gameobject);
		}
	}
	
	/**
	 * Loads the banner
	 */
	public static void Load() {
		// When ads are off, bannerSize is zeroed so callers lay out with no banner gap. Otherwise
		// the size is recomputed on every call, but the strip and the notice are built only once
		// because the static fields keep them.
		if(!showAds) {
			bannerSize = Vector2.zero;
			return;	
		} 
		DetermineBannerSize();
		if(bannerArea == null) {
			GameObject gameObject = new GameObject("Banner Area");
			bannerArea = gameObject.AddComponent<Prop_InterfaceNineSliceSprite>();
			bannerArea.SetAtlasNameAtIndex("LumaLink/Black", 0);
			bannerArea.TopLeftCap = new Vector2(2f, 2f);
			bannerArea.BottomRightCap = new Vector2(2f, 2f);
			// The strip spans the full screen width at the computed banner height, anchored to the
			// bottom where the native banner is created.
			bannerArea.Size = new Vector2(Screen.width, bannerSize.y);
			bannerArea.AnchorPoint = AnchorPoint.BottomMiddle;
			bannerArea.VerAlignment = VerAlignment.Bottom;
			bannerArea.AutoPosition(-450);
			bannerArea.UpdateMesh();
			bannerArea.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		}
		if(removeAdNotice == null) {
			GameObject gameObject = new GameObject("Remove Ads Notice");
			removeAdNotice = gameObject.AddComponent<Prop_InterfaceSprite>();
			removeAdNotice.SetAtlasNameAtIndex("LumaLink/RemoveAdsLabel", 0);
			removeAdNotice.AnchorPoint = AnchorPoint.BottomMiddle;
			removeAdNotice.VerAlignment = VerAlignment.Bottom;
			removeAdNotice.IsAutoScaled = true;
			removeAdNotice.ScaleTarget = ScaleTarget.MinAxis;
			removeAdNotice.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
			// The notice is centred horizontally with its bottom at the banner's top edge (y
			// equals the banner height), and it starts hidden until ShowHowToRemoveAds(true) is
			// called.
			removeAdNotice.transform.localPosition = new Vector3(Screen.width * .5f, bannerSize.y, -160);
			ShowHowToRemoveAds(false);
		}
	}
	
	public static void ShowHowToRemoveAds(bool show) {
		// Does nothing when ads are off, because Load never creates the notice in that case.
		if(removeAdNotice == null) {
			return;	
		}
		removeAdNotice.gameObject.SetActiveRecursively(show);
	}
	
	/**
	 * Shows or hides the banner
	 */
	public static void ShowBanner(bool shouldShow) {
		// The requested state is stored even when ads are off, so OnMoPubAdLoadedEvent can apply
		// it whenever a banner finishes loading.
		showBanner = shouldShow;
		if(showAds) {
			ShowBannerTarget(shouldShow);
			if(bannerArea) {
				if(shouldShow) {
					// Only the strip's z depth changes: -450 when shown and 50 when hidden. The x
					// and y values set by AutoPosition are kept.
					bannerArea.transform.localPosition = new Vector3(bannerArea.transform.localPosition.x, bannerArea.transform.localPosition.y, -450);
				} else {
					bannerArea.transform.localPosition = new Vector3(bannerArea.transform.localPosition.x, bannerArea.transform.localPosition.y, 50);
				}
			}
		}
	}
	
	/**
	 * Returns true if a video ad is available.
	 */
	public static bool VideoAdAvailable() {
		return VideoAdAvailableTarget();	
	}
	
	public static void ShowVideoAd() {
		if(VideoAdAvailable()) {
			TriggerVideoAdTarget();
		} else {
			// When no video is ready, the request is logged to analytics and the player sees the
			// VideoAdUnavailable alert instead.
			Flurry.LogEvent("s_VideoUnavailable", false);
			Etcetera.ShowAlert(Etcetera.AlertType.VideoAdUnavailable);	
		}
	}
	
	private void InitManager() {
		// The MoPub manager object is created in every market, even when ads are off.
		Object.Instantiate(AndroidMoPubManager);
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			// On Amazon, an ad-free session returns here, and Vungle is never set up; video ads
			// there go through Flurry.
			if(!showAds) {
				return;	
			}
			// Screens at least 728 pixels wide get the 728x90 unit and narrower ones get the
			// 320x50 unit; DetermineBannerSize uses the same threshold.
			if(Screen.width >= 728) {
				MoPubAndroid.createBanner("YOUR_MOPUB_AMAZON_728X90_AD_UNIT_ID", MoPubAdPlacement.MoPubAdPlacementBannerBottom); // 728x90
			} else {
				MoPubAndroid.createBanner("YOUR_MOPUB_AMAZON_320X50_AD_UNIT_ID", MoPubAdPlacement.MoPubAdPlacementBannerBottom); // 320x50
			}
		} else {
			if(showAds) {
				if(Screen.width >= 728) {
					MoPubAndroid.createBanner("YOUR_MOPUB_GOOGLE_728X90_AD_UNIT_ID", MoPubAdPlacement.MoPubAdPlacementBannerBottom); // 728x90
				} else {
					MoPubAndroid.createBanner("YOUR_MOPUB_GOOGLE_320X50_AD_UNIT_ID", MoPubAdPlacement.MoPubAdPlacementBannerBottom); // 320x50
				}
			}
			// Outside Amazon, Vungle is initialized even after a purchase, so rewarded video stays
			// available when banners are gone.
			Object.Instantiate(AndroidVungleManager);
			VungleAndroid.init("YOUR_VUNGLE_APP_ID");
		}
	}
	
	private void AddListeners() {
		MoPubAndroidManager.onAdLoadedEvent += OnMoPubAdLoadedEvent;
		VungleAndroidManager.onVungleViewEvent += OnVungleViewEvent;
	}
	
	private void RemoveListeners() {
		MoPubAndroidManager.onAdLoadedEvent -= OnMoPubAdLoadedEvent;
		VungleAndroidManager.onVungleViewEvent -= OnVungleViewEvent;
	}
	
	private void PauseTarget() {
		// Pause and resume are forwarded to Vungle only outside Amazon, which matches where
		// InitManager initializes it.
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			return;	
		}
		VungleAndroid.onPause();
	}
	
	private void ResumeTarget() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			return;	
		}
		VungleAndroid.onResume();
	}
	
	/**
	 * Shows or hides the banner
	 */
	private static void ShowBannerTarget(bool shouldShow) {
		MoPubAndroid.hideBanner(!shouldShow);
	}
	
	private static void DetermineBannerSize() {
		float height = 0;
		if(Screen.width >= 728) {
			// Height scales with width and is never below the unit's native height. The arithmetic
			// is integer: a width of 1024 gives 92160/728 = 126. A width of 480 gives 24000/320 =
			// 75, and a width of 240 gives 37, which is raised to 50.
			height = Mathf.Max((Screen.width * 90) / 728, 90);
		} else {
			height = Mathf.Max((Screen.width * 50) / 320, 50);
		}
		bannerSize = new Vector2(Screen.width, height);
	}
	
	private void RemoveAdsTarget() {
		MoPubAndroid.destroyBanner();
	}
	
	/**
	 * Triggers a video ad.
	 */
	private static void TriggerVideoAdTarget() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			Flurry.TriggerVideoAd();
		} else {
			VungleAndroid.displayIncentivizedAdvert(true);
		}
	}
	
	/**
	 * Returns true if a video ad is available.
	 */
	private static bool VideoAdAvailableTarget() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			return Flurry.VideoAdAvailable();
		}
		return VungleAndroid.isVideoAvailable();
	}
	
	private void OnMoPubAdLoadedEvent() {
		// A banner that finishes loading is shown or hidden again to match the last ShowBanner
		// call.
		ShowBannerTarget(showBanner);
	}
	
	/**
	 * Called when a vungle event occurs
	 */
	private void OnVungleViewEvent(double watched, double length) {		
		// The completion event fires only when the watched time exactly equals the ad length, so a
		// partly watched ad raises nothing.
		if(watched.Equals(length) && VideoAdCompleted != null) {
			VideoAdCompleted.Invoke(this, System.EventArgs.Empty);
		}
	}
}
