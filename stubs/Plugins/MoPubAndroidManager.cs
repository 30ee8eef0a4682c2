// Stands in for the MoPub Android plug-in's manager: its ad-loaded event, never raised since no ad loads.
using System;
using UnityEngine;

public class MoPubAndroidManager : MonoBehaviour
{
#pragma warning disable 0067
	public static event Action onAdLoadedEvent;
#pragma warning restore 0067
}
