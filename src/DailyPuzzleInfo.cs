/*
 * Puzzle entry for the daily pack that carries its own puzzle JSON, saved under key "j" beside the
 * base fields and returned as its JSON.
 */
using System.Collections;

public class DailyPuzzleInfo : PuzzleInfo
{
	public string json;
	
	public DailyPuzzleInfo(string puzzleName) : base(puzzleName)
	{
	}

	public DailyPuzzleInfo(Hashtable hashTable) : base(hashTable)
	{
		json = hashTable["j"] as string;
	}
	
	public override Hashtable Save()
	{
		Hashtable hashTable = base.Save();
		hashTable.Add("j", json);
		return hashTable;
	}
	
	public override string JSON
	{
		get { return this.json; }
	}
}
