/*
 * Builds and runs a scrolling About screen: a back button, a scroll shadow and a scroll area that
 * holds one content tree with the title art, social link buttons, an options table and two
 * cross-promoted game cells. CreateInterface builds the whole tree once by calling
 * CreateAboutContent, then scales it and sizes the scroll range. WillEnter and DidExit show and
 * hide the widgets, and UpdateInterface re-fits them to the screen. Buttons call back into this
 * object by method-name strings. A successful purchase triggers a relayout after a short delay.
 */
using UnityEngine;
using System.Collections;


public class AboutController : NavigationController
{
	// Main navigation
	Prop_InterfaceButton _backButton;
	/// <summary>
	/// Layout helpers reach this field directly, so it must be set in CreateInterface before
	/// anything reads it.
	/// </summary>
	Prop_InterfaceScrollArea _scrollArea;
	Prop_InterfaceNineSliceSprite _scrollShadow;
	
	// Content
	Prop_InterfaceItem _aboutContent;
	/// <summary>
	/// Ratio of screen width to the 1536-unit layout width; content is authored in those units.
	/// </summary>
	float _scale;
	
	
	#region Lifecycle
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Subscribing here and unsubscribing in OnDisable means a disabled controller never
		// receives purchase events.
		PurchaseManager.PurchaseSuccessfulEvent += OnPurchaseSuccessfulEvent;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		PurchaseManager.PurchaseSuccessfulEvent -= OnPurchaseSuccessfulEvent;
	}
	
	#endregion
	
	#region Interface
	
	protected override void CreateInterface()
	{
		base.CreateInterface();
		
		Material common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		
		// For example, a 768-pixel-wide screen gives 0.5, which halves every layout coordinate
		// below.
		_scale = Screen.width / 1536f;
		
		_backButton = CreateBackButton(0,common);
		_scrollShadow = CreateScrollShadow(common);
		// The shadow is created first so its height can be added to the scroll size below.
		_scrollArea = CreateScrollArea();
		
		CreateAboutContent();
		
		if (_aboutContent != null)
		{
			_aboutContent.transform.parent = _scrollArea.Scroller;
			_aboutContent.transform.localPosition = Vector3.zero;
			_aboutContent.transform.localScale = new Vector3(_scale, _scale, 1);
			
			// The scroll range adds the shadow height to the content height. The scroll area
			// scrolls the whole content height, so no row stays hidden behind the shadow.
			// Height already multiplies by the localScale set above, so it is in screen units.
			_scrollArea.ScrollSize = new Vector2(Screen.width, _aboutContent.Height + _scrollShadow.Height);
		}
	}
	
	protected override void OnBackButtonPressed()
	{
		// Presses are ignored unless this screen is the current navigation level, so a stale press
		// on a hidden screen cannot navigate.
		if (BackgroundController.instance.NavigationLevel != index) return;
		
		SoundManager.Play(SoundClip.MenuClick);
		BackgroundController.instance.NavigationLevel = backNavIndex;
	}

	protected override void DidExit()
	{
		base.DidExit();
		
		_backButton.gameObject.SetActiveRecursively(false);
		_scrollArea.gameObject.SetActiveRecursively(false);
		_scrollShadow.gameObject.SetActiveRecursively(false);
	}
	
	protected override void WillEnter()
	{
		base.WillEnter();
		
		_backButton.gameObject.SetActiveRecursively(true);
		_scrollArea.gameObject.SetActiveRecursively(true);
		_scrollShadow.gameObject.SetActiveRecursively(true);
		
		// Re-fitting on every entry keeps the scroll area in step with the current board height
		// and banner size.
		UpdateInterface();
		
		_scrollArea.ScrollToTop();
	}
	
	protected override void UpdateInterface()
	{
		_scrollArea.Size = new Vector2(Screen.width, BackgroundController.instance.boardRect.height);
		// The shadow sits horizontally centred, at the banner height, and pushed forward in z so
		// it draws over the scrolling content.
		_scrollShadow.transform.localPosition = new Vector3(Screen.width * 0.5f, AdManager.bannerSize.y, -150f);
	}
	
	void OnPurchaseSuccessfulEvent(System.Object sender, System.EventArgs e)
	{
		// The event can arrive before CreateInterface has built the scroll area; in that case
		// nothing is relaid out.
		if (_scrollArea != null)
		{
			// Started by name, so it must match the coroutine method's name exactly.
			StartCoroutine("DelayedReload");
		}
	}
	IEnumerator DelayedReload()
	{
		yield return new WaitForEndOfFrame();
		// Two end-of-frame waits pass before the relayout. The board rect and banner size read by
		// UpdateInterface therefore come from after the purchase has been handled.
		yield return new WaitForEndOfFrame();
		
		UpdateInterface();
	}
	
	
	
	/// <summary>
	/// Creates a new GameObject under the given parent with a single component of type T. A null
	/// parent leaves it at the scene root.
	/// </summary>
	T CreateType<T>(string objName, Transform objParent) where T : Component
	{
		GameObject go = new GameObject(objName);
		go.transform.parent = objParent;
		return go.AddComponent<T>();
	}
	
	Prop_InterfaceSprite CreateSprite(string objName, Transform objParent, string atlas, Material mat)
	{
		Prop_InterfaceSprite obj = CreateType<Prop_InterfaceSprite>(objName, objParent);
		obj.SetAtlasNameAtIndex(atlas,0);
		obj.renderer.material = mat;
		
		return obj;
	}
	
	Prop_InterfaceButton CreateButton(string objName, Transform objParent, string normal, string over, string method, Material mat)
	{
		Prop_InterfaceButton obj = CreateType<Prop_InterfaceButton>(objName, objParent);
		// Slots 0, 1 and 3 take the normal image and only slot 2 takes the over image.
		obj.SetAtlasNameAtIndex(normal,0);
		obj.SetAtlasNameAtIndex(normal,1);
		obj.SetAtlasNameAtIndex(over,2);
		obj.SetAtlasNameAtIndex(normal,3);
		obj.renderer.material = mat;
		
		// The button reports presses to this GameObject by method name, so renaming a callback
		// breaks its button silently.
		obj.ScriptToCall = gameObject;
		obj.MethodToRun = method;
		
		return obj;
	}
	
	Transform CreateTableCell(string objName, Transform objParent, string normal, string over, string method, string label, Material mat)
	{
		Prop_InterfaceSprite cell = CreateSprite(objName, objParent, "LumaLink/CellBackground", mat);
		Transform cellTrans = cell.transform;
		
		Prop_InterfaceButton icon = CreateButton("Icon", cellTrans, normal, over, method, mat);
		icon.transform.localPosition = new Vector3(-386,0,-10);
		// The icon sits at x -386 in the cell, and the collider centre is offset by 388, so the
		// hit box is centred near x 2 of the cell. It spans 1030 by 246, which makes the whole row
		// clickable, not just the icon.
		BoxCollider col = icon.gameObject.AddComponent<BoxCollider>();
		col.center = new Vector3(388,0,0);
		col.size = new Vector3(1030,246,0);
		
		Prop_InterfaceSprite labelSprite = CreateSprite("Label", cellTrans, label, mat);
		labelSprite.transform.localPosition = new Vector3(112,0,-10);
		
		return cellTrans;
	}
	
	
	void CreateAboutContent()
	{
		// The restore row is left out on the Amazon market, and every later y position shifts up
		// to fill its space.
		bool showRestore = PropRunTime.CurrentMarket != PropMarket.AmazonMobile;
		
		Material common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		
		// The content is built with no parent. CreateInterface reparents it into the scroller
		// afterwards.
		_aboutContent = CreateType<Prop_InterfaceItem>("About Content", null);
		
		// About
		Prop_InterfaceSprite about = CreateSprite("About Title", _aboutContent.transform, "LumaLink/AboutTitle", common);
		// An x of 768 centres the title in the 1536-unit layout width, and each section is placed
		// by y offsets from it.
		about.transform.localPosition = new Vector3(768,-140,0);
		
		Prop_InterfaceSprite thruster = CreateSprite("About Thruster", about.transform, "LumaLink/AboutThruster", common);
		thruster.transform.localPosition = new Vector3(0,-497,0);
		
		// Link Bar
		Prop_InterfaceSprite linkBar = CreateSprite("Link Bar", about.transform, "LumaLink/CellBackground", common);
		linkBar.transform.localPosition = new Vector3(0,-1005,0);
		
		Prop_InterfaceButton facebook = CreateButton("Facebook", linkBar.transform, "LumaLink/LinkFacebook", "LumaLink/LinkFacebook", "OnLinkFacebook", common);
		facebook.transform.localPosition = new Vector3(-128,0,-10);
		
		Prop_InterfaceButton twitter = CreateButton("Twitter", linkBar.transform, "LumaLink/LinkTwitter", "LumaLink/LinkTwitter", "OnLinkTwitter", common);
		twitter.transform.localPosition = new Vector3(128,0,-10);
		
		Prop_InterfaceButton visitSite = CreateButton("Visit Site", linkBar.transform, "LumaLink/LinkSite", "LumaLink/LinkSite", "OnLinkSite", common);
		visitSite.transform.localPosition = new Vector3(376,0,-10);
		
		Prop_InterfaceButton youTube = CreateButton("You Tube", linkBar.transform, "LumaLink/LinkYouTube", "LumaLink/LinkYouTube", "OnLinkYouTube", common);
		youTube.transform.localPosition = new Vector3(-376,0,-10);
		
		// Options
		Prop_InterfaceSprite options = CreateSprite("Options Title", _aboutContent.transform, "LumaLink/OptionsTitle", common);
		options.transform.localPosition = new Vector3(768,-1580,0);
		
		if (showRestore)
		{
			Transform restore = CreateTableCell("Restore Purchases", options.transform, "LumaLink/RestoreButtonOff", "LumaLink/RestoreButtonOn", "OnRestorePurchases", "LumaLink/RestorePurchasesLabel", common);
			restore.localPosition = new Vector3(0,-285,-10);
			
			Transform reset = CreateTableCell("Reset Progress", options.transform, "LumaLink/ResetProgressButtonOff", "LumaLink/ResetProgressButtonOn", "OnResetProgress", "LumaLink/ResetProgressLabel", common);
			// Cells are 296 units apart (from -285 to -581), the same gap by which the Our Games
			// title moves up when the restore row is absent.
			reset.localPosition = new Vector3(0,-581,0);
		}
		else
		{
			Transform reset = CreateTableCell("Reset Progress", options.transform, "LumaLink/ResetProgressButtonOff", "LumaLink/ResetProgressButtonOn", "OnResetProgress", "LumaLink/ResetProgressLabel", common);
			reset.localPosition = new Vector3(0,-285,0);
		}
		
		// Our Games
		Prop_InterfaceSprite ourGames = CreateSprite("Our Games Title", _aboutContent.transform, "LumaLink/OurGamesTitle", common);
		if (showRestore)
		{
			// The gap between 2594 and 2298 equals the 296-unit cell spacing used above.
			ourGames.transform.localPosition = new Vector3(768,-2594,0);
		}
		else
		{
			ourGames.transform.localPosition = new Vector3(768,-2298,0);
		}
		
		string[] names = new string[] {"Annoying Orange","Flower Warfare"};
		string[] icons;
		if (PropRunTime.CurrentMarket == PropMarket.AmazonMobile)
		{
			icons = new string[]{"LumaLink/GameIcon_AO_Amazon","LumaLink/GameIcon_FW_Amazon"};
		}
		else
		{
			icons = new string[]{"LumaLink/GameIcon_AO_iPhone","LumaLink/GameIcon_FW_iPhone"};
		}
		string[] methods = new string[]{"OnGameAO","OnGameFW"};
		string[] labels = new string[]{"LumaLink/GameText_AO","LumaLink/GameText_FW"};
		// The names, icons, methods, labels and yPos arrays are indexed together and must keep the
		// same length and order.
		float[] yPos = new float[]{-285,-581};
		
		int count = names.Length;
		
		for (int i=0; i<count; i++)
		{
			Transform game = CreateTableCell(names[i], ourGames.transform, icons[i], icons[i], methods[i], labels[i], common);
			game.localPosition = new Vector3(0,yPos[i],0);
		}
		
		float titleHalfHeight = 123;
		float bottomPadding = 50;
		var titleLocalPos = ourGames.transform.localPosition;
		var elementLocalPos = yPos[count-1];
		// The height runs from the top to the last cell plus fixed padding. With the restore row:
		// |-2594 + -581| + 123 + 50 = 3348. Without it: |-2298 + -581| + 123 + 50 = 3052.
		float contentHeight = Mathf.Abs(titleLocalPos.y + elementLocalPos) + titleHalfHeight + bottomPadding;
		_aboutContent.Size = new Vector2(2048, contentHeight);
	}
	
	#endregion
	
	#region Callbacks
	
	void OnRestorePurchases()
	{
		SoundManager.Play(SoundClip.MenuClick);
		PurchaseManager.RestorePurchases();
	}
	
	void OnResetProgress()
	{
		SoundManager.Play(SoundClip.MenuClick);
		// Only shows an alert. Any reset follows from the alert handling, not from here.
		Etcetera.ShowAlert(Etcetera.AlertType.ResetProgress);
	}
	
	void OnLinkFacebook()
	{
		SoundManager.Play(SoundClip.MenuClick);
		// Each link logs its Flurry event before opening the URL, so a press is recorded even if
		// the browser takes focus away.
		Flurry.LogEvent("m_About_Thruster_Facebook", false);
		Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
	}
	
	void OnLinkSite()
	{
		SoundManager.Play(SoundClip.MenuClick);
		Flurry.LogEvent("m_About_Thruster_VisitSite", false);
		Application.OpenURL("http://www.gamestudio.example/games");
	}
	
	void OnLinkTwitter()
	{
		SoundManager.Play(SoundClip.MenuClick);
		Flurry.LogEvent("m_About_Thruster_Twitter", false);
		Application.OpenURL("http://twitter.com/ExampleGameStudio");
	}
	
	void OnLinkYouTube()
	{
		SoundManager.Play(SoundClip.MenuClick);
		Flurry.LogEvent("m_About_Thruster_Youtube", false);
		Application.OpenURL("http://www.youtube.com/user/ExampleGameStudio");
	}
	
	void OnGameAO()
	{
		SoundManager.Play(SoundClip.MenuClick);
		Flurry.LogEvent("m_About_AOKC", false);

		// The store link depends on the current market, matching the icon choice in
		// CreateAboutContent.
		if (PropRunTime.CurrentMarket == PropMarket.AmazonMobile)
		{
			Application.OpenURL("http://amzn.to/AOCarnage");
		} else
		{
			Application.OpenURL("http://bit.ly/KCLiteGoogle");
		}
	}
	
	void OnGameFW()
	{
		SoundManager.Play(SoundClip.MenuClick);
		Flurry.LogEvent("m_About_FlowerWarfare", false);

		if (PropRunTime.CurrentMarket == PropMarket.AmazonMobile)
		{
			Application.OpenURL("http://amzn.to/T69LtQ");
		} else
		{
			Application.OpenURL("http://bit.ly/RzjXwB");
		}
	}
	
	#endregion
}
