/*
 * The root menu screen. It lays out a logo and three buttons in a container, opens the buttons one
 * after another once the screen has finished entering, and sends their taps to navigation levels
 * 1, 2 and 5. It keeps DataManager.DailyPack current by checking for new daily content on every
 * WillEnter and every resume, and by swapping the pack when the loader reports new content while
 * this screen is on top. After a successful purchase it lays itself out again two frames later,
 * because its layout reads the ad banner size.
 */
using UnityEngine;
using System;
using System.Collections;

public class MainMenuController : NavigationController
{
	/// <summary>
	/// CreateInterface parents the logo and buttons to this, and UpdateInterface does nothing while
	/// it is null.
	/// </summary>
	public Prop_InterfaceItem container;
	
	/// <summary>
	/// Used by CreateInterface and UpdateDailyContent, so it must be set before either one runs.
	/// </summary>
	public DailyContentLoader dailyContentLoader;
	
	GravitronButton aboutButton;
	GravitronButton dailyButton;
	GravitronButton playButton;
	
	Prop_InterfaceNineSliceSprite _scrollShadow;
	Prop_InterfaceSprite thrusterIcon;
	
	#region Events
	
	protected override void OnEnable()
	{
		base.OnEnable ();
		
		// Paired with the removal in OnDisable, so a disabled menu receives no purchase callbacks.
		PurchaseManager.PurchaseSuccessfulEvent += OnPurchaseSuccessfulEvent;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable ();
		
		PurchaseManager.PurchaseSuccessfulEvent -= OnPurchaseSuccessfulEvent;
	}
	
