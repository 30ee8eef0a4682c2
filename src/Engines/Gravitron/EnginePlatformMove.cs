/*
 * A platform drag between two cells, stored with both ends so it can be undone, saved and
 * reloaded, or compared with a solution step.
 */
using System;
using System.Collections;

namespace Engines.Gravitron {
	public class EnginePlatformMove : EngineMove {
		public int index;
		public int fromRow, toRow;
		public int fromColumn, toColumn;

		/// <summary>
		/// The start cell is read from the platform now, so build the move before calling
		/// ExecuteMove.
		/// </summary>
		public EnginePlatformMove( EngineBoard board, int platformIndex, int targetRow, int targetColumn ) : base() {
			type = PLATFORM_MOVE;
			index = platformIndex;
			toRow = targetRow;
			toColumn = targetColumn;
			EnginePlatform platform = board.platforms[platformIndex];
			fromRow = platform.row;
			fromColumn = platform.column;
		}

		public EnginePlatformMove( Hashtable hashTable ) : base() {
			type = PLATFORM_MOVE;
			Load( hashTable );
		}

		public override void ExecuteMove( EngineBoard board ) {
			board.Drag( index, toRow, toColumn );
		}

		/// <summary>
		/// Undo drags back to the recorded start cell, which also recomputes all ranges through
		/// EngineBoard.Drag.
		/// </summary>
		public override void UndoMove( EngineBoard board ) {
			board.Drag( index, fromRow, fromColumn );
		}

		public override void Load( Hashtable hashTable ) {
			base.Load( hashTable );
			index = Convert.ToInt32( hashTable["index"] );
			fromRow = Convert.ToInt32( hashTable["fromRow"] );
			toRow = Convert.ToInt32( hashTable["toRow"] );
			fromColumn = Convert.ToInt32( hashTable["fromColumn"] );
			toColumn = Convert.ToInt32( hashTable["toColumn"] );
		}

		public override Hashtable Save() {
			Hashtable hashTable = base.Save();
			hashTable.Add( "index", index );
			hashTable.Add( "fromRow", fromRow );
			hashTable.Add( "toRow", toRow );
			hashTable.Add( "fromColumn", fromColumn );
			hashTable.Add( "toColumn", toColumn );
			return hashTable;
		}

		public override string ToString() {
			// Coordinates print as (column,row), the reverse of the field order.
			return String.Format( "[Platform index:{0} from:({1},{2}) to:({3},{4})]", index, fromColumn, fromRow, toColumn, toRow );
		}

		/// <summary>
		/// Similar compares only the cells and ignores which platform moved; Equal also requires
		/// the same platform index.
		/// </summary>
		public static bool IsSimilar( EnginePlatformMove m1, EnginePlatformMove m2 ) {
			return m1.fromRow == m2.fromRow && m1.toRow == m2.toRow && m1.fromColumn == m2.fromColumn && m1.toColumn == m2.toColumn;
		}

		public static bool IsEqual( EnginePlatformMove m1, EnginePlatformMove m2 ) {
			return m1.index == m2.index && m1.fromRow == m2.fromRow && m1.toRow == m2.toRow && m1.fromColumn == m2.fromColumn && m1.toColumn == m2.toColumn;
		}
	}
}
