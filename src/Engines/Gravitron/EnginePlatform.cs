/*
 * One platform: its grid cell, four rune slots, and per-side activity flags and sliding bounds
 * that EngineBoard.UpdatePlatformRanges fills in. Only position and runes go to JSON. Activity and
 * range are not saved and are rebuilt from positions after loading.
 */
using System;
using System.Collections;

namespace Engines.Gravitron {
	public class EnginePlatform {
		public const int RANGE_COUNT = 4;
		public const int RIGHT = 0;
		public const int LEFT = 1;
		public const int DOWN = 2;
		public const int UP = 3;

		public int index;
		public int row;
		public int column;
		public int[] runes;
		public bool[] activity; // Status of runes' activity
		/// <summary>
		/// Indices 0 to 3 hold the lowest column, highest column, lowest row and highest row the
		/// platform may occupy.
		/// </summary>
		public int[] range;

		public EnginePlatform( int id ) {
			index = id;
			runes = new int[RANGE_COUNT];
			activity = new bool[RANGE_COUNT];
			range = new int[RANGE_COUNT];
		}

		public EnginePlatform( EnginePlatform copyPlatform ) {
			index = copyPlatform.index;
			row = copyPlatform.row;
			column = copyPlatform.column;
			runes = new int[RANGE_COUNT];
			activity = new bool[RANGE_COUNT];
			range = new int[RANGE_COUNT];
			for( int i = 0; i < RANGE_COUNT; i++ ) {
				runes[i] = copyPlatform.runes[i];
				activity[i] = copyPlatform.activity[i];
				range[i] = copyPlatform.range[i];
			}
		}

		/// <summary>
		/// A snapshot load takes only the position and keeps the runes from the last full load.
		/// </summary>
		public void Load( Hashtable hashTable, bool snapShot ) {
			row = Convert.ToInt32( hashTable["row"] );
			column = Convert.ToInt32( hashTable["column"] );
			if( !snapShot ) {
				ArrayList runesList = (ArrayList)hashTable["runes"];
				for( int i = 0; i < RANGE_COUNT; i++ ) {
					runes[i] = Convert.ToInt32( runesList[i] );
				}
			}
		}

		public Hashtable Save( bool snapShot ) {
			Hashtable hashTable = new Hashtable();
			hashTable.Add( "row", row );
			hashTable.Add( "column", column );
			if( !snapShot ) {
				ArrayList runesList = new ArrayList();
				for( int i = 0; i < RANGE_COUNT; i++ ) {
					runesList.Add( runes[i] );
				}
				hashTable.Add( "runes", runesList );
			}
			return hashTable;
		}

		/// <summary>
		/// Rune type 0 never matches, so an empty slot never makes a side active; any other type
		/// matches only the same type in this platform's slot.
		/// </summary>
		public bool Compatible( int slot, int runeType ) {
			if( runeType == 0 ) { return false; }
			return runes[slot] == runeType;
		}
	}
}
