/*
 * Shared base for screen controllers; it builds common interface pieces as children of its own
 * object and routes back navigation. While enabled it listens for the hardware back button, waits
 * for two end-of-frame points, then calls the virtual OnBackButtonPressed, the same method the
 * created back button invokes by name. Subclasses override the empty virtual hooks.
 * CreateScrollArea reads BackgroundController.instance, so that controller's Start must already
 * have run to set navBar and boardRect.
 */
using UnityEngine;
using System.Collections;

public class BaseController : MonoBehaviour 
{

	/// <summary>
	/// Screen width relative to a 1536-pixel base; a 768-pixel-wide screen gives 0.5.
	/// </summary>
	public float Scale
	{
		get { return Screen.width / 1536.0f; }
	}
	
	/// <summary>
	/// Overrides must call the base method to keep the back button subscription, and an override of
	/// OnDisable must do the same to remove it.
	/// </summary>
	protected virtual void OnEnable ()
	{
		Prop_GestureManager.HardwareBackButtonEvent += OnHardwareBackButtonEvent;
	}
	
	protected virtual void OnDisable ()
	{
		Prop_GestureManager.HardwareBackButtonEvent -= OnHardwareBackButtonEvent;
	}
	
	protected virtual void OnBackButtonPressed ()
	{
	}
	
	protected virtual void OnScrollAreaDidScroll (Prop_InterfaceScrollArea scrollArea)
	{
	}
	
	protected virtual void OnHardwareBackButtonEvent (object sender, System.EventArgs e)
	{
		StartCoroutine("DelayedBack");
	}
	
	
	/// <summary>
	/// Fills the button's four image slots, with the On image in slot 2 and Off in the rest; a
	/// navIndex outside 0 to 3 keeps whatever images were already set and only rebuilds the mesh.
	/// </summary>
	protected void SetBackButtonImage (Prop_InterfaceButton backButton, int navIndex)
	{
		switch (navIndex)
		{		
		case 0: // Puzzles
			backButton.SetAtlasNameAtIndex("LumaLink/BackHomeOff",0);
			backButton.SetAtlasNameAtIndex("LumaLink/BackHomeOff",1);
			backButton.SetAtlasNameAtIndex("LumaLink/BackHomeOn",2);
			backButton.SetAtlasNameAtIndex("LumaLink/BackHomeOff",3);
			break;
			
		case 1: // Solved
		case 2: // Unsolved
			backButton.SetAtlasNameAtIndex("LumaLink/BackPackOff",0);
			backButton.SetAtlasNameAtIndex("LumaLink/BackPackOff",1);
			backButton.SetAtlasNameAtIndex("LumaLink/BackPackOn",2);
			backButton.SetAtlasNameAtIndex("LumaLink/BackPackOff",3);
			break;
						
		case 3: // Stages
			backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOff",0);
			backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOff",1);
			backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOn",2);
			backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOff",3);
			break;
		}
		backButton.UpdateMesh();
	}
	
	protected Prop_InterfaceButton CreateBackButton (int navIndex, Material mat)
	{
		// Back button
		GameObject btnObj = new GameObject("Back Button");
		btnObj.transform.parent = transform;
		
		Prop_InterfaceButton button = btnObj.AddComponent<Prop_InterfaceButton>();
		button.ScriptToCall = gameObject;
		// The button calls this method by name on ScriptToCall, so renaming OnBackButtonPressed
		// breaks the link.
		button.MethodToRun = "OnBackButtonPressed";		
		button.renderer.sharedMaterial = mat;
		button.AnchorPoint = AnchorPoint.TopLeft;
		button.HorAlignment = HorAlignment.Left;
		button.VerAlignment = VerAlignment.Top;		
		button.Padding = new Vector2(20,-14);
		button.IsAutoScaled = true;
		button.ScaleTarget = ScaleTarget.MinAxis;
		button.IsAutoPositioned = true;
		button.ZPosition = -160;
		SetBackButtonImage(button, navIndex);
		return button;
	}
	
	protected Prop_InterfaceSprite CreateThrusterIcon(Material mat)
	{	
		GameObject iconObj = new GameObject("Thruster icon");
		iconObj.transform.parent = transform;

		Prop_InterfaceSprite thrustIcon = iconObj.AddComponent<Prop_InterfaceSprite>();
		thrustIcon.SetAtlasNameAtIndex ("LumaLink/ThrusterIcon",0);
		thrustIcon.AnchorPoint = AnchorPoint.TopRight;
		thrustIcon.VerAlignment = VerAlignment.Top;
		thrustIcon.HorAlignment = HorAlignment.Right;
		thrustIcon.Padding = new Vector2(-20,-14);
		thrustIcon.IsAutoScaled = true;
		thrustIcon.ScaleTarget = ScaleTarget.MinAxis;
		thrustIcon.IsAutoPositioned = true;
		thrustIcon.ZPosition = -160;
		thrustIcon.renderer.material = mat;
		return thrustIcon;
	}
	
	protected Prop_InterfaceNineSliceSprite CreateScrollShadow (Material mat)
	{
		GameObject scrollShadowObject = new GameObject("Scroll Shadow");
		scrollShadowObject.transform.parent = transform;
		Prop_InterfaceNineSliceSprite scrollShadow = scrollShadowObject.AddComponent<Prop_InterfaceNineSliceSprite>();
		scrollShadow.renderer.material = mat;
		scrollShadow.Size = new Vector2(Screen.width*2,205);
		scrollShadow.AnchorPoint = AnchorPoint.BottomMiddle;
		scrollShadow.VerAlignment = VerAlignment.Bottom;
		scrollShadow.SetAtlasNameAtIndex("LumaLink/ScrollGradient",0);
		scrollShadow.TopLeftCap = new Vector2(10,100);
		scrollShadow.BottomRightCap = new Vector2(7,105);
		scrollShadow.UpdateMesh();

		// The 0.5 x scale halves the doubled Size width back to the screen width, while the height
		// follows Scale.
		scrollShadowObject.transform.localScale = new Vector2(0.5f,Scale);
		return scrollShadow;
	}
	
	protected Prop_InterfaceScrollArea CreateScrollArea ()
	{
		GameObject scrollObject = new GameObject("Scroll Area");
		scrollObject.transform.parent = transform;
		Prop_InterfaceScrollArea scrollArea = scrollObject.AddComponent<Prop_InterfaceScrollArea>();		
		// The top edge sits at the screen height less the navigation bar height, and the height
		// below matches boardRect.
		scrollArea.transform.localPosition = new Vector3(0,Screen.height - BackgroundController.instance.navBar.Height,0);
		scrollArea.AnchorPoint = AnchorPoint.TopLeft;		
		scrollArea.Size = new Vector2(Screen.width,BackgroundController.instance.boardRect.height);
		scrollArea.ScrollsHorizontally = false;
		// Routes scroll notifications to the virtual hook so that subclasses can react by
		// overriding it.
		scrollArea.scrollAreaDidScroll = OnScrollAreaDidScroll;
		
		return scrollArea;
	}
	
	protected virtual void UpdateInterface ()
	{
	}
	
	IEnumerator DelayedBack ()
	{
		// Two end-of-frame waits put off the back action until after the frame in which the
		// hardware event fired.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		OnBackButtonPressed();
	}
}
