/*
 * Holds one level's playtest results for a session: every recorded move count and the latest
 * rating. It converts them to and from the Hashtable and ArrayList shape that MiniJSON reads and
 * writes.
 */
using System.Collections;
using System.Collections.Generic;

public class RaterLevelInfo
{
    public List<int> moveCounts = new List<int>();
    public int rating;

    public RaterLevelInfo()
    {
    }

    public RaterLevelInfo(Hashtable hashTable)
    {
        Load(hashTable);
    }

    public void Load(Hashtable hashTable)
    {
        // Cleared first so that Load replaces the counts rather than appending to them.
        moveCounts.Clear();
        ArrayList moveCountsList = (ArrayList)hashTable["moveCounts"];
        for (int i = 0; i < moveCountsList.Count; i++)
        {
            // Convert.ToInt32 is used because decoded JSON numbers may not come back as int.
            moveCounts.Add(System.Convert.ToInt32(moveCountsList[i]));
        }
        rating = System.Convert.ToInt32(hashTable["rating"]);
    }

    public Hashtable Save()
    {
        Hashtable hashTable = new Hashtable();
        ArrayList moveCountsList = new ArrayList();
        for (int i = 0; i < moveCounts.Count; i++)
        {
            moveCountsList.Add(moveCounts[i]);
        }
        hashTable.Add("moveCounts", moveCountsList);
        hashTable.Add("rating", rating);

        return hashTable;
    }
}
