/*
 * Works out which store the game is built for from named marker objects in the scene, checking
 * them in a fixed order where the first one found wins. The answer is cached in static fields.
 * With no marker found the result is AppleMobile, and that is cached too, so a marker that appears
 * in a later scene has no effect. GameObject.Find only returns active objects, so an inactive
 * marker is not seen.
 */
using UnityEngine;

public class Markets : MonoBehaviour
{
	private static bool marketCalculated = false;
	private static Market calculatedMarket;
	public static Market market {
		get {
			if (!marketCalculated) {
			    var obj = GameObject.Find ("Market_AppleMobile");
			    if (obj != null) {
			        calculatedMarket = Market.AppleMobile;
			        marketCalculated = true;
			    }
				if (!marketCalculated) {
					obj = GameObject.Find ("Market_AppleMacStore");
					if (obj != null) {
						calculatedMarket = Market.AppleMacStore;
						marketCalculated = true;
					}
				}
			    if (!marketCalculated) {
			        obj = GameObject.Find ("Market_GooglePlay");
			        if (obj != null) {
			            calculatedMarket = Market.GooglePlay;
			            marketCalculated = true;
			        }
			    }
			    if (!marketCalculated) {
			        obj = GameObject.Find ("Market_BarnesNoble");
			        if (obj != null) {
			            calculatedMarket = Market.BarnesNoble;
			            marketCalculated = true;
			        }
			    }
				if (!marketCalculated) {
					obj = GameObject.Find ("Market_Amazon");
					if (obj != null) {
						calculatedMarket = Market.Amazon;
						marketCalculated = true;
					}
				}
			    if (!marketCalculated) {
			        obj = GameObject.Find ("Market_Ouya");
			        if (obj != null) {
			            calculatedMarket = Market.Ouya;
			            marketCalculated = true;
			        }
			    }
			    if (!marketCalculated) {
			        obj = GameObject.Find ("Market_Steam");
			        if (obj != null) {
			            calculatedMarket = Market.Steam;
			            marketCalculated = true;
			        }
			    }
			    // The fallback is also AppleMobile, the first marker checked.
			    if (!marketCalculated) {
			        calculatedMarket = Market.AppleMobile;
			        marketCalculated = true;
			    }
			} 
			return calculatedMarket;
		}
	}

	public const string editorMarketOverrideKey = "editorMarketOverride";
}
