using UnityEngine;
using System;
using System.Collections;
using Engines.Gravitron;
using System.IO;
using System.Collections.Generic;

public class DailyBundler : MonoBehaviour 
{
	public int year;
	public int month;

	private string originalDirectory;
	private string cleanDirectory;
	private string resourcesDirectory;
	
	// Use this for initialization
	void Start () 
	{		
		MakeBundle ();
	}
	
	// Sort files, make sure we have the right amount of each difficulty
	void MakeBundle ()
	{
		// First make sure directory doesn't exist
		string directoryPath = string.Format ("Assets/LevelPacks/Daily/{0}_{1}",year,month.ToString().PadLeft(2,'0'));
		if (Directory.Exists(directoryPath))
		{
			Debug.Log("Warning!  Daily directory pre-exists.  Aborting...");
			return;
		}
		else
		{
			// Verify we have enough puzzles in the clean directory
			string[] bigList = Directory.GetFiles("Assets/GeneratedPuzzles/Keep/SmartClean/Resources/", "*.txt");
			
			List<string> fiveList = new List<string>();
			List<string> sixList = new List<string>();
			List<string> sevenList = new List<string>();
			List<string> eightList = new List<string>();
			List<string> nineList = new List<string>();
			List<string> tenList = new List<string>();
			
			// All puzzle names used by this pack
			ArrayList nameList = new ArrayList();
			
			// Here we're only adding the names of the files, we'll Resource.Load() when we save it to final destination
			for (int i = 0; i < bigList.Length; i ++)
			{
				// Skip extraneous files, not sure if we need this step first...
				string puzzleName = Path.GetFileNameWithoutExtension(bigList[i].ToString());
				if (!puzzleName.StartsWith(".") && puzzleName.Contains("_")) // ignore System files
				{
					// Sort out puzzles by difficulty, the move count is at the front of the name
					try
					{
						string[] puzzleInfo = puzzleName.Split(new char[] {'_'});
						int moveCount = Convert.ToInt32(puzzleInfo[0]);
						if (moveCount <=10)
						{
							if (moveCount == 10)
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
					}
					catch
					{
						Debug.Log("Couldn't obtain moves: " + puzzleName);
					}
				}
			}
			
			int daysInMonth = DateTime.DaysInMonth(year,month);
			int evenDays = daysInMonth/2;
			int oddDays = daysInMonth-evenDays;
			
			// Quick count up of hopeful puzzle pack sizes
			if (fiveList.Count < oddDays)
			{
				Debug.Log("Need more 5 move puzzles!");
				return;
			}
			else if (sixList.Count < evenDays)
			{
				Debug.Log("Need more 6 move puzzles!");
				return;
			}
			else if (sevenList.Count < oddDays)
			{
				Debug.Log("Need more 7 move puzzles!");
				return;
			}
			else if (eightList.Count < evenDays)
			{
				Debug.Log("Need more 8 move puzzles!");
				return;
			}
			else if (nineList.Count < oddDays)
			{
				Debug.Log("Need more 9 move puzzles!");
				return;
			}
			else if (tenList.Count < evenDays)
			{
				Debug.Log("Need more 10 move puzzles!");
				return;
			}
			else
			{
				// Build the pack
				Debug.Log("There are enough puzzles for a pack");
				
				// First, move each file to our package "Original" and "SmartClean/Resources" directories
				// First build our directory structure
				Debug.Log("Directory Created: " + directoryPath);
				originalDirectory = string.Format("{0}/Original",directoryPath);
				cleanDirectory = string.Format("{0}/SmartClean/Resources",directoryPath);
				resourcesDirectory = string.Format ("{0}/Resources",directoryPath);
				Directory.CreateDirectory(directoryPath);
				Directory.CreateDirectory (originalDirectory);
				Directory.CreateDirectory (cleanDirectory);
				Directory.CreateDirectory (resourcesDirectory);
				
				// Create the day files
				DateTime activeDate = new DateTime(year,month,1);
				DateTime originalDate = activeDate;
				bool odd = true;
				while(activeDate.Month == originalDate.Month)
				{
					ArrayList names = new ArrayList();
					if (odd)
					{
						names.Add(fiveList[0]);
						// Save also to names list
						nameList.Add(fiveList[0]);
						MovePuzzleResource(fiveList[0]);
						fiveList.RemoveAt(0);
					}
					else
					{
						names.Add(sixList[0]);
						nameList.Add(sixList[0]);
						MovePuzzleResource(sixList[0]);
						sixList.RemoveAt(0);
					}
					if(odd)
					{
						names.Add(sevenList[0]);
						nameList.Add(sevenList[0]);
						MovePuzzleResource(sevenList[0]);
						sevenList.RemoveAt(0);
					}
					else
					{
						names.Add(eightList[0]);
						nameList.Add(eightList[0]);
						MovePuzzleResource(eightList[0]);
						eightList.RemoveAt(0);
					}
					if(odd)
					{
						names.Add(nineList[0]);
						nameList.Add(nineList[0]);
						MovePuzzleResource(nineList[0]);
						nineList.RemoveAt(0);
					}
					else
					{
						names.Add(tenList[0]);
						nameList.Add(tenList[0]);
						MovePuzzleResource(tenList[0]);
						tenList.RemoveAt(0);
					}
					
					// Get puzzles
					ArrayList puzzles = new ArrayList();
					for (int i = 0; i < 3; i ++)
					{
						TextAsset theAsset = Resources.Load((string)names[i]) as TextAsset;
						puzzles.Add(theAsset.text);
						Resources.UnloadAsset(theAsset);
					}
					// Create the dictionary
					Hashtable day = new Hashtable();
					day.Add("date",activeDate.Ticks.ToString());
					day.Add("names",names);
					day.Add("puzzles",puzzles);
					string json = MiniJsonExtensions.toJson(day);
					
					// Save out to different directories
					// First the day resource file
					string filePath = string.Format ("{0}/{1}_{2}_{3}.txt",resourcesDirectory,year.ToString(),month.ToString().PadLeft(2,'0'),activeDate.Day.ToString().PadLeft(2,'0') );
					using (StreamWriter sw = File.CreateText(filePath))
					{
						sw.WriteLine(json);
					}
					
					// Save out the entire list of puzzles
					filePath = string.Format ("{0}/{1}_{2}.txt",resourcesDirectory,year.ToString(),month.ToString().PadLeft(2,'0') );
					using (StreamWriter sw = File.CreateText(filePath))
					{
						for (int i = 0; i < nameList.Count; i ++)
						{
							sw.WriteLine(nameList[i]);
						}
					}
					
					// Increase the day
					activeDate = activeDate.Add(new TimeSpan(1,0,0,0));
					odd = !odd;
				}
			}
		}
	}

	private void MovePuzzleResource (string puzzleName)
	{
		// Ideally, we'd use the resource folders, but Resources.Load only goes through Assets/Resources root folder.  We'll move files the hard way unfortunately...
		string originalPath = string.Format ("Assets/GeneratedPuzzles/Keep/Original/{0}.txt",puzzleName);
		string newPath = string.Format ("{0}/{1}.txt",originalDirectory,puzzleName);
		try
		{
			File.Move(originalPath,newPath);
		}
		catch
		{
			Debug.Log("Error moving: " + puzzleName);
		}
		
		string oldPath = string.Format ("Assets/GeneratedPuzzles/Keep/SmartClean/Resources/{0}.txt",puzzleName);
		string movedTo = string.Format ("{0}/{1}.txt",cleanDirectory,puzzleName);
		try
		{
			File.Move(oldPath,movedTo);
		}
		catch
		{
			Debug.Log("Error moving: " + puzzleName);
		}
	}
}
