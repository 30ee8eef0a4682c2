/*
 * Shrinks the shared board by deleting rows and columns that hold no platform. Each deletion is
 * kept only if solving the smaller board gives the same solution. Each attempt edits
 * Engine.gameBoard in place, saves it, solves again and compares. On a mismatch the last accepted
 * JSON is reloaded, restoring positions and solution. json always holds the last accepted board
 * and is what gets returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Engines.Gravitron {
	public class EnginePuzzleCompactor {
		public EnginePuzzleCompactor() {
		}

		public static string CompactBoard() {
			string json = Engine.gameBoard.Save( false );

			List<int> emptyRows;
			List<int> emptyCols;
			// Empty rows and columns are found once, from the starting layout.
			GetEmpty( out emptyRows, out emptyCols );

			// Going from the highest index down means removing a row never shifts lower indices
			// still waiting to be tried; the loop stops once the board is down to 5 rows.
			for( int i = emptyRows.Count - 1; i >= 0; i-- ) {
				if( Engine.gameBoard.rowCount <= 5 ) { break; }
				Debug.Log( "Try to remove row " + emptyRows[i] );

				// The copy holds the same move objects that RemoveRow shifts, so the comparison
				// checks the new solution against the old one in the shrunken coordinates.
				List<EngineMove> sol = new List<EngineMove>( Engine.gameBoard.solution );
				string tryJson = RemoveRow( emptyRows[i] );
				Engine.gameBoard.solution = EngineSolver.SolveBoard( sol.Count );
				if( !CompareSolutions( sol ) ) {
					Engine.gameBoard.Load( json, false );
				} else {
					json = tryJson;
				}
			}
			for( int i = emptyCols.Count - 1; i >= 0; i-- ) {
				if( Engine.gameBoard.columnCount <= 5 ) { break; }
				Debug.Log( "Try to remove column " + emptyCols[i] );

				List<EngineMove> sol = new List<EngineMove>( Engine.gameBoard.solution );
				string tryJson = RemoveCol( emptyCols[i] );
				Engine.gameBoard.solution = EngineSolver.SolveBoard( sol.Count );
				if( !CompareSolutions( sol ) ) {
					Engine.gameBoard.Load( json, false );
				} else {
					json = tryJson;
				}
			}
			Debug.Log( "Completed Compacting level" );
			return json;
		}

		/// <summary>
		/// Starts with every row and column index and drops each one a platform occupies; for
		/// example, 6 rows with platforms in rows 0, 2 and 5 leave rows 1, 3 and 4.
		/// </summary>
		static void GetEmpty( out List<int> emptyRows, out List<int> emptyCols ) {
			emptyRows = new List<int>();
			emptyCols = new List<int>();
			for( int i = 0; i < Engine.gameBoard.rowCount; i++ ) {
				emptyRows.Add( i );
			}
			for( int i = 0; i < Engine.gameBoard.columnCount; i++ ) {
				emptyCols.Add( i );
			}
			for( int i = 0; i < Engine.gameBoard.platforms.Length; i++ ) {
				EnginePlatform p = Engine.gameBoard.platforms[i];
				if( emptyRows.Contains( p.row ) ) { emptyRows.Remove( p.row ); }
				if( emptyCols.Contains( p.column ) ) { emptyCols.Remove( p.column ); }
			}
		}

		/// <summary>
		/// Platforms below the removed row move up one, and platform moves at or below it shift
		/// too; for example, removing row 2 turns a move to row 4 into one to row 3. Pawn moves use
		/// platform indices and need no change.
		/// </summary>
		static string RemoveRow( int index ) {
			Engine.gameBoard.rowCount--;
			for( int i = 0; i < Engine.gameBoard.platforms.Length; i++ ) {
				EnginePlatform p = Engine.gameBoard.platforms[i];
				if( p.row > index ) { p.row--; }
			}
			for( int i = 0; i < Engine.gameBoard.solution.Count; i++ ) {
				EngineMove m = Engine.gameBoard.solution[i];
				if( m.type == EngineMove.PLATFORM_MOVE ) {
					EnginePlatformMove pm = (EnginePlatformMove)m;
					if( pm.fromRow >= index ) { pm.fromRow--; }
					if( pm.toRow >= index ) { pm.toRow--; }
				}
			}
			return Engine.gameBoard.Save( false );
		}

		static string RemoveCol( int index ) {
			Engine.gameBoard.columnCount--;
			for( int i = 0; i < Engine.gameBoard.platforms.Length; i++ ) {
				EnginePlatform p = Engine.gameBoard.platforms[i];
				if( p.column > index ) { p.column--; }
			}
			for( int i = 0; i < Engine.gameBoard.solution.Count; i++ ) {
				EngineMove m = Engine.gameBoard.solution[i];
				if( m.type == EngineMove.PLATFORM_MOVE ) {
					EnginePlatformMove pm = (EnginePlatformMove)m;
					if( pm.fromColumn >= index ) { pm.fromColumn--; }
					if( pm.toColumn >= index ) { pm.toColumn--; }
				}
			}
			return Engine.gameBoard.Save( false );
		}

		/// <summary>
		/// Lengths must match, then each pair must match by type and by IsEqual, so the same moves
		/// in a different order count as different.
		/// </summary>
		static bool CompareSolutions( List<EngineMove> original ) {
			if( original.Count != Engine.gameBoard.solution.Count ) { return false; }
			for( int i = 0; i < original.Count; i++ ) {
				EngineMove m1 = original[i];
				EngineMove m2 = Engine.gameBoard.solution[i];
				if( m1.type != m2.type ) { return false; }
				if( m1.type == EngineMove.PAWN_MOVE ) {
					if( !EnginePawnMove.IsEqual( (EnginePawnMove)m1, (EnginePawnMove)m2 ) ) { return false; }
				} else if( m1.type == EngineMove.PLATFORM_MOVE ) {
					if( !EnginePlatformMove.IsEqual( (EnginePlatformMove)m1, (EnginePlatformMove)m2 ) ) { return false; }
				}
			}
			return true;
		}
	}
}