	/// <summary>
	/// Unity calls this with false when the app returns from the background.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		// On resume update daily content
		if(!pause)
		{
			UpdateDailyContent();
		}
	}
	
	#endregion
	
	protected override void CreateInterface()
	{		
		base.CreateInterface();
		
		// When reached through the base WillEnter, this runs only while the interface is unloaded,
		// so the handler is added once.
		dailyContentLoader.NewDailyContentAvailable += OnNewDailyContentAvailable;

		Material common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		
		// Uses the same 1536-wide reference as the other screens. For example, a 1024 pixel screen
		// gives about 0.667, which is handed to each button.
		float scale = (float)Screen.width / 1536f;
		
		thrusterIcon = CreateThrusterIcon(common);
		_scrollShadow = CreateScrollShadow(common);
		
		// Logo
		GameObject logo = new GameObject("Logo");
		logo.transform.parent = container.transform;
		logo.transform.localScale = Vector3.one;
		logo.transform.localPosition = new Vector3(0, 598, -50);
		Prop_InterfaceSprite logoSprite = logo.AddComponent<Prop_InterfaceSprite>();
		logoSprite.SetAtlasNameAtIndex("LumaLink/LumaLink_logo", 0);
		logoSprite.renderer.material = common;		
		
		// Play Button
		playButton = CreateGravitronButton("Play Button");
		playButton.transform.parent = container.transform;
		playButton.transform.localScale = Vector3.one;
		// The vertical slots inside the container are 598 for the logo and 240, -176 and -590 for
		// the buttons.
		playButton.transform.localPosition = new Vector3(0, 240, -50);
		playButton.buttonActivated = OnPlayButton;
		playButton.scale = scale;
		
		// Daily Button
		dailyButton = CreateGravitronButton("Daily Button");
		dailyButton.transform.parent = container.transform;
		dailyButton.transform.localScale = Vector3.one;
		dailyButton.transform.localPosition = new Vector3(0, -176, -50);
		dailyButton.buttonActivated = OnDailyButton;
		dailyButton.scale = scale;
		
		// About Button
		aboutButton = CreateGravitronButton("About Button");
		aboutButton.transform.parent = container.transform;
		aboutButton.transform.localScale = Vector3.one;
		aboutButton.transform.localPosition = new Vector3(0, -590, -50);
		aboutButton.buttonActivated = OnAboutButton;
		aboutButton.scale = scale;
		
		// Play Button Icon
		GameObject button = new GameObject("Play");
		// Each icon is a child of its button, so it moves with it, and -10 on z puts it nearer
		// than the button.
		Prop_InterfaceSprite buttonSprite = button.AddComponent<Prop_InterfaceSprite>();
		button.transform.parent = playButton.transform;
		button.transform.localPosition = new Vector3(0, 0, -10);
		button.transform.localScale = Vector3.one;
		buttonSprite.SetAtlasNameAtIndex("LumaLink/Play", 0);
		buttonSprite.renderer.material = common;
		
		// Daily Button Icon
		button = new GameObject("Level A Day");
		buttonSprite = button.AddComponent<Prop_InterfaceSprite>();
		button.transform.parent = dailyButton.transform;
		button.transform.localPosition = new Vector3(10, 0, -10);
		button.transform.localScale = Vector3.one;
		buttonSprite.SetAtlasNameAtIndex("LumaLink/LevelADay", 0);
		buttonSprite.renderer.material = common;
		
		// About Button Icon
		button = new GameObject("About");
		buttonSprite = button.AddComponent<Prop_InterfaceSprite>();
		button.transform.parent = aboutButton.transform;
		button.transform.localPosition = new Vector3(0, 0, -10);
		button.transform.localScale = Vector3.one;
		buttonSprite.SetAtlasNameAtIndex("LumaLink/About", 0);
		buttonSprite.renderer.material = common;
		
		// Positions the container now that it has content, and WillEnter repeats this on every
		// entry.
		UpdateInterface();
	}
	
	protected override void DidExit()
	{
		base.DidExit();

		container.gameObject.SetActiveRecursively(false);
		thrusterIcon.gameObject.SetActiveRecursively(false);
	}
	
	protected override void WillEnter()
	{
		base.WillEnter();
		
		AdManager.ShowHowToRemoveAds(false);
		
		thrusterIcon.gameObject.SetActiveRecursively(true);
		container.gameObject.SetActiveRecursively(true);
		
		// All three buttons are closed here so that the OpenButtons coroutine, started in
		// DidEnter, can open them again.
		aboutButton.Close(false);
		dailyButton.Close(false);
		playButton.Close(false);
		
		// Update UI in case banner visibility changes
		UpdateInterface();
		UpdateDailyContent();
	}
	
	protected override void DidEnter()
	{
		base.DidEnter();
		
		// Open buttons
		StartCoroutine("OpenButtons");
		GameController.PromptForTutorial();
	}
	
	// Events
	
	protected override void OnBackButtonPressed()
	{	
		// We are not the top controller. Ignore this message.
		if(BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		Etcetera.ShowAlert(Etcetera.AlertType.Quit);
	}

	private void OnPlayButton(GravitronButton button)
	{
		// We are not the top controller. Ignore this message.
		if(BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		Flurry.LogEvent("m_Main_Play", false);

		BackgroundController.instance.NavigationLevel = 1;
	}
	
	private void OnDailyButton(GravitronButton button)
	{
		// We are not the top controller. Ignore this message.
		if(BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		Flurry.LogEvent("m_Main_DailyPuzzles", false);
		
		// -1 marks the daily section, and LevelSelectController.DidEnter checks for it.
		DataManager.selectedPack = -1;
		BackgroundController.instance.NavigationLevel = 2;
	}
	
	private void OnAboutButton(GravitronButton button)
	{
		// We are not the top controller. Ignore this message.
		if(BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		Flurry.LogEvent("m_Main_About", false);
		
		BackgroundController.instance.NavigationLevel = 5;
	}
	
	private void OnNewDailyContentAvailable(object sender, EventArgs e)
	{
		// We are not the top controller. Ignore this message.
		if(BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}
		
		// Update pack info. Can be null if no new Daily Content is available
		DataManager.DailyPack = DailyContentLoader.LoadDailyPack();
	}
	
	private void OnPurchaseSuccessfulEvent(object sender, EventArgs e)
	{
		// Interface has not been created yet.
		if(_scrollShadow == null)
		{
			return;
		}
		
		// Defers UpdateInterface to DelayedReload instead of calling it directly from the handler.
		StartCoroutine("DelayedReload");
	}
		
	#region Helpers
	
	/// <summary>
	/// The button is parented to this controller first, and callers then move it into the
	/// container.
	/// </summary>
	private GravitronButton CreateGravitronButton(string objName)
	{
		GameObject obj = new GameObject(objName);
		obj.transform.parent = transform;
		GravitronButton button = obj.AddComponent<GravitronButton>();
		
		return button;
	}
	
	/// <summary>
	/// Opens play at 0.1 s, daily at 0.2 s and about at 0.3 s after DidEnter. StopAllCoroutines in
	/// NavigationController cancels the remaining steps if navigation changes first.
	/// </summary>
	IEnumerator OpenButtons()
	{
		yield return new WaitForSeconds(0.1f);
		playButton.Open();
		yield return new WaitForSeconds(0.1f);
		dailyButton.Open();
		yield return new WaitForSeconds(0.1f);
		aboutButton.Open();
	}

	private void UpdateDailyContent()
	{
		// Check for new content
		dailyContentLoader.CheckForNewDailyContent();
		
		// Reload daily content
		PackInfo daily = DailyContentLoader.LoadDailyPack();
		// Replaced only when the name differs, so an unchanged daily pack keeps its current
		// instance in DataManager.
		if(DataManager.DailyPack.packName != daily.packName)
		{
			DataManager.DailyPack = daily;
		}
	}
	
	protected override void UpdateInterface()
	{
		if(container != null)
		{
			// Both positions follow values that can change between entries, the board rect and the
			// banner size, which is why WillEnter and DelayedReload call this again.
			Vector2 center = BackgroundController.instance.boardRect.center;
			container.transform.localPosition = new Vector3(center.x, center.y, -300f);
			_scrollShadow.transform.localPosition = new Vector3(Screen.width * 0.5f, AdManager.bannerSize.y, -150f);
		}
	}
	
	IEnumerator DelayedReload()
	{
		// Waits for two end-of-frame points before the layout values are read again.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		UpdateInterface();
	}
	
	#endregion
}
