// Stands in for the Flurry Android plug-in's manager: its ad events (only "not available" is ever raised).
using System;
using UnityEngine;

public class FlurryAndroidManager : MonoBehaviour
{
#pragma warning disable 0067
	public static event Action<string> adAvailableForSpaceEvent;
	public static event Action<string> adNotAvailableForSpaceEvent;
	public static event Action<string> spaceDidReceiveAdEvent;
#pragma warning restore 0067

	internal static void RaiseAdNotAvailableForSpace(string adSpace) {
		if(adNotAvailableForSpaceEvent != null) {
			adNotAvailableForSpaceEvent(adSpace);
		}
	}
}
