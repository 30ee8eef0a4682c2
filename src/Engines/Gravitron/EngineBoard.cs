/*
 * Holds one puzzle's grid size, platforms, pawn, goal and solution, and converts it to and from
 * JSON. Pawn and goal are stored as platform indices, so they follow their platforms. Whenever
 * positions change through Load or Drag, UpdatePlatformRanges recomputes each platform's sliding
 * bounds and rune activity from its nearest neighbours. FindPath searches outward from the pawn's
 * platform over orthogonally adjacent platforms.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Engines.Gravitron {
	public class EngineBoard {
		public int rowCount;
		public int columnCount;
		public EnginePlatform[] platforms;
		public EnginePawn player;
		public EngineGoal goal;
		public List<EngineMove> solution;

		public EngineBoard() {
		}

		/// <summary>
		/// Deep-copies platforms, pawn and goal, but the new solution list holds the same move
		/// objects as the source, so changing a move through either board changes both.
		/// </summary>
		public EngineBoard( EngineBoard copyBoard ) {
			rowCount = copyBoard.rowCount;
			columnCount = copyBoard.columnCount;
			platforms = new EnginePlatform[copyBoard.platforms.Length];
			for( int i = 0; i < platforms.Length; i++ ) {
				platforms[i] = new EnginePlatform( copyBoard.platforms[i] );
			}
			player = new EnginePawn( copyBoard.player );
			goal = new EngineGoal( copyBoard.goal );
			if( copyBoard.solution != null ) {
				solution = new List<EngineMove>( copyBoard.solution );
			}
		}

		public EnginePlatform PlayersPlatform {
			get { return platforms[player.platformIndex]; }
		}

		public EnginePlatform GoalsPlatform {
			get { return platforms[goal.platformIndex]; }
		}

		/// <summary>
		/// With snapShot true, only positions, pawn and goal are read onto existing objects, so the
		/// board must already be fully loaded with the same platform count. With false, arrays,
		/// pawn, goal and solution are rebuilt first and runes are read too.
		/// </summary>
		public void Load( string json, bool snapShot ) {
			Hashtable hash = MiniJsonExtensions.hashtableFromJson( json );
			ArrayList platformList = (ArrayList)hash["platforms"];
			if( !snapShot ) {
				rowCount = Convert.ToInt32( hash["rowCount"] );
				columnCount = Convert.ToInt32( hash["columnCount"] );
				platforms = new EnginePlatform[platformList.Count];
				for( int i = 0; i < platformList.Count; i++ ) {
					platforms[i] = new EnginePlatform( i );
				}
				player = new EnginePawn();
				goal = new EngineGoal();
				solution = new List<EngineMove>();
				if( hash.ContainsKey( "solution" ) ) {
					ArrayList solutionList = (ArrayList)hash["solution"];
					for( int i = 0; i < solutionList.Count; i++ ) {
						solution.Add( EngineMove.Create( (Hashtable)solutionList[i] ) );
					}
				}
			}
			for( int i = 0; i < platformList.Count; i++ ) {
				platforms[i].Load( (Hashtable)platformList[i], snapShot );
			}
			player.Load( (Hashtable)hash["player"], snapShot );
			goal.Load( (Hashtable)hash["goal"], snapShot );
			// Ranges depend on every platform's position, so they are rebuilt only after all
			// positions are in place.
			UpdatePlatformRanges();
		}

		public string Save( bool snapShot ) {
			Hashtable hash = new Hashtable();
			if( !snapShot ) {
				hash.Add( "rowCount", rowCount );
				hash.Add( "columnCount", columnCount );
				// A null or empty solution is left out of the JSON entirely; a later Load then
				// yields an empty list.
				if( solution != null && solution.Count > 0 ) {
					ArrayList solutionList = new ArrayList();
					for( int i = 0; i < solution.Count; i++ ) {
						solutionList.Add( solution[i].Save() );
					}
					hash.Add( "solution", solutionList );
				}
			}
			ArrayList list = new ArrayList();
			for( int i = 0; i < platforms.Length; i++ ) {
				EnginePlatform platform = platforms[i];
				list.Add( platform.Save( snapShot ) );
			}
			hash.Add( "platforms", list );
			hash.Add( "player", player.Save( snapShot ) );
			hash.Add( "goal", goal.Save( snapShot ) );
			return MiniJSON.jsonEncode( hash );
		}

		/// <summary>
		/// Returns false without recomputing when the platform is already at the target. Otherwise
		/// ranges are redone for all platforms, since one move can change its neighbours' bounds.
		/// </summary>
		public bool Drag( int index, int row, int column ) {
			EnginePlatform platform = platforms[index];
			if( platform.row == row && platform.column == column ) { return false; } // Same location no move
			platform.row = row;
			platform.column = column;
			UpdatePlatformRanges();
			return true;
		}

		public bool Cross( int index ) {
			if( player.platformIndex == index ) { return false; } // Same location no move
			player.platformIndex = index;
			return true;
		}

		/// <summary>
		/// Column bounds start at the full board width and row bounds at its height. They then
		/// shrink to stop one cell short of the nearest platform on each side in the same row or
		/// column. A bound tightens only when the other platform lies within it, so the nearest
		/// neighbour wins whatever the array order. That neighbour's facing rune decides the
		/// activity flag for that side.
		/// </summary>
		public void UpdatePlatformRanges() {
			for( int i = 0; i < platforms.Length; i++ ) {
				EnginePlatform platform = platforms[i];
				platform.range[0] = 0;
				platform.range[1] = columnCount - 1;
				platform.range[2] = 0;
				platform.range[3] = rowCount - 1;
				for( int j = 0; j < EnginePlatform.RANGE_COUNT; j++ ) {
					platform.activity[j] = false;
				}
				for( int j = 0; j < platforms.Length; j++ ) {
					if( i == j ) { continue; }
					EnginePlatform check = platforms[j];
					if( check.row == platform.row ) {
						if( check.column < platform.column && check.column >= platform.range[0] ) {
							platform.range[0] = check.column + 1;
							platform.activity[3] = platform.Compatible( 3, check.runes[1] );
						} else if( check.column > platform.column && check.column <= platform.range[1] ) {
							platform.range[1] = check.column - 1;
							platform.activity[1] = platform.Compatible( 1, check.runes[3] );
						}
					} else if( check.column == platform.column ) {
						if( check.row < platform.row && check.row >= platform.range[2] ) {
							platform.range[2] = check.row + 1;
							platform.activity[2] = platform.Compatible( 2, check.runes[0] );
						} else if( check.row > platform.row && check.row <= platform.range[3] ) {
							platform.range[3] = check.row - 1;
							platform.activity[0] = platform.Compatible( 0, check.runes[2] );
						}
					}
				}
				// With no active horizontal flag the platform is pinned to its own column.
				// Example: column 3 on 8 columns, neighbours in columns 1 and 5, gives 2..4, but
				// 3..3 if neither rune matches. Rows work the same way.
				if( !platform.activity[1] && !platform.activity[3] ) {
					platform.range[0] = platform.column;
					platform.range[1] = platform.column;
				}
				if( !platform.activity[0] && !platform.activity[2] ) {
					platform.range[2] = platform.row;
					platform.range[3] = platform.row;
				}
			}
		}

		/// <summary>
		/// Breadth-first search from the pawn's platform over platforms at Manhattan distance 1.
		/// paths[k] holds the route to platform k, leaving out the start and ending in k. A
		/// platform is queued only while its route is empty, so the first route found is kept. The
		/// result is empty when the target is the pawn's platform or unreachable.
		/// </summary>
		public List<int> FindPath( int platformIndex ) {
			if( platformIndex == player.platformIndex ) { return new List<int>(); }

			List<List<int>> paths = new List<List<int>>();
			for( int i = 0; i < platforms.Length; i++ ) {
				paths.Add( new List<int>() );
			}

			List<EnginePlatform> fromList = new List<EnginePlatform>();
			List<EnginePlatform> toList = new List<EnginePlatform>();
			fromList.Add( PlayersPlatform );

			while( fromList.Count > 0 ) {
				EnginePlatform fromP = fromList[0];
				fromList.RemoveAt( 0 );
				for( int i = 0; i < platforms.Length; i++ ) {
					EnginePlatform toP = platforms[i];
					if( fromP == toP ) { continue; }
					int dist = Math.Abs( fromP.row - toP.row ) + Math.Abs( fromP.column - toP.column );
					if( dist == 1 && paths[toP.index].Count == 0 ) {
						toList.Add( toP );
						List<int> fromPath = paths[fromP.index];
						for( int j = 0; j < fromPath.Count; j++ ) {
							paths[toP.index].Add( fromPath[j] );
						}
						paths[toP.index].Add( toP.index );
					}
				}
				// When the current level is used up, the platforms found from it become the next
				// level to expand.
				if( fromList.Count == 0 ) {
					fromList = toList;
					toList = new List<EnginePlatform>();
				}
			}
			return paths[platformIndex];
		}
	}
}
