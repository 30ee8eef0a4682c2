/*
 * Keeps one puzzle's saved progress: its name, the best move count (-1 while unsolved), the
 * perfect move count and whether hints are on. The constructor that takes a name reads the perfect
 * count from the name's first underscore-separated part. Save and Load round-trip the fields
 * through a Hashtable with one-letter keys.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PuzzleInfo
{
	public string name;
	public int bestMoves;
	public int perfect;
	public bool hintsActivated;
	
	public bool Completed
	{
		get { return bestMoves != -1; }
	}
	
	/// <summary>
	/// For example, with perfect 5: bestMoves 5 gives 2, bestMoves 7 gives 1, and bestMoves -1
	/// gives 0.
	/// </summary>
	public int State
	{
		get
		{
			if(perfect == bestMoves)
			{
				return 2;
			}
			else if(bestMoves != -1)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}
	
	public virtual string JSON
	{
		get
		{
			TextAsset asset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
			
			if(asset)
			{
				return asset.text;
			}
			else
			{
				return null;
			}
		}
	}
	
	public PuzzleInfo(string puzzleName)
	{
		name = puzzleName;
		bestMoves = -1;
		// For a name such as "5_b", perfect becomes 5; a non-numeric first part makes
		// Convert.ToInt32 throw FormatException.
		string[] numbers = puzzleName.Split( new char[]{ '_' } );
		perfect = Convert.ToInt32( numbers[0] );
		hintsActivated = false;
	}
	
	public PuzzleInfo(Hashtable hashTable)
	{
		Load(hashTable);
	}
	
	public virtual Hashtable Save()
	{
		Hashtable hashTable = new Hashtable();
		hashTable.Add("n", name);
		hashTable.Add("b", bestMoves);
		hashTable.Add("p", perfect);
		hashTable.Add("h", hintsActivated);
		
		return hashTable;
	}
	
	public void Load(Hashtable hashTable)
	{
		name = Convert.ToString(hashTable["n"]);
		bestMoves = Convert.ToInt32(hashTable["b"]);
		perfect = Convert.ToInt32(hashTable["p"]);
		
		// A table without "h" leaves hintsActivated at false.
		if(hashTable.ContainsKey("h"))
		{
			hintsActivated = Convert.ToBoolean(hashTable["h"]);
		}
	}
	
	public void ResetProgress()
	{
		bestMoves = -1;
	}
	
	public override string ToString()
	{
		return string.Format("[PuzzleInfo: name={0}, best={1}, perfect={2}, hintsActivated={3}]",
			name,
			bestMoves,
			perfect,
			hintsActivated); 
	}
}
