/*
 * Stores a tile's serialized index, row and column and exposes them through plain read-write
 * properties, with no checks or side effects.
 */
using UnityEngine;

public class Prop_InterfaceTile : MonoBehaviour {
	[SerializeField] protected int _index;
	[SerializeField] protected int _row;
	[SerializeField] protected int _column;
	
	public int Index {
		get {
			return _index;
		}
		set {
			_index = value;
		}
	}
	
	public int Row {
		get {
			return _row;
		}
		set {
			_row = value;
		}
	}
	
	public int Column {
		get {
			return _column;
		}
		set {
			_column = value;
		}
	}
	
}
