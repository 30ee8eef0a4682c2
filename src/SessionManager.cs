/*
 * Keeps every playtest session in a static dictionary keyed by the tick count at which the session
 * began. All sessions are persisted as one JSON file in Unity's persistent data folder.
 * BeginSession subscribes to level-load, level-complete and rating events and opens a new session.
 * After that, each load adds a blank entry for its level, each completion appends the move count,
 * and each rating stores the value and rewrites the whole file. Load clears the dictionary, so
 * calling it after BeginSession removes the open session and the handlers can no longer find it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;

public class SessionManager
{
    public static string sessionStart = null;
    public static Dictionary<string, SessionInfo> sessions = new Dictionary<string, SessionInfo>();

    private static string SessionPath
    {
        get { return string.Format("{0}/SessionInfo.txt", Application.persistentDataPath); }
    }

    private static SessionInfo CurrentSession
    {
        get
        {
            // Null while no session is open; the handlers dereference this without a check and
            // rely on being subscribed only between BeginSession and EndSession.
            if (sessionStart == null || sessionStart.Length == 0)
            {
                return null;
            }

            return sessions[sessionStart];
        }
    }

    public static void Load()
    {
        // Cleared even when no file exists, so a missing file leaves no sessions in memory.
        sessions.Clear();
         if (!File.Exists(SessionPath))
        {
            return;
        }
        StreamReader reader = new StreamReader(SessionPath);
        string text = reader.ReadToEnd();
        reader.Close();

        Hashtable table = MiniJsonExtensions.hashtableFromJson(text);
        ArrayList keys = (ArrayList)table["keys"];
        ArrayList values = (ArrayList)table["values"];
        for (int i = 0; i < keys.Count; i++)
        {
            Hashtable sessionInfoTable = (Hashtable)values[i];
            sessions.Add((string)keys[i], new SessionInfo(sessionInfoTable));
        }
    }

    public static void Save()
    {
        Hashtable table = new Hashtable();
        ArrayList keys = new ArrayList();
        ArrayList values = new ArrayList();
        foreach (string key in sessions.Keys)
        {
            keys.Add(key);
            values.Add(sessions[key].Save());
        }
        table.Add("keys", keys);
        table.Add("values", values);

        // The whole dictionary is written each time, replacing the previous file.
        string json = MiniJSON.jsonEncode(table);
        using (StreamWriter writer = File.CreateText(SessionPath))
        {
            writer.WriteLine(json);
        }
    }

    public static void BeginSession()
    {
        GameController.LevelLoaded += OnLevelLoaded;
        GameController.LevelCompleted += OnLevelCompleted;
        PuzzleRater.LevelRated += OnLevelRated;

        // The local-time tick count as a string becomes the session key, and
        // SessionReportController later uses it as the report file name.
        sessionStart = System.DateTime.Now.Ticks.ToString();
        // Add throws if a session with the same tick key already exists.
        sessions.Add(sessionStart, new SessionInfo());
    }

    public static void EndSession()
    {
        GameController.LevelLoaded -= OnLevelLoaded;
        GameController.LevelCompleted -= OnLevelCompleted;
        PuzzleRater.LevelRated -= OnLevelRated;

        // The session stays in the dictionary and is saved, so move counts recorded after the last
        // rating reach the file.
        Save();
        sessionStart = null;
    }

    public static void ResetSessionData()
    {
        if (File.Exists(SessionPath))
        {
            File.Delete(SessionPath);
        }
        // The sessions in memory go too, so the next Save cannot write them back; the open session
        // stays, as its handlers look it up.
        SessionInfo current = CurrentSession;
        sessions.Clear();
        if (current != null)
        {
            sessions.Add(sessionStart, current);
        }
    }

    private static RaterLevelInfo GetLevelInfo(string levelName)
    {
        return CurrentSession.levelInfos[levelName];
    }

    private static void OnLevelLoaded(object sender, LevelLoadedEventArgs e)
    {
        // A level loaded again in the same session keeps its existing entry and earlier move
        // counts.
        if (!CurrentSession.levelInfos.ContainsKey(e.LevelName))
        {
            CurrentSession.levelInfos.Add(e.LevelName, new RaterLevelInfo());
        }
    }

    private static void OnLevelCompleted(object sender, LevelCompletedEventArgs e)
    {
        // Throws KeyNotFoundException if a level completes without a LevelLoaded event for it
        // earlier in this session.
        RaterLevelInfo info = GetLevelInfo(e.LevelName);
        info.moveCounts.Add(e.MoveCount);
    }

    private static void OnLevelRated(object sender, LevelRatedEventArgs e)
    {
        RaterLevelInfo info = GetLevelInfo(e.LevelName);
        info.rating = e.Rating;
        // The file is rewritten on ratings and at EndSession, so move counts recorded after the last
        // rating are not persisted until a later rating or the session's end.
        Save();
    }
}
