/*
 * When the component starts, it loads the saved sessions and writes one CSV file per session under
 * Assets/SessionReports, named by the session key. Each row holds the level name, the number
 * before the first underscore in that name, the lowest and highest recorded move counts, the
 * number of recorded completions, and the rating.
 */
using UnityEngine;

public class SessionReportController : MonoBehaviour {
	void Start () {
        CreateReports();
	}
	
    private void CreateReports()
    {
        SessionManager.Load();

        foreach (string key in SessionManager.sessions.Keys)
        {
            SessionInfo sessionInfo = SessionManager.sessions[key];
            // CreateText overwrites an existing report with the same key.
            string path = string.Format("Assets/SessionReports/{0}.csv", key);
            using (System.IO.StreamWriter writer = System.IO.File.CreateText(path))
            {
                foreach (string levelKey in sessionInfo.levelInfos.Keys)
                {
                    RaterLevelInfo info = sessionInfo.levelInfos[levelKey];
                    // Level names must begin with an integer followed by '_' or by nothing at all;
                    // for example "12_a" gives 12. Any other prefix makes Convert throw.
                    int perfectMoves = System.Convert.ToInt32(levelKey.Split('_')[0]);
                    int completionCount = info.moveCounts.Count;
                    // With no recorded completions, these values are written unchanged as
                    // int.MaxValue and int.MinValue.
                    int minMoves = int.MaxValue;
                    int maxMoves = int.MinValue;
                    for (int i = 0; i < completionCount; i++)
                    {
                        if (info.moveCounts[i] > maxMoves)
                        {
                            maxMoves = info.moveCounts[i];
                        }
                        if (info.moveCounts[i] < minMoves)
                        {
                            minMoves = info.moveCounts[i];
                        }
                    }
                    string line = string.Format("{0}, {1}, {2}, {3}, {4}, {5}", levelKey, perfectMoves, minMoves, maxMoves, completionCount, info.rating);
                    writer.WriteLine(line);
                }
            }
        }
    }
}
