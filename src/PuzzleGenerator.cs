using UnityEngine;
using System.IO;
using Engines.Gravitron;
using System.Collections;

/// <summary>
/// This is the active class that generates puzzles as long as generation is running (started with the "Generate" button, stopped with "Abort").  2 files are produced per puzzle:
/// 		1.	Raw, no cleanup, with as many moves as possible produced and recognized.
/// 		2.	Clean, compacted and rotated version that is actually used to solve the puzzle.
/// </summary>
public class PuzzleGenerator : MonoBehaviour 
{
	Engine gameEngine;
	bool makePuzzles = false;
	bool generating = false;

	void Awake ()
	{
		gameEngine = new Engine ();
	}
	
	void OnGUI()
	{
		// Generate button
		if(GUI.Button(new Rect(10,10,144,44),"Generate"))
		{
			makePuzzles = true;
			if (!generating)
			{
				StartCoroutine("GeneratePuzzles");
			}
		}

		// Abort button
		if(GUI.Button(new Rect(164,10,144,44),"Abort"))
		{
			makePuzzles = false;
		}
	}
	
	// Dynamically generate new puzzles
	IEnumerator GeneratePuzzles()
	{
		generating = true;
		while (makePuzzles)
		{
			if (EngineBoardGenerator.GenerateBoard())
			{
				System.DateTime date = System.DateTime.Now;
				string fileName = string.Format("{0}_{1}.txt",EngineBoardGenerator.MoveCount().ToString().PadLeft(2,'0'),date.Ticks);
				
				// Save the original 1 move too many version
				SavePuzzle(fileName,0);// 0% cleaning
				
				yield return new WaitForSeconds(1.0f);
				
				// Save the clean version that will be used
				SavePuzzle(fileName,100); // 100% clean
				Debug.Log("Created Puzzle: " + fileName);
			}
			yield return new WaitForSeconds(3.0f);
		}
		generating = false;
	}
	
	void SavePuzzle (string fileName, int cleanPercent)
	{
		string filePath;
		if (cleanPercent > 0)
		{
			EngineBoardGenerator.Clean();
			gameEngine.ReSolveBoard();
			EnginePuzzleCompactor.CompactBoard ();
			EngineBoardRotator.RotateToPortrait();
			filePath = string.Format ("Assets/GeneratedPuzzles/SmartClean/Resources/{0}",fileName);
		}
		else
		{
			filePath = string.Format ("Assets/GeneratedPuzzles/Original/{0}",fileName);
		}
		
		using (StreamWriter sw = File.CreateText(filePath))
		{
			sw.WriteLine(gameEngine.Save());
		}
	}
}
