/*
 * Front end over one shared board. The static gameBoard is replaced whenever an engine is built or
 * loads JSON. Every query and move here reads or changes that shared board, not the private board
 * field. The private field only lets the finalizer tell whether the shared board is still its own.
 * Player actions become move objects that record their starting state and run at once, and can be
 * checked against the stored solution step by step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Engines.Gravitron {
	public class Engine {
		/// <summary>
		/// Shared with static helpers such as EnginePuzzleCompactor and EnginePuzzlePadder, so the
		/// board most recently created or loaded by any engine is the one every engine works on.
		/// </summary>
		public static EngineBoard gameBoard;
		EngineBoard board;

		public Engine() {
			gameBoard = board = new EngineBoard();
		}

		public int RowCount { get { return gameBoard.rowCount; } }
		public int ColumnCount { get { return gameBoard.columnCount; } }

		// Clears the shared board only while it is still the one this engine made; a board that a
		// later engine made or loaded stays in use.
		~Engine() {
			if (gameBoard == board) gameBoard = null;
		}

		public void Load( string json ) {
			// Also repoints the private field, so this engine's finalizer tracks the newly loaded
			// board rather than an older one.
			gameBoard = board = new EngineBoard();
			gameBoard.Load( json, false );
		}

		public string Save() {
			return gameBoard.Save( false );
		}

		public int PawnPlatformIndex() {
			return gameBoard.player.platformIndex;
		}

		/// <summary>
		/// Flattens row and column into a row-major tile number; for example, row 2, column 3 on an
		/// 8-column board gives 2*8+3 = 19.
		/// </summary>
		public int TilePosition( int platformIndex ) {
			EnginePlatform platform = gameBoard.platforms[platformIndex];
			return ( platform.row * gameBoard.columnCount ) + platform.column;
		}

		/// <summary>
		/// Out-of-range indices report -1 for both coordinates instead of throwing; the overload
		/// below has no such check.
		/// </summary>
		public void PlatformInfo( int platformIndex, out int row, out int column ) {
			if( platformIndex >= 0 && platformIndex < gameBoard.platforms.Length ) {
				EnginePlatform platform = gameBoard.platforms[platformIndex];
				row = platform.row;
				column = platform.column;
			} else {
				row = -1;
				column = -1;
			}
		}

		public void PlatformInfo( int platformIndex, out int row, out int column, out int[] range ) {
			EnginePlatform platform = gameBoard.platforms[platformIndex];
			row = platform.row;
			column = platform.column;
			// The range array comes back in stored index order: lowest and highest column, then
			// lowest and highest row the platform may occupy.
			range = new int[] { platform.range[EnginePlatform.RIGHT], platform.range[EnginePlatform.LEFT], platform.range[EnginePlatform.DOWN], platform.range[EnginePlatform.UP] };
		}

		public bool[] RunePowers( int platformIndex ) {
			EnginePlatform platform = gameBoard.platforms[platformIndex];
			return new bool[] { platform.activity[EnginePlatform.RIGHT], platform.activity[EnginePlatform.LEFT], platform.activity[EnginePlatform.DOWN], platform.activity[EnginePlatform.UP] };
		}

		/// <summary>
		/// The move is built before ExecuteMove so it captures the platform's current cell as its
		/// undo point; null means the target is the current cell and nothing changed.
		/// </summary>
		public EnginePlatformMove DragPlatform( int index, int row, int column ) {
			EnginePlatform platform = gameBoard.platforms[index];
			if( platform.row == row && platform.column == column ) { return null; } // Same location no move
			EnginePlatformMove move = new EnginePlatformMove( gameBoard, index, row, column );
			move.ExecuteMove( gameBoard );
			return move;
		}

		/// <summary>
		/// Steps the pawn along FindPath one adjacent platform at a time, recording one move per
		/// step. Walking stops at the first step that lands on the goal, so the list can be shorter
		/// than the path. It is empty when the target is unreachable or already occupied.
		/// </summary>
		public List<EnginePawnMove> CrossToPlatform( int platformIndex ) {
			List<EnginePawnMove> moves = new List<EnginePawnMove>();
			List<int> path = gameBoard.FindPath( platformIndex );
			for( int i = 0; i < path.Count; i++ ) {
				EnginePawnMove move = new EnginePawnMove( gameBoard, path[i] );
				move.ExecuteMove( gameBoard );
				moves.Add( move );
				if( CheckWin() ) { break; }
			}
			return moves;
		}

		public bool CheckWin() {
			return gameBoard.player.platformIndex == gameBoard.goal.platformIndex;
		}

		public EngineMove SolutionStep( int step ) {
			return step >= 0 && step < gameBoard.solution.Count ? gameBoard.solution[step] : null;
		}

		public List<EngineMove> Solution() {
			return gameBoard.solution;
		}

		/// <summary>
		/// CrossCheck and DragCheck report whether the player's action matches the solution move at
		/// this step; an out-of-range step or a move of the other kind gives false.
		/// </summary>
		public bool CrossCheck( int step, int platformIndex ) {
			if( step < 0 || step >= gameBoard.solution.Count ) { return false; }
			EngineMove move = gameBoard.solution[step];
			if( move.type != EngineMove.PAWN_MOVE ) { return false; }
			EnginePawnMove pawnMove = (EnginePawnMove)move;
			return platformIndex == pawnMove.toIndex;
		}

		public bool DragCheck( int step, int platformIndex, int row, int column ) {
			if( step < 0 || step >= gameBoard.solution.Count ) { return false; }
			EngineMove move = gameBoard.solution[step];
			if( move.type != EngineMove.PLATFORM_MOVE ) { return false; }
			EnginePlatformMove platformMove = (EnginePlatformMove)move;
			return platformIndex == platformMove.index && row == platformMove.toRow && column == platformMove.toColumn;
		}

		/// <summary>
		/// Replaces the stored solution with a fresh one from EngineSolver and returns the board
		/// JSON including it.
		/// </summary>
		public string ReSolveBoard() {
			List<EngineMove> solution = EngineSolver.SolveBoard( -1 );
			gameBoard.solution = solution;
			return Save();
		}

		public string CompactPuzzle() {
			return Save();
		}
	}
}
