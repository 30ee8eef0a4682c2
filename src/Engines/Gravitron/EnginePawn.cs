/*
 * Pawn piece: the index of the platform it stands on, copyable along with its board.
 */
namespace Engines.Gravitron {
	public class EnginePawn : EngineBoardItem {
		public EnginePawn() {
		}

		public EnginePawn( EnginePawn copyPawn ) {
			platformIndex = copyPawn.platformIndex;
		}
	}
}
