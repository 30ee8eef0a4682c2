/*
 * Base screen for choosing a puzzle pack. CreateInterface builds a scrolling content area with a
 * title and a tile area whose tile counts and tiles come from virtual callbacks for subclasses,
 * plus a back button and a new-packs tag. Entering sizes the scroll area to the tile content and
 * exiting hides the pieces. A tap maps a tile to a pack, starting a purchase if locked or going to
 * navigation level 3 otherwise. "New_" PlayerPrefs flags record played new packs, and a successful
 * purchase reloads the tiles.
 */
using System;
using UnityEngine;
using System.Collections;

public class PackSelectController : NavigationController
{	
	/// <summary>
	/// _newPackNames lists the packs that count as new; _packNames maps a tile index to a pack name
	/// and is filled by subclasses.
	/// </summary>
	protected string[] _newPackNames;
	protected string[] _packNames;
	protected Prop_InterfaceButton _backButton;
	protected Prop_InterfaceScrollArea _scrollArea;
	protected Prop_InterfaceTileArea _tileArea;
	protected Prop_InterfaceNineSliceSprite _scrollShadow;
	protected Prop_InterfaceSprite _thrusterIcon;
	protected Prop_InterfaceSprite _newPacksAvailable;
	protected Prop_TapGestureRecognizer _tap;
	protected float _scale;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		PurchaseManager.PurchaseSuccessfulEvent += OnPurchaseSuccessfulEvent;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		PurchaseManager.PurchaseSuccessfulEvent -= OnPurchaseSuccessfulEvent;
	}
	
	protected virtual void ShowNewPacksAvailable()
	{
		// The tag slides in if any listed new pack still has its flag at 0; an empty list leaves
		// it off screen.
		bool allPlayerPrefed = true;
		
		// Check to see if any puzzle packs have not been played yet
		for (int i=0; i<_newPackNames.Length; i++)
		{
			string pref = string.Format("New_{0}", _newPackNames[i]);
			if (PlayerPrefs.GetInt(pref, 0) == 0)
			{
				allPlayerPrefed = false;
				break;
			}
		}
		
		if (!allPlayerPrefed)
		{
			Vector3 pos = new Vector3(_newPacksAvailable.transform.localPosition.x, BackgroundController.instance.boardRect.yMin, _newPacksAvailable.transform.localPosition.z);
			_newPacksAvailable.transform.MoveToLocal(pos, 2.0f, Prop_EasingEquations.EaseType.easeOutBounce);
		}
	}
	
	/// <summary>
	/// For the daily pack a single "New_Daily" flag is used, reset to 0 whenever the daily pack
	/// name differs from the last one seen, so each new daily pack reads as new again. Other packs
	/// must also be listed in _newPackNames.
	/// </summary>
	protected bool IsNewPack(string packName, bool checkDaily)
	{
		string preferenceName = string.Format("New_{0}", packName);
		
		if (checkDaily)
		{
			preferenceName = "New_Daily";
			
			string lastPack = PlayerPrefs.GetString("LastDailyPack", string.Empty);
			if (string.Compare(lastPack, packName) != 0)
			{
				PlayerPrefs.SetString("LastDailyPack", packName);
				PlayerPrefs.SetInt("New_Daily", 0);
			}
		}
		
		return ((checkDaily || _newPackNames.IndexOf(packName) != -1) && PlayerPrefs.GetInt(preferenceName, 0) == 0);
	}
	
	/// <summary>
	/// Setting the flag to 1 (the shared daily flag when isDaily) makes IsNewPack return false for
	/// that pack from then on.
	/// </summary>
	protected void PlayNewPack(string packName, bool isDaily)
	{
		if (isDaily)
		{
			PlayerPrefs.SetInt("New_Daily", 1);
		}
		else
		{
			string preferenceName = string.Format("New_{0}", packName);
			PlayerPrefs.SetInt(preferenceName, 1);
		}
	}
	
	protected override void CreateInterface()
	{
		base.CreateInterface();
		Material common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
	
		_tap = gameObject.AddComponent<Prop_TapGestureRecognizer>();
		_tap.gestureRecognizerEventHandler = OnTap;
		
		// The content is laid out at a 1536-unit width and scaled to the screen by this factor.
		_scale = (float)Screen.width/1536f;
		
		_backButton = CreateBackButton(0, common);
		_thrusterIcon = CreateThrusterIcon(common);
		_scrollShadow = CreateScrollShadow(common);
		
		// Create the scrolling area for our content
		_scrollArea = CreateScrollArea();
		
		// Create the container for all of our content
		GameObject go = new GameObject("Content");
		Transform content = go.transform;
		content.parent = _scrollArea.Scroller;
		content.localPosition = Vector3.zero;
	
		go = new GameObject("Title");
		go.transform.parent = content;
		go.transform.localPosition = new Vector3(768, -50, 0);
		Prop_InterfaceSprite title = go.AddComponent<Prop_InterfaceSprite>();
		title.SetAtlasNameAtIndex("LumaLink/LevelPacks", 0);
		title.AnchorPoint = AnchorPoint.TopMiddle;
		title.renderer.material = common;
		
		// Create the content
		go = new GameObject("Tile Area");
		go.transform.parent = content;
		// Places the tiles 275 units below the title's bottom edge, in unscaled content units.
		go.transform.localPosition = new Vector3(0, -title.Size.y - 275, 0);
		_tileArea = go.AddComponent<Prop_InterfaceTileArea>();
		// Clips tiles to the screen area above the navigation bar.
		_tileArea.ClipRect = new Rect(0, 0, Screen.width, Screen.height - BackgroundController.instance.navBar.Height);
		_tileArea.TileSize = new Vector2(1536, 296);
		_tileArea.Mode = Prop_InterfaceTileArea.PopulateMode.SpecifyRowCount;
		
		_tileArea.requestTileCount = OnRequestTileCount;
		_tileArea.requestRowCount = OnRequestRowCount;
		_tileArea.requestTile = OnRequestTile;
		
		content.localScale = new Vector3(_scale, _scale, 1);
		
		go = new GameObject("New Packs Available Tag");
		go.transform.parent = this.transform;
		go.transform.localScale = new Vector3(_scale, _scale, 1);
		// With its bottom-right anchor at the top screen edge, the tag starts just off screen
		// until ShowNewPacksAvailable moves it down.
		go.transform.localPosition = new Vector3(Screen.width-40*_scale, Screen.height, -200);
		_newPacksAvailable = go.AddComponent<Prop_InterfaceSprite>();
		_newPacksAvailable.SetAtlasNameAtIndex("LumaLink/NewPackAvailable", 0);
		_newPacksAvailable.AnchorPoint = AnchorPoint.BottomRight;
		_newPacksAvailable.renderer.material = common;
	}
	
	protected override void WillExit()
	{
		base.WillExit();
		_tap.enabled = false;
	}
	
	protected override void DidExit()
	{
		base.DidExit();
		_thrusterIcon.gameObject.SetActiveRecursively(false);
		_backButton.gameObject.SetActiveRecursively(false);
		_scrollArea.gameObject.SetActiveRecursively(false);
		_scrollShadow.gameObject.SetActiveRecursively(false);
	}

	protected override void WillEnter()
	{
		base.WillEnter();
		AdManager.ShowHowToRemoveAds(true);
		
		_thrusterIcon.gameObject.SetActiveRecursively(true);
		_backButton.gameObject.SetActiveRecursively(true);
		_scrollArea.gameObject.SetActiveRecursively(true);
		_scrollShadow.gameObject.SetActiveRecursively(true);
		
		// Stops any running tag animation and resets the tag off screen, so each entry replays the
		// slide from the start.
		Prop_AnimationControl control = _newPacksAvailable.GetComponent<Prop_AnimationControl>();
		if (control != null && control.IsPlaying())
		{
			control.Stop();
		}
		
		_newPacksAvailable.transform.localPosition = new Vector3(Screen.width-40*_scale, Screen.height, -200);
		
		UpdateInterface();
		_scrollArea.ScrollToTop();
		
		// The local position is saved so it can be restored after the reload, which runs with
		// world x at 0.
		Vector3 pos = _tileArea.transform.localPosition;

        //Reset the tileArea position because we're going to use the dimensions
        _tileArea.transform.position = new Vector3(0, _tileArea.transform.position.y, _tileArea.transform.position.z);
        
		// The tile dimensions vary depending on what state the navigation card is in,
		// so we need to reload the tile area to ensure the dimension values are correct
		_tileArea.ReloadTileArea();
		
		_tileArea.transform.localPosition = pos;
		
		// Scroll height sums the tile area's scaled offset, the content offset, the scaled tile
		// area height and the shadow height, and never drops below the visible area, so short
		// lists do not scroll.
		float contentHeight = Mathf.Abs(_tileArea.transform.localPosition.y * _tileArea.transform.parent.localScale.y) + Mathf.Abs(_tileArea.transform.parent.localPosition.y) + _tileArea.TileArea.y*_scale + _scrollShadow.Height;
		_scrollArea.ScrollSize = new Vector2(Screen.width, Mathf.Max(contentHeight, _scrollArea.Size.y));
	}
	
	protected override void DidEnter()
	{
		base.DidEnter();
		
		_tap.enabled = true;
		ShowNewPacksAvailable();
	}
	
	protected override void OnBackButtonPressed()
	{
		// Ignored unless this screen is the current navigation level.
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		SoundManager.Play(SoundClip.MenuClick);
		
		BackgroundController.instance.NavigationLevel = 0;
	}
	
	protected virtual void OnTap(Prop_GestureRecognizer gestureRecognizer)
	{
		// Only finished taps that hit a collider are handled.
		if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended || gestureRecognizer.gestureTouches[0].hitSuccess == false)
		{
			return;
		}
		
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		Transform hit = gestureRecognizer.gestureTouches[0].hit.transform;

		Prop_InterfaceTile tile = hit.GetComponent<Prop_InterfaceTile>();
		if ( tile != null )
		{
			SoundManager.Play(SoundClip.MenuClick);
			
			string packName = _packNames[tile.Index];
			// The tile's position in _packNames becomes the global pack index that DataManager
			// uses.
			int selectedPack = DataManager.packNames.IndexOf(packName);
			DataManager.selectedPack = selectedPack;
			
			if (DataManager.CurrentPack.locked)
			{
				PurchaseManager.PurchasePuzzlePack(selectedPack);
				return;
			}
			
			// On the screen at navigation level 2, the first tile is treated as the daily pack and
			// tracked with the shared daily flag.
			if (index == 2 && tile.Index == 0)
			{
				if (IsNewPack(DataManager.DailyPack.packName, true))
				{
					PlayNewPack("New_Daily", true);
				}
			}
			else if (IsNewPack(_packNames[tile.Index], false))
			{
				PlayNewPack(_packNames[tile.Index], false);
			}
			
			BackgroundController.instance.NavigationLevel = 3;
		}
	}
	
	protected override void OnScrollAreaDidScroll(Prop_InterfaceScrollArea scrollArea)
	{
		_tileArea.UpdateTiles();
	}

	/// <summary>
	/// The base screen has no tiles; subclasses supply counts and tiles.
	/// </summary>
	protected virtual int OnRequestTileCount(Prop_InterfaceTileArea tileArea)
	{
		return 0;
	}
	
	protected virtual int OnRequestRowCount(Prop_InterfaceTileArea tileArea)
	{
		return 0;
	}
	
	protected virtual Prop_InterfaceTile OnRequestTile(Prop_InterfaceTileArea tileArea, int index, int column, int row)
	{
		return null;
	}
	
	protected void OnPurchaseSuccessfulEvent(object sender, EventArgs e)
	{
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		if (_tileArea != null)
		{
			// Restarting the coroutine folds several purchase events arriving close together into
			// one reload.
			StopCoroutine("DelayedReload");
			StartCoroutine("DelayedReload");
		}
	}
	
	protected IEnumerator DelayedReload()
	{
		// The reload and layout update run two frames after the purchase event rather than inside
		// it.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		_tileArea.ReloadTileArea();
		UpdateInterface();
	}
	
	protected override void UpdateInterface() 
	{
		if (_scrollArea)
		{
			_scrollArea.Size = new Vector2(Screen.width, BackgroundController.instance.boardRect.height);
		}
		
		if (_scrollShadow)
		{
			_scrollShadow.transform.localPosition = new Vector3(Screen.width*0.5f, AdManager.bannerSize.y, -150);
		}
	}
}
