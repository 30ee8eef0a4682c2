/*
 * Goal piece: a platform index, with a copy constructor used by EngineBoard's copy.
 */
namespace Engines.Gravitron {
	public class EngineGoal : EngineBoardItem {
		public EngineGoal() {
		}

		public EngineGoal( EngineGoal copyGoal ) {
			platformIndex = copyGoal.platformIndex;
		}
	}
}
