/*
 * A pawn step between two platforms, undone by crossing back to the recorded start.
 */
using System;
using System.Collections;

namespace Engines.Gravitron {
	public class EnginePawnMove : EngineMove {
		public int fromIndex;
		public int toIndex;

		/// <summary>
		/// fromIndex is read from the board's current pawn position, so the move must be built
		/// before it is executed.
		/// </summary>
		public EnginePawnMove( EngineBoard board, int targetIndex ) : base() {
			type = PAWN_MOVE;
			fromIndex = board.player.platformIndex;
			toIndex = targetIndex;
		}

		public EnginePawnMove( Hashtable hashTable ) : base() {
			type = PAWN_MOVE;
			Load( hashTable );
		}

		public override void ExecuteMove( EngineBoard board ) {
			board.Cross( toIndex );
		}

		/// <summary>
		/// Undo only restores the pawn index, so it gives the prior state only when applied right
		/// after this move.
		/// </summary>
		public override void UndoMove( EngineBoard board ) {
			board.Cross( fromIndex );
		}

		public override void Load( Hashtable hashTable ) {
			base.Load( hashTable );
			fromIndex = Convert.ToInt32( hashTable["fromIndex"] );
			toIndex = Convert.ToInt32( hashTable["toIndex"] );
		}

		public override Hashtable Save() {
			Hashtable hashTable = base.Save();
			hashTable.Add( "fromIndex", fromIndex );
			hashTable.Add( "toIndex", toIndex );
			return hashTable;
		}

		public override string ToString() {
			return String.Format( "[Pawn from:{0} to:{1}]", fromIndex, toIndex );
		}

		/// <summary>
		/// Any two pawn moves count as similar, whatever their indices.
		/// </summary>
		public static bool IsSimilar( EnginePawnMove m1, EnginePawnMove m2 ) {
			return true;
		}

		public static bool IsEqual( EnginePawnMove m1, EnginePawnMove m2 ) {
			return m1.fromIndex == m2.fromIndex && m1.toIndex == m2.toIndex;
		}
	}
}
