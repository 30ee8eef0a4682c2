using UnityEngine;
using System.Collections;
using System.IO;
using Engines.Gravitron;

public class PuzzleCleaner : MonoBehaviour 
{
	// For use when using Engine to re-solve normal puzzles (to verify they are the right # of moves etc)
	Engine gameEngine;

	void Start () 
	{
		gameEngine = new Engine();
		StartCoroutine ("SmartCleanAll");
	}
	
	IEnumerator SmartCleanAll ()
	{
		string[] originalFilePaths = Directory.GetFiles("Assets/GeneratedPuzzles/Original/", "*.txt");
		string[] cleanFilePaths = Directory.GetFiles("Assets/GeneratedPuzzles/SmartClean/", "*.txt");
		Debug.Log("Will need to clean " + (originalFilePaths.Length - cleanFilePaths.Length) + " puzzles");
		for (int i = 0; i < originalFilePaths.Length; i ++ )
		{
			string originalFileName = Path.GetFileName(originalFilePaths[i].ToString());
			bool isClean = false;
			for (int j = 0; j < cleanFilePaths.Length; j ++)
			{
				string cleanFileName = Path.GetFileName(cleanFilePaths[j].ToString());
				if (string.Compare(originalFileName,cleanFileName) == 0)
				{
					isClean = true;
					break;
				}
			}
			if (!isClean)
			{
				// Load the board from original file path
				StreamReader sr = new StreamReader(originalFilePaths[i].ToString());
				string json = sr.ReadToEnd();
				sr.Close();
				
				Debug.Log("Need to clean " + originalFileName + " - " + json);
				EngineBoardGenerator.Load(json);
				EngineBoardGenerator.Clean();
				gameEngine.ReSolveBoard();
				
				// Save it out, reference original file name for new one
				string savePath = string.Format("Assets/GeneratedPuzzles/SmartClean/{0}",originalFileName);
				using (StreamWriter sw = File.CreateText(savePath))
				{
					sw.WriteLine(EngineBoardGenerator.Save());
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		Debug.Log("Completed Cleaning Process");
	}
}
