/*
 * Sets up the shared game backdrop. Awake publishes this component as the static instance and
 * loads saved data. Start builds a full-screen background and a top navigation bar as child
 * sprites, then derives boardRect, the play area between the ad banner and the bar. A successful
 * purchase recomputes boardRect without the banner. Assigning NavigationLevel 0 last in Start
 * raises NavigationChange once the layout exists.
 */
using UnityEngine;
using System;

public class BackgroundController : MonoBehaviour 
{
	public static BackgroundController instance;
	
	// Child Instances
	public Prop_GestureManager gestureManager;
	
	public Rect boardRect = new Rect();
	
	// From Background Prefab
	public Prop_InterfaceNineSliceSprite navBar;
	
	public static event EventHandler<NavigationEventArgs> NavigationChange;
	/// <summary>
	/// Starts at -1 so that the first assignment in Start reports a change from -1 to 0; the setter
	/// raises NavigationChange on every assignment, even when the value is the same.
	/// </summary>
	private int _navigationLevel = -1;
	public int NavigationLevel 
	{
		get { return _navigationLevel; }
		set 
		{
			// Built before the field is overwritten so that listeners receive both the old and the
			// new level.
			NavigationEventArgs e = new NavigationEventArgs(_navigationLevel,value);
			_navigationLevel = value;
			if (NavigationChange != null)
			{
				NavigationChange(this,e);
			}
		}
	}
	
	void Awake ()
	{
		instance = this;
		DataManager.Load();
	}
	
	void OnEnable ()
	{
		PurchaseManager.PurchaseSuccessfulEvent += OnPurchaseSuccessfulEvent;
	}
	
	void OnDisable ()
	{
		PurchaseManager.PurchaseSuccessfulEvent -= OnPurchaseSuccessfulEvent;
	}
	
	void Start ()
	{
		gestureManager.TouchTrackCount = 1;
		AdManager.Load ();
		// Must run before boardRect is computed, since it assigns navBar, whose height is
		// subtracted.
		CreateInterface();	
		// Subtract AdManager height from top
		boardRect = new Rect(0,AdManager.bannerSize.y,Screen.width,Screen.height - (navBar.Height + AdManager.bannerSize.y));
		NavigationLevel = 0;
	}
	
	void OnPurchaseSuccessfulEvent (object sender, EventArgs e)
	{
		// No ad banner anymore, board uses the full height above the navigation bar
		boardRect = new Rect(0,0,Screen.width,Screen.height - navBar.Height);
	}
	
	void CreateInterface ()
	{		
		Material common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		// For example, a 768-pixel-wide screen gives 0.5, which makes the navigation bar 85 pixels
		// tall.
		float scale = Screen.width / 1536.0f; // should be 0.5 due to sheet size on iPad
		
		// Background
		GameObject backgroundObject = new GameObject("Background");
		backgroundObject.transform.parent = transform;
		
		Prop_InterfaceNineSliceSprite backgroundImage = backgroundObject.AddComponent<Prop_InterfaceNineSliceSprite>();
		backgroundImage.TopLeftCap = new Vector2(110,110); // px cap size
		backgroundImage.BottomRightCap = new Vector2(110,110);
		backgroundImage.Size = new Vector2(1536,2048); // iPad2 size before pixel doubling
		backgroundImage.BaseScreenSize = new Vector2(1536,2048);
		backgroundImage.IsAutoScaled = true; //auto sets scale for 2x iPhone = 1, iPad3 = 2, iPad2 = 1)
		backgroundImage.ScaleTarget = ScaleTarget.NonUniform;
		backgroundImage.SetAtlasNameAtIndex("LumaLink/MenuBackground",0);
		backgroundImage.UpdateMesh();
		backgroundImage.AutoPosition(450.0f);
		backgroundImage.renderer.sharedMaterial = common;
		
		
		// Navigation bar
		backgroundObject = new GameObject("Navigation Bar");
		backgroundObject.transform.parent = transform;
		
		navBar = backgroundObject.AddComponent<Prop_InterfaceNineSliceSprite>();
		navBar.TopLeftCap = new Vector2(2.0f,2.0f);
		navBar.BottomRightCap = new Vector2(2.0f,30.0f);
		navBar.AnchorPoint = AnchorPoint.TopLeft;
		navBar.HorAlignment = HorAlignment.Left;
		navBar.VerAlignment = VerAlignment.Top;
		navBar.Size = new Vector2(Screen.width,scale * 170.0f);
		navBar.SetAtlasNameAtIndex("LumaLink/NavigationBar",0);
		navBar.UpdateMesh();
		navBar.AutoPosition(-150.0f); // Mask button states from displaying through!
		navBar.renderer.sharedMaterial = common;
	}
}
