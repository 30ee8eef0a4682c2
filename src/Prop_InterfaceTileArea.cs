/*
 * Lays out a grid of tiles in rows and columns, keeps only the tiles that overlap a world-space
 * clip rectangle, and pools the rest for reuse. The owner supplies the tile count, the grid shape
 * and the tiles through the request delegates. ReloadTileArea pulls the counts and the scale, and
 * then UpdateTiles works out the visible row and column range, queues tiles outside it and asks
 * requestTile for each missing visible index. Queued tiles are detached and deactivated, and
 * DequeueTile hands them back so requestTile can recycle them instead of creating new ones.
 * ReloadTileArea must run before UpdateTiles, because it captures the scale the layout uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Prop_InterfaceTileArea : MonoBehaviour
{
	//-----------------------------------
	// PUBLIC CONSTANTS
	//-----------------------------------
	
	//-----------------------------------
	// PUBLIC MEMBERS
	//-----------------------------------
	
	public Func<Prop_InterfaceTileArea,int> requestTileCount;
    public Func<Prop_InterfaceTileArea,int> requestColumnCount;
    public Func<Prop_InterfaceTileArea,int> requestRowCount;
    public Func<Prop_InterfaceTileArea,int,int,int,Prop_InterfaceTile> requestTile;

	//-----------------------------------
	// PUBLIC ACCESSORS
	//-----------------------------------
	
	public Rect ClipRect
    {
        get { return _clipRect; }
        set { _clipRect = value; }
    }
	
	public Vector2 TileSize
    {
        get { return _tileSize; }
        // Each axis is held to at least 1.
        set { _tileSize = new Vector2( Mathf.Max(value.x,1), Mathf.Max(value.y,1) ); }
    }
	
	public int TileCount { get { return _tileCount; } }
	
	public int RowCount { get { return _rowCount; } }
	
	public int ColumnCount { get { return _columnCount; } }
	
	public PopulateMode Mode { 
        get { return _populateMode; }
        set { _populateMode = value; }
    }
	
	//-----------------------------------
	// PUBLIC METHODS
	//-----------------------------------
	
	public Vector2 TileArea
	{
		get{
			// Unscaled size of the whole grid; for example, 3 columns by 4 rows of 100x100 tiles
			// gives 300x400.
			return new Vector2( (_columnCount * _tileSize.x), (_rowCount * _tileSize.y) );
		}
	}
	
	public void ReloadTileArea()
	{
		// _scale is set only here, so UpdateTiles lays out with the scale captured at the last
		// reload; until a reload runs, the scale is zero.
		_scale = transform.lossyScale;
		
		// Walks backwards because QueueTile removes each tile from _visibleTiles.
		for(int i = _visibleTiles.Count-1;i >= 0;i--)
			QueueTile( _visibleTiles[i] );
		
		_tileCount = 0;
        _rowCount = 0;
        _columnCount = 0;
        // With no count delegate, or with a missing row or column delegate below, the area stays
        // empty: all tiles are already queued and the counts stay zero.
        if( requestTileCount == null ) return;
        _tileCount = this.requestTileCount(this);
		switch( _populateMode )
        {
            case PopulateMode.SpecifyColumnCount:
                if( requestColumnCount == null ) return;
                _columnCount = this.requestColumnCount(this);
                // Rows are rounded up so a partial last row fits; for example, 10 tiles in 3
                // columns gives 4 rows.
                _rowCount = Mathf.CeilToInt( (float)_tileCount/(float)_columnCount );
                break;
            case PopulateMode.SpecifyRowCount:
                if( requestRowCount == null ) return;
                _rowCount = this.requestRowCount(this);
                _columnCount = Mathf.CeilToInt( (float)_tileCount/(float)_rowCount );
                break;
            // Any unlisted mode is treated as SpecifyBoth. Here rows times columns may exceed the
            // tile count, and UpdateTiles skips the extra cells.
            default:
            case PopulateMode.SpecifyBoth:
                if( requestColumnCount == null || requestRowCount == null ) return;
                _columnCount = this.requestColumnCount(this);
                _rowCount = this.requestRowCount(this);
                break;
        }
		
        UpdateTiles();
	}
	
	public void UpdateTiles()
	{
		// In world space, rows run downward from the transform position and columns run to the
		// right, so row r spans from origin.y - r*h down one tile height.
		Vector2 scaledTileSize = new Vector2( _tileSize.x * _scale.x, _tileSize.y * _scale.y );
		
		Vector3 origin = transform.position;
		int firstVisibleRow = int.MaxValue;
		int lastVisibleRow = int.MinValue;

		for(int row=0;row<_rowCount;row++)
		{
			float rowTop = origin.y - (row*scaledTileSize.y);
			float rowBottom = rowTop - scaledTileSize.y;
			
			// A row counts as visible if any part of it overlaps the clip rect. For example, with
			// origin.y 0, height 100, yMin -250 and yMax 0, rows 0 to 2 overlap and row 3 (top
			// -300) does not. Visible rows form one run, so only its ends are kept.
			if( rowTop < _clipRect.yMin || rowBottom > _clipRect.yMax )
				continue;
			
			if( row < firstVisibleRow )
				firstVisibleRow = row;
			if( row > lastVisibleRow )
				lastVisibleRow = row;
		}
		
		int firstVisibleColumn = int.MaxValue;
		int lastVisibleColumn = int.MinValue;
		
		for(int column=0;column<_columnCount;column++)
		{
			float columnLeft = origin.x + (column*scaledTileSize.x);
			float columnRight = columnLeft + scaledTileSize.x;
			
			if( columnRight < _clipRect.xMin || columnLeft > _clipRect.xMax )
				continue;
			
			if( column < firstVisibleColumn )
				firstVisibleColumn = column;
			if( column > lastVisibleColumn )
				lastVisibleColumn = column;
		}
		
		// If nothing is visible, the first and last markers stay at int.MaxValue and int.MinValue,
		// so every tile is queued and the fill loop below runs zero times. The loop walks
		// backwards for the same reason as in ReloadTileArea.
		for(int i = _visibleTiles.Count-1;i >= 0; i--)
		{
		    Prop_InterfaceTile visibleTile = _visibleTiles[i];
			if( visibleTile.Row < firstVisibleRow || visibleTile.Row > lastVisibleRow || 
			    visibleTile.Column < firstVisibleColumn || visibleTile.Column > lastVisibleColumn )
				QueueTile( _visibleTiles[i] );
		}
		
        if( requestTile == null ) return;
		for(int r = firstVisibleRow; r <= lastVisibleRow; r++)
		{
			for(int c = firstVisibleColumn; c <= lastVisibleColumn; c++)
			{
				// The index is row-major: with 3 columns, row 2 column 1 is index 7. Cells past
				// _tileCount in a short last row are skipped.
				int index = (r * _columnCount) + c;
				
				if( index >= _tileCount )
					continue;
				
				if( !HasTile(index) )
				{
                    Prop_InterfaceTile tile = this.requestTile(this,index,c,r);
					
					// A null tile is not recorded, so the next update asks for that cell again.
					if(tile == null)
						continue;
					
					_visibleTiles.Add(tile);
					
					tile.transform.parent = transform;
					// The local position uses the unscaled size because the parent transform
					// applies the scale.
					tile.transform.localPosition = new Vector3(c * _tileSize.x, 0 - (r * _tileSize.y), 0);
					tile.transform.localScale = Vector3.one;
					
					tile.Index = index;
					tile.Row = r;
					tile.Column = c;
				}
			}
		}
	}
	
	/// <summary>
	/// Hands back the oldest pooled tile, reactivated but unparented until UpdateTiles places it.
	/// Returns null when the pool is empty, so the caller must then create a tile.
	/// </summary>
	public Prop_InterfaceTile DequeueTile()
	{
		if(_queuedTiles.Count > 0)
		{
			Prop_InterfaceTile queuedTile = _queuedTiles[0];
			_queuedTiles.RemoveAt(0);
			
			queuedTile.gameObject.SetActiveRecursively(true);
			
			return queuedTile;
		}else
			return null;
	}
	
	/// <summary>
	/// Moves a tile from the visible list to the pool, adding it at most once, then detaches and
	/// deactivates it.
	/// </summary>
	protected void QueueTile(Prop_InterfaceTile tile)
	{
		if(_visibleTiles.Contains(tile))
			_visibleTiles.Remove(tile);
		
		if(!_queuedTiles.Contains(tile))
			_queuedTiles.Add(tile);
		
		tile.transform.parent = null;
		tile.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Linear scan by tile Index, which UpdateTiles sets when it places a tile.
	/// </summary>
	protected bool HasTile(int index)
	{
		for(int i = 0;i < _visibleTiles.Count;i++)
			if(_visibleTiles[i].Index == index)
				return true;
		
		return false;
	}
	
	//-----------------------------------
	// PUBLIC INTERNAL CONSTANTS
	//-----------------------------------
	public enum PopulateMode 
    {
        SpecifyColumnCount = 0,
        SpecifyRowCount,
        SpecifyBoth
    }
	
	//-----------------------------------
	// PROTECTED STATIC
	//-----------------------------------
	
	//-----------------------------------
	// PROTECTED MEMBERS
	//-----------------------------------
	
	[SerializeField] protected int _tileCount = 0;
    [SerializeField] protected int _rowCount = 0;
    [SerializeField] protected int _columnCount = 0;
	[SerializeField] protected PopulateMode _populateMode = PopulateMode.SpecifyColumnCount;
	protected Vector3 _scale;
	
	[SerializeField] protected Rect _clipRect = new Rect(0,0,100,100);
	
	[SerializeField] protected Vector2 _tileSize = new Vector2(100,100);
	
	/// <summary>
	/// Serialized, so the pooled and visible tiles persist with the component.
	/// </summary>
	[SerializeField] protected List<Prop_InterfaceTile> _visibleTiles = new List<Prop_InterfaceTile>();
	[SerializeField] protected List<Prop_InterfaceTile> _queuedTiles = new List<Prop_InterfaceTile>();
	
	//-----------------------------------
	// PRIVATE & INTERNAL MEMBERS
	//-----------------------------------
	
	//-----------------------------------
	// GETTERS/SETTERS
	//-----------------------------------
}
