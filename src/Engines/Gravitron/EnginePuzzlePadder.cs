/*
 * Grows the shared board until both dimensions reach minSize. New lines alternate between the far
 * and near edge, so the content ends up roughly centred.
 */
namespace Engines.Gravitron {
	public class EnginePuzzlePadder {
		public EnginePuzzlePadder() {
		}

		public static string PadPuzzles( int minSize ) {
			// Already big enough: returns the board JSON unchanged.
			if( Engine.gameBoard.rowCount >= minSize && Engine.gameBoard.columnCount >= minSize ) { return Engine.gameBoard.Save( false ); }

			bool addStart = true;
			while( Engine.gameBoard.rowCount < minSize ) {
				Engine.gameBoard.rowCount++;
				// The first added line goes at the end and needs no shifting. The next goes at the
				// start, so platforms and platform-move cells move down one, and so on
				// alternately. Example: 3 rows padded to 6 adds at the end, the start, then the
				// end, shifting everything by one row.
				if( !addStart ) {
					for( int i = 0; i < Engine.gameBoard.platforms.Length; i++ ) {
						EnginePlatform p = Engine.gameBoard.platforms[i];
						p.row++;
					}
					for( int i = 0; i < Engine.gameBoard.solution.Count; i++ ) {
						EngineMove m = Engine.gameBoard.solution[i];
						if( m.type == EngineMove.PLATFORM_MOVE ) {
							EnginePlatformMove pm = (EnginePlatformMove)m;
							pm.fromRow++;
							pm.toRow++;
						}
					}
				}
				addStart = !addStart;
			}

			addStart = true;
			while( Engine.gameBoard.columnCount < minSize ) {
				Engine.gameBoard.columnCount++;
				if( !addStart ) {
					for( int i = 0; i < Engine.gameBoard.platforms.Length; i++ ) {
						EnginePlatform p = Engine.gameBoard.platforms[i];
						p.column++;
					}
					for( int i = 0; i < Engine.gameBoard.solution.Count; i++ ) {
						EngineMove m = Engine.gameBoard.solution[i];
						if( m.type == EngineMove.PLATFORM_MOVE ) {
							EnginePlatformMove pm = (EnginePlatformMove)m;
							pm.fromColumn++;
							pm.toColumn++;
						}
					}
				}
				addStart = !addStart;
			}
			return Engine.gameBoard.Save( false );
		}
	}
}
