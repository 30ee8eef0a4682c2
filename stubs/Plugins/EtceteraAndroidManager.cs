// Stands in for the Etcetera Android plug-in's manager: raises the alert button event when the host answers the open alert.
using System;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;

	// Called by the Player's "alert BUTTON" command, as a tap on that button of the device's dialog.
	public static void AnswerAlert(string button) {
		if(EtceteraAndroid.openAlertButtons == null) {
			Debug.Log("Alert: no alert is open");
			return;
		}
		string clicked = Array.Find(EtceteraAndroid.openAlertButtons, b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
		if(clicked == null) {
			Debug.Log("Alert: no button " + button + " on the open alert");
			return;
		}
		EtceteraAndroid.openAlertButtons = null;
		Debug.Log("Alert: clicked [" + clicked + "]");
		if(alertButtonClickedEvent != null) {
			alertButtonClickedEvent(clicked);
		}
	}
}
