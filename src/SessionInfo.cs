/*
 * Maps level names to their RaterLevelInfo for one playtest session. Save writes the map as two
 * parallel lists, keys and values, and Load rebuilds the dictionary by pairing the two lists by
 * position.
 */
using System.Collections;
using System.Collections.Generic;

public class SessionInfo
{
    public Dictionary<string, RaterLevelInfo> levelInfos = new Dictionary<string, RaterLevelInfo>();

    public SessionInfo()
    {
    }

    public SessionInfo(Hashtable hashTable)
    {
        Load(hashTable);
    }

    public void Load(Hashtable hashTable)
    {
        levelInfos.Clear();
        ArrayList keys = (ArrayList)hashTable["keys"];
        ArrayList values = (ArrayList)hashTable["values"];
        // The keys list drives the loop, so the values list must be at least as long as the keys
        // list.
        for (int i = 0; i < keys.Count; i++)
        {
            Hashtable table = (Hashtable)values[i];
            // Dictionary.Add throws on a duplicate key, so a file that lists the same level twice
            // fails to load.
            levelInfos.Add((string)keys[i], new RaterLevelInfo(table));
        }
    }

    public Hashtable Save()
    {
        Hashtable hashTable = new Hashtable();
        ArrayList keys = new ArrayList();
        ArrayList values = new ArrayList();
        foreach (string key in levelInfos.Keys)
        {
            keys.Add(key);
            values.Add(levelInfos[key].Save());
        }
        hashTable.Add("keys", keys);
        hashTable.Add("values", values);

        return hashTable;
    }
}
