/*
 * Runs one puzzle screen. LoadFromFile loads the current puzzle's JSON into the engine and
 * LoadBoard builds a grid of pooled tile sprites and platform objects from it. Pan and tap
 * gestures become engine platform drags and pawn crossings, which are animated, and the class
 * raises LevelLoaded and LevelCompleted. A hint system keeps the static engine board's solution
 * list in step with the player's moves, restarts a solver on a background thread when a move
 * leaves that list, and loops a hand animation that points at the next solution move. Pack 0 adds
 * a tutorial overlay, built once and then reused. CreateInterface creates gameBoard, player and
 * boardMaterial, and loading a puzzle needs all three.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Engines.Gravitron;
using Prop_Animation;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;
using Object = UnityEngine.Object;
using Random = System.Random;
using Thread = System.Threading.Thread;

#endregion

public class GameController : NavigationController
{
	// Events

	public static event EventHandler<LevelLoadedEventArgs> LevelLoaded;
	/// <summary>
	/// Raised from AnimateCrossing once the engine reports a win, with the level name and the final
	/// move count.
	/// </summary>
	public static event EventHandler<LevelCompletedEventArgs> LevelCompleted;
	/// <summary>
	/// Null by default. OnHintButtonPressed invokes it only when the puzzle's hints are not
	/// activated and a handler is set.
	/// </summary>
	public static EventHandler ToggleSolverMenu = null;

	// References to imported classes

	public PuzzleRater rater;
	/// <summary>
	/// Awake sets its nextButtonTriggered callback to OnNextButtonTriggered, and DidExit hides it.
	/// </summary>
	public CompletionWindow completionWindow;
	/// <summary>
	/// Shows "moves/perfect" and is refreshed by the MoveCount setter. CreateInterface places it
	/// 260 units to the right inside the back button.
	/// </summary>
	public Prop_InterfaceText moveCounter;

	/// <summary>
	/// LoadBoard parents it to the goal platform, and ClearBoard moves it back under this
	/// controller before the platforms are deactivated into the pool.
	/// </summary>
	public GameObject goalFX;
	/// <summary>
	/// LoadBoard scales its start size by the board's scale.
	/// </summary>
	public ParticleSystem goalParticles;
	/// <summary>
	/// Set in CreateInterface and used by Sprite and DequeuePlatform, so those must not run before
	/// CreateInterface.
	/// </summary>
	private Material boardMaterial;
	/// <summary>
	/// Pulsing glow behind the hint button. It starts inactive, and ShowHintGlow turns it on when
	/// the player reaches the perfect count without hints.
	/// </summary>
	private Prop_InterfaceSprite hintButtonGlow;
	private Prop_InterfaceNineSliceSprite boardBackground;

	/// <summary>
	/// Built in CreateInterface. Each button calls its handler by name through ScriptToCall and
	/// MethodToRun.
	/// </summary>
	private Prop_InterfaceButton backButton;
	private Prop_InterfaceButton hintButton;
	private Prop_InterfaceButton nextButton;
	private Prop_InterfaceButton reloadButton;
	private Prop_InterfaceButton previousButton;

	/// <summary>
	/// True while the solver menu is open. OnHardwareBackButtonEvent ignores the hardware back
	/// button while it is set.
	/// </summary>
	private bool _solverMenuVisible;

	// Tutorial stuff

	private bool createdTutorialElements;

	/// <summary>
	/// Title and message each hold eight frames. Index 0–6 follows the selected puzzle, and index 7
	/// is the frame AdvanceTutorialStep switches to on puzzle 0.
	/// </summary>
	private Prop_InterfaceSprite tutorialTitle;
	private Prop_InterfaceSprite tutorialMessage;
	private Prop_InterfaceNineSliceSprite tutorialTextFrame;
	/// <summary>
	/// Nine-slice panel with a collider and a tap recognizer. During the title popup it sits over
	/// the board and catches taps.
	/// </summary>
	private Prop_InterfaceNineSliceSprite tutorialInputBlocker;

	private Prop_InterfaceButton playTutorialButton;

	/// <summary>
	/// Asks at most once, because the PromptedTutorial preference is set to 1 before the progress
	/// check. A player for whom TestPuzzleProgress(5) is true at that moment is therefore never
	/// prompted later.
	/// </summary>
	public static void PromptForTutorial()
	{
		if (PlayerPrefs.GetInt("PromptedTutorial", 0) == 1)
		{
			return;
		}

		PlayerPrefs.SetInt("PromptedTutorial", 1);

		if (!DataManager.TestPuzzleProgress(5))
		{
			Etcetera.ShowAlert(Etcetera.AlertType.PlayTutorial);
		}
	}

	/// <summary>
	/// Called after each successful drag or crossing in pack 0. On puzzle 0 it switches title and
	/// message to frame 7, then stops the running tutorial animations and restarts
	/// ShowTutorialStep.
	/// </summary>
	private void AdvanceTutorialStep()
	{
		if (DataManager.SelectedPuzzle == 0)
		{
			tutorialTitle.Index = 7;
			tutorialMessage.Index = 7;
		}

		// StopTutorial stops any ShowTutorialStep already running, so the restart below does not
		// run two copies at once.
		StopTutorial();

		StartCoroutine("ShowTutorialStep");
	}

	/// <summary>
	/// Tap on the input blocker during the title popup. Only the Ended state continues, so one tap
	/// starts the step once.
	/// </summary>
	private void OnTutorialTextTap(Prop_GestureRecognizer gestureRecognizer)
	{
		if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended)
		{
			return;
		}

		StartCoroutine("ShowTutorialStep");
	}

	/// <summary>
	/// Invoked by name from the play tutorial button.
	/// </summary>
	private void OnPlayTutorialButton()
	{
		StartCoroutine("ShowTutorialStep");
	}

	/// <summary>
	/// Runs from LoadBoard for every pack 0 puzzle. It marks the puzzle's hints as activated and
	/// turns hints on, except on puzzle 6, which ShowTutorialStep uses to point at the hint button
	/// instead. It then builds or reactivates the tutorial objects and shows the title popup.
	/// </summary>
	private void BeginTutorial()
	{
		DataManager.CurrentPuzzle.hintsActivated = true;

		if (DataManager.SelectedPuzzle != 6)
		{
			EnableHints = true;
			UpdateHintButton(false);
		}

		// The banner stays hidden during the tutorial, and ExitTutorial shows it again.
		AdManager.ShowBanner(false);

		CreateTutorialElements();

		// Frame index equals puzzle index, so puzzles 0–6 get frames 0–6.
		tutorialTitle.Index = DataManager.SelectedPuzzle;
		tutorialMessage.Index = DataManager.SelectedPuzzle;

		ShowTitlePopup();
	}

	/// <summary>
	/// Toggles only the hand and wave renderers and leaves the tutorial frame as it is.
	/// </summary>
	private void HideTutorial()
	{
		RenderInteractiveTutorialElements(false);
	}

	private void ShowTutorial()
	{
		RenderInteractiveTutorialElements(true);
	}

	/// <summary>
	/// Does nothing until CreateTutorialElements has run. After that it stops the tap, drag and
	/// tutorial-step coroutines, halts every playing animator on active objects under the board so
	/// no tween keeps moving the hand, and parks the touch point.
	/// </summary>
	private void StopTutorial()
	{
		if (!createdTutorialElements)
		{
			return;
		}

		StopCoroutine("ShowTap");
		StopCoroutine("ShowDrag");
		StopCoroutine("ShowTutorialStep");

		var animators = gameBoard.GetComponentsInChildren<Prop_Animator>();

		for (var i = 0; i < animators.Length; i++)
		{
			if (animators[i].AnimationControl != null && animators[i].AnimationControl.IsPlaying())
			{
				animators[i].AnimationControl.Stop();
			}
		}

		DismissTutorialElements();
	}

	/// <summary>
	/// Called from DidExit for pack 0. It restores the banner, stops the tutorial and deactivates
	/// the frame and the blocker.
	/// </summary>
	private void ExitTutorial()
	{
		AdManager.ShowBanner(true);

		StopTutorial();

		tutorialTextFrame.gameObject.SetActiveRecursively(false);
		tutorialInputBlocker.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Shows the play button and enables the blocker's tap. It moves the blocker to the board
	/// origin at z -100 and lowers the frame to 2.5 tiles (640 units at tileSize 256) at z -110, in
	/// front of the blocker.
	/// </summary>
	private void ShowTitlePopup()
	{
		playTutorialButton.gameObject.SetActiveRecursively(true);
		tutorialInputBlocker.GetComponent<Prop_TapGestureRecognizer>().enabled = true;

		tutorialInputBlocker.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
		tutorialTextFrame.transform.localPosition = new Vector3(0.0f, tileSize * 2.5f, -110.0f);
	}

	/// <summary>
	/// Only the first call creates objects. Later calls just reactivate the frame and blocker that
	/// ExitTutorial deactivated. The frame is 1280 by 512 units, which is five tiles wide at
	/// tileSize 256, and sits five tiles up.
	/// </summary>
	private void CreateTutorialElements()
	{
		if (createdTutorialElements)
		{
			tutorialTextFrame.gameObject.SetActiveRecursively(true);
			tutorialInputBlocker.gameObject.SetActiveRecursively(true);

			return;
		}

		createdTutorialElements = true;

		// Every tutorial sprite uses this one material from Prop_MaterialManager.
		var board = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");

		// Tutorial text frame

		var myGameObject = new GameObject("Tutorial Text Frame");

		tutorialTextFrame = myGameObject.AddComponent<Prop_InterfaceNineSliceSprite>();

		tutorialTextFrame.TopLeftCap = new Vector2(64.0f, 64.0f);
		tutorialTextFrame.BottomRightCap = new Vector2(64.0f, 64.0f);

		tutorialTextFrame.Size = new Vector2(1280.0f, 512.0f);
		tutorialTextFrame.AnchorPoint = AnchorPoint.BottomLeft;
		tutorialTextFrame.SetAtlasNameAtIndex("LumaLink/TutFrame", 0);

		tutorialTextFrame.transform.parent = gameBoard;
		tutorialTextFrame.transform.localScale = Vector3.one;
		// Five tiles up is 1280 board units. ShowTitlePopup and ShowTutorialStep move it between
		// 640 and 1280.
		tutorialTextFrame.transform.localPosition = new Vector3(0.0f, tileSize * 5.0f, -110.0f);

		// The mesh is rebuilt after caps and size are set, so the nine-slice uses the final 1280
		// by 512 size.
		tutorialTextFrame.UpdateMesh();
		tutorialTextFrame.renderer.material = board;

		// Tutorial title

		myGameObject = new GameObject("Tutorial Title");

		tutorialTitle = myGameObject.AddComponent<Prop_InterfaceSprite>();

		tutorialTitle.transform.parent = tutorialTextFrame.transform;
		tutorialTitle.AnchorPoint = AnchorPoint.TopMiddle;
		// Anchored top-middle at x = 1280 * 0.5 = 640 and y = 512 - 36 = 476, inside the frame's
		// bottom-left origin.
		tutorialTitle.transform.localPosition = new Vector3(tutorialTextFrame.Size.x * 0.5f, tutorialTextFrame.Size.y - 36.0f, -10.0f);
		tutorialTitle.transform.localScale = Vector3.one;
		tutorialTitle.renderer.material = board;

		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_01", 0);
		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_02", 1);
		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_03", 2);
		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_04", 3);
		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_05", 4);
		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_06", 5);
		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_07", 6);
		// Frame 7 is the one AdvanceTutorialStep selects on puzzle 0.
		tutorialTitle.SetAtlasNameAtIndex("LumaLink/TutTitle_01b", 7);

		// Tutorial message

		myGameObject = new GameObject("Tutorial Message");

		tutorialMessage = myGameObject.AddComponent<Prop_InterfaceSprite>();

		tutorialMessage.transform.parent = tutorialTextFrame.transform;
		tutorialMessage.AnchorPoint = AnchorPoint.MiddleMiddle;
		// Message is centered at (640, 216) in frame coordinates, below the title.
		tutorialMessage.transform.localPosition = new Vector3(tutorialTextFrame.Size.x * 0.5f, 216.0f, -10.0f);
		tutorialMessage.transform.localScale = Vector3.one;
		tutorialMessage.renderer.material = board;

		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_01", 0);
		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_02", 1);
		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_03", 2);
		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_04", 3);
		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_05", 4);
		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_06", 5);
		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_07", 6);
		tutorialMessage.SetAtlasNameAtIndex("LumaLink/TutMessage_01b", 7);

		// playTutorialButton

		myGameObject = new GameObject("Begin Tutorial Button");

		playTutorialButton = myGameObject.AddComponent<Prop_InterfaceButton>();

		// The button finds OnPlayTutorialButton on this GameObject by name.
		playTutorialButton.ScriptToCall = gameObject;
		playTutorialButton.MethodToRun = "OnPlayTutorialButton";

		playTutorialButton.transform.parent = tutorialTextFrame.transform;
		// Near the bottom of the frame, at z -20 so it draws in front of the title and the
		// message.
		playTutorialButton.transform.localPosition = new Vector3(tutorialTextFrame.Size.x * 0.5f, 26.0f, -20.0f);
		playTutorialButton.transform.localScale = Vector3.one;
		playTutorialButton.renderer.material = board;

		playTutorialButton.SetAtlasNameAtIndex("LumaLink/TutorialPlayOff", 0);
		playTutorialButton.SetAtlasNameAtIndex("LumaLink/TutorialPlayOn", 1);
		playTutorialButton.SetAtlasNameAtIndex("LumaLink/TutorialPlayOn", 2);
		playTutorialButton.SetAtlasNameAtIndex("LumaLink/TutorialPlayOff", 3);

		// Input blocker + Tap gesture

		myGameObject = new GameObject("Input Blocker");

		tutorialInputBlocker = myGameObject.AddComponent<Prop_InterfaceNineSliceSprite>();

		tutorialInputBlocker.SetAtlasNameAtIndex("LumaLink/TutorialFrame", 0);
		tutorialInputBlocker.AnchorPoint = AnchorPoint.BottomLeft;
		tutorialInputBlocker.TopLeftCap = new Vector2(8.0f, 8.0f);
		tutorialInputBlocker.BottomRightCap = new Vector2(8.0f, 8.0f);
		// 5 by 7 tiles is 1280 by 1792 board units.
		tutorialInputBlocker.Size = new Vector2(tileSize * 5.0f, tileSize * 7.0f);

		tutorialInputBlocker.transform.parent = gameBoard;
		tutorialInputBlocker.transform.localPosition = new Vector3(0.0f, tileSize * 5.0f, -100.0f);
		tutorialInputBlocker.transform.localScale = Vector3.one;

		tutorialInputBlocker.UpdateMesh();
		tutorialInputBlocker.renderer.material = board;

		// The box collider gives taps something to hit. The kinematic rigidbody keeps physics from
		// moving the blocker.
		myGameObject.AddComponent<BoxCollider>();

		var inputBlockerRigidBody = myGameObject.AddComponent<Rigidbody>();
		inputBlockerRigidBody.isKinematic = true;

		var inputBlockerTap = myGameObject.AddComponent<Prop_TapGestureRecognizer>();
		inputBlockerTap.gestureRecognizerEventHandler = OnTutorialTextTap;
		inputBlockerTap.requireCollision = true;

		// Move interactive elements off screen

		TouchPoint.SetActiveRecursively(false);
	}

	/// <summary>
	/// Changes only renderers, so running hint coroutines keep animating while hidden.
	/// OnTouchesStarted hides them for a drag and OnTouchesEnded shows them again. The early return
	/// stops the lazy Hand and wave getters from building the touch point.
	/// </summary>
	private void RenderInteractiveTutorialElements(bool render)
	{
		// Show / hide touch point elements

		if (_touchPoint == null)
		{
			return;
		}

		Hand.GetComponent<MeshRenderer>().enabled = render;
		LeftWave.GetComponent<MeshRenderer>().enabled = render;
		RightWave.GetComponent<MeshRenderer>().enabled = render;
	}

	/// <summary>
	/// Parents the touch point back to the board before deactivating it, so it is not left under a
	/// tile that ClearBoard pools or under the hint button.
	/// </summary>
	private void DismissTutorialElements()
	{
		// Show / hide touch point elements

		if (_touchPoint != null)
		{
			if (gameBoard != null)
			{
				_touchPoint.transform.parent = gameBoard;
			}

			_touchPoint.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Seconds proportional to distance: local distance divided by screen width, times board scale.
	/// For example, a 512-unit offset on a 1536-pixel screen at scale 0.5 gives 512 / 1536 * 0.5 ≈
	/// 0.167 s.
	/// </summary>
	private float GetAnimationDuration(Vector3 pos)
	{
		var distance = pos.magnitude;
		return distance / Screen.width * gameBoard.transform.localScale.x;
	}

	private void ShowTouchWaves(bool show)
	{
		LeftWave.gameObject.SetActiveRecursively(show);
		RightWave.gameObject.SetActiveRecursively(show);
	}

	/// <summary>
	/// Turns off the popup's play button and blocker tap, then slides blocker and frame to five
	/// tiles up over 0.75 s. After 0.25 s, before any move has been made, it either points at the
	/// hint button (puzzle 6 with hints off) or shows the first solution move (hints on). Once
	/// MoveCount is above zero, the next hints come from AnimateDragSnapInPlace and AnimateCrossing
	/// instead.
	/// </summary>
	private IEnumerator ShowTutorialStep()
	{
		// Before the first move this clears any hint started by BeginTutorial while the frame
		// slides.
		if (MoveCount == 0)
		{
			HideHint();
		}

		tutorialInputBlocker.GetComponent<Prop_TapGestureRecognizer>().enabled = false;
		playTutorialButton.gameObject.SetActiveRecursively(false);

		tutorialInputBlocker.transform.MoveToLocal(new Vector3(0.0f, tileSize * 5.0f, -100.0f), 0.75f,
			Prop_EasingEquations.EaseType.easeOutQuad);
		tutorialTextFrame.transform.MoveToLocal(new Vector3(0.0f, tileSize * 5.0f, -110.0f), 0.75f,
			Prop_EasingEquations.EaseType.easeOutBounce);

		yield return new WaitForSeconds(0.25f);

		if ((MoveCount == 0) && !EnableHints && DataManager.SelectedPuzzle == 6)
		{
			ShowHintForHintButton();
		}
		else if ((MoveCount == 0) && EnableHints)
		{
			ShowHint();
		}
	}

	private enum GameState
	{
		Loading,
		Tutorial,
		Playing,
		Complete
	}

	/// <summary>
	/// Loading during a reload, Playing once LoadBoard finishes, Complete after a win.
	/// OnTouchesStarted and the MoveCount glow check both need Playing.
	/// </summary>
	private GameState gameState;
	private string levelName;
	/// <summary>
	/// Moves go through this instance. The hint code reads and edits the solution through the
	/// static Engine.gameBoard instead.
	/// </summary>
	private Engines.Gravitron.Engine gameEngine;
	/// <summary>
	/// Row-major: the tile for row r, column c is at r * ColumnCount + c. The reusable lists are
	/// pools that ClearBoard fills and LoadBoard drains.
	/// </summary>
	private List<Prop_InterfaceSprite> tiles = new List<Prop_InterfaceSprite>();
	private List<Prop_InterfaceSprite> reusableTiles = new List<Prop_InterfaceSprite>();
	/// <summary>
	/// Order matches the engine's platform indices, because LoadBoard adds them in JSON order and
	/// engine calls pass platforms.IndexOf.
	/// </summary>
	private List<GamePlatform> platforms = new List<GamePlatform>();
	private List<GamePlatform> reusablePlatforms = new List<GamePlatform>();
	/// <summary>
	/// Root of the board. Its children use board-local units of tileSize per cell, and CenterBoard
	/// sets its scale and position.
	/// </summary>
	private	Transform gameBoard;
	private Prop_InterfaceSprite player;
	/// <summary>
	/// Perfect move count from the puzzle info. It is the counter's denominator and the glow
	/// threshold.
	/// </summary>
	private int perfect;
	private int _moveCount;
	/// <summary>
	/// Board-local size of a cell. halfTileSize offsets positions to cell centers and must stay
	/// half of it.
	/// </summary>
	private float tileSize = 256.0f;
	private float halfTileSize = 128.0f;

	/// <summary>
	/// Setting it updates the counter text. While playing with hints off, it also lights the hint
	/// glow once the count reaches perfect with the pawn off the goal platform. For example, with
	/// perfect 6, a sixth move that leaves the pawn off the goal shows the glow.
	/// </summary>
	private int MoveCount
	{
		get
		{
			return _moveCount;
		}
		set
		{
			_moveCount = value;
			moveCounter.Text = string.Format("{0}/{1}", _moveCount, perfect);

			if ((gameState == GameState.Playing) && !EnableHints && (_moveCount >= perfect) &&
				(Engines.Gravitron.Engine.gameBoard.player.platformIndex != Engines.Gravitron.Engine.gameBoard.goal.platformIndex))
			{
				ShowHintGlow(true);
			}
		}
	}

	/// <summary>
	/// Platform under the current touch. OnTouchesStarted sets it and OnTouchesEnded clears it, and
	/// OnPan and Cross do nothing without it.
	/// </summary>
	private GamePlatform activePlatform;
	/// <summary>
	/// Board-local centers of the touched platform's cell and of both ends of its slide range,
	/// filled at touch start and used by DragPlatform to clamp.
	/// </summary>
	private Vector3 basePosition;
	private Vector3 minRange;
	private Vector3 maxRange;
	/// <summary>
	/// Pawn steps of the current crossing. While it is non-empty, new touches, pans and taps are
	/// ignored, and AnimateCrossing removes entries as it walks.
	/// </summary>
	private List<EnginePawnMove> path;
	private Prop_PanGestureRecognizer panRecognizer;
	private Prop_TapGestureRecognizer tapRecognizer;

	private bool _enableHints;
	/// <summary>
	/// Platform the hint hand starts from, and the row-major tile index where a drag hint ends.
	/// </summary>
	private int platformTarget;
	private int tileTarget;
	/// <summary>
	/// Created lazily by the TouchPoint, Hand and wave getters.
	/// </summary>
	private GameObject _touchPoint;
	private Prop_InterfaceSprite _hand;
	private Prop_InterfaceSprite _leftWave;
	private Prop_InterfaceSprite _rightWave;

	/// <summary>
	/// Solver started on a background thread by HintResolve. CheckSolver takes its result or drops
	/// it, and StopHintSystem disables it.
	/// </summary>
	private EngineSolver hintSolver;
	private Thread hintThread;
	/// <summary>
	/// Set when a move left the known solution. StopHintSystem clears it, and HintResolve calls
	/// StopHintSystem.
	/// </summary>
	private bool hintsNeedResolve;

	/// <summary>
	/// Creates the engine and attaches pan and tap recognizers to this GameObject, routing them to
	/// OnPan and OnTap. It also sets the default ease and hooks the completion window's next
	/// callback.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Game Engine

		gameEngine = new Engines.Gravitron.Engine();

		// Gesture Recognizers

		panRecognizer = gameObject.AddComponent<Prop_PanGestureRecognizer>();
		panRecognizer.gestureRecognizerEventHandler = OnPan;

		tapRecognizer = gameObject.AddComponent<Prop_TapGestureRecognizer>();
		tapRecognizer.gestureRecognizerEventHandler = OnTap;

		// Other configuration

		Prop_Animator.DefaultEaseType = Prop_EasingEquations.EaseType.easeInOutQuad;

		completionWindow.nextButtonTriggered = OnNextButtonTriggered;
	}

	/// <summary>
	/// Each subscription here is removed in OnDisable.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		Prop_GestureManager.TouchesStarted += OnTouchesStarted;
		Prop_GestureManager.TouchesEnded += OnTouchesEnded;

		SolverMenuController.SolverMenuActivated += OnSolverMenuActivated;
		SolverMenuController.SolverMenuDismissed += OnSolverMenuDismissed;
		SolverMenuController.UsedSolver += OnUsedSolver;

		PurchaseManager.PurchaseSuccessfulEvent += OnPurchaseSuccessfulEvent;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		Prop_GestureManager.TouchesStarted -= OnTouchesStarted;
		Prop_GestureManager.TouchesEnded -= OnTouchesEnded;

		SolverMenuController.SolverMenuActivated -= OnSolverMenuActivated;
		SolverMenuController.SolverMenuDismissed -= OnSolverMenuDismissed;
		SolverMenuController.UsedSolver -= OnUsedSolver;

		PurchaseManager.PurchaseSuccessfulEvent -= OnPurchaseSuccessfulEvent;

		// Disabling also stops any hint solver and hides the hint hand.
		StopHintSystem();
	}

	private void Update()
	{
		// Advances a pulse shared by all GamePlatforms once per frame.
		GamePlatform.AdvanceRunePulse();
	}

	/// <summary>
	/// Picks the platform hit by the first touch and lights the tiles it can slide over.
	/// range[0..1] are the columns along its row and range[2..3] are the rows along its column. For
	/// example, on a 5-column board, a platform at row 2, column 1 with range {0,3,2,4} lights
	/// tiles 10–13, then 11, 16 and 21.
	/// </summary>
	private void OnTouchesStarted(Prop_GestureManager gestureManager)
	{
		if (gameState != GameState.Playing)
		{
			return;
		}

		// Input is blocked while a crossing animates.
		if ((path != null) && (path.Count > 0))
		{
			return;
		}

		var touch = gestureManager.GetGestureTouch(0);

		if (touch.startHitSuccess)
		{
			activePlatform = touch.startHit.transform.GetComponent<GamePlatform>();

			if (activePlatform)
			{
				// Hides the hint hand while the player handles a platform.
				RenderInteractiveTutorialElements(false);

				int row;
				int column;
				int[] range;

				gameEngine.PlatformInfo(platforms.IndexOf(activePlatform), out row, out column, out range);

				for (var i = range[0]; i <= range[1]; i++)
				{
					tiles[(row * gameEngine.ColumnCount) + i].Index = 1;
				}
				for (var i = range[2]; i <= range[3]; i++)
				{
					tiles[(i * gameEngine.ColumnCount) + column].Index = 1;
				}

				// Converts cell indices to board-local centers: column 2 and row 1 give (640,
				// 384). z keeps the platform's current depth.
				basePosition = new Vector3((column * tileSize) + halfTileSize, (row * tileSize) + halfTileSize, activePlatform.transform.localPosition.z);
				minRange = new Vector3((range[0] * tileSize) + halfTileSize, (range[2] * tileSize) + halfTileSize, activePlatform.transform.localPosition.z);
				maxRange = new Vector3((range[1] * tileSize) + halfTileSize, (range[3] * tileSize) + halfTileSize, activePlatform.transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Only acts while this screen is the current navigation level. It unlights every tile and
	/// drops activePlatform, whatever the game state.
	/// </summary>
	private void OnTouchesEnded(Prop_GestureManager gestureManager)
	{
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}

		RenderInteractiveTutorialElements(true);

		for (var i = 0; i < tiles.Count; i++)
		{
			tiles[i].Index = 0;
		}

		activePlatform = null;
	}

	/// <summary>
	/// Began and Changed move the platform. Any other state commits the drag through CompleteDrag.
	/// </summary>
	private void OnPan(Prop_GestureRecognizer recognizer)
	{
		if ((path != null) && (path.Count > 0))
		{
			return;
		}

		if (!activePlatform)
		{
			return;
		}

		if ((recognizer.state == Prop_GestureRecognizerState.Began) || (recognizer.state == Prop_GestureRecognizerState.Changed))
		{
			DragPlatform(recognizer);
		}
		else
		{
			CompleteDrag();
		}
	}

	private void OnTap(Prop_GestureRecognizer recognizer)
	{
		// Only a finished tap counts, and only when no crossing is in progress and no pan is
		// underway, so a drag is not also read as a tap.
		if ((recognizer.state != Prop_GestureRecognizerState.Ended) ||
			(((path != null) && (path.Count > 0)) || (panRecognizer.state == Prop_GestureRecognizerState.Began) || (panRecognizer.state == Prop_GestureRecognizerState.Changed)))
		{
			return;
		}

		Cross(recognizer);
	}

	private void OnPurchaseSuccessfulEvent(object sender, EventArgs e)
	{
		// Only re-centers the board, which waits two frames in DelayedReload.
		StartCoroutine("DelayedReload");
	}

	// Interface

	private void ClearBoard()
	{
		StopCoroutine("AnimateCrossing");
		StopCoroutine("AnimateDragSnapInPlace");
		StopCoroutine("DelayedReload");

		var animators = gameBoard.GetComponentsInChildren<Prop_Animator>();

		for (var i = 0; i < animators.Length; i++)
		{
			if (animators[i].AnimationControl != null && animators[i].AnimationControl.IsPlaying())
			{
				animators[i].AnimationControl.Stop();
			}
		}

		gameBoard.transform.localScale = Vector3.one;
		player.transform.parent = transform;
		goalFX.transform.parent = transform;

		for (var i = 0; i < platforms.Count; i++)
		{
			QueuePlatform(platforms[i]);
		}

		platforms.Clear();

		for (var i = 0; i < tiles.Count; i++)
		{
			QueueTile(tiles[i]);
		}

		tiles.Clear();

		path = null;
	}

	/// <summary>
	/// DataManager moves the selection, and the new puzzle then reloads from scratch.
	/// </summary>
	private void Next()
	{
		DataManager.NextPuzzle();
		LoadFromFile();
	}

	private void Previous()
	{
		DataManager.PreviousPuzzle();
		LoadFromFile();
	}

	/// <summary>
	/// Order matters. Loading is set first so touches and the MoveCount glow check stay inactive.
	/// Tutorial and hints stop before ClearBoard pools their parents. perfect is set before
	/// LoadBoard, whose MoveCount reset prints it.
	/// </summary>
	private void LoadFromFile()
	{
		gameState = GameState.Loading;

		if (DataManager.selectedPack == 0)
		{
			StopTutorial();
		}

		StopHintSystem();
		ClearBoard();

		var puzzleInfo = DataManager.CurrentPuzzle;
		var levelString = puzzleInfo.JSON;
		levelName = puzzleInfo.name;
		gameEngine.Load(levelString);
		perfect = puzzleInfo.perfect;

		LoadBoard(levelString);

		if (LevelLoaded != null)
		{
			LevelLoaded(this, new LevelLoadedEventArgs(levelName));
		}
	}

	private void LoadBoard(string json)
	{
		// The JSON is parsed here only for layout. The engine loaded the same string for the
		// rules.
		var hashTable = MiniJsonExtensions.hashtableFromJson(json);

		// Tiles

		var rowCount = gameEngine.RowCount;
		var columnCount = gameEngine.ColumnCount;

		for (var row = 0; row < rowCount; row++)
		{
			for (var col = 0; col < columnCount; col++)
			{
				var tile = DequeueTile();
				// Center of each cell: row 1, column 2 is at (2 * 256 + 128, 1 * 256 + 128) =
				// (640, 384).
				tile.transform.localPosition = new Vector3((col * tileSize) + halfTileSize, (row * tileSize) + halfTileSize, 0.0f);
				tiles.Add(tile);
			}
		}

		// Platforms

		var platformList = (ArrayList)hashTable["platforms"];

		for (var i = 0; i < platformList.Count; i++)
		{
			var platform = DequeuePlatform();
			// Added in JSON order, so each list index is the engine's platform index.
			LoadPlatform(platform, (Hashtable)platformList[i]);
			platforms.Add(platform);
		}

		UpdateRunePowers();

		// Animated sprites

		LoadEntity(player, (Hashtable)hashTable["player"]);

		var goalDictionary = (Hashtable)hashTable["goal"];
		// Goal platform index from the JSON. Sprite frame 1 marks it, and DequeuePlatform resets
		// it to 0 on reuse.
		var pIndex = Convert.ToInt32(goalDictionary["platformIndex"]);
		platforms[pIndex].GetComponent<Prop_InterfaceSprite>().Index = 1;

		// Center gameBoard

		CenterBoard();

		goalFX.transform.parent = platforms[pIndex].transform;
		goalFX.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		goalFX.transform.localScale = Vector3.one;

		// 270 board units converted to the scaled size, so CenterBoard must run first.
		goalParticles.startSize = 270.0f * gameBoard.localScale.x;

		// Playing is set before the counter reset. At zero moves the glow check fails whenever
		// perfect is above zero.
		gameState = GameState.Playing;
		MoveCount = 0;

		// Every pack 0 puzzle starts the tutorial.
		if (DataManager.selectedPack == 0)
		{
			BeginTutorial();
		}

		// Hints left on from the previous puzzle stay on only if this puzzle's hints are
		// activated. Otherwise the setter turns them off and hides the hand.
		if (EnableHints)
		{
			if (DataManager.CurrentPuzzle.hintsActivated)
			{
				ShowHint();
			}
			else
			{
				EnableHints = false;
			}
		}

		UpdateHintButton(false);
		ShowHintGlow(false);
	}

	/// <summary>
	/// Fits the board inside BackgroundController's boardRect with square cells and returns early
	/// if this screen is not current or no board exists. Boards at least as wide, by ratio, as the
	/// rect are fitted to width, others to height. The result is centered horizontally on the
	/// screen and vertically in the rect. For example, a 5 by 7 board (ratio 0.714) in a 1536 by
	/// 2048 rect (0.75) is scaled by 2048 / 1792 ≈ 1.143, giving x ≈ (1536 - 1463) / 2 ≈ 36.6 on a
	/// 1536-wide screen.
	/// </summary>
	private void CenterBoard()
	{
		if (BackgroundController.instance.NavigationLevel != index || gameBoard == null)
		{
			return;
		}

		var rowCount = gameEngine.RowCount;
		var columnCount = gameEngine.ColumnCount;
		// tileSize cancels out, so this is columns over rows.
		var boardRatio = (columnCount * tileSize) / (rowCount * tileSize);
		var gameBoardRatio = BackgroundController.instance.boardRect.width / BackgroundController.instance.boardRect.height;

		if ((boardRatio > gameBoardRatio) || Mathf.Approximately(boardRatio, gameBoardRatio))
		{
			var scaler = BackgroundController.instance.boardRect.width / (columnCount * tileSize);
			gameBoard.localScale = new Vector3(scaler, scaler, 1.0f);
		}
		else
		{
			var scaler = BackgroundController.instance.boardRect.height / (rowCount * tileSize);
			gameBoard.localScale = new Vector3(scaler, scaler, 1.0f);
		}

		var gameBoardX = (Screen.width - ((columnCount * tileSize) * gameBoard.localScale.x)) / 2.0f;
		var gameBoardY = ((BackgroundController.instance.boardRect.height - ((rowCount * tileSize) * gameBoard.localScale.y)) / 2.0f) + BackgroundController.instance.boardRect.yMin;

		gameBoard.localPosition = new Vector3(gameBoardX, gameBoardY, 0.0f);
	}

	/// <summary>
	/// Places the platform at its column and row and reads exactly the first four rune values, so
	/// each "runes" array needs at least four entries.
	/// </summary>
	private void LoadPlatform(GamePlatform p, Hashtable hashTable)
	{
		var column = Convert.ToInt32(hashTable["column"]);
		var row = Convert.ToInt32(hashTable["row"]);
		p.SetLocation(column, row);

		var runeList = (ArrayList)hashTable["runes"];
		var runes = new int[4];

		for (var i = 0; i < 4; i++)
		{
			runes[i] = Convert.ToInt32(runeList[i]);
		}

		p.SetRunes(runes);
	}

	/// <summary>
	/// Parents the sprite to its platform at z -20, so it moves with the platform and draws in
	/// front of it.
	/// </summary>
	private void LoadEntity(Prop_InterfaceSprite s, Hashtable hashTable)
	{
		var platformIndex = Convert.ToInt32(hashTable["platformIndex"]);

		var platform = platforms[platformIndex];
		s.transform.parent = platform.transform;
		s.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f);
	}

	private Prop_InterfaceSprite Sprite(string objName)
	{
		var myGameObject = new GameObject(objName);
		var newSprite = (Prop_InterfaceSprite)myGameObject.AddComponent(typeof(Prop_InterfaceSprite));
		newSprite.renderer.material = boardMaterial;
		return newSprite;
	}

	/// <summary>
	/// Returns a tile to the pool by deactivating it. DequeueTile reuses the oldest pooled tile
	/// first.
	/// </summary>
	private void QueueTile(Prop_InterfaceSprite tile)
	{
		reusableTiles.Add(tile);
		tile.gameObject.SetActiveRecursively(false);
	}

	private Prop_InterfaceSprite DequeueTile()
	{
		Prop_InterfaceSprite tile;

		if (reusableTiles.Count > 0)
		{
			tile = reusableTiles[0];
			reusableTiles.RemoveAt(0);
			tile.gameObject.SetActiveRecursively(true);
			// A reused tile is reset to frame 0, the unlit art, since OnTouchesStarted may have
			// left it lit.
			tile.Index = 0;
		}
		else
		{
			// A new tile is parented to the board with two frames: 0 unlit and 1 lit.
			tile = Sprite("Tile");
			tile.transform.parent = gameBoard;
			tile.transform.localScale = Vector3.one;
			tile.SetAtlasNameAtIndex("LumaLink/TileOff", 0);
			tile.SetAtlasNameAtIndex("LumaLink/TileOn", 1);
		}

		return tile;
	}

	private void QueuePlatform(GamePlatform platform)
	{
		reusablePlatforms.Add(platform);
		platform.gameObject.SetActiveRecursively(false);
	}

	private GamePlatform DequeuePlatform()
	{
		GamePlatform platform;

		if (reusablePlatforms.Count > 0)
		{
			platform = reusablePlatforms[0];
			reusablePlatforms.RemoveAt(0);
			platform.gameObject.SetActiveRecursively(true);
			// Frame 0 clears the goal marking a reused platform may carry.
			platform.GetComponent<Prop_InterfaceSprite>().Index = 0;
		}
		else
		{
			platform = GamePlatform.CreatePlatform();
			platform.transform.parent = gameBoard;
			platform.transform.localScale = Vector3.one;
			// A new platform and its four rune sprites in each set all get the board material.
			platform.renderer.material = boardMaterial;

			for (var i = 0; i < 4; i++)
			{
				platform.runesOff[i].renderer.material = boardMaterial;
				platform.runesOn[i].renderer.material = boardMaterial;
			}
		}

		return platform;
	}

	/// <summary>
	/// Pushes each platform's rune powers from the engine by list index. It runs after a load and
	/// after each accepted drag.
	/// </summary>
	private void UpdateRunePowers()
	{
		for (var i = 0; i < platforms.Count; i++)
		{
			var p = platforms[i];
			var runePowers = gameEngine.RunePowers(i);

			p.PowerRunes(runePowers);
		}
	}

	/// <summary>
	/// Moves along the dominant axis only. Screen translation is divided by board scale to get
	/// board units, then clamped to the range. For example, at scale 0.5 a 300-pixel swipe is 600
	/// units, and from x 640 that gives 1240, clamped to 1152 when the range ends at column 4.
	/// </summary>
	private void DragPlatform(Prop_GestureRecognizer recognizer)
	{
		var touchRecognizer = (Prop_PanGestureRecognizer)recognizer;

		if (Mathf.Abs(touchRecognizer.translation.x) > Mathf.Abs(touchRecognizer.translation.y))
		{
			var x = Mathf.Clamp(basePosition.x + (touchRecognizer.translation.x / gameBoard.transform.localScale.x), minRange.x, maxRange.x);
			activePlatform.transform.localPosition = new Vector3(x, basePosition.y, basePosition.z);
		}
		else
		{
			var y = Mathf.Clamp(basePosition.y + (touchRecognizer.translation.y / gameBoard.transform.localScale.y), minRange.y, maxRange.y);
			activePlatform.transform.localPosition = new Vector3(basePosition.x, y, basePosition.z);
		}
	}

	/// <summary>
	/// Cell centers sit at index * 256 + 128, so flooring the platform center's position picks the
	/// nearest cell. For example, x 900 gives 900 / 256 ≈ 3.5, which floors to column 3. A non-null
	/// move from the engine counts as one move and updates runes, tutorial and hints. The snap runs
	/// either way and settles on whatever cell the engine reports.
	/// </summary>
	private void CompleteDrag()
	{
		var y = Mathf.FloorToInt(activePlatform.transform.localPosition.y / tileSize);
		var x = Mathf.FloorToInt(activePlatform.transform.localPosition.x / tileSize);
		var index = platforms.IndexOf(activePlatform);

		var dragMove = gameEngine.DragPlatform(index, y, x);

		if (dragMove != null)
		{
			SoundManager.Play(SoundClip.BlockInPlace);

			MoveCount++;
			UpdateRunePowers();

			if (DataManager.selectedPack == 0)
			{
				AdvanceTutorialStep();
			}

			UpdateHintsFromMove(dragMove);
			// Hides the hand after a move. AnimateDragSnapInPlace shows the next hint 0.2 s later
			// if hints are on.
			HideHint();
		}

		StartCoroutine("AnimateDragSnapInPlace");
	}

	/// <summary>
	/// Asks the engine for a path to the tapped platform. Each pawn step counts as one move. An
	/// empty path leaves the count unchanged and starts no animation.
	/// </summary>
	private void Cross(Prop_GestureRecognizer recognizer)
	{
		if (activePlatform)
		{
			path = gameEngine.CrossToPlatform(platforms.IndexOf(activePlatform));

			MoveCount += path.Count;

			if ((path.Count > 0) && DataManager.selectedPack == 0)
			{
				AdvanceTutorialStep();
			}

			if (path.Count > 0)
			{
				UpdateHintsFromPath(path);
				HideHint();

				StartCoroutine("AnimateCrossing");
			}
		}
	}

	/// <summary>
	/// The code before the first yield runs inside StartCoroutine, while activePlatform is still
	/// set. Later, OnTouchesEnded may clear it.
	/// </summary>
	private IEnumerator AnimateDragSnapInPlace()
	{
		var index = platforms.IndexOf(activePlatform);

		int row;
		int column;

		gameEngine.PlatformInfo(index, out row, out column);

		var targetPostion = new Vector3((column * tileSize) + halfTileSize, (row * tileSize) + halfTileSize, basePosition.z);
		activePlatform.transform.MoveToLocal(targetPostion, 0.1f);

		yield return new WaitForSeconds(0.2f);

		if (EnableHints)
		{
			ShowHint();
		}
	}

	/// <summary>
	/// Walks the pawn one platform at a time: parent to the next platform, tween to its center in
	/// 0.1 s, then wait 0.2 s. Three steps take about 0.6 s. Removing each step as it plays keeps
	/// input blocked until the last one. Then it re-shows the hint and checks for a win.
	/// </summary>
	private IEnumerator AnimateCrossing()
	{
		while (path.Count > 0)
		{
			var next = platforms[path[0].toIndex].transform;
			path.RemoveAt(0);

			player.transform.parent = next;

			var duration = 0.1f;
			player.transform.MoveToLocal(new Vector3(0.0f, 0.0f, -20.0f), duration);

			SoundManager.Play(SoundClip.Walk);

			yield return new WaitForSeconds(duration + 0.1f);
		}

		if (EnableHints)
		{
			ShowHint();
		}

		if (gameEngine.CheckWin())
		{
			// Complete stops MoveCount from showing the glow and makes the next hint button press
			// reload first.
			gameState = GameState.Complete;

			StopHintSystem();

			if (EnableHints)
			{
				// After a win with hints on, ToggleHints only turns them off, since its reload
				// branch needs hints on.
				ToggleHints();
			}

			if (LevelCompleted != null)
			{
				LevelCompleted(this, new LevelCompletedEventArgs(levelName, MoveCount));
			}
		}
	}

	private IEnumerator DelayedReload()
	{
		// Wait for end of frame then again for good measure (for some reason one fram delay is not working)

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		CenterBoard();
	}

	// Hint System

	public void ToggleHints()
	{
		EnableHints = !EnableHints;

		if (EnableHints)
		{
			if (DataManager.selectedPack == 0)
			{
				if (DataManager.CurrentPack.lastPlayed == 6)
				{
					Flurry.LogEvent("s_tutorial7", false);
				}
			}

			var logParams = new Dictionary<string, string>();

			logParams.Add("Raw Level Name", DataManager.CurrentPuzzle.name);
			Flurry.LogEventWithParameters("s_PlayerUsesSolver", logParams, false);

			var gameSolution = gameEngine.Solution();

			if ((MoveCount + gameSolution.Count) > (DataManager.CurrentPuzzle.perfect))
			{
				LoadFromFile();
			}
		}

		UpdateHintButton(false);
	}

	/// <summary>
	/// Setting it shows or hides the hint immediately, so each assignment has a visible effect.
	/// </summary>
	private bool EnableHints
	{
		get
		{
			return _enableHints;
		}
		set
		{
			_enableHints = value;

			if (_enableHints)
			{
				ShowHint();
			}
			else
			{
				HideHint();
			}
		}
	}

	/// <summary>
	/// Collects or discards the background solver first, then clears any current hint. A pawn move
	/// taps its destination platform. A platform move drags from that platform's tile to row *
	/// columns + column, so row 2, column 3 on a 5-column board is tile 13. An empty solution shows
	/// nothing.
	/// </summary>
	public void ShowHint()
	{
		CheckSolver();

		HideHint();

		var moves = gameEngine.Solution();

		if (moves.Count == 0)
		{
			return;
		}

		var move = moves[0];

		if (move.type == EngineMove.PAWN_MOVE)
		{
			var pawnMove = (EnginePawnMove)move;

			platformTarget = pawnMove.toIndex;
			StartCoroutine("ShowTap");
		}
		else if (move.type == EngineMove.PLATFORM_MOVE)
		{
			var platformMove = (EnginePlatformMove)move;

			platformTarget = platformMove.index;
			tileTarget = (platformMove.toRow * Engines.Gravitron.Engine.gameBoard.columnCount) + platformMove.toColumn;

			StartCoroutine("ShowDrag");
		}
	}

	/// <summary>
	/// Stops all three hint coroutines and parks the touch point, inactive, back under the board.
	/// </summary>
	public void HideHint()
	{
		StopCoroutine("ShowTap");
		StopCoroutine("ShowDrag");
		StopCoroutine("ShowTapHintButton");

		// Show / hide touch point elements

		if (_touchPoint != null)
		{
			if (gameBoard != null)
			{
				_touchPoint.transform.parent = gameBoard;
			}

			_touchPoint.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Hides the hint, disables and forgets any solver and its thread, and clears hintsNeedResolve.
	/// </summary>
	public void StopHintSystem()
	{
		HideHint();

		if (hintSolver != null)
		{
			hintSolver.enabled = false;
			hintSolver = null;
			hintThread = null;
		}

		hintsNeedResolve = false;
	}

	public void ShowHintForHintButton()
	{
		HideHint();
		StartCoroutine("ShowTapHintButton");
	}

	/// <summary>
	/// Created on first read under the board. It holds a wave on each side 15 units out, the right
	/// one mirrored by x scale -1, and the hand offset to (25, -110).
	/// </summary>
	private GameObject TouchPoint
	{
		get
		{
			if (_touchPoint != null)
			{
				return _touchPoint;
			}

			_touchPoint = new GameObject("Touch Point");
			_touchPoint.transform.parent = gameBoard;
			_touchPoint.transform.localScale = Vector3.one;

			LeftWave.transform.parent = _touchPoint.transform;
			LeftWave.transform.localPosition = new Vector3(-15.0f, 0.0f, 0.0f);
			LeftWave.transform.localScale = Vector3.one;

			RightWave.transform.parent = _touchPoint.transform;
			RightWave.transform.localPosition = new Vector3(15.0f, 0.0f, 0.0f);
			RightWave.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);

			Hand.transform.parent = _touchPoint.transform;
			Hand.transform.localPosition = new Vector3(25.0f, -110.0f, -10.0f);
			Hand.transform.localScale = Vector3.one;

			return _touchPoint;
		}
	}

	private Prop_InterfaceSprite Hand
	{
		get
		{
			if (_hand != null)
			{
				return _hand;
			}

			var myGameObject = new GameObject("Hand");
			_hand = myGameObject.AddComponent<Prop_InterfaceSprite>();

			_hand.SetAtlasNameAtIndex("LumaLink/TutorialPointer", 0);
			_hand.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");

			return _hand;
		}
	}

	private Prop_InterfaceSprite LeftWave
	{
		get
		{
			if (_leftWave != null)
			{
				return _leftWave;
			}

			var myGameObject = new GameObject("Left");
			_leftWave = myGameObject.AddComponent<Prop_InterfaceSprite>();

			_leftWave.SetAtlasNameAtIndex("LumaLink/TutorialTouch", 0);
			_leftWave.AnchorPoint = AnchorPoint.MiddleRight;
			_leftWave.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");

			return _leftWave;
		}
	}

	private Prop_InterfaceSprite RightWave
	{
		get
		{
			if (_rightWave != null)
			{
				return _rightWave;
			}

			// A clone of LeftWave, so it keeps LeftWave's sprite, anchor and material. Reading it
			// creates LeftWave first.
			var myGameObject = Object.Instantiate(LeftWave.gameObject) as GameObject;
			myGameObject.name = "Right";

			_rightWave = myGameObject.GetComponent<Prop_InterfaceSprite>();
			return _rightWave;
		}
	}

	/// <summary>
	/// Loops until HideHint or StopTutorial stops it. Each 1.25 s cycle parks the hand 64 units
	/// below the target platform's tile center and presses in while shrinking to 0.8. It then
	/// flashes the waves for 0.25 s and springs back.
	/// </summary>
	private IEnumerator ShowTap()
	{
		while (true)
		{
			TouchPoint.SetActiveRecursively(true);

			ShowTouchWaves(false);

			TouchPoint.transform.parent = tiles[gameEngine.TilePosition(platformTarget)].transform;
			TouchPoint.transform.localPosition = new Vector3(0.0f, -halfTileSize * 0.5f, -80.0f);
			TouchPoint.transform.localEulerAngles = Vector3.zero;
			TouchPoint.transform.localScale = Vector3.one;

			yield return new WaitForSeconds(0.5f);

			TouchPoint.transform.ScaleToLocal(new Vector3(0.8f, 0.8f, 1.0f), 0.25f, Prop_EasingEquations.EaseType.easeInBack);
			TouchPoint.transform.MoveToLocal(new Vector3(0.0f, 0.0f, -80.0f), 0.25f, Prop_EasingEquations.EaseType.easeInBack);

			yield return new WaitForSeconds(0.25f);

			ShowTouchWaves(true);

			yield return new WaitForSeconds(0.25f);

			ShowTouchWaves(false);

			TouchPoint.transform.ScaleToLocal(Vector3.one, 0.25f, Prop_EasingEquations.EaseType.easeOutBack);
			TouchPoint.transform.MoveToLocal(new Vector3(0.0f, -halfTileSize * 0.5f, -80.0f), 0.25f, Prop_EasingEquations.EaseType.easeOutBack);

			yield return new WaitForSeconds(0.25f);
		}
	}

	/// <summary>
	/// Loops until stopped. The hand presses on the source tile, waves appear, then it glides to
	/// the target tile for a time set by distance, releases, waits and hides before the next cycle.
	/// </summary>
	private IEnumerator ShowDrag()
	{
		while (true)
		{
			TouchPoint.SetActiveRecursively(true);

			ShowTouchWaves(false);

			TouchPoint.transform.parent = tiles[gameEngine.TilePosition(platformTarget)].transform;
			TouchPoint.transform.localPosition = new Vector3(0.0f, -halfTileSize * 0.5f, -80.0f);
			TouchPoint.transform.localEulerAngles = Vector3.zero;
			TouchPoint.transform.localScale = Vector3.one;

			TouchPoint.transform.ScaleToLocal(new Vector3(0.8f, 0.8f, 1.0f), 0.25f, Prop_EasingEquations.EaseType.easeInBack);
			TouchPoint.transform.MoveToLocal(new Vector3(0.0f, 0.0f, -80.0f), 0.25f, Prop_EasingEquations.EaseType.easeInBack);

			yield return new WaitForSeconds(0.25f);

			ShowTouchWaves(true);

			yield return new WaitForSeconds(0.25f);

			// Assigning a parent keeps the world position, so localPosition now holds the offset
			// to the target tile. Its length sets the glide time.
			TouchPoint.transform.parent = tiles[tileTarget].transform;

			var duration = GetAnimationDuration(TouchPoint.transform.localPosition);
			TouchPoint.transform.MoveToLocal(new Vector3(0.0f, 0.0f, -80.0f), duration, Prop_EasingEquations.EaseType.easeInOutQuad);

			yield return new WaitForSeconds(duration + 0.25f);

			ShowTouchWaves(false);

			TouchPoint.transform.ScaleToLocal(Vector3.one, 0.25f, Prop_EasingEquations.EaseType.easeOutBack);
			TouchPoint.transform.MoveToLocal(new Vector3(0.0f, -halfTileSize * 0.5f, -80.0f), 0.25f, Prop_EasingEquations.EaseType.easeOutBack);

			yield return new WaitForSeconds(0.5f);

			TouchPoint.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Same press loop as ShowTap, aimed below and to the left of the hint button with the hand
	/// tilted to 330 degrees.
	/// </summary>
	private IEnumerator ShowTapHintButton()
	{
		while (true)
		{
			TouchPoint.SetActiveRecursively(true);

			ShowTouchWaves(false);

			TouchPoint.transform.parent = hintButton.transform;
			TouchPoint.transform.localPosition = new Vector3(hintButton.Size.x * -0.5f, -hintButton.Size.y, -80.0f);
			TouchPoint.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 330.0f);
			TouchPoint.transform.localScale = Vector3.one;

			yield return new WaitForSeconds(0.5f);

			TouchPoint.transform.ScaleToLocal(new Vector3(0.8f, 0.8f, 1.0f), 0.25f, Prop_EasingEquations.EaseType.easeInBack);
			TouchPoint.transform.MoveToLocal(new Vector3(hintButton.Size.x * -0.5f, hintButton.Size.y * -0.5f, -80.0f), 0.25f, Prop_EasingEquations.EaseType.easeInBack);

			yield return new WaitForSeconds(0.25f);

			ShowTouchWaves(true);

			yield return new WaitForSeconds(0.25f);

			ShowTouchWaves(false);

			TouchPoint.transform.ScaleToLocal(Vector3.one, 0.25f, Prop_EasingEquations.EaseType.easeOutBack);
			TouchPoint.transform.MoveToLocal(new Vector3(hintButton.Size.x * -0.5f, -hintButton.Size.y, -80.0f), 0.25f, Prop_EasingEquations.EaseType.easeOutBack);

			yield return new WaitForSeconds(0.25f);
		}
	}

	/// <summary>
	/// Keeps the static solution list in step with a drag and expects it to be non-empty. If the
	/// expected move is the same platform's move and the new spot shares its target's row or
	/// column, only that move's origin is rewritten. For example, expected platform 2 to (3,1) and
	/// dragged to (3,4) becomes a move from (3,4). Otherwise a move built from the player's
	/// starting cell is put first. Any mismatch starts a new solve.
	/// </summary>
	private void UpdateHintsFromMove(EnginePlatformMove move)
	{
		CheckSolver();

		// Compare move to the next move in solution

		if (EngineMove.IsEqual(move, Engines.Gravitron.Engine.gameBoard.solution[0]))
		{
			// The player has correctly matched the move. Remove the solution move

			Engines.Gravitron.Engine.gameBoard.solution.RemoveAt(0);
		}
		else
		{
			// Check to see if the last solution move was a platform move
			// if the players most recent move is on the same platform
			// and something about the position has changed,
			// update the last solution move and set the recognize changes BOOL.

			var updateSolutionQueue = true;

			if (Engines.Gravitron.Engine.gameBoard.solution[0].type == EngineMove.PLATFORM_MOVE)
			{
				var solutionLastMove = (EnginePlatformMove)Engines.Gravitron.Engine.gameBoard.solution[0];

				if (move.index == solutionLastMove.index)
				{
					if ((move.toRow == solutionLastMove.toRow) || (move.toColumn == solutionLastMove.toColumn))
					{
						solutionLastMove.fromRow = move.toRow;
						solutionLastMove.fromColumn = move.toColumn;
						updateSolutionQueue = false;
					}
				}
			}

			// The players move was not matched and there was not a change to the last
			// solution move so update the solution

			if (updateSolutionQueue)
			{
				var hintMove = new EnginePlatformMove(Engines.Gravitron.Engine.gameBoard, move.index, move.fromRow, move.fromColumn);
				Engines.Gravitron.Engine.gameBoard.solution.Insert(0, hintMove);
			}

			hintsNeedResolve = true;
		}

		// If we need to resolve the current game state, set it up

		if (hintsNeedResolve)
		{
			HintResolve();
		}
	}

	/// <summary>
	/// Checks each pawn step against the front of the solution. A match is removed. A miss inserts
	/// a pawn move built from the step's origin with fromIndex set to its destination. Because each
	/// insertion goes to the front, the entry for the last unmatched step ends up first.
	/// </summary>
	private void UpdateHintsFromPath(List<EnginePawnMove> moves)
	{
		CheckSolver();

		for (var i = 0; i < moves.Count; i++)
		{
			var move = moves[i];

			// Compare move to the next move in solution

			if (EngineMove.IsEqual(move, Engines.Gravitron.Engine.gameBoard.solution[0]))
			{
				// The player has correctly matched the move. Remove the solution move

				Engines.Gravitron.Engine.gameBoard.solution.RemoveAt(0);
				continue;
			}

			// Move does not match so update the solution

			hintsNeedResolve = true;

			var hintMove = new EnginePawnMove(Engines.Gravitron.Engine.gameBoard, move.fromIndex);
			hintMove.fromIndex = move.toIndex;
			Engines.Gravitron.Engine.gameBoard.solution.Insert(0, hintMove);
		}

		// If we need to resolve the current game state, set it up

		if (hintsNeedResolve)
		{
			HintResolve();
		}
	}

	/// <summary>
	/// Discards any running solver, then starts a new one on its own thread with search depth
	/// capped at the current solution length. For example, seven entries after two inserted
	/// corrections gives depth 7.
	/// </summary>
	private void HintResolve()
	{
		StopHintSystem();

		hintSolver = new EngineSolver(Engines.Gravitron.Engine.gameBoard);
		hintSolver.maxSearchDepth = Engines.Gravitron.Engine.gameBoard.solution.Count;
		hintThread = new Thread(hintSolver.Solve);
		hintThread.Start();
	}

	/// <summary>
	/// Called before the solution list is read or edited. A finished solver's result replaces the
	/// list. An unfinished one is disabled and dropped, so the current list stays.
	/// </summary>
	private void CheckSolver()
	{
		if (hintSolver == null)
		{
			return;
		}

		if (hintSolver.Complete)
		{
			Engines.Gravitron.Engine.gameBoard.solution = new List<EngineMove>(hintSolver.Solution);

			hintsNeedResolve = false;
			hintSolver = null;
			hintThread = null;
		}
		else
		{
			hintSolver.enabled = false;
			hintSolver = null;
			hintThread = null;
		}
	}

	/// <summary>
	/// Turning hints on after the solver menu is used also shows the menu's exit art on the button.
	/// </summary>
	private void OnUsedSolver(object sender, EventArgs e)
	{
		ToggleHints();
		UpdateHintButton(true);
	}

	// Navigation Controller

	protected override void CreateInterface()
	{
		// Builds the board root, the player sprite, the buttons, the glow and a full-screen
		// background, laid out for a 1536-pixel-wide design.
		base.CreateInterface();
		boardMaterial = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");

		// Scales the 1536-wide layout to the screen, so a 768-pixel screen gives 0.5.
		var scaler = Screen.width / 1536.0f;

		// gameBoard

		var mainObj = new GameObject("GameBoard");
		gameBoard = mainObj.transform;
		gameBoard.transform.parent = transform;

		// Player

		player = Sprite("Player");
		player.SetAtlasNameAtIndex("LumaLink/Pawn", 0);
		player.transform.parent = transform;
		// The player starts mid-screen until LoadEntity parents it to a platform.
		player.transform.localPosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);

		// backButton

		var buttonGameObject = new GameObject("Back Button");

		backButton = buttonGameObject.AddComponent<Prop_InterfaceButton>();

		buttonGameObject.transform.parent = transform;

		backButton.ScriptToCall = gameObject;
		backButton.MethodToRun = "OnBackButtonPressed";
		backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOff", 0);
		backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOff", 1);
		backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOn", 2);
		backButton.SetAtlasNameAtIndex("LumaLink/BackLevelsOff", 3);
		backButton.renderer.sharedMaterial = boardMaterial;

		backButton.AnchorPoint = AnchorPoint.TopLeft;
		backButton.HorAlignment = HorAlignment.Left;
		backButton.VerAlignment = VerAlignment.Top;
		backButton.Padding = new Vector2(20.0f, -14.0f);
		buttonGameObject.transform.localScale = new Vector3(scaler, scaler, 1.0f);
		backButton.AutoPosition(-160.0f);

		moveCounter.transform.parent = backButton.transform;
		moveCounter.transform.localScale = Vector3.one;
		moveCounter.transform.localPosition = new Vector3(260.0f, 0.0f, 0.0f);
		moveCounter.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text Clear");

		// Hint button glow

		buttonGameObject = new GameObject("Hint Button Glow");

		hintButtonGlow = buttonGameObject.AddComponent<Prop_InterfaceSprite>();

		hintButtonGlow.transform.parent = transform;
		hintButtonGlow.renderer.material = boardMaterial;
		hintButtonGlow.AnchorPoint = AnchorPoint.TopRight;
		hintButtonGlow.HorAlignment = HorAlignment.Right;
		hintButtonGlow.VerAlignment = VerAlignment.Top;
		hintButtonGlow.transform.localScale = new Vector3(scaler, scaler, 1.0f);
		hintButtonGlow.Padding = new Vector2(-20.0f, -14.0f);
		hintButtonGlow.SetAtlasNameAtIndex("LumaLink/SolverUnAvailableGlow", 0);
		hintButtonGlow.AutoPosition(-180.0f);

		// Fades the glow to half grey and transparent over 1 s, ping-ponging forever.
		// deleteOnComplete false keeps the animator for ShowHintGlow to resume.
		var glowAnimator = hintButtonGlow.renderer.MaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0.0f), 1.0f, Prop_EasingEquations.EaseType.easeInOutQuad);
		glowAnimator.AnimationControl.loopCount = -1;
		glowAnimator.AnimationControl.loopType = Prop_AnimationControl.LoopType.PingPong;
		glowAnimator.deleteOnComplete = false;

		buttonGameObject.SetActiveRecursively(false);

		// hintButton

		buttonGameObject = new GameObject("Hint Button");

		hintButton = buttonGameObject.AddComponent<Prop_InterfaceButton>();

		hintButton.transform.parent = transform;

		hintButton.ScriptToCall = gameObject;
		hintButton.MethodToRun = "OnHintButtonPressed";
		hintButton.renderer.sharedMaterial = boardMaterial;

		hintButton.AnchorPoint = AnchorPoint.TopRight;
		hintButton.HorAlignment = HorAlignment.Right;
		hintButton.VerAlignment = VerAlignment.Top;
		hintButton.transform.localScale = new Vector3(scaler, scaler, 1.0f);
		hintButton.Padding = new Vector2(-20.0f, -14.0f);

		// Sets the button's art before it is positioned.
		UpdateHintButton(false);

		hintButton.AutoPosition(-160.0f);

		// Next button

		buttonGameObject = new GameObject("Next Button");

		nextButton = buttonGameObject.AddComponent<Prop_InterfaceButton>();

		nextButton.transform.parent = transform;

		nextButton.ScriptToCall = gameObject;
		nextButton.SetAtlasNameAtIndex("LumaLink/LeftButtonOff", 0);
		nextButton.SetAtlasNameAtIndex("LumaLink/LeftButtonOff", 1);
		nextButton.SetAtlasNameAtIndex("LumaLink/LeftButtonOn", 2);
		nextButton.SetAtlasNameAtIndex("LumaLink/LeftButtonOff", 3);
		nextButton.renderer.sharedMaterial = boardMaterial;

		nextButton.MethodToRun = "OnNextButtonPressed";

		// Previous button

		var previousButtonGameObject = Object.Instantiate(buttonGameObject) as GameObject;
		previousButtonGameObject.transform.parent = transform;
		previousButtonGameObject.name = "Previous Button";

		previousButton = previousButtonGameObject.GetComponent<Prop_InterfaceButton>();
		previousButton.MethodToRun = "OnPreviousButtonPressed";

		nextButton.UpdateMesh();

		nextButton.AnchorPoint = AnchorPoint.TopLeft;
		nextButton.HorAlignment = HorAlignment.Left;
		nextButton.VerAlignment = VerAlignment.Top;
		nextButton.transform.localScale = new Vector3(-scaler, scaler, 1.0f);
		// Layout is chained: next is placed relative to hint, reload relative to next, and
		// previous relative to reload.
		nextButton.HorTarget = hintButton;
		nextButton.VerTarget = hintButton;
		nextButton.Padding = new Vector2(20.0f, 0.0f);

		nextButton.AutoPosition(-160.0f);

		// Reload button

		buttonGameObject = new GameObject("Reload Button");

		buttonGameObject.transform.parent = transform;

		reloadButton = buttonGameObject.AddComponent<Prop_InterfaceButton>();

		reloadButton.ScriptToCall = gameObject;
		reloadButton.MethodToRun = "OnReloadButtonPressed";
		reloadButton.SetAtlasNameAtIndex("LumaLink/ReloadOff", 0);
		reloadButton.SetAtlasNameAtIndex("LumaLink/ReloadOff", 1);
		reloadButton.SetAtlasNameAtIndex("LumaLink/ReloadOn", 2);
		reloadButton.SetAtlasNameAtIndex("LumaLink/ReloadOff", 3);
		reloadButton.renderer.sharedMaterial = boardMaterial;

		reloadButton.UpdateMesh();

		reloadButton.AnchorPoint = AnchorPoint.TopRight;
		reloadButton.HorAlignment = HorAlignment.Right;
		reloadButton.VerAlignment = VerAlignment.Top;
		reloadButton.transform.localScale = new Vector3(scaler, scaler, 1.0f);
		reloadButton.HorTarget = nextButton;
		reloadButton.VerTarget = nextButton;
		reloadButton.Padding = new Vector2(-20.0f, 0.0f);

		reloadButton.AutoPosition(-160.0f);

		// Previous button (confusing I know)

		previousButton.UpdateMesh();

		previousButton.AnchorPoint = AnchorPoint.TopRight;
		previousButton.HorAlignment = HorAlignment.Left;
		previousButton.VerAlignment = VerAlignment.Top;
		previousButton.transform.localScale = new Vector3(scaler, scaler, 1.0f);
		previousButton.HorTarget = reloadButton;
		previousButton.VerTarget = reloadButton;
		previousButton.Padding = new Vector2(-20.0f, 0.0f);

		previousButton.AutoPosition(-160.0f);

		// Board Background

		buttonGameObject = new GameObject("Board Background");

		buttonGameObject.transform.parent = transform;

		boardBackground = buttonGameObject.AddComponent<Prop_InterfaceNineSliceSprite>();

		boardBackground.SetAtlasNameAtIndex("LumaLink/GameBackground", 0);
		boardBackground.TopLeftCap = new Vector2(2.0f, 2.0f);
		boardBackground.BottomRightCap = new Vector2(2.0f, 2.0f);
		boardBackground.Size = new Vector2(Screen.width, Screen.height);
		boardBackground.AutoPosition(10.0f);
		boardBackground.UpdateMesh();
		boardBackground.renderer.material = boardMaterial;
	}

	// Delegates
	protected override void DidExit()
	{
		// Hides the board, the controls and the completion window, ends the tutorial in pack 0,
		// and turns hints and the solver off.
		base.DidExit();

		// Hide stuff

		for (var i = 0; i < tiles.Count; i++)
		{
			tiles[i].gameObject.SetActiveRecursively(false);
		}

		for (var i = 0; i < platforms.Count; i++)
		{
			platforms[i].gameObject.SetActiveRecursively(false);
		}

		rater.display.gameObject.SetActiveRecursively(false);

		backButton.gameObject.SetActiveRecursively(false);
		nextButton.gameObject.SetActiveRecursively(false);
		reloadButton.gameObject.SetActiveRecursively(false);
		previousButton.gameObject.SetActiveRecursively(false);
		boardBackground.gameObject.SetActiveRecursively(false);

		completionWindow.Hide();

		if (DataManager.selectedPack == 0)
		{
			ExitTutorial();
		}

		EnableHints = false;

		StopHintSystem();
	}

	protected override void WillEnter()
	{
		// Each entry reactivates player, goal FX and controls, then reloads the current puzzle.
		base.WillEnter();

		AdManager.ShowHowToRemoveAds(false);

		player.gameObject.SetActiveRecursively(true);
		goalFX.SetActiveRecursively(true);

		backButton.gameObject.SetActiveRecursively(true);
		nextButton.gameObject.SetActiveRecursively(true);
		reloadButton.gameObject.SetActiveRecursively(true);
		previousButton.gameObject.SetActiveRecursively(true);
		boardBackground.gameObject.SetActiveRecursively(true);

		LoadFromFile();
	}

	// Events

	protected override void OnBackButtonPressed()
	{
		// Only acts while this screen is the current navigation level, the same guard the other
		// buttons use.
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}

		SoundManager.Play(SoundClip.MenuClick);
		BackgroundController.instance.NavigationLevel = backNavIndex;
	}

	protected override void OnHardwareBackButtonEvent(object sender, EventArgs e)
	{
		// While the solver menu is open the hardware back button does nothing here.
		if (!_solverMenuVisible)
		{
			base.OnHardwareBackButtonEvent(sender, e);
		}
	}

	/// <summary>
	/// Called by the completion window. On the pack's last puzzle it navigates back, otherwise it
	/// advances. For example, in a 10-puzzle pack, puzzle 9 gives 9 + 1 &gt;= 10, so it goes back.
	/// </summary>
	private void OnNextButtonTriggered()
	{
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}

		if (DataManager.SelectedPuzzle + 1 >= DataManager.CurrentPack.packData.Count)
		{
			BackgroundController.instance.NavigationLevel = backNavIndex;
		}
		else
		{
			Next();
		}
	}

	private void OnNextButtonPressed()
	{
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}

		// Turns hints off before moving, so the next puzzle starts with no hint hand.
		EnableHints = false;
		SoundManager.Play(SoundClip.MenuClick);
		Next();
	}

	private void OnPreviousButtonPressed()
	{
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}

		EnableHints = false;
		SoundManager.Play(SoundClip.MenuClick);
		Previous();
	}

	private void OnReloadButtonPressed()
	{
		if (BackgroundController.instance.NavigationLevel != index)
		{
			return;
		}

		SoundManager.Play(SoundClip.MenuClick);
		LoadFromFile();
	}

	private void OnHintButtonPressed()
	{
		// After a win the puzzle is reloaded before hints are toggled.
		if (gameState == GameState.Complete)
		{
			LoadFromFile();
		}

		// With hints activated the button toggles them. Otherwise it opens the solver menu through
		// ToggleSolverMenu.
		if (DataManager.CurrentPuzzle.hintsActivated)
		{
			ToggleHints();
		}
		else if (ToggleSolverMenu != null)
		{
			ToggleSolverMenu(this, EventArgs.Empty);
		}
	}

	private void OnSolverMenuActivated(object sender, EventArgs e)
	{
		_solverMenuVisible = true;
		UpdateHintButton(true);
		// Hides only the glow's renderer while the menu is open, and OnSolverMenuDismissed
		// re-enables it.
		hintButtonGlow.GetComponent<MeshRenderer>().enabled = false;
	}

	private void OnSolverMenuDismissed(object sender, EventArgs e)
	{
		_solverMenuVisible = false;
		UpdateHintButton(false);
		hintButtonGlow.GetComponent<MeshRenderer>().enabled = true;
	}

	/// <summary>
	/// Chooses one of four art sets: hints activated and on, activated and off, not activated with
	/// the solver menu open, and not activated with it closed. The glow art changes to match.
	/// Returns early before CreateInterface has built the button.
	/// </summary>
	private void UpdateHintButton(bool solverMenuOpen)
	{
		if (hintButton == null)
		{
			return;
		}

		if (DataManager.CurrentPuzzle.hintsActivated)
		{
			if (EnableHints)
			{
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOn", 0);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOn", 1);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOff", 2);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOn", 3);
				hintButtonGlow.SetAtlasNameAtIndex(string.Empty, 0);
			}
			else
			{
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOff", 0);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOff", 1);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOn", 2);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverOff", 3);
				hintButtonGlow.SetAtlasNameAtIndex("LumaLink/SolverGlow", 0);
			}
		}
		else
		{
			if (solverMenuOpen)
			{
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverMenuExitOff", 0);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverMenuExitOff", 1);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverMenuExitOn", 2);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverMenuExitOff", 3);
			}
			else
			{
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverAvailableOff", 0);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverAvailableOff", 1);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverAvailableOn", 2);
				hintButton.SetAtlasNameAtIndex("LumaLink/SolverAvailableOff", 3);
			}

			hintButtonGlow.SetAtlasNameAtIndex("LumaLink/SolverAvailableGlow", 0);
		}

		hintButton.UpdateMesh();
		hintButtonGlow.UpdateMesh();
	}

	/// <summary>
	/// Activates the glow only if it is inactive. It resumes the ping-pong animation and falls back
	/// to Play if resuming did not start it. Passing false deactivates the glow.
	/// </summary>
	private void ShowHintGlow(bool show)
	{
		if (show && !hintButtonGlow.gameObject.active)
		{
			hintButtonGlow.gameObject.SetActiveRecursively(true);
			var control = hintButtonGlow.GetComponent<Prop_AnimationControl>();

			if (!control.IsPlaying())
			{
				control.Resume();

				if (!control.IsPlaying())
				{
					control.Play();
				}
			}
		}
		else if (!show)
		{
			hintButtonGlow.gameObject.SetActiveRecursively(false);
		}
	}
}
