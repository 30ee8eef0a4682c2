/*
 * Moves generated puzzle files out of the Original and SmartClean folders into Keep or Kill
 * folders once, when the component starts. Each assigned list asset is split on newlines, and
 * every line is taken as a file name without its .txt extension. The two copies of each puzzle are
 * moved independently, and a failed move is logged without stopping the loop. Keeps are processed
 * before kills.
 */
using UnityEngine;

public class PuzzleSorter : MonoBehaviour {
    public TextAsset keepList;
    public TextAsset killList;

    /// <summary>
    /// Source folders; each list entry is appended to these with a .txt suffix.
    /// </summary>
    private string baseOriginal = "Assets/GeneratedPuzzles/Original/";
    private string baseSmartClean = "Assets/GeneratedPuzzles/SmartClean/Resources/";

	void Start () {
        SortPuzzles();
	}

    private void SortPuzzles()
    {
        if (keepList)
        {
            MoveKeeps();
        }
        if (killList)
        {
            MoveKills();
        }
    }

    private void MoveKeeps()
    {
        string destOriginal = "Assets/GeneratedPuzzles/Keep/Original/";
        string destSmartClean = "Assets/GeneratedPuzzles/Keep/SmartClean/Resources/";
        // A trailing newline in the list yields an empty entry, whose move fails and is logged.
        string[] arr = keepList.text.Replace("\r", "").Split('\n');
        for (int i = 0; i < arr.Length; i++)
        {
            string srcO = string.Format("{0}{1}.txt", baseOriginal, arr[i]);
            string srcSC = string.Format("{0}{1}.txt", baseSmartClean, arr[i]);
            string destO = string.Format("{0}{1}.txt", destOriginal, arr[i]);
            string destSC = string.Format("{0}{1}.txt", destSmartClean, arr[i]);

            // Each move has its own try so that a puzzle missing from one folder still has its
            // other copy moved. File.Move also throws when the destination file already exists.
            try
            {
                System.IO.File.Move(srcO, destO);
            }
            catch
            {
                Debug.Log("Error moving: " + arr[i]);
            }
            try
            {
                System.IO.File.Move(srcSC, destSC);
            }
            catch
            {
                Debug.Log("Error moving: " + arr[i]);
            }
        }

        // Printed after the loop no matter how many moves failed.
        Debug.Log("Moved Keeps Successfully");
    }
    /// <summary>
    /// Same steps as MoveKeeps, but the files go to the Kill folders.
    /// </summary>
    private void MoveKills()
    {
        string destOriginal = "Assets/GeneratedPuzzles/Kill/Original/";
        string destSmartClean = "Assets/GeneratedPuzzles/Kill/SmartClean/";
        string[] arr = killList.text.Replace("\r", "").Split('\n');
        for (int i = 0; i < arr.Length; i++)
        {
            string srcO = string.Format("{0}{1}.txt", baseOriginal, arr[i]);
            string srcSC = string.Format("{0}{1}.txt", baseSmartClean, arr[i]);
            string destO = string.Format("{0}{1}.txt", destOriginal, arr[i]);
            string destSC = string.Format("{0}{1}.txt", destSmartClean, arr[i]);

            try
            {
                System.IO.File.Move(srcO, destO);
            }
            catch
            {
                Debug.Log("Error moving: " + arr[i]);
            }
            try
            {
                System.IO.File.Move(srcSC, destSC);
            }
            catch
            {
                Debug.Log("Error moving: " + arr[i]);
            }
        }

        Debug.Log("Moved Kills Successfully");
    }
}
