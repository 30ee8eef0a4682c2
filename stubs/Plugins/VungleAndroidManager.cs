// Stands in for the Vungle Android plug-in's manager: its view event (watched, length), never raised since no video plays.
using System;
using UnityEngine;

public class VungleAndroidManager : MonoBehaviour
{
#pragma warning disable 0067
	public static event Action<double, double> onVungleViewEvent;
#pragma warning restore 0067
}
