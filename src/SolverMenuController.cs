/*
 * Builds and runs a modal solver menu: a full-screen background, a panel to spend a solver when
 * the player has at least one, and a panel to buy packs or watch a video ad. The first Show builds
 * the interface. From then on, UpdateInterface resizes and places the panels from the current
 * solver count, ad setting and market each time the menu opens or a pack purchase arrives. Static
 * events announce activation, dismissal and solver use. GameController, PurchaseManager, AdManager
 * and the gesture manager drive the menu through handlers that stay subscribed while the component
 * is enabled. Buttons call back into this object by method name, so the private handler names must
 * match the strings given to them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SolverMenuController : MonoBehaviour
{
	/// <summary>
	/// Raised by Show after the panels are laid out, while SolverMenuDismissed is raised by Hide.
	/// The _showingMenu guards mean each one fires only when the state actually changes.
	/// </summary>
	public static EventHandler SolverMenuActivated;
	public static EventHandler SolverMenuDismissed;
	
	/// <summary>
	/// Raised after DataManager.UseSolver, both for the use button and after a completed video ad,
	/// just before the menu hides.
	/// </summary>
	public static EventHandler UsedSolver;
	
	private Material _commonMaterial;
	private Material CommonMaterial
	{
		get
		{
			// Looks the material up by key on first use and caches it. Almost every sprite and
			// button built in CreateInterface shares this material; the count text is the one
			// exception.
			if(_commonMaterial) return _commonMaterial;
			
			_commonMaterial = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
			
			return _commonMaterial;
		}
	}
	
	/// <summary>
	/// _createdInterface makes Show build the hierarchy only once. _showingMenu makes repeated Show
	/// or Hide calls return early.
	/// </summary>
	private bool _createdInterface = false;
	private bool _showingMenu = false;

	private GameObject _background;

	private GameObject _useSolverContainer;
	private Prop_InterfaceText _solverCountText;
	private Prop_InterfaceSprite _solversLeftTitle;

	private GameObject _acquireSolverContainer;
	private Prop_InterfaceSprite _removeAdsLabel;
	private Prop_InterfaceSprite _watchAdsLabel;
	private Prop_InterfaceButton _watchAdsButton;
	private Prop_InterfaceNineSliceSprite _buyContainerSprite;
	
	private void OnEnable()
	{
		// These subscriptions mirror OnDisable one for one. A disabled menu therefore ignores
		// toggles, level loads, purchases, ad completions and back presses.
		GameController.ToggleSolverMenu += OnToggleSolverMenu;
		GameController.LevelLoaded += OnLevelLoaded;
		PurchaseManager.PurchasedSolverPackEvent += OnPurchasedSolverPackEvent;
		AdManager.VideoAdCompleted += OnVideoAdCompleted;
		Prop_GestureManager.HardwareBackButtonEvent += OnHardwareBackButtonEvent;
	}
	
	private void OnDisable()
	{
		GameController.ToggleSolverMenu -= OnToggleSolverMenu;
		GameController.LevelLoaded -= OnLevelLoaded;
		PurchaseManager.PurchasedSolverPackEvent -= OnPurchasedSolverPackEvent;
		AdManager.VideoAdCompleted -= OnVideoAdCompleted;
		Prop_GestureManager.HardwareBackButtonEvent -= OnHardwareBackButtonEvent;
	}
	
	private void CreateInterface()
	{
		_createdInterface = true;
	
		// Create Background
		_background = new GameObject("Background");
		_background.transform.parent = this.transform;
		Prop_InterfaceNineSliceSprite backgroundSprite = _background.AddComponent<Prop_InterfaceNineSliceSprite>();
		backgroundSprite.SetAtlasNameAtIndex("LumaLink/TutorialFrame", 0);
		backgroundSprite.TopLeftCap = new Vector2(8f, 8f);
		backgroundSprite.BottomRightCap = new Vector2(8f, 8f);
		// The background spans the whole screen in pixels and is never scaled, unlike the two
		// containers. The BoxCollider added below gives it a collider.
		backgroundSprite.Size = new Vector2(Screen.width, Screen.height);
		backgroundSprite.IsAutoPositioned = true;
		backgroundSprite.ZPosition = -100f;
		backgroundSprite.UpdateMesh();
		backgroundSprite.renderer.material = this.CommonMaterial;
		
		_background.AddComponent<BoxCollider>();
	
		// Create Use Solver Container
		_useSolverContainer = new GameObject("Use Solver Container");
		_useSolverContainer.transform.parent = this.transform;
		Prop_InterfaceNineSliceSprite useSolverBackground = _useSolverContainer.AddComponent<Prop_InterfaceNineSliceSprite>();
		useSolverBackground.AnchorPoint = AnchorPoint.TopMiddle;
		useSolverBackground.SetAtlasNameAtIndex("LumaLink/IAP_SolverMenuFrame", 0);
		useSolverBackground.TopLeftCap = new Vector2(64f, 64f);
		useSolverBackground.BottomRightCap = new Vector2(64f, 64f);
		useSolverBackground.Size = new Vector2(1340f, 510f);
		// Panel sizes and child offsets use fixed values paired with a 2048 by 1536 base screen
		// size. Both containers get one uniform scale at the end of CreateInterface.
		useSolverBackground.BaseScreenSize = new Vector2(2048f, 1536f);
		useSolverBackground.UpdateMesh();
		useSolverBackground.renderer.material = this.CommonMaterial;
		
		GameObject solversLeftTitleGO = new GameObject("Solvers Left Title");
		solversLeftTitleGO.transform.parent = _useSolverContainer.transform;
		// These starting offsets for the title and count are provisional. UpdateInterface sets
		// both horizontal positions again each time solvers are shown.
		solversLeftTitleGO.transform.localPosition = new Vector3(138f, -60f, -10f);
		_solversLeftTitle = solversLeftTitleGO.AddComponent<Prop_InterfaceSprite>();
		_solversLeftTitle.AnchorPoint = AnchorPoint.TopLeft;
		_solversLeftTitle.SetAtlasNameAtIndex("LumaLink/IAP_SolversLeftTitle", 0);
		_solversLeftTitle.renderer.material = this.CommonMaterial;
		_solversLeftTitle.UpdateMesh();
		
		GameObject solverCountGO = new GameObject("Solver Count");
		solverCountGO.transform.parent = _useSolverContainer.transform;
		solverCountGO.transform.localPosition = new Vector3(-188f, -64f, -10f);
		solverCountGO.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		_solverCountText = solverCountGO.AddComponent<Prop_InterfaceText>();
		_solverCountText.HorizontalJustification = Prop_HorizontalJustification.Left;
		_solverCountText.VerticalJustification = Prop_VerticalJustification.Top;
		_solverCountText.AnchorPoint = AnchorPoint.TopLeft;
		// The count text uses its own font asset and a separate text material rather than the
		// shared one.
		_solverCountText.FontAsset = Resources.Load("grav_creatorcredit_blue", typeof(TextAsset)) as TextAsset;
		_solverCountText.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text Blue");
		
		GameObject useSolverLabelGO = new GameObject("Use Solver Label");
		useSolverLabelGO.transform.parent = _useSolverContainer.transform;
		useSolverLabelGO.transform.localPosition = new Vector3(-580f, -248f, -10f);
		Prop_InterfaceSprite useSolverLabel = useSolverLabelGO.AddComponent<Prop_InterfaceSprite>();
		useSolverLabel.AnchorPoint = AnchorPoint.TopLeft;
		useSolverLabel.SetAtlasNameAtIndex("LumaLink/IAP_UseSolverLabel", 0);
		useSolverLabel.renderer.material = this.CommonMaterial;
		
		GameObject useSolverButtonGO = new GameObject("Use Solver Button");
		useSolverButtonGO.transform.parent = _useSolverContainer.transform;
		useSolverButtonGO.transform.localPosition = new Vector3(580f, -212f, -10f);
		Prop_InterfaceButton useSolverButton = useSolverButtonGO.AddComponent<Prop_InterfaceButton>();
		useSolverButton.AnchorPoint = AnchorPoint.TopRight;
		// Images are set for indexes 0 to 3, and only index 2 uses the On image. Every button
		// built here follows the same pattern.
		useSolverButton.SetAtlasNameAtIndex("LumaLink/IAP_CheckButtonOff", 0);
		useSolverButton.SetAtlasNameAtIndex("LumaLink/IAP_CheckButtonOff", 1);
		useSolverButton.SetAtlasNameAtIndex("LumaLink/IAP_CheckButtonOn", 2);
		useSolverButton.SetAtlasNameAtIndex("LumaLink/IAP_CheckButtonOff", 3);
		// The strings assigned to MethodToRun name private handlers in this class. Renaming a
		// handler means changing its matching string as well.
		useSolverButton.ScriptToCall = this.gameObject;
		useSolverButton.MethodToRun = "UseSolverButtonPressed";
		useSolverButton.renderer.material = this.CommonMaterial;
		
		// Create Acquire Solver Container
		_acquireSolverContainer = new GameObject("Buy Solver Container");
		_acquireSolverContainer.transform.parent = this.transform;
		_buyContainerSprite = _acquireSolverContainer.AddComponent<Prop_InterfaceNineSliceSprite>();
		_buyContainerSprite.AnchorPoint = AnchorPoint.TopMiddle;
		_buyContainerSprite.SetAtlasNameAtIndex("LumaLink/IAP_SolverMenuFrame", 0);
		_buyContainerSprite.TopLeftCap = new Vector2(64f, 64f);
		_buyContainerSprite.BottomRightCap = new Vector2(64f, 64f);
		_buyContainerSprite.Size = new Vector2(1340f, 1168f);
		_buyContainerSprite.BaseScreenSize = new Vector2(2048f, 1536f);
		_buyContainerSprite.UpdateMesh();
		_buyContainerSprite.renderer.material = this.CommonMaterial;
		
		GameObject purchaseSolversTitleGO = new GameObject("Purchase Solvers Title");
		purchaseSolversTitleGO.transform.parent = _acquireSolverContainer.transform;
		purchaseSolversTitleGO.transform.localPosition = new Vector3(0f, -60f, -10f);
		Prop_InterfaceSprite purchaseSolversLabel = purchaseSolversTitleGO.AddComponent<Prop_InterfaceSprite>();
		purchaseSolversLabel.AnchorPoint = AnchorPoint.TopMiddle;
		purchaseSolversLabel.SetAtlasNameAtIndex("LumaLink/IAP_PurchaseSolverTitle", 0);
		purchaseSolversLabel.renderer.material = this.CommonMaterial;
		
		GameObject smallSolverPackGO = new GameObject("Small Solver Pack");
		smallSolverPackGO.transform.parent = _acquireSolverContainer.transform;
		// The three pack buttons sit at -430, 0 and 430 around the centre. Their handlers pass
		// pack indexes 0, 1 and 2 to PurchaseSolverPack.
		smallSolverPackGO.transform.localPosition = new Vector3(-430f, -212f, -10f);
		Prop_InterfaceButton smallSolverPackButton = smallSolverPackGO.AddComponent<Prop_InterfaceButton>();
		smallSolverPackButton.AnchorPoint = AnchorPoint.TopMiddle;
		smallSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x5_SolverOff", 0);
		smallSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x5_SolverOff", 1);
		smallSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x5_SolverOn", 2);
		smallSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x5_SolverOff", 3);
		smallSolverPackButton.ScriptToCall = this.gameObject;
		smallSolverPackButton.MethodToRun = "SmallSolverPackButtonPressed";
		smallSolverPackButton.renderer.material = this.CommonMaterial;
		
		GameObject mediumSolverPackGO = new GameObject("Medium Solver Pack");
		mediumSolverPackGO.transform.parent = _acquireSolverContainer.transform;
		mediumSolverPackGO.transform.localPosition = new Vector3(0f, -212f, -10f);
		Prop_InterfaceButton mediumSolverPackButton = mediumSolverPackGO.AddComponent<Prop_InterfaceButton>();
		mediumSolverPackButton.AnchorPoint = AnchorPoint.TopMiddle;
		mediumSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x50_SolverOff", 0);
		mediumSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x50_SolverOff", 1);
		mediumSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x50_SolverOn", 2);
		mediumSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x50_SolverOff", 3);
		mediumSolverPackButton.ScriptToCall = this.gameObject;
		mediumSolverPackButton.MethodToRun = "MediumSolverPackButtonPressed";
		mediumSolverPackButton.renderer.material = this.CommonMaterial;
		
		GameObject largeSolverPackGO = new GameObject("Large Solver Pack");
		largeSolverPackGO.transform.parent = _acquireSolverContainer.transform;
		largeSolverPackGO.transform.localPosition = new Vector3(430f, -212f, -10f);
		Prop_InterfaceButton largeSolverPackButton = largeSolverPackGO.AddComponent<Prop_InterfaceButton>();
		largeSolverPackButton.AnchorPoint = AnchorPoint.TopMiddle;
		largeSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x250_SolverOff", 0);
		largeSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x250_SolverOff", 1);
		largeSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x250_SolverOn", 2);
		largeSolverPackButton.SetAtlasNameAtIndex("LumaLink/IAP_x250_SolverOff", 3);
		largeSolverPackButton.ScriptToCall = this.gameObject;
		largeSolverPackButton.MethodToRun = "LargeSolverPackButtonPressed";
		largeSolverPackButton.renderer.material = this.CommonMaterial;
		
		GameObject watchAdButtonGO = new GameObject("Watch Ad Button");
		watchAdButtonGO.transform.parent = _acquireSolverContainer.transform;
		// The video ad button and its label form a lower row at y -784 and -810, with the
		// remove-ads label below them at -1040.
		watchAdButtonGO.transform.localPosition = new Vector3(-350f, -784f, -10f);
		_watchAdsButton = watchAdButtonGO.AddComponent<Prop_InterfaceButton>();
		_watchAdsButton.AnchorPoint = AnchorPoint.TopMiddle;
		_watchAdsButton.SetAtlasNameAtIndex("LumaLink/IAP_WatchAdButtonOff", 0);
		_watchAdsButton.SetAtlasNameAtIndex("LumaLink/IAP_WatchAdButtonOff", 1);
		_watchAdsButton.SetAtlasNameAtIndex("LumaLink/IAP_WatchAdButtonOn", 2);
		_watchAdsButton.SetAtlasNameAtIndex("LumaLink/IAP_WatchAdButtonOff", 3);
		_watchAdsButton.ScriptToCall = this.gameObject;
		_watchAdsButton.MethodToRun = "PlayAdButtonPressed";
		_watchAdsButton.renderer.material = this.CommonMaterial;
		
		GameObject watchAdLabelGO = new GameObject("Watch Ad Label");
		watchAdLabelGO.transform.parent = _acquireSolverContainer.transform;
		watchAdLabelGO.transform.localPosition = new Vector3(130f, -810f, -10f);
		_watchAdsLabel = watchAdLabelGO.AddComponent<Prop_InterfaceSprite>();
		_watchAdsLabel.AnchorPoint = AnchorPoint.TopMiddle;
		_watchAdsLabel.SetAtlasNameAtIndex("LumaLink/IAP_WatchAdLabel", 0);
		_watchAdsLabel.renderer.material = this.CommonMaterial;
		
		GameObject removeAdLabelGO = new GameObject("Remove Ads Label");
		removeAdLabelGO.transform.parent = _acquireSolverContainer.transform;
		removeAdLabelGO.transform.localPosition = new Vector3(0f, -1040f, -10f);
		_removeAdsLabel = removeAdLabelGO.AddComponent<Prop_InterfaceSprite>();
		_removeAdsLabel.AnchorPoint = AnchorPoint.TopMiddle;
		_removeAdsLabel.SetAtlasNameAtIndex("LumaLink/IAP_SolverRemoveAdLabel", 0);
		_removeAdsLabel.renderer.material = this.CommonMaterial;
		
		// On the Amazon market the video ad row is destroyed, the remove-ads label moves up to
		// -754, and the panel shrinks to 900 high. The destroyed label and button stay referenced
		// by fields, and UpdateInterface does not touch either of them.
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile)
		{
			_removeAdsLabel.transform.localPosition = new Vector3(0f, -754f, -10f);
			
			Destroy(_watchAdsLabel.gameObject);
			Destroy(_watchAdsButton.gameObject);
			
			_buyContainerSprite.Size = new Vector2(1340f, 900f);
			_buyContainerSprite.UpdateMesh();
		}
		
		// The scale compares screen width to 1536. For example, a 768-wide screen gives 0.5,
		// halving both containers along with every offset inside them.
		float scale = (float)Screen.width / 1536f;
		
		_useSolverContainer.transform.localScale = new Vector3(scale, scale, 1f);
		_acquireSolverContainer.transform.localScale = new Vector3(scale, scale, 1f);
		
		// Both start inactive. Show then activates the background and the buy panel, and
		// UpdateInterface decides whether the use panel appears.
		_background.SetActiveRecursively(false);
		_useSolverContainer.SetActiveRecursively(false);
	}
	
	private void UpdateInterface()
	{
		// The use panel appears only when the count is above zero. totalHeight adds up the heights
		// of the visible panels so the stack can be centred on the board.
		int solversAvailable = DataManager.SolversAvailable;
		
		float totalHeight = 0f;
		
		// Setup use solver UI components
		if(solversAvailable > 0)
		{
			_useSolverContainer.SetActiveRecursively(true);
			
			_solverCountText.Text = solversAvailable.ToString();
			
			// Centres the count text and title as one row across the panel width.
			// offsetToFirstItem = (W - total)/2 - W/2, which reduces to -total/2. For example, a
			// count 40 wide, a title 300 wide and a gap of 20 give a total of 360, so the count
			// starts at -180 and the title at -180 + 60 = -120.
			float solverCountWidth = _solverCountText.GetComponent<MeshFilter>().mesh.bounds.size.x;
			float solversAvailableTitleWidth = _solversLeftTitle.Size.x;
			// The buy panel's width is used for the use panel as well; both are built 1340 wide.
			float backgroundWidth = _buyContainerSprite.Size.x;
			float gap = 20f;
			float totalCombinedWidth = solverCountWidth + solversAvailableTitleWidth + gap;
			float offsetToFirstItem = (backgroundWidth - totalCombinedWidth) / 2f - backgroundWidth / 2f;
			
			_solverCountText.transform.localPosition = new Vector3(offsetToFirstItem, -64f, -10f);
			
			offsetToFirstItem += solverCountWidth + gap;
			
			_solversLeftTitle.transform.localPosition = new Vector3(offsetToFirstItem, -60f, -10f);
			
			totalHeight += _useSolverContainer.GetComponent<Prop_InterfaceNineSliceSprite>().Height;
		}
		else
		{
			_useSolverContainer.SetActiveRecursively(false);
		}
		
		// Setup buy solver ui components
		if(!AdManager.showAds)
		{
			_removeAdsLabel.gameObject.SetActiveRecursively(false);
			_buyContainerSprite.Size = new Vector2(_buyContainerSprite.Size.x, 1080f);
		}
		else
		{
			_removeAdsLabel.gameObject.SetActiveRecursively(true);
			_buyContainerSprite.Size = new Vector2(_buyContainerSprite.Size.x, 1168f);
		}
		
		// Amazon overrides the height again, to 900 with ads or 812 without, after the branch
		// above has already set the label's visibility.
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile)
			_buyContainerSprite.Size = AdManager.showAds ? new Vector2(1340f, 900f) : new Vector2(1340f, 812f);//Otherwise the background doesn't wrap all the way around the two button row
		
		// The mesh is rebuilt after the size change and before Height is read below.
		_buyContainerSprite.UpdateMesh();
		
		totalHeight += _buyContainerSprite.Height;
		
		// Each panel is anchored at its top middle, so adding half of totalHeight to the board
		// centre's y centres the stack. The buy panel then hangs directly below the use panel. For
		// example, with 510 + 1168 = 1678, the use panel's top sits 839 above the centre and the
		// buy panel's top sits 510 lower, at 329.
		Vector2 boardCenter = BackgroundController.instance.boardRect.center;
		
		if(solversAvailable > 0)
		{
			_useSolverContainer.transform.localPosition = new Vector3(boardCenter.x, boardCenter.y + totalHeight * 0.5f, -110f);
			_acquireSolverContainer.transform.localPosition = new Vector3(boardCenter.x, _useSolverContainer.transform.localPosition.y - _useSolverContainer.GetComponent<Prop_InterfaceNineSliceSprite>().Height, -110f);
		}
		else
		{
			_acquireSolverContainer.transform.localPosition = new Vector3(boardCenter.x, boardCenter.y + totalHeight * 0.5f, -110f);
		}
	}
	
	private void Show()
	{
		// Repeated toggles while the menu is showing do nothing, so SolverMenuActivated fires once
		// per opening.
		if(_showingMenu) return;
		
		_showingMenu = true;
		
		if(!_createdInterface)
			CreateInterface();
		
		// Order matters here. Activating the buy container recursively also reactivates the
		// remove-ads label, which UpdateInterface may then hide again.
		_background.SetActiveRecursively(true);
		_acquireSolverContainer.SetActiveRecursively(true);
		
		UpdateInterface();
		
		if(SolverMenuActivated != null) SolverMenuActivated(this, EventArgs.Empty);
	}
	
	private void Hide()
	{
		// Returns early when the menu is closed, including before CreateInterface has run. Level
		// loads and back presses therefore raise SolverMenuDismissed only for a menu that was
		// open.
		if(!_showingMenu) return;
		
		_showingMenu = false;
		
		_background.SetActiveRecursively(false);
		_useSolverContainer.SetActiveRecursively(false);
		_acquireSolverContainer.SetActiveRecursively(false);
		
		if(SolverMenuDismissed != null) SolverMenuDismissed(this, EventArgs.Empty);
	}
	
	private void UseSolver()
	{
		// Spends a solver through DataManager, then notifies listeners and closes the menu. The
		// video-ad path adds a solver just before calling this, so the reward is spent at once.
		DataManager.UseSolver();
	
		if(UsedSolver != null) UsedSolver(this, EventArgs.Empty);
		
		Hide();
	}
	
	//---------------------------------------
	// EVENT LISTENERS
	//---------------------------------------
	
	private void OnToggleSolverMenu(object sender, EventArgs e)
	{
		// Logs a separate analytics event for closing and for opening before switching state.
		if(_showingMenu) 
		{
			Flurry.LogEvent("s_CloseMenu", false);
			
			Hide();
		}
		else
		{
			Flurry.LogEvent("s_ActivateMenu", false);
			
			Show();
		}
	}
	
	private void OnLevelLoaded(object sender, LevelLoadedEventArgs e)
	{
		// Any level load closes the menu.
		Hide();
	}
	
	private void OnHardwareBackButtonEvent(object sender, System.EventArgs e)
	{
		if(_showingMenu)
		{
			Hide();
		}
	}
	
	//---------------------------------------
	// BUTTONS
	//---------------------------------------
	
	private void UseSolverButtonPressed()
	{
		SoundManager.Play(SoundClip.MenuClick);
		
		UseSolver();
	}
	
	private void SmallSolverPackButtonPressed()
	{
		// Each pack handler logs the tapped pack size, plays the click and requests pack index 0,
		// 1 or 2. The menu refreshes only when PurchaseSolverPackEvent arrives.
		Dictionary<string, string> packEventParams = new Dictionary<string, string>();
		packEventParams.Add("Pack", "5");
		
		Flurry.LogEventWithParameters("s_TapOnIAP", packEventParams, false);
	
		SoundManager.Play(SoundClip.MenuClick);
	
		PurchaseManager.PurchaseSolverPack(0);
	}
	
	private void MediumSolverPackButtonPressed()
	{
		Dictionary<string, string> packEventParams = new Dictionary<string, string>();
		packEventParams.Add("Pack", "50");
		
		Flurry.LogEventWithParameters("s_TapOnIAP", packEventParams, false);
		
		SoundManager.Play(SoundClip.MenuClick);
		
		PurchaseManager.PurchaseSolverPack(1);
	}
	
	private void LargeSolverPackButtonPressed()
	{
		Dictionary<string, string> packEventParams = new Dictionary<string, string>();
		packEventParams.Add("Pack", "250");
		
		Flurry.LogEventWithParameters("s_TapOnIAP", packEventParams, false);
		
		SoundManager.Play(SoundClip.MenuClick);
		
		PurchaseManager.PurchaseSolverPack(2);
	}
	
	private void PlayAdButtonPressed()
	{
		Flurry.LogEvent("s_WatchVideo", false);
		
		SoundManager.Play(SoundClip.MenuClick);
		
		// No solver is granted here. OnVideoAdCompleted adds it once AdManager reports that the ad
		// completed.
		AdManager.ShowVideoAd();
	}
	
	private void OnPurchasedSolverPackEvent(object sender, PurchaseSolverPackEventArgs e)
	{
		// Redoes the count and layout after a pack purchase. If the count has risen above zero,
		// the use panel appears.
		UpdateInterface();
	}
	
	private void OnVideoAdCompleted(object sender, EventArgs e)
	{
		// Give them a solver
		DataManager.AddSolvers(1);
		
		// UseSolver also raises UsedSolver and hides the menu, so a completed ad both grants and
		// spends one solver.
		UseSolver();
	}
}
