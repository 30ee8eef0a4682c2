/*
 * Maps the runtime platform to an operating system and caches the answer in static fields.
 */
using UnityEngine;
using System;

public class OperatingSystems : MonoBehaviour
{
	private static bool osCalculated = false;
	private static OperatingSystem calculatedOS;
	public static OperatingSystem operatingSystem {
		get {
			if (!osCalculated) {
			    if (Application.platform == RuntimePlatform.IPhonePlayer) {
			        calculatedOS = OperatingSystem.iOS;
			        osCalculated = true;
			    } else if (Application.platform == RuntimePlatform.Android) {
					calculatedOS = OperatingSystem.Android;
					osCalculated = true;
				} else {
			        // Other platforms cache nothing, so each read checks again and returns
			        // whatever calculatedOS already holds.
			        osCalculated = false;
			    }
			} 
			return calculatedOS;
		}
	}
	public const string editorOSOverrideKey = "editorOSOverride";
}
