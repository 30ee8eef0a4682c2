/*
 * Models one puzzle pack and its per-puzzle progress. A pack can be built from a text asset with
 * one puzzle per line, or restored from the hashtable that Save writes. LoadStatus recounts
 * completed and perfect puzzles and derives the pack status from them. UpdateStatus does the same,
 * then compares old and new state to log Flurry events, with one path for the daily pack and one
 * for other packs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MyExtensions {
    /// <summary>
    /// Linear scan that returns the first index whose string compares equal to item, or -1 when no
    /// entry matches.
    /// </summary>
    public static int IndexOf(this string[] str, string item) {
        int toReturn = -1;
        int size = str.Length;
        for(int i = 0; i < size; ++i) {
            if(string.Compare(str[i], item) == 0) {
                toReturn = i;
                break;
            }
        }
        return toReturn;
    }
}

public class PackInfo {
    public string packName; // the name of the pack on disk (without the .txt extension)
    public List<PuzzleInfo> packData;
    public bool locked;
    public PackStatus status;
    public int puzzleCount;
    public int completedPuzzles;
    public int perfectPuzzles;
	public int lastPlayed;

    public PackInfo() {
        packData = new List<PuzzleInfo>();
    }

    public PackInfo(TextAsset asset) {
        packName = asset.name;
        // Splitting on '\r' and '\n' separately leaves empty entries between CRLF pairs, and the
        // length check below drops them. This constructor does not call LoadStatus, so the counts
        // and status stay at their defaults until it runs.
        string[] lines = asset.text.Split(new char[] {'\r', '\n'});
        packData = new List<PuzzleInfo>(lines.Length);
        int size = lines.Length;
        for(int i = 0; i < size; ++i) {
            if(lines[i].Length > 0) {
                packData.Add(new PuzzleInfo(lines[i]));
            }
        }
    }

    public PackInfo(Hashtable hashTable) {
        Load(hashTable);
    }

    /// <summary>
    /// Stores only name, puzzles, lock flag and last played under short keys. The counts and status
    /// are not saved, because Load rebuilds them through LoadStatus.
    /// </summary>
    public Hashtable Save() {
        Hashtable packInfo = new Hashtable();
        packInfo.Add("n", packName);

        ArrayList puzzleInfoArray = new ArrayList(packData.Count);
        int size = packData.Count;
        for(int i = 0; i < size; ++i) {
            puzzleInfoArray.Add(packData[i].Save());
        }
        packInfo.Add("d", puzzleInfoArray);
        packInfo.Add("l", locked);
		packInfo.Add("i", lastPlayed);

        return packInfo;
    }

    // hashTable should be my packInfo hashtable
    public void Load(Hashtable hashTable) {
        packName = System.Convert.ToString(hashTable["n"]);
        ArrayList puzzleInfoArray = (ArrayList)hashTable["d"];
        packData = new List<PuzzleInfo>(puzzleInfoArray.Count);
        int size = puzzleInfoArray.Count;
        for(int i = 0; i < size; ++i) {
            Hashtable hashtable = (Hashtable)puzzleInfoArray[i];
            // A saved puzzle entry that has a "j" key is restored as a DailyPuzzleInfo, and any
            // other entry as a plain PuzzleInfo.
            packData.Add(hashtable.ContainsKey("j") ? new DailyPuzzleInfo(hashtable) : new PuzzleInfo(hashtable));
        }
        locked = System.Convert.ToBoolean(hashTable["l"]);
		// "i" may be absent. In that case lastPlayed keeps whatever value it already held.
		if (hashTable.ContainsKey("i")) {
			lastPlayed = System.Convert.ToInt32(hashTable["i"]);
		}

        LoadStatus();
    }

    public void UpdateStatus() {
        PackStatus oldStatus = status;
        // Completion is captured before LoadStatus recounts, so the analytics can detect
        // thresholds crossed by this update. An empty pack yields 0 here instead of dividing by
        // zero.
        float oldCompletion = (puzzleCount > 0) ? (float)completedPuzzles / (float)puzzleCount : 0.0f;

        LoadStatus();
        HandleFlurryAnalytics(oldStatus, oldCompletion);
    }

    public void LoadStatus() {
        puzzleCount = packData.Count;
        completedPuzzles = 0;
        perfectPuzzles = 0;

        for(int i = 0; i < puzzleCount; ++i) {
            if(packData[i].Completed) {
                ++completedPuzzles;
            }
            // Perfect is counted on its own, without checking Completed.
            if(packData[i].bestMoves == packData[i].perfect) {
                ++perfectPuzzles;
            }
        }

        // The checks run in priority order. An unlocked empty pack has 0 == 0 perfect puzzles and
        // so gets Perfect.
        if(locked) {
            status = PackStatus.Locked;
        } else if(perfectPuzzles == puzzleCount) {
            status = PackStatus.Perfect;
        } else if(completedPuzzles == puzzleCount) {
            status = PackStatus.Complete;
        } else if(completedPuzzles > 0) {
            status = PackStatus.Incomplete;
        } else {
            status = PackStatus.Unplayed;
        }
    }

    public void ResetProgress() {
        // This tests the cached status, not the locked field, so it reflects the last LoadStatus.
        if(status == PackStatus.Locked) { // Do not reset progress or unlock a locked pack
            return;
        }

        status = PackStatus.Unplayed;
        completedPuzzles = 0;
        perfectPuzzles = 0;
		lastPlayed = 0;

        int size = packData.Count;
        for(int i = 0; i < size; ++i) {
            packData[i].ResetProgress();
        }
    }

    private void DailyAnalytics(PackStatus oldStatus, float oldCompletion) {
        if(oldStatus != PackStatus.Complete && status == PackStatus.Complete) { // First complete
            Flurry.LogEvent("dp_DailyComplete", false);
        }
    }

    private void BundledAnalytics(PackStatus oldStatus, float oldCompletion) {
        // Packs missing from packNames (-1) and the pack at index 0 send no events.
        int index = DataManager.packNames.IndexOf(packName);
        if(index <= 0) {
            return;
        }
        string eventName = string.Format("lp_{0}_Status", packName);
        Dictionary<string, string> eventParams = new Dictionary<string, string>();

        float newCompletion = (float)completedPuzzles / (float)puzzleCount;
        // Later matches overwrite "Status", so only the last threshold crossed is reported. For
        // example, going from 0.2 to 0.6 matches both 25% and 50%, and the event reports "50%
        // levels completed".
        if(oldCompletion < 0.25f && newCompletion >= 0.25f) { // quarter
            eventParams["Status"] = "25% levels completed";
        }
        if(oldCompletion < 0.50f && newCompletion >= 0.50f) { // half
            eventParams["Status"] = "50% levels completed";
        }
        if(oldStatus != PackStatus.Incomplete && status == PackStatus.Incomplete) { // First level completed
            eventParams["Status"] = "Started";
        }
        if(oldStatus != PackStatus.Complete && status == PackStatus.Complete) { // First completed
            eventParams["Status"] = "Complete";
        }
        if(oldStatus != PackStatus.Perfect && status == PackStatus.Perfect) { // First completed perfectly
            eventParams["Status"] = "Perfect";
        }
        if(eventParams.Count > 0) {
            Flurry.LogEventWithParameters(eventName, eventParams, false);
        }
    }

    private void HandleFlurryAnalytics(PackStatus oldStatus, float oldCompletion) {
        // This is a reference comparison: only the exact DailyPack object takes the daily path.
        if(this == DataManager.DailyPack) {
            DailyAnalytics(oldStatus, oldCompletion);
        } else {
            BundledAnalytics(oldStatus, oldCompletion);
        }
    }
}
