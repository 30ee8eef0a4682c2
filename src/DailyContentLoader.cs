/*
 * Keeps a daily puzzle feed whose JSON text is cached in PlayerPrefs behind a lazily loaded static
 * property. A coroutine downloads the feed at most once an hour and replaces the cache only when
 * the feed's date differs, raising NewDailyContentAvailable. LoadDailyPack turns the cached text,
 * or a bundled resource when nothing is cached, into a PackInfo whose puzzles pair names with
 * puzzle JSON by position.
 */
using UnityEngine;
using System;
using System.Collections;

public class DailyContentLoader : MonoBehaviour
{
	private static string _dailyFeedCache;
	
	public string feedUrl = "http://203.0.113.10/Gravitron/Game/Today";
	
	public event EventHandler NewDailyContentAvailable;
	
	/// <summary>
	/// The stored feed is read once; null means not yet read, while an empty string means nothing
	/// is stored. The setter writes through to PlayerPrefs.
	/// </summary>
	public static string DailyFeedCache
	{		
		get 
		{
			if (_dailyFeedCache == null)
			{
				_dailyFeedCache = PlayerPrefs.GetString("DailyFeed", string.Empty);
			}
			return DailyContentLoader._dailyFeedCache; 
		}
		set 
		{
			_dailyFeedCache = value;
            PlayerPrefs.SetString("DailyFeed", _dailyFeedCache);	
		}
	}
	
	public void CheckForNewDailyContent()
	{
		DateTime lastChecked;
		DateTime today = DateTime.Now;
		
		string lastCheckedTime = PlayerPrefs.GetString("LastDailyCheckTime", string.Empty);
		// The last check time is stored as DateTime ticks; with no record, treating the last check
		// as two hours ago forces a download.
		if (lastCheckedTime.Length > 0)
		{
			lastChecked = new DateTime(System.Convert.ToInt64(lastCheckedTime));
		}
		else
		{
			lastChecked = today.AddHours(-2);
		}
		
		TimeSpan difference = today - lastChecked;
		
		// We only check for new content at most once per hour
		if (difference.TotalHours >= 1)
		{
			StartCoroutine("DownloadFeed");
		}
	}
	
	public static PackInfo LoadDailyPack()
	{
		if (string.IsNullOrEmpty(DailyFeedCache))
		{
			return DailyContentLoader.DefaultDailyPack();
		}
		else
		{
			return DailyContentLoader.LoadPackJSON(DailyFeedCache);
		}
	}
	
	private IEnumerator DownloadFeed()
	{
		string url = feedUrl;
		WWW www = new WWW(url);
	
		yield return www;
		
		if (www.error != null)
		{
			Debug.Log(www.error);
			yield break;
		}

		// A cached feed that fails to parse or lacks a date is treated as absent, so any valid
		// download replaces it.
		Hashtable cachedHash = (DailyFeedCache.Length > 0) ? MiniJsonExtensions.hashtableFromJson(DailyFeedCache) : null;
		
		Hashtable newHash = MiniJsonExtensions.hashtableFromJson(www.text);

		if (cachedHash != null && !cachedHash.ContainsKey("date"))
		{
			cachedHash = null;
		}

		// The check time is recorded only after a response with a string date and both arrays, so
		// a bad response lets the next call retry at once.
		if (newHash == null || !(newHash["date"] is string) || !(newHash["names"] is ArrayList) || !(newHash["puzzles"] is ArrayList))
		{
			//caching failed somehow	
			yield break;
		}

		PlayerPrefs.SetString("LastDailyCheckTime", DateTime.Now.Ticks.ToString());
		
		// Feeds are compared by date string only; a download with the same date leaves the cache
		// alone and raises no event.
		if (cachedHash == null || string.Compare(cachedHash["date"] as string, (string)newHash["date"]) != 0 ) 
		{
            DailyFeedCache = www.text;
			
			if (NewDailyContentAvailable != null)
			{
				NewDailyContentAvailable(this, EventArgs.Empty);
			}
		}
	}
	
	private static PackInfo DefaultDailyPack()
	{
		TextAsset levelTextAsset = Resources.Load("2013_02_01", typeof(TextAsset)) as TextAsset;
		return DailyContentLoader.LoadPackJSON(levelTextAsset.text);	
	}
	
	private static PackInfo LoadPackJSON(string json)
	{
		Hashtable hashTable = MiniJsonExtensions.hashtableFromJson(json);
		
		// Missing or malformed data yields an empty PackInfo rather than null.
		if (hashTable == null || !hashTable.ContainsKey("date"))
		{
			return new PackInfo();
		}

		string packName = hashTable["date"] as string;
		ArrayList names = hashTable["names"] as ArrayList;
		ArrayList puzzles = hashTable["puzzles"] as ArrayList;
		if (packName == null || names == null || puzzles == null)
		{
			return new PackInfo();
		}

		PackInfo info = new PackInfo();
		
		info.packName = packName;

		// Extra entries in the longer array are ignored; 5 names and 4 puzzles give 4 puzzles.
		int count = Math.Min(names.Count, puzzles.Count);
		for (int i=0; i<count; i++)
		{
			DailyPuzzleInfo puzzle = new DailyPuzzleInfo(System.Convert.ToString(names[i]));
			puzzle.json = System.Convert.ToString(puzzles[i]);

			info.packData.Add(puzzle);
		}
		
		info.LoadStatus();
		
		return info;
	}
}
