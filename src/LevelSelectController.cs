/*
 * A navigation screen that shows the puzzles of DataManager.CurrentPack as a four-column grid of
 * 384 by 384 tiles inside a vertical scroll area, and moves to navigation level 4 when a tile is
 * tapped. CreateInterface builds everything once, in a 1536-wide layout scaled to the screen.
 * WillEnter reactivates the pieces, reloads the grid, then sizes and scrolls the area, and DidExit
 * deactivates the visible pieces again. Tapping is switched on in DidEnter and off in WillExit.
 * Tiles are recycled through the tile area and refreshed on every scroll.
 */
using UnityEngine;
using System;

public class LevelSelectController : NavigationController
{
	Prop_InterfaceButton backButton;
	Prop_InterfaceScrollArea _scrollArea;
	Prop_InterfaceTileArea _tileArea;
	Prop_InterfaceSprite _thrusterIcon;
	Prop_InterfaceNineSliceSprite _scrollShadow;
	Prop_TapGestureRecognizer _tap;
	
	/// <summary>
	/// Screen width divided by 1536, which scales content laid out in 1536-wide units. For example,
	/// a 768 pixel wide screen gives 0.5, so a 384 tile shows as 192 pixels.
	/// </summary>
	float _scale;
	
	protected override void CreateInterface()
	{
		base.CreateInterface();

		Material common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		
		_tap = gameObject.AddComponent<Prop_TapGestureRecognizer>();
		_tap.gestureRecognizerEventHandler = OnTap;
		
		// Our geometry is currently based on a 1536 pixel width
		_scale = (float)Screen.width / 1536f;

		// Passes 1 when this controller sits at navigation index 2, and 0 otherwise.
		backButton = CreateBackButton(index == 2 ? 1 : 0, common);
		_thrusterIcon = CreateThrusterIcon(common);
		_scrollShadow = CreateScrollShadow(common);
		_scrollArea = CreateScrollArea();

		// Content		
		GameObject content = new GameObject("Content");
		Transform contentTrans = content.transform;
		contentTrans.parent = _scrollArea.Scroller;
		contentTrans.localPosition = Vector3.zero;
		
		// Title
		GameObject obj = new GameObject("Title");
		obj.transform.parent = contentTrans;
		obj.transform.localPosition = new Vector3(768f, -50f, 0f);
		Prop_InterfaceSprite topTitle = obj.AddComponent<Prop_InterfaceSprite>();
		topTitle.SetAtlasNameAtIndex("LumaLink/Levels", 0);
		topTitle.AnchorPoint = AnchorPoint.TopMiddle;
		topTitle.UpdateMesh();
		topTitle.renderer.material = common;
		
		// TileArea
		obj = new GameObject("Tile Area");
		obj.transform.parent = contentTrans;
		// Places the grid 50 units below the bottom of the title.
		obj.transform.localPosition = new Vector3(0f, -topTitle.Size.y - 50, 0f);
		_tileArea = obj.AddComponent<Prop_InterfaceTileArea>();
		// Clips to the full screen minus the height of the navigation bar.
		_tileArea.ClipRect = new Rect(0f, 0f, Screen.width, Screen.height - BackgroundController.instance.navBar.Height);
		_tileArea.TileSize = new Vector2(384, 384);
		_tileArea.Mode = Prop_InterfaceTileArea.PopulateMode.SpecifyColumnCount;
		_tileArea.requestTileCount = OnRequestTileCount;
		_tileArea.requestColumnCount = OnRequestColumnCount;
		_tileArea.requestTile = OnRequestTile;
		
		// Applied last, after all children have been placed in unscaled units.
		contentTrans.localScale = new Vector3(_scale, _scale, 1);
	}
	
	protected override void WillExit()
	{
		base.WillExit ();
		// Switched off as soon as the exit starts, so no tap reaches a screen that is sliding
		// away.
		_tap.enabled = false;
	}
	
	protected override void DidExit()
	{	
		base.DidExit();
		
		backButton.gameObject.SetActiveRecursively(false);
		_thrusterIcon.gameObject.SetActiveRecursively(false);
		_scrollArea.gameObject.SetActiveRecursively(false);
		_scrollShadow.gameObject.SetActiveRecursively(false);
	}
	
	protected override void WillEnter()
	{	
		base.WillEnter();
		
		AdManager.ShowHowToRemoveAds(false);
		
		// Buttons
		backButton.gameObject.SetActiveRecursively(true);
		SetBackButtonImage(backButton, backNavIndex);
		
		_thrusterIcon.gameObject.SetActiveRecursively(true);
		_scrollArea.gameObject.SetActiveRecursively(true);
		_scrollShadow.gameObject.SetActiveRecursively(true);
		
		UpdateInterface();
		
		// Need to update ScrollSize 
		Vector3 localPos = _tileArea.transform.localPosition;
		// The controller may still sit off screen at this point, so the grid is reloaded with its
		// world x at 0, and its local position is restored afterwards.
		_tileArea.transform.position = new Vector3(0f, _tileArea.transform.position.y, _tileArea.transform.position.z);
		_tileArea.ReloadTileArea();
		
		// Adds the scaled grid offset, the content offset, the scaled grid height and the shadow
		// height. For example, an offset of -150 at scale 0.5 gives 75, plus 0, plus three rows of
		// 384 (1152 * 0.5 = 576), plus the shadow.
		float scrollHeight = Mathf.Abs(_tileArea.transform.localPosition.y * _tileArea.transform.parent.localScale.y) + Mathf.Abs(_tileArea.transform.parent.localPosition.y) + _tileArea.TileArea.y * _scale + _scrollShadow.Height;
		// Never smaller than the visible area, so a short list still fills it.
		_scrollArea.ScrollSize = new Vector2(Screen.width, Mathf.Max(scrollHeight, _scrollArea.Size.y));
		
		// Divides by 4 in floating point to get the row of the last played puzzle. Puzzle 9 gives
		// 2.25 rows, so the scroll offset is 2.25 * 384 * 0.5 = 432 at scale 0.5.
		_scrollArea.ScrollToPosition(new Vector2(0f, (float)DataManager.CurrentPack.lastPlayed / 4f * _tileArea.TileSize.y * _scale));
		
		_tileArea.transform.localPosition = localPos;
	}
	
