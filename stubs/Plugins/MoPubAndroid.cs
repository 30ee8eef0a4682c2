// Stands in for the MoPub Android plug-in: no ad is shown; the banner calls keep and print the banner's state.
using UnityEngine;

public enum MoPubAdPlacement
{
	MoPubAdPlacementBannerBottom
}

public class MoPubAndroid
{
	private static bool BannerCreated;
	private static bool BannerHidden;

	public static void createBanner(string adUnitId, MoPubAdPlacement placement) {
		BannerCreated = true;
		BannerHidden = false;
		Debug.Log("MoPub: createBanner " + adUnitId + " " + placement + " -> " + BannerState());
	}

	public static void hideBanner(bool hide) {
		if(BannerCreated) {
			BannerHidden = hide;
		}
		Debug.Log("MoPub: hideBanner " + hide + " -> " + BannerState());
	}

	public static void destroyBanner() {
		BannerCreated = false;
		BannerHidden = false;
		Debug.Log("MoPub: destroyBanner -> banner destroyed");
	}

	private static string BannerState() {
		if(!BannerCreated) {
			return "no banner";
		}
		return BannerHidden ? "banner hidden" : "banner shown";
	}
}
