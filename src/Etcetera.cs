/*
 * Shows native Android alert dialogs and review prompts, and acts on the player's answer.
 * ShowAlert stores the alert type in the static _dialogType before opening the dialog.
 * OnAlertButtonClicked, hooked to the plugin's button event in OnEnable, reads that type back to
 * decide what the pressed button means and then resets it to Unknown. Only the most recently shown
 * alert's type is kept. Every completed level also sends a review request.
 */
using UnityEngine;

public class Etcetera : MonoBehaviour
{
	public const string reviewLink = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_STORE_ID";
	
	public enum AlertType {
		Unknown,
		ResetProgress,
		DailyUnavailable,
		PurchaseFailed,
		PurchaseSuccessful,
		RestoreFailed,
		RestoreSuccessful,
		PlayTutorial,
		VideoAdUnavailable,
		Quit
	};
	private static AlertType _dialogType = AlertType.Unknown;
	
	public GameObject AndroidManager;
	public GameObject AppleManager;
	
	void Start () {
		InitManager();
	}
	
	void OnEnable() {
		AddListeners();
		GameController.LevelCompleted += new System.EventHandler<LevelCompletedEventArgs>(OnLevelCompleted);
	}
	
	void OnDisable() {
		RemoveListeners();	
		GameController.LevelCompleted -= new System.EventHandler<LevelCompletedEventArgs>(OnLevelCompleted);
	}
	
	private static void OnAlertButtonClicked(string button) {
		// Only ResetProgress, PlayTutorial and Quit carry an action; these are the three alerts
		// shown with two buttons.
		switch(_dialogType) {
			case AlertType.ResetProgress:
				// A null button name counts as confirming, just like the positive label. Any other
				// label, such as Cancel, does nothing.
				if(button == null || string.Compare(button, "Reset") == 0) {
					DataManager.ResetProgress();
				}
				break;
			case AlertType.PlayTutorial:
				if(button == null || string.Compare(button, "Yes") == 0) {
					// Confirming restarts the selection at the first pack and puzzle before
					// changing the navigation level.
					DataManager.selectedPack = 0;
					DataManager.SelectedPuzzle = 0;
					BackgroundController.instance.NavigationLevel = 4;
				}
				break;
			case AlertType.Quit:
				if(button == null || string.Compare(button, "Exit") == 0) {
					Application.Quit();
				}
				break;
		}
		// Reset after every click, including for alert types with no action, so a later unrelated
		// click does nothing.
		_dialogType = AlertType.Unknown;
	}
	
	private void OnLevelCompleted(object sender, LevelCompletedEventArgs e) {
		AskForReviewTarget();
	}
	
	public static void ShowAlert(Etcetera.AlertType type) {
		// The type has to be stored before the dialog opens, because ShowAlertTarget switches on
		// _dialogType rather than its parameter.
		_dialogType = type;
		ShowAlertTarget(type);
	}
	
	private void InitManager() {
		Object.Instantiate(AndroidManager);
	}
	
	private void AddListeners() {
		EtceteraAndroidManager.alertButtonClickedEvent += OnAlertButtonClicked;
	}

	private void RemoveListeners() {
		EtceteraAndroidManager.alertButtonClickedEvent -= OnAlertButtonClicked;
	}
	
	private static void ShowAlertTarget(AlertType type) {
		// Every type except Unknown has a dialog; Unknown shows nothing.
		switch(_dialogType) {
			case AlertType.ResetProgress:
				EtceteraAndroid.showAlert("Reset Progress", "Are you sure you want to erase your level progress?  This action can not be undone.", "Reset", "Cancel");
				break;
			case AlertType.DailyUnavailable:
				EtceteraAndroid.showAlert("No Puzzles Available", "No puzzles available. Please verify your connection to the internet and try again.", "OK");
				break;
			case AlertType.PurchaseFailed:
				EtceteraAndroid.showAlert("Unable To Purchase Content", "There was a problem connecting to the store. Please check your connection and try again.", "OK");	
				break;
			case AlertType.PurchaseSuccessful:
				EtceteraAndroid.showAlert("Purchase Successful", "Your purchase was successful.", "OK");	
				break;
			case AlertType.RestoreFailed:
				EtceteraAndroid.showAlert("Unable To Restore Purchases", "There was a problem connecting to the store. Please check your connection and try again.", "OK");	
				break;
			case AlertType.RestoreSuccessful:
				EtceteraAndroid.showAlert("Restore Transaction", "Content restored successfully.", "OK");	
				break;
			case AlertType.Quit:
				EtceteraAndroid.showAlert("Exit", "Are you sure you want to exit the game?", "Exit", "Cancel");	
				break;
			case AlertType.PlayTutorial:
				EtceteraAndroid.showAlert("Tutorial", "Would you like to play the tutorial levels?", "Yes", "No");	
				break;
			case AlertType.VideoAdUnavailable:
				EtceteraAndroid.showAlert("Unavailable", "A video ad is currently unavailable. Please check your network connection and try again.", "OK");	
				break;
		}
	}
	
	private static void AskForReviewTarget() {
		// Runs on every completed level; the numeric arguments are passed to the plugin unchanged.
		EtceteraAndroid.askForReview(5, 48, 48, "Review Luma Link", "Enjoying Luma Link?  Please take a moment to provide a review!", false);
	}
}