	protected override void DidEnter()
	{
		base.DidEnter();
		_tap.enabled = true;
		
		// selectedPack -1 is the value the main menu's daily button sets, so an empty pack here
		// means no daily puzzles are loaded.
		if(DataManager.selectedPack == -1 && DataManager.CurrentPack.packData.Count == 0)
		{
			Etcetera.ShowAlert(Etcetera.AlertType.DailyUnavailable);
		}
	}
	
	// Events
	protected override void OnBackButtonPressed()
	{
		// We are not the top controller. Ignore this message.
		if(BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		SoundManager.Play(SoundClip.MenuClick);
		BackgroundController.instance.NavigationLevel = backNavIndex;
	}
	
	private void OnTap(Prop_GestureRecognizer gestureRecognizer)
	{
		// We only care about completed taps.
		if(gestureRecognizer.state != Prop_GestureRecognizerState.Ended)
		{
			return;
		}
		
		// Check if we actually hit a tile.
		if(!gestureRecognizer.gestureTouches[0].hitSuccess)
		{
			return;
		}
		
		// We are not the top controller. Ignore this message
		if(BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		Transform tileTransform = gestureRecognizer.gestureTouches[0].hit.transform;
		Prop_InterfaceTile tile = tileTransform.GetComponent<Prop_InterfaceTile>();
		if(tile != null)
		{
			SoundManager.Play(SoundClip.MenuClick);
			// The tile index is zero-based, the same index that OnRequestTile receives.
			DataManager.SelectedPuzzle = tile.Index;
			BackgroundController.instance.NavigationLevel = 4;
		}
	}
	
	// Scroll Area Delegate Callback
	protected override void OnScrollAreaDidScroll(Prop_InterfaceScrollArea scrollArea)
	{
		// Lets the tile area bring tiles in and out for the new scroll offset.
		_tileArea.UpdateTiles();
	}

	#region Data Source
	
	int OnRequestTileCount(Prop_InterfaceTileArea tileArea)
	{
		return DataManager.CurrentPack.packData.Count;
	}
	
	int OnRequestColumnCount(Prop_InterfaceTileArea tileArea)
	{
		return 4;
	}
	
	Prop_InterfaceTile OnRequestTile(Prop_InterfaceTileArea tileArea, int index, int column, int row)
	{
		// Reuses a tile that has scrolled out, so only a new tile gets a collider, a body and a
		// selector.
		Prop_InterfaceTile tile = tileArea.DequeueTile();
		if(tile == null)
		{
			GameObject tileObj = new GameObject("Tile");
			
			BoxCollider collider = tileObj.AddComponent<BoxCollider>();
			collider.size = new Vector3(tileArea.TileSize.x, tileArea.TileSize.y, 10);
			// Offset by half a tile, so the box spans right and downward from the tile origin,
			// matching the negative-y layout.
			collider.center = new Vector3(tileArea.TileSize.x * 0.5f, tileArea.TileSize.y * -0.5f, 0f);
			
			// Kinematic, so physics never moves the tile.
			Rigidbody body = tileObj.AddComponent<Rigidbody>();
			body.isKinematic = true;
			
			tile = tileObj.AddComponent<Prop_InterfaceTile>();
			
			LevelSelector select = LevelSelector.Create();
			select.transform.parent = tileObj.transform;
			// Centred in the 384 tile.
			select.transform.localPosition = new Vector3(192f, -192f, 0f);
		}
		
		LevelSelector selector = tile.transform.Find("Level Selector").GetComponent<LevelSelector>();
		// Shown one-based, so index 0 reads as 1.
		selector.puzzleIndex.Text = (index + 1).ToString();
		selector.status.Index = DataManager.StatusForPuzzle(index);
		// Frame 1 marks the last played puzzle, and all other puzzles use frame 0.
		selector.platform.Index = index == DataManager.CurrentPack.lastPlayed ? 1 : 0;
		
		return tile;
	}
	
	#endregion

	// Updates based on screen dimensions/banner size
	protected override void UpdateInterface()
	{
		_scrollArea.Size = new Vector2(Screen.width, BackgroundController.instance.boardRect.height);
		_scrollShadow.transform.localPosition = new Vector3(Screen.width * 0.5f, AdManager.bannerSize.y, -150f);
	}
}
