/*
 * Base for screens that slide horizontally between numbered navigation levels. Every controller
 * listens for BackgroundController.NavigationChange. The one leaving runs Exit and slides off, to
 * the right when going to a lower level and to the left otherwise, while the one entering runs
 * Enter and slides to the origin. Enter and Exit call their Will hook at once, wait out the 0.5 s
 * slide plus a frame, then call their Did hook. CreateInterface runs lazily from the first
 * WillEnter.
 */
using UnityEngine;
using System.Collections;

public class NavigationController : BaseController
{
	public int index;
	/// <summary>
	/// Set only when entering from a lower level, so going from 0 to 2, then from 2 to 4 and back,
	/// keeps 0 as the back target.
	/// </summary>
	protected int backNavIndex;
	protected bool onScreen;
	
	bool _loaded;
	float _duration = 0.5f;
	
	protected virtual void Awake()
	{
		// OnScreen is used to determine if we are currently the top controller.
		onScreen = false;
	}
	
	/// <summary>
	/// Level 0 starts on screen, and every other level waits one screen width to the right.
	/// </summary>
	protected virtual void Start()
	{
		// Ensure we are off screen
		transform.localPosition = index == 0 ? Vector3.zero : new Vector3(Screen.width, 0f, 0f);
	}
	
	#region Events
	
	protected override void OnEnable()
	{
		base.OnEnable ();
		
		BackgroundController.NavigationChange += OnNavigationChange;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable ();
		
		BackgroundController.NavigationChange -= OnNavigationChange;
	}
	
	/// <summary>
	/// Stopping coroutines first cancels a pending Did hook from an interrupted transition, so it
	/// can't fire after the new transition starts.
	/// </summary>
	protected virtual void OnNavigationChange(object sender, NavigationEventArgs e)
	{
		// Stop all current coroutines. We were in some kind of transition.
		StopAllCoroutines();
		
		// Exit Controller
		if(e.FromLevel == index)
		{
			StartCoroutine("Exit");
			
			if(e.ToLevel < index)
			{
				transform.MoveToLocal(new Vector3(Screen.width, 0f, 0f), _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			}
			else
			{
				transform.MoveToLocal(new Vector3(-Screen.width, 0f, 0f), _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			}
		}
		// Enter Controller
		else if(e.ToLevel == index)
		{
			if(e.FromLevel < index)
				backNavIndex = e.FromLevel;

			StartCoroutine("Enter");

			if(e.FromLevel < index)
			{
				transform.MoveToLocal(Vector3.zero, _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			}
			else
			{
				transform.MoveToLocal(Vector3.zero, _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			}
		}	
	}
	
	#endregion
	
	#region Navigation Stuff
	
	protected virtual void WillExit()
	{
		onScreen = false;
	}
	
	protected virtual IEnumerator Exit()
	{		
		WillExit();
		yield return new WaitForSeconds(_duration);
		yield return new WaitForEndOfFrame();
		
		DidExit();
	}

	protected virtual void DidExit()
	{
		
	}
	
	protected virtual void WillEnter()
	{
		if(!_loaded)
		{
			CreateInterface();
		}
	}
	
	protected virtual IEnumerator Enter()
	{
		WillEnter();
		yield return new WaitForSeconds(_duration);
		yield return new WaitForEndOfFrame();
		DidEnter();
	}
	
	protected virtual void DidEnter()
	{
		onScreen = true;
	}
	
	protected virtual void CreateInterface()
	{
		_loaded = true;
	}
	
	#endregion
}
