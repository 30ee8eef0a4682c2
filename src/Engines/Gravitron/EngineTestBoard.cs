/*
 * Fills a board with one of two fixed nine-platform layouts for testing; neither sets a solution.
 */
using UnityEngine;

namespace Engines.Gravitron {
	class EngineTestBoard {
		public EngineTestBoard() {
		}

		/// <summary>
		/// 8x8 grid with platforms on rows and columns 1, 3 and 5; the pawn starts on platform 0
		/// and the goal is platform 4. Ranges are computed at the end. For example, platform 1 at
		/// (1,3) gets columns 2 to 4, because its slot-1 rune matches the slot-3 rune of platform 2
		/// to its right. Its rows collapse to 1 since no vertical neighbour's rune matches.
		/// </summary>
		public static void CreateTestBoard( EngineBoard board ) {
			board.rowCount = 8;
			board.columnCount = 8;
			board.platforms = new EnginePlatform[9];
			for( int i = 0; i < board.platforms.Length; i++ ) {
				board.platforms[i] = new EnginePlatform( i );
			}
			board.player = new EnginePawn();
			board.goal = new EngineGoal();

			board.platforms[0].row = 1;
			board.platforms[0].column = 1;

			board.platforms[1].row = 1;
			board.platforms[1].column = 3;
			board.platforms[1].runes[0] = 3;
			board.platforms[1].runes[1] = 1;

			board.platforms[2].row = 1;
			board.platforms[2].column = 5;
			board.platforms[2].runes[0] = 2;
			board.platforms[2].runes[3] = 1;

			board.platforms[3].row = 3;
			board.platforms[3].column = 1;
			board.platforms[3].runes[0] = 2;

			board.platforms[4].row = 3;
			board.platforms[4].column = 3;

			board.platforms[5].row = 3;
			board.platforms[5].column = 5;
			board.platforms[5].runes[2] = 3;
			board.platforms[5].runes[3] = 2;

			board.platforms[6].row = 5;
			board.platforms[6].column = 1;
			board.platforms[6].runes[1] = 1;
			board.platforms[6].runes[2] = 2;

			board.platforms[7].row = 5;
			board.platforms[7].column = 3;
			board.platforms[7].runes[1] = 2;

			board.platforms[8].row = 5;
			board.platforms[8].column = 5;
			board.platforms[8].runes[2] = 1;
			board.platforms[8].runes[3] = 2;

			board.player.platformIndex = 0;
			board.goal.platformIndex = 4;

			board.UpdatePlatformRanges();
		}

		/// <summary>
		/// 4x4 layout with the pawn on platform 2 and the goal on platform 3. It does not call
		/// UpdatePlatformRanges, so ranges and activity stay at zero and false until a caller
		/// recomputes them.
		/// </summary>
		public static void CreateSmartCleanBoard( EngineBoard board ) {
			board.rowCount = 4;
			board.columnCount = 4;
			board.platforms = new EnginePlatform[9];
			for( int i = 0; i < board.platforms.Length; i++ ) {
				board.platforms[i] = new EnginePlatform( i );
			}
			board.player = new EnginePawn();
			board.goal = new EngineGoal();

			board.platforms[0].row = 0;
			board.platforms[0].column = 0;
			board.platforms[0].runes[2] = 1;

			board.platforms[1].row = 0;
			board.platforms[1].column = 3;
			board.platforms[1].runes[1] = 1;

			board.platforms[2].row = 1;
			board.platforms[2].column = 1;
			board.platforms[2].runes[0] = 1;

			board.platforms[3].row = 2;
			board.platforms[3].column = 1;
			board.platforms[3].runes[2] = 2;

			board.platforms[4].row = 2;
			board.platforms[4].column = 2;
			board.platforms[4].runes[1] = 1;

			board.platforms[5].row = 2;
			board.platforms[5].column = 3;
			board.platforms[5].runes[3] = 2;

			board.platforms[6].row = 3;
			board.platforms[6].column = 0;
			board.platforms[6].runes[3] = 2;

			board.platforms[7].row = 3;
			board.platforms[7].column = 1;
			board.platforms[7].runes[1] = 3;

			board.platforms[8].row = 3;
			board.platforms[8].column = 3;
			board.platforms[8].runes[0] = 2;

			board.player.platformIndex = 2;
			board.goal.platformIndex = 3;
		}
	}
}
