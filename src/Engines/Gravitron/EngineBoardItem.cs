/*
 * Base for pieces that sit on a platform: it loads and saves only the platform index and ignores
 * snapShot, so full and snapshot formats match.
 */
using System;
using System.Collections;

namespace Engines.Gravitron {
	public class EngineBoardItem {
		public int platformIndex;

		public EngineBoardItem() {
		}

		public virtual void Load( Hashtable hashTable, bool snapShot ) {
			platformIndex = Convert.ToInt32( hashTable["platformIndex"] );
		}

		public virtual Hashtable Save( bool snapShot ) {
			Hashtable hashTable = new Hashtable();
			hashTable.Add( "platformIndex", platformIndex );
			return hashTable;
		}
	}
}
