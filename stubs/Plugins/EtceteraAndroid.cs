// Stands in for the Etcetera Android plug-in's native alerts and review prompt: prints them and keeps the open alert.
using UnityEngine;

public class EtceteraAndroid
{
	internal static string[] openAlertButtons;

	public static void showAlert(string title, string message, string positiveButton) {
		openAlertButtons = new string[] {positiveButton};
		Debug.Log("Alert: " + title + " | " + message + " | [" + positiveButton + "]");
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton) {
		openAlertButtons = new string[] {positiveButton, negativeButton};
		Debug.Log("Alert: " + title + " | " + message + " | [" + positiveButton + "] [" + negativeButton + "]");
	}

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) {
		Debug.Log("Review prompt: " + title + " | " + message);
	}
}
