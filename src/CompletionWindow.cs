/*
 * Shows the end-of-level panel. While enabled it listens to the game controller's level events,
 * hides itself when a level loads, and on completion reveals the panel. It picks a variant by
 * comparing the move count with the puzzle's perfect threshold, then runs a coroutine that counts
 * the shown moves toward the achieved count before scaling in the title. Both next buttons route
 * to the single nextButtonTriggered callback, which the owner assigns.
 */
using System;
using UnityEngine;
using System.Collections;

public class CompletionWindow : MonoBehaviour
{
	public Action nextButtonTriggered;
	
	public GameObject container;
	public Prop_InterfaceSprite title;
	public Prop_InterfaceSprite movesLabel;
	public Prop_InterfaceSprite perfectLabel;
	public Prop_InterfaceSprite nextLabel;
	public Prop_InterfaceNineSliceSprite background;
	public Prop_InterfaceNineSliceSprite infoFrame;
	public Prop_InterfaceText moves;
	public Prop_InterfaceText perfect;
	public GravitronButton nextComplete;
	public GravitronButton nextPerfect;
	
	/// <summary>
	/// displayMoves is the number currently shown and targetMoves is this run's move count; the
	/// coroutine steps the first toward the second one unit per tick.
	/// </summary>
	private int displayMoves;
	private int targetMoves;

	private void Awake()
	{
		// Button parts are built in Awake so they exist before Start assigns handlers and scale,
		// and before a completion event opens them.
		nextPerfect.CreateParts();
		nextComplete.CreateParts();
	}

	private void Start() 
	{
		// Layout scale relative to a 1536-pixel-wide reference; a 768-wide screen gives 0.5.
		float scale = Screen.width/1536f;
		
		Material common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		title.renderer.material = common;
		movesLabel.renderer.material = common;
		perfectLabel.renderer.material = common;
		nextLabel.renderer.material = common;
		background.renderer.material = common;
		infoFrame.renderer.material = common;
		
		moves.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text Blue");
		perfect.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text Blue");
		
		nextComplete.buttonActivated = OnNext;
		nextPerfect.buttonActivated = OnNext;
		
		nextComplete.scale = scale;
		nextPerfect.scale = scale;
	}
	
	private void OnEnable()
	{
		GameController.LevelLoaded += OnLevelLoaded;
		GameController.LevelCompleted += OnLevelCompleted;
	}
	
	private void OnDisable()
	{
		GameController.LevelLoaded -= OnLevelLoaded;
		GameController.LevelCompleted -= OnLevelCompleted;
	}
	
	public void Hide()
	{
		AdManager.ShowHowToRemoveAds(false);
		background.gameObject.SetActiveRecursively(false);
		container.SetActiveRecursively(false);
		
		StopAllCoroutines();
	}
	
	private void OnNext(GravitronButton button)
	{
		if (nextButtonTriggered != null)
		{
			nextButtonTriggered();
		}
	}
	
	private void OnLevelLoaded(object sender, LevelLoadedEventArgs e) 
	{
		Hide();
	}
	
	private void OnLevelCompleted(object sender, LevelCompletedEventArgs e) 
	{
		AdManager.ShowHowToRemoveAds(true);
		
		background.gameObject.SetActiveRecursively(true);
		container.SetActiveRecursively(true);
		
		Vector2 center = BackgroundController.instance.boardRect.center;
		container.transform.localPosition = new Vector3(center.x, center.y, 0);
		
		PuzzleInfo info = DataManager.CurrentPuzzle;
		
		// Meeting or beating the perfect count (for example 12 moves against a perfect of 12)
		// selects title and frame index 1 and opens nextComplete; otherwise it selects index 0 and
		// opens nextPerfect.
		if (e.MoveCount <= info.perfect)
		{
			title.Index = 1;
			infoFrame.Index = 1;
			nextPerfect.gameObject.SetActiveRecursively(false);
			nextComplete.Close(false);
			nextComplete.Open(true);
		}
		else
		{
			title.Index = 0;
			infoFrame.Index = 0;
			nextComplete.gameObject.SetActiveRecursively(false);
			nextPerfect.Close(false);
			nextPerfect.Open(true);
		}

		// Counting starts from the stored best, clamped so a negative best starts at 0; with a
		// best of 15 and 12 moves this run, the counter ticks 15, 14, 13, 12.
		displayMoves = Mathf.Max(DataManager.CurrentPuzzle.bestMoves, 0);
		targetMoves = e.MoveCount;
		
		moves.Text = displayMoves.ToString();
		perfect.Text = info.perfect.ToString();
		
		// Both are zeroed so the coroutine can scale them up; the title stays invisible until
		// counting finishes.
		title.transform.localScale = Vector3.zero;
		infoFrame.transform.localScale = Vector3.zero;
		
		StartCoroutine("AnimateMoveCount");
	}
	
	private IEnumerator AnimateMoveCount()
	{
		SoundManager.Play(SoundClip.Victory);
		
		infoFrame.transform.ScaleToLocal(Vector3.one, .5f, Prop_EasingEquations.EaseType.easeOutBack);
		
		// Each 0.1 s tick moves one step and plays a click, so a gap of 10 moves takes about a
		// second.
		while (displayMoves != targetMoves )
		{
			yield return new WaitForSeconds(.1f);
			
			if (displayMoves < targetMoves)
			{
				displayMoves++;
			}
			else
			{
				displayMoves--;
			}
			
			moves.Text = displayMoves.ToString();
			SoundManager.Play(SoundClip.MenuClick);
		}
		
		title.transform.ScaleToLocal(Vector3.one, .5f, Prop_EasingEquations.EaseType.easeOutBack);
	}
}
