/*
 * Event payloads for game events: a level loaded, a level completed with its move count,
 * navigation between levels, and a level rating.
 */
using System;

public class LevelLoadedEventArgs : EventArgs {
	public LevelLoadedEventArgs(string levelName) {
		LevelName = levelName;
	}
	
	/// <summary>
	/// Unlike the other payloads, LevelName here is a public field that any holder can reassign.
	/// The others use protected setters, so only subclasses can change them after construction.
	/// </summary>
	public string LevelName;
}

public class LevelCompletedEventArgs : EventArgs {
	public LevelCompletedEventArgs(string levelName, int moveCount) {
		LevelName = levelName;
		MoveCount = moveCount;
	}
	
	public string LevelName { get; protected set; }
	public int MoveCount { get; protected set; }
}

public class NavigationEventArgs : EventArgs {
	public NavigationEventArgs(int fromLevel, int toLevel) {
		FromLevel = fromLevel;
		ToLevel = toLevel;
	}
	
	public int FromLevel { get; protected set; }
	public int ToLevel { get; protected set; }
}

public class LevelRatedEventArgs : EventArgs {
	public LevelRatedEventArgs(string levelName, int rating) {
		LevelName = levelName;
		Rating = rating;
	}

	public string LevelName { get; protected set; }
	public int Rating { get; protected set; }
}
