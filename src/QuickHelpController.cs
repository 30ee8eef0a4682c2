/*
 * Builds and plays an animated tutorial overlay. Awake builds a 6x7 tile board, three platforms, a
 * pawn, an attention marker, a hand pointer with a touch indicator, a title and a quit button, and
 * scales the board into BackgroundController's board rect. Play raises tutorialBegan, sets the
 * TutorialViewed pref, puts the overlay one screen below and starts LoopTutorialAnimation. That
 * coroutine slides the overlay in and replays scripted steps. The quit button or the hardware back
 * button stops everything, slides the overlay out, raises tutorialEnded and deactivates it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prop_Animation;

public class QuickHelpController : MonoBehaviour
{
	public Action tutorialBegan;
	public Action tutorialEnded;
	public GameObject goalBlockParticles;
		
	Transform gameBoard;
	
	Prop_InterfaceSprite player;
	Prop_InterfaceSprite attention;
	Prop_InterfaceSprite hand;
	GameObject touchPoint;
	
	/// <summary>
	/// This field is private and set only here, so the loop in LoopTutorialAnimation replays
	/// SlidePlatforms until OnQuitButtonPressed stops all coroutines.
	/// </summary>
	TutorialStep tutorialStep = TutorialStep.SlidePlatforms;
	
	/// <summary>
	/// A tile's center in board-local units is (col*256+128, row*256+128), before the board's scale
	/// is applied.
	/// </summary>
	float tileSize = 256;
	float halfTileSize = 128;
	
	/// <summary>
	/// Filled row by row, so a tile's index is row*6+col; for example, 31 is row 5, column 1, and
	/// 13 is row 2, column 1.
	/// </summary>
	List<Prop_InterfaceSprite> tiles = new List<Prop_InterfaceSprite>();
	List<GamePlatform> platforms = new List<GamePlatform>();
	
	// Use this for initialization
	void Awake()
	{
		CreateTutorialElements();
	}
	
	protected virtual void OnEnable()
	{	
		// The subscription is paired with OnDisable, so once Quit deactivates the overlay, back
		// presses no longer reach it.
		Prop_GestureManager.HardwareBackButtonEvent += OnHardwareBackButtonEvent;
	}
	
	protected virtual void OnDisable()
	{		
		Prop_GestureManager.HardwareBackButtonEvent -= OnHardwareBackButtonEvent;
	}
	
	protected virtual void OnHardwareBackButtonEvent(object sender, EventArgs e)
	{
		// hitting the hardware back button is the same thing as pressing our quit button
		OnQuitButtonPressed();
	}
	
	void OnQuitButtonPressed()
	{
		// Stopping coroutines first ends the loop and whatever step is running; Quit starts
		// afterwards, so it is not stopped with them.
		StopAllCoroutines();
		
		// Stopping coroutines alone would leave animations a step had already started still
		// playing, so every child animator that reports playing is stopped.
		Prop_Animator[] animators = gameObject.GetComponentsInChildren<Prop_Animator>();
		
		for(int i = 0; i < animators.Length; i++)
		{
			if(animators[i].AnimationControl != null && animators[i].AnimationControl.IsPlaying())
			{
				animators[i].AnimationControl.Stop();
			}
		}
		
		StartCoroutine( "Quit" );
	}
	
	public void Play()
	{
		if(tutorialBegan != null)
		{
			tutorialBegan();
		}
		
		Flurry.LogEvent("g_Tutorial", false);
		
		PlayerPrefs.SetInt("TutorialViewed", 1);
		
		Vector3 pos = transform.localPosition;
		// Placing the overlay one screen height below lets LoopTutorialAnimation slide it up to y
		// 0.
		pos.y = -Screen.height;
		transform.localPosition = pos;
		
		StartCoroutine("LoopTutorialAnimation");
	}
	
	IEnumerator Quit()
	{
		Vector3 pos = transform.localPosition;
		pos.y = -Screen.height;
		transform.MoveToLocal(pos, 0.5f, Prop_EasingEquations.EaseType.easeInOutQuad);
		// The wait matches the 0.5 s tween, so tutorialEnded fires only once the overlay is
		// off-screen.
		yield return new WaitForSeconds(0.5f);
		
		if(tutorialEnded != null)
		{
			tutorialEnded();
		}
		
		// Deactivation also runs OnDisable, which removes the back-button handler.
		gameObject.SetActiveRecursively(false);
	}
	
	void CreateTutorialElements()
	{
		Material atlasMat = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		
		GameObject go = new GameObject("Tutorial Board");
		gameBoard = go.transform;
		gameBoard.parent = transform;
		
		go = new GameObject("Board Background");
		go.transform.parent = transform;
		Prop_InterfaceNineSliceSprite tutBG = go.AddComponent<Prop_InterfaceNineSliceSprite>();
		tutBG.SetAtlasNameAtIndex("LumaLink/GameBackground", 0);
		tutBG.TopLeftCap = new Vector2(8, 8);
		tutBG.BottomRightCap = new Vector2(8, 8);
		tutBG.Size = new Vector2(Screen.width, Screen.height);
		tutBG.AutoPosition(10);
		tutBG.UpdateMesh();
		tutBG.renderer.material = atlasMat;
		tutBG.gameObject.AddComponent<BoxCollider>();
		
		tiles = new List<Prop_InterfaceSprite>();
		// 6 columns by 7 rows gives 42 tiles.
		int columns = 6;
		int rows = 7;
		
		for(int i = 0; i < rows; i++)
		{
			for(int j = 0; j < columns; j++)
			{
				tiles.Add( CreateTile(j, i, atlasMat) );
			}
		}
		
		platforms = new List<GamePlatform>();
		for(int i = 0; i < 3; i++)
		{
			platforms.Add( CreatePlatform(atlasMat) );
		}

		// The third platform shows sprite frame 1, unlike the other two.
		platforms[2].GetComponent<Prop_InterfaceSprite>().Index = 1;
		
		// untouched pawn
		go = new GameObject("Pawn");
		go.transform.parent = gameBoard;
		player = go.AddComponent<Prop_InterfaceSprite>();
		player.SetAtlasNameAtIndex("LumaLink/Pawn", 0);
		player.renderer.material = atlasMat;
		
		go = new GameObject("Attention");
		go.transform.parent = gameBoard;
		attention = go.AddComponent<Prop_InterfaceSprite>();
		attention.SetAtlasNameAtIndex("LumaLink/TutorialAttention", 0);
		attention.renderer.material = atlasMat;
		
		go = new GameObject("Hand");
		go.transform.parent = gameBoard;
		hand = go.AddComponent<Prop_InterfaceSprite>();
		hand.SetAtlasNameAtIndex("LumaLink/TutorialPointer", 0);
		hand.renderer.material = atlasMat;
		
		// The touch indicator is a parent holding two copies of one sprite; it is attached to the
		// hand further down.
		touchPoint = new GameObject("Touch Point");
		
		go = new GameObject("Left");
		go.transform.parent = touchPoint.transform;
		go.transform.localPosition = new Vector3(-40, 0, 0);
		Prop_InterfaceSprite tpLeft = go.AddComponent<Prop_InterfaceSprite>();
		tpLeft.SetAtlasNameAtIndex("LumaLink/TutorialTouch", 0);
		tpLeft.AnchorPoint = AnchorPoint.MiddleRight;
		tpLeft.renderer.material = atlasMat;
		
		// The copy is made after the left sprite is set up, so it keeps the atlas name, anchor and
		// material; an x-scale of -1 mirrors it.
		GameObject rightTouch = (GameObject)GameObject.Instantiate(go);
		rightTouch.name = "Right";
		rightTouch.transform.parent = touchPoint.transform;
		rightTouch.transform.localPosition = new Vector3(-10, 0, 0);
		rightTouch.transform.localScale = new Vector3(-1, 1, 1);
		
		// As a child of the hand, the indicator moves and scales with it, 115 units above the
		// hand's origin.
		touchPoint.transform.parent = hand.transform;
		touchPoint.transform.localPosition = new Vector3(0, 115, 5);
		
		go = new GameObject("Tutorial Title");
		go.transform.parent = gameObject.transform;
		
		Prop_InterfaceSprite tutorialHeading = (Prop_InterfaceSprite)go.AddComponent(typeof(Prop_InterfaceSprite));
		tutorialHeading.SetAtlasNameAtIndex("LumaLink/TutorialTitle", 0);
		tutorialHeading.AnchorPoint = AnchorPoint.TopMiddle;
		tutorialHeading.VerAlignment = VerAlignment.Top;
		tutorialHeading.Padding = new Vector2(0, -18);
		tutorialHeading.IsAutoScaled = true;
		tutorialHeading.IsAutoPositioned = true;
		tutorialHeading.ScaleTarget = ScaleTarget.MinAxis;
		tutorialHeading.renderer.material = atlasMat;
		
		go = new GameObject("Quit Button");
		go.transform.parent = gameObject.transform;
		
		Prop_InterfaceButton quitButton = (Prop_InterfaceButton)go.AddComponent(typeof(Prop_InterfaceButton));
		quitButton.IsAutoScaled = true;
		quitButton.IsAutoPositioned = true;
		quitButton.ScaleTarget = ScaleTarget.MinAxis;
		quitButton.Padding = new Vector2(20,-20);
		quitButton.HorAlignment = HorAlignment.Left;
		quitButton.VerAlignment = VerAlignment.Top;
		quitButton.AnchorPoint = AnchorPoint.TopLeft;
		quitButton.ScriptToCall = gameObject;
		quitButton.MethodToRun = "OnQuitButtonPressed";
		quitButton.SetAtlasNameAtIndex("LumaLink/TutorialQuitOff", 0);
		// Button frames 0 and 3 use the Off image, and frames 1 and 2 use the On image.
		quitButton.SetAtlasNameAtIndex("LumaLink/TutorialQuitOff", 3);
		quitButton.SetAtlasNameAtIndex("LumaLink/TutorialQuitOn", 1);
		quitButton.SetAtlasNameAtIndex("LumaLink/TutorialQuitOn", 2);
		quitButton.renderer.material = atlasMat;
		
		// boardAspect is always 6/7, about 0.857. For a 600x900 rect, boxAspect is 0.667, so the
		// width branch gives a scale of 600/1536, about 0.39. That makes the board about 700 tall,
		// which fits in 900.
		float boardAspect = (columns * tileSize) / (rows * tileSize);
		float boxAspect = BackgroundController.instance.boardRect.width / BackgroundController.instance.boardRect.height;
		
		if(boardAspect > boxAspect || Mathf.Approximately(boardAspect, boxAspect))
		{
			float boardScale = BackgroundController.instance.boardRect.width / (columns * tileSize);
			gameBoard.localScale = new Vector3(boardScale, boardScale, 1);
		}
		else
		{
			float boardScale = BackgroundController.instance.boardRect.height / (rows * tileSize);
			gameBoard.localScale = new Vector3(boardScale, boardScale, 1);
		}
		
		// startX centers the scaled board on the full screen width. startY centers it in the
		// rect's height and then shifts it by yMin; in the example above, it is 100 plus yMin.
		float startX = (Screen.width - (columns * tileSize * gameBoard.localScale.x)) / 2;
		float startY = (BackgroundController.instance.boardRect.height - (rows * tileSize * gameBoard.localScale.y)) / 2;
		startY += BackgroundController.instance.boardRect.yMin;
		
		gameBoard.localPosition = new Vector3(startX, startY, 0);
	}
	
	Prop_InterfaceSprite CreateTile(int col, int row, Material mat)
	{
		GameObject go = new GameObject("Tile");
		go.transform.parent = gameBoard;
		// For example, column 1, row 5 gives (384, 1408).
		go.transform.localPosition = new Vector3((col * tileSize) + halfTileSize, (row * tileSize) + halfTileSize, 0);
		
		Prop_InterfaceSprite tile = go.AddComponent<Prop_InterfaceSprite>();
		tile.SetAtlasNameAtIndex("LumaLink/TileOff", 0);
		tile.SetAtlasNameAtIndex("LumaLink/TileOn", 1);
		tile.renderer.sharedMaterial = mat;
		
		return tile;
	}
	
	GamePlatform CreatePlatform(Material mat)
	{
		GamePlatform plat = GamePlatform.CreatePlatform();
		plat.transform.parent = gameBoard;
		plat.renderer.sharedMaterial = mat;
		
		// Four rune entries are set per platform, matching the four-element arrays passed to
		// SetRunes and PowerRunes.
		for(int i = 0; i < 4; i++)
		{
			plat.runesOff[i].renderer.material = mat;
			plat.runesOn[i].renderer.material = mat;
		}
		
		return plat;
	}
	
	IEnumerator LoopTutorialAnimation()
	{
		// The starting layout is set before the slide-in, so the board appears already arranged.
		SlideInit();
		
		Vector3 pos = transform.localPosition;
		pos.y = 0;
		transform.MoveToLocal(pos, 0.5f, Prop_EasingEquations.EaseType.easeInOutQuad);
		yield return new WaitForSeconds(0.5f);
		
		while(tutorialStep != TutorialStep.Quit)
		{
			if(tutorialStep == TutorialStep.TapToMove)
			{
				// Yielding a started coroutine waits for the whole step to finish before the loop
				// checks tutorialStep again.
				yield return StartCoroutine("TapToMove");
			}
			else
			{
				yield return StartCoroutine("SlidePlatforms");
			}
		}
	}
	
	IEnumerator TapToMove()
	{
		// Platforms sit on tiles 20, 14 and 15, a column step followed by a row step. The pawn
		// then hops 20 to 14 to 15, taking 0.1 s for each hop.
		platforms[0].transform.parent = tiles[20].transform;
		platforms[0].transform.localPosition = new Vector3(0, 0, -10);
		platforms[0].SetRunes(new int[]{0, 0, 0, 0});
		
		platforms[1].transform.parent = tiles[14].transform;
		platforms[1].transform.localPosition = new Vector3(0, 0, -10);
		platforms[1].SetRunes(new int[]{0, 0, 0, 0});
		
		platforms[2].transform.parent = tiles[15].transform;
		platforms[2].transform.localPosition = new Vector3(0, 0, -10);
		platforms[2].SetRunes(new int[]{0, 0, 0, 0});
		
		player.transform.parent = platforms[0].transform;
		player.transform.localPosition = new Vector3(0, 0, -20);
		
		yield return new WaitForSeconds(1);
		
		player.transform.parent = platforms[1].transform;
		player.transform.MoveToLocal(new Vector3(0, 0, -20), 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		player.transform.parent = platforms[2].transform;
		player.transform.MoveToLocal(new Vector3(0, 0, -20), 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(1);
	}
	
	IEnumerator SlidePlatforms()
	{
		// Each pass resets the layout, because the previous pass left the platforms, pawn and hand
		// moved.
		SlideInit();
		
		yield return new WaitForSeconds(1);
		
		attention.transform.parent = platforms[0].transform;
		attention.transform.localPosition = new Vector3(0, -110, -50);
		attention.transform.localEulerAngles = Vector3.zero;
		
		// Each attention flash scales in over 0.25 s while spinning for 1 s, holds for 0.75 s and
		// then scales out over 0.25 s, so it lasts 1 s in total.
		attention.transform.RotateToLocal(new Vector3(0, 0, -180), 1);
		attention.transform.ScaleToLocal(Vector3.one, 0.25f);
		
		yield return new WaitForSeconds(0.75f);
		
		attention.transform.ScaleToLocal(Vector3.zero, 0.25f);
		yield return new WaitForSeconds(0.25f);
		
		attention.transform.parent = platforms[1].transform;
		attention.transform.localPosition = new Vector3(0, 110, -50);
		attention.transform.localEulerAngles = Vector3.zero;
		
		attention.transform.RotateToLocal(new Vector3(0, 0, -180), 1);
		attention.transform.ScaleToLocal(Vector3.one, 0.25f);
		
		yield return new WaitForSeconds(0.75f);
		
		attention.transform.ScaleToLocal(Vector3.zero, 0.25f);
		yield return new WaitForSeconds(0.25f);
		
		attention.transform.localEulerAngles = Vector3.zero;
		
		hand.transform.parent = platforms[0].transform;
		// The hand travels from its rest spot on tile 5 to just below platform 0, then shrinks to
		// 0.9 to look like a press.
		hand.transform.MoveToLocal(new Vector3(0, -135, -60), 1);		
		yield return new WaitForSeconds(1);
		
		hand.transform.ScaleToLocal(new Vector3(0.9f, 0.9f, 1), 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		touchPoint.SetActiveRecursively(true);
		
		// These are column 1, rows 2 to 6, the column platform 0 slides along from tile 31 up to
		// tile 13.
		int[] highlights = new int[]{13, 19, 25, 31, 37};
		
		for(int i = 0; i < highlights.Length; i++)
		{
			tiles[highlights[i]].Index = 1;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		// Setting a Unity parent keeps the world position, so MoveToLocal to the new tile's origin
		// animates a slide from tile 31 instead of a jump.
		platforms[0].transform.parent = tiles[13].transform;
		platforms[0].transform.MoveToLocal(new Vector3(0, 0, -10), 0.75f);
		
		yield return new WaitForSeconds(0.75f);
		
		touchPoint.SetActiveRecursively(false);
		
		for(int i = 0; i < highlights.Length; i++)
		{
			tiles[highlights[i]].Index = 0;
		}
		
		// Runes are powered only after the slide, once platform 0 is at its new spot.
		platforms[0].PowerRunes(new bool[]{false, true, true, false});
		platforms[2].PowerRunes(new bool[]{false, false, false, true});
		
		hand.transform.ScaleToLocal(Vector3.one, 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		// move the hand down to the other platforms
		hand.transform.parent = tiles[8].transform;
		// The local x of 128 is half a tile right of tile 8's center, which places the hand
		// between columns 2 and 3 of row 1.
		hand.transform.MoveToLocal(new Vector3(128, -135, -50), 0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		// prepare attention for the second information
		attention.transform.parent = platforms[0].transform;
		attention.transform.localPosition = new Vector3(110, 0, -50);
		attention.transform.localEulerAngles = Vector3.zero;
		
		attention.transform.RotateToLocal(new Vector3(0, 0, -180), 1);
		attention.transform.ScaleToLocal(Vector3.one, 0.25f);
		
		yield return new WaitForSeconds(0.75f);
		
		attention.transform.ScaleToLocal(Vector3.zero, 0.25f);
		yield return new WaitForSeconds(0.25f);
		
		attention.transform.parent = platforms[2].transform;
		attention.transform.localPosition = new Vector3(-110, 0, -50);
		attention.transform.localEulerAngles = Vector3.zero;
		
		attention.transform.RotateToLocal(new Vector3(0, 0, -180), 1);
		attention.transform.ScaleToLocal(Vector3.one, 0.25f);
		
		yield return new WaitForSeconds(0.75f);
		
		attention.transform.ScaleToLocal(Vector3.zero, 0.25f);
		yield return new WaitForSeconds(0.25f);
		
		// move the hand down next to the other block to sneak in a tap move to prepare the small magnet block into the screen
		hand.transform.parent = platforms[2].transform;
		hand.transform.MoveToLocal(new Vector3(0, -135, -60), 0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		hand.transform.ScaleToLocal(new Vector3(0.9f, 0.9f, 1), 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		touchPoint.SetActiveRecursively(true);
		
		// These are row 2, columns 2 to 5, the row platform 2 slides along from tile 16 to tile
		// 14.
		highlights = new int[]{14, 15, 16, 17};
		for(int i = 0; i < highlights.Length; i++)
		{
			tiles[highlights[i]].Index = 1;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		platforms[2].transform.parent = tiles[14].transform;
		platforms[2].transform.MoveToLocal(new Vector3(0, 0, -10), 0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		touchPoint.SetActiveRecursively(false);
		
		for(int i = 0; i < highlights.Length; i++)
		{
			tiles[highlights[i]].Index = 0;
		}
		
		// move the hand back up the board to the small magnet object
		hand.transform.ScaleToLocal(Vector3.one, 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		hand.transform.parent = tiles[8].transform;
		hand.transform.MoveToLocal(new Vector3(128, -135, -50), 0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		hand.transform.parent = platforms[2].transform;
		hand.transform.MoveToLocal(new Vector3(0, -135, -60), 0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		hand.transform.ScaleToLocal(new Vector3(0.9f, 0.9f, 1), 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		// A 0.05 s flash of the touch indicator stands for a single tap, unlike the held touch
		// shown during the slides.
		touchPoint.SetActiveRecursively(true);
		yield return new WaitForSeconds(0.05f);
		touchPoint.SetActiveRecursively(false);
		
		hand.transform.ScaleToLocal(Vector3.one, 0.1f);
		
		// move the player hand down to tap on the block and move into the screen
		player.transform.parent = platforms[2].transform;
		player.transform.MoveToLocal(new Vector3(0, 0, -20), 0.1f);
		
		yield return new WaitForSeconds(0.1f);
		
		// The hand returns to tile 5's origin, the same rest spot that SlideInit uses, so the next
		// pass starts from where this one ends.
		hand.transform.parent = tiles[5].transform;
		hand.transform.MoveToLocal(new Vector3(0, 0, -60), 0.75f);
		
		yield return new WaitForSeconds(0.75f);
		
		yield return new WaitForSeconds(1);
	}
	
	void SlideInit()
	{
		// Every tile returns to frame 0, clearing any highlight left when a pass is interrupted.
		for(int i = 0; i < tiles.Count; ++i)
		{
			Prop_InterfaceSprite tile = tiles[i];
			tile.Index = 0;
		}
		
		// Starting layout: platform 0 on tile 31 carries the pawn, platform 1 is on tile 7 and
		// platform 2 is on tile 16.
		platforms[0].transform.parent = tiles[31].transform;
		platforms[0].transform.localPosition = new Vector3(0, 0, -10);
		platforms[0].SetRunes(new int[]{0, 2, 1, 0});
		platforms[0].PowerRunes(new bool[]{false, false, true, false});
		
		platforms[1].transform.parent = tiles[7].transform;
		platforms[1].transform.localPosition = new Vector3(0, 0, -10);
		platforms[1].SetRunes(new int[]{1, 0, 0, 0});
		platforms[1].PowerRunes(new bool[]{true, false, false, false});
		
		platforms[2].transform.parent = tiles[16].transform;
		platforms[2].transform.localPosition = new Vector3(0, 0, -10);
		platforms[2].SetRunes(new int[]{0, 0, 0, 2});
		platforms[2].PowerRunes(new bool[]{false, false, false, false});
		
		player.transform.parent = platforms[0].transform;
		player.transform.localPosition = new Vector3(0, 0, -20);
		
		// A zero scale hides the marker; each flash in SlidePlatforms scales it up to one and back
		// to zero.
		attention.transform.localScale = Vector3.zero;
		
		hand.transform.parent = tiles[5].transform;
		hand.transform.localPosition = new Vector3(0, 0, -60);
		
		touchPoint.SetActiveRecursively(false);
	}
	
	enum TutorialStep
	{
		TapToMove,
		SlidePlatforms,
		Quit
	}
}
