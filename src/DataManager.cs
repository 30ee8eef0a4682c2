/*
 * Keeps the player's progress for every puzzle pack and for the daily pack in static state. Load
 * restores it from encrypted prefs, and Save writes it back as one JSON blob. Load must run before
 * anything reads puzzlePacks, and packs missing from the save are built from resource files and
 * then saved at once. The hint token count is kept under its own encrypted key, apart from that
 * blob. The static constructor subscribes to level completion, so every win updates best moves,
 * sends analytics and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataManager {
	public static List<PackInfo> puzzlePacks;
	/// <summary>
	/// A value of -1 selects the daily pack; any other value indexes puzzlePacks.
	/// </summary>
	public static int selectedPack = 0;
	public static int SelectedPuzzle {
		get {
			return CurrentPack.lastPlayed;
		}
		// Every assignment saves, so a wrapping NextPuzzle or PreviousPuzzle saves twice.
		set {
			CurrentPack.lastPlayed = value;
			Save();
		}
	}
	public static PackInfo CurrentPack {
		get {
			if (selectedPack == -1) {
				return DailyPack;
			}
			return puzzlePacks[selectedPack];
		}
	}
	public static PuzzleInfo CurrentPuzzle {
		get {
			return CurrentPack.packData[SelectedPuzzle];
		}
	}
	/// <summary>
	/// The order here fixes the pack indices used for purchases, UnlockLevelPack and the per-pack
	/// unlock keys; index 0 is the tutorial pack.
	/// </summary>
	public static string[] packNames = new string[] {"TutorialPack", "Pack1", "Pack4", "Pack2", "Pack5", "Pack3", "Pack6", "Pack7", "2012_12", "2013_01"};
	public static int dailyIndex = 8;
	private static PackInfo _dailyPack = null;
	/// <summary>
	/// Loads fresh daily content only when no saved daily data was restored; LoadSavedPacks clears
	/// the cache so that a new Load decides again.
	/// </summary>
	public static PackInfo DailyPack {
		get {
			if (_dailyPack != null) {
				return _dailyPack;
			}
			// Daily pack hasn't been loaded from saved info
			// So it loads for the first time
			_dailyPack = DailyContentLoader.LoadDailyPack();
			return _dailyPack;
		}
		set {
			_dailyPack = value;
		}
	}
	public static int SolversAvailable {
		get {
			// A player with no stored count starts with 3 tokens.
			return EncryptedPlayerPrefs.GetInt("Solvers", 3);
		}
	}


	static DataManager() {
		GameController.LevelCompleted += OnLevelCompleted;
	}

	/// <summary>
	/// Rebuilds the list in packNames order, matching saved entries by pack name, so adding a name
	/// keeps existing progress and loads only the new pack from resources.
	/// </summary>
	public static void Load() {
		puzzlePacks = new List<PackInfo>();
		
		Dictionary<string, PackInfo> savedPacks = LoadSavedPacks();
		
		// Don't actually save if we don't have to
		bool needToSave = false;
		for (int i = 0; i < packNames.Length; ++i) {
			if (savedPacks.ContainsKey(packNames[i])) {
				puzzlePacks.Add (savedPacks[packNames[i]]);
			} else {
				needToSave = true;
				puzzlePacks.Add(LoadPackInfo(i));
			}
		}
		
		if (needToSave) {
			Save();
		}
	}
	
	/// <summary>
	/// Needs puzzlePacks to be loaded first; reading DailyPack here may load the daily content for
	/// the first time.
	/// </summary>
	public static void Save() {
		Hashtable packSaveData = new Hashtable();
		ArrayList packArray = new ArrayList(puzzlePacks.Count);
		for (int i = 0; i < puzzlePacks.Count; ++i) {
			packArray.Add(puzzlePacks[i].Save());
		}
		
		packSaveData.Add("packs", packArray);
		packSaveData.Add("dailyPack", DailyPack.Save());
		EncryptedPlayerPrefs.SetString("SavedPacks", packSaveData.toJson());
		
		// Make sure we aren't left with an unencrypted save
		if (PlayerPrefs.HasKey("savedData")) {
			PlayerPrefs.DeleteKey("savedData");
		}
	}
	
	public static void NextPuzzle() {
		DataManager.SelectedPuzzle++;
		
		// For example, in a pack of 10 puzzles, moving past index 9 gives 10, which wraps back to
		// 0.
		if (SelectedPuzzle >= CurrentPack.packData.Count) {
			SelectedPuzzle = 0;
		}
	}
	
	public static void PreviousPuzzle() {
		DataManager.SelectedPuzzle--;
		
		if (SelectedPuzzle < 0) {
			SelectedPuzzle = CurrentPack.packData.Count - 1;
		}
	}
	
	public static int StatusForPuzzle(int puzzleIndex) {
		PuzzleInfo info = CurrentPack.packData[puzzleIndex];
		return info.State;
	}
	
	public static void ResetProgress() {
		Flurry.LogEvent("m_About_ResetProgress", false);
		
		for (int i = 0; i < packNames.Length; ++i) {
			puzzlePacks[i].ResetProgress();
		}
		
		DataManager.DailyPack.ResetProgress();
		
		Save();
	}
	
	/// <summary>
	/// Sums completedPuzzles pack by pack and stops once the total is reached; a minimum of zero or
	/// less is always met.
	/// </summary>
	public static bool TestPuzzleProgress(int minPuzzlesCompleted) {
		int completed = 0;
		
		for (int i = 0; i < puzzlePacks.Count; ++i) {
			PackInfo pack = puzzlePacks[i];
			completed += pack.completedPuzzles;
			
			if (completed >= minPuzzlesCompleted) {
				break;
			}
		}
		
		return (completed >= minPuzzlesCompleted);
	}
	
	public static void UseSolver() {
		// Returns early when the current puzzle already shows hints, so each puzzle costs at most
		// one token.
		if (puzzlePacks == null || CurrentPuzzle.hintsActivated) {
			return;
		}
		
		int solvers = SolversAvailable;
		if (solvers <= 0) { return; }
		
		Dictionary<string, string> solversParams = new Dictionary<string, string>();
		solversParams.Add("Raw Level Name", CurrentPuzzle.name);
		Flurry.LogEventWithParameters("s_PlayerUsesSolver", solversParams, false);
		
		// The count is above zero here, so the clamp only keeps the stored value from going
		// negative.
		solvers = Mathf.Clamp(solvers - 1, 0, int.MaxValue);
		
		EncryptedPlayerPrefs.SetInt("Solvers", solvers);
		if (solvers == 0) {
			Flurry.LogEvent("s_OuttaSolvers", false);
		}
		
		CurrentPuzzle.hintsActivated = true;
		Save();
	}
	
	/// <summary>
	/// A count of 1 or less is logged as a video reward; a larger count is logged as a purchase
	/// along with its size.
	/// </summary>
	public static void AddSolvers(int count) {
		int solvers = SolversAvailable;
		solvers += count;
		EncryptedPlayerPrefs.SetInt("Solvers", solvers);
		
		if (count > 1) {
			Dictionary<string, string> solversParam = new Dictionary<string, string>();
			solversParam.Add("Pack", count.ToString());
			Flurry.LogEventWithParameters("s_PurchaseIAP", solversParam, false);
		} else {
			Flurry.LogEvent("s_CompleteVideo", false);
		}
	}
	
	public static void UnlockLevelPack(int index) {
		// An index past the end of the list is ignored, and an already unlocked pack is left
		// alone, so repeat calls do not save again.
		if (puzzlePacks == null || puzzlePacks.Count <= index) { return; }
		
		if (puzzlePacks[index].locked) {
			puzzlePacks[index].locked = false;
			puzzlePacks[index].UpdateStatus();
			EncryptedPlayerPrefs.SetInt(packNames[index], 1);
			Save();
		}
	}
	
	
	// HELPERS
	private static Dictionary<string, PackInfo> LoadSavedPacks() {
		Dictionary<string, PackInfo> dict = new Dictionary<string, PackInfo>();
		
		// Get the json save data
		string dataStr = EncryptedPlayerPrefs.GetString("SavedPacks", string.Empty);
		
		if (dataStr.Length == 0) {
			// Test the old fashioned save data file
			dataStr = PlayerPrefs.GetString("savedData", string.Empty);
		}
		
		if (dataStr.Length == 0) {
			// return an empty dictionary
			// This player is new
			return dict;
		}
		
		// Convert the saved data back to C# types
		Hashtable packSaveData = dataStr.hashtableFromJson();
		// Each entry becomes a PackInfo; if two entries share a pack name, the first one is kept.
		ArrayList packArray = (ArrayList)packSaveData["packs"];
		
		for (int i = 0; i < packArray.Count; ++i) {
			
			Hashtable packData = (Hashtable)packArray[i];
			PackInfo pack = new PackInfo(packData);
			if (!dict.ContainsKey(pack.packName)) {
				dict.Add(pack.packName, pack);
			}
		}
		
		// Stays null when the save has no daily data, so DailyPack then loads fresh content.
		_dailyPack = null;
		if (packSaveData.ContainsKey("dailyPack")) {
			Hashtable dailyData = (Hashtable)packSaveData["dailyPack"];
			_dailyPack = new PackInfo(dailyData);
		}
		
		
		return dict;
		
	}
	
	/// <summary>
	/// A missing resource file is only logged and the PackInfo is still built from it; the pack is
	/// locked unless a purchase of that index is recorded.
	/// </summary>
	private static PackInfo LoadPackInfo(int packIndex)
	{
		// Load the Resource file
		TextAsset file = Resources.Load (packNames[packIndex], typeof (TextAsset)) as TextAsset;
		
		if (file == null) {
			Debug.Log("No textFile for name: " + packNames[packIndex]);
		}
		
		PackInfo info = new PackInfo(file);
		
		info.locked = !PurchaseManager.DidPurchasePack(packIndex);
		info.LoadStatus();
		
		return info;
	}
	
	private static void OnLevelCompleted(object sender, LevelCompletedEventArgs e) {
		if (CurrentPack == null) return;
		
		PuzzleInfo puzzle = CurrentPack.packData[SelectedPuzzle];
		
		// Records a result only when the completed level is the selected puzzle, but Save runs
		// either way.
		if (string.Compare(e.LevelName, puzzle.name) == 0) {
			// A bestMoves of -1 means never solved; with a best of 12, a win in 10 records 10 and
			// recomputes the pack status, while a win in 14 keeps 12.
			bool isFirstWin = (puzzle.bestMoves == -1);
			if (e.MoveCount < puzzle.bestMoves || isFirstWin) {
				puzzle.bestMoves = e.MoveCount;
				CurrentPack.UpdateStatus();
			}
		
			// Every pack but the tutorial (index 0) logs moves over perfect, the daily pack (-1)
			// included; the tutorial logs one event per level number.
			if (selectedPack != 0) {
				Dictionary<string, string> movesParams = new Dictionary<string, string>();
				// With perfect 8 and 11 moves, "3" is logged.
				int movesOverPerfect = e.MoveCount - puzzle.perfect;
				movesParams.Add("Results", movesOverPerfect.ToString());
				Flurry.LogEventWithParameters("g_MovesOverPerfect", movesParams, false);
				
				if (isFirstWin) {
					string resultsEventId = (CurrentPack == DailyPack) ? "g_Daily_UniqueResults" : "g_Normal_UniqueResults";
					movesParams = new Dictionary<string, string>();
					movesParams.Add("Results", (e.MoveCount == puzzle.perfect) ? "Perfect" : "Complete");
					Flurry.LogEventWithParameters(resultsEventId, movesParams, false);
				}
			} else {
				// Event names count levels from 1; the puzzle at index 6, the seventh, also
				// reports whether it was solved perfectly.
				string eventId = string.Format("t_level{0}", SelectedPuzzle + 1);
				if (SelectedPuzzle == 6) {
					Dictionary<string, string> resultsParams = new Dictionary<string, string>();
					string eventParam = (e.MoveCount == puzzle.perfect) ? "Perfect" : "Complete";
					resultsParams.Add("Results", eventParam);
					Flurry.LogEventWithParameters(eventId, resultsParams, false);
				} else {
					Flurry.LogEvent(eventId, false);
				}
			}
		}
		
		Save();
	}
}
