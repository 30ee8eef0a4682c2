using System.Collections;

public class DailyPuzzleInfo : PuzzleInfo
{
	public string json;
	
	public DailyPuzzleInfo(string puzzleName) : base(puzzleName)
	{
	}

	public DailyPuzzleInfo(Hashtable hashTable) : base(hashTable)
	{
	}
	
	public override string JSON
	{
		get { return this.json; }
	}
}
