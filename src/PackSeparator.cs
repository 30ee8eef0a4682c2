using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class PackSeparator : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{		
		MakeApprovedList();
		MakePackLists();
	}

	void MakeApprovedList ()
	{		
		// Game pack names are in Resources folder, with their numerical difficulty level at the front
		string[] bigList = Directory.GetFiles("Assets/GeneratedPuzzles/Keep/SmartClean/Resources/", "*.txt");

		string approvedFilePath = "Assets/LevelPacks/Resources/Approved.txt";
		// Save this out without any moves, this is our main list of approved puzzles, we'll sort them out by packs as we go along...
		using (StreamWriter sw = File.CreateText(approvedFilePath))
		{
			for (int i = 0; i < bigList.Length; i ++)
			{
				// Cut out extraneous descriptions
				string puzzleName = Path.GetFileNameWithoutExtension(bigList[i].ToString());
				sw.WriteLine(puzzleName);
			}
		}
	}
	
	void SavePack (string filePath, List<string> puzzleList)
	{
		using (StreamWriter sw = File.CreateText(filePath))
		{
			for (int i = 0; i < puzzleList.Count; i ++)
			{
				sw.WriteLine(puzzleList[i]);
			}
		}	
	}

	// Sort out puzzles by difficulty and save them in their respective packs
	void MakePackLists ()
	{
		// Game pack names are in Resources folder, with their numerical difficulty level at the front
		string[] bigList = Directory.GetFiles("Assets/GeneratedPuzzles/SmartClean/Resources/", "*.txt");
		
		List<string> fiveList = new List<string>();
		List<string> sixList = new List<string>();
		List<string> sevenList = new List<string>();
		List<string> eightList = new List<string>();
		List<string> nineList = new List<string>();
		List<string> tenList = new List<string>();
		
		// Here we're only adding the names of the files, we'll Resource.Load() when we save it to final destination
		for (int i = 0; i < bigList.Length; i ++)
		{
			// Skip extraneous files, not sure if we need this step first...
			string puzzleName = Path.GetFileNameWithoutExtension(bigList[i].ToString());
			if (!puzzleName.StartsWith(".")) // ignore System files
			{
				// Sort out puzzles by difficulty in our pack lists
				try
				{
					string[] puzzleInfo = puzzleName.Split(new char[] {'_'});
					int moveCount = Convert.ToInt32(puzzleInfo[0]);
					if (moveCount >= 10)
					{
						tenList.Add(puzzleName);
					}
					else if (moveCount == 9)
					{
						nineList.Add(puzzleName);
					}
					else if (moveCount == 8)
					{
						eightList.Add(puzzleName);
					}
					else if (moveCount == 7)
					{
						sevenList.Add(puzzleName);
					}
					else if (moveCount == 6)
					{
						sixList.Add(puzzleName);
					}
					else if (moveCount == 5)
					{	
						fiveList.Add(puzzleName);
					}
				}
				catch
				{
					Debug.Log("Couldn't obtain moves: " + puzzleName);
				}
			}
		}
		
		// Save files...
		SavePack("Assets/LevelPacks/Resources/Test_5.txt",fiveList);
		SavePack("Assets/LevelPacks/Resources/Test_6.txt",sixList);
		SavePack("Assets/LevelPacks/Resources/Test_7.txt",sevenList);
		SavePack("Assets/LevelPacks/Resources/Test_8.txt",eightList);
		SavePack("Assets/LevelPacks/Resources/Test_9.txt",nineList);
		SavePack("Assets/LevelPacks/Resources/Test_10_Plus.txt",tenList);
	}
}
