/*
 * Base for solution and player moves, tagged with an integer type. Create reads that type to
 * rebuild the right subclass from a saved hashtable. Subclasses add their own fields to the
 * hashtable that Save starts with the type.
 */
using System;
using System.Collections;

namespace Engines.Gravitron {
	public class EngineMove {
		public const int PAWN_MOVE = 1;
		public const int PLATFORM_MOVE = 2;

		public int type;

		public EngineMove() {
		}

		public virtual void ExecuteMove( EngineBoard board ) {
		}

		public virtual void UndoMove( EngineBoard board ) {
		}

		public virtual void Load( Hashtable hashTable ) {
		}

		public virtual Hashtable Save() {
			Hashtable hashTable = new Hashtable();
			hashTable.Add( "type", type );
			return hashTable;
		}

		/// <summary>
		/// An unknown type value yields null, and Load puts that null into the solution list as it
		/// is.
		/// </summary>
		public static EngineMove Create( Hashtable hashTable ) {
			int type = Convert.ToInt32( hashTable["type"] );
			EngineMove move = null;
			switch( type ) {
				case PAWN_MOVE: {
					move = new EnginePawnMove( hashTable );
					break;
				}
				case PLATFORM_MOVE: {
					move = new EnginePlatformMove( hashTable );
					break;
				}
			}
			return move;
		}

		/// <summary>
		/// Similar ignores which platform moved and treats any two pawn moves as alike, while Equal
		/// also compares indices; both return false when the types differ.
		/// </summary>
		public static bool IsSimilar( EngineMove m1, EngineMove m2 ) {
			if( m1.type != m2.type ) { return false; }
			switch( m1.type ) {
				case PAWN_MOVE: {
					return EnginePawnMove.IsSimilar( (EnginePawnMove)m1, (EnginePawnMove)m2 );
				}
				case PLATFORM_MOVE: {
					return EnginePlatformMove.IsSimilar( (EnginePlatformMove)m1, (EnginePlatformMove)m2 );
				}
				default: return false;
			}
		}

		public static bool IsEqual( EngineMove m1, EngineMove m2 ) {
			if( m1.type != m2.type ) { return false; }
			switch( m1.type ) {
				case PAWN_MOVE: {
					return EnginePawnMove.IsEqual( (EnginePawnMove)m1, (EnginePawnMove)m2 );
				}
				case PLATFORM_MOVE: {
					return EnginePlatformMove.IsEqual( (EnginePlatformMove)m1, (EnginePlatformMove)m2 );
				}
				default: return false;
			}
		}
	}
}
