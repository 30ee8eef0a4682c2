/*
 * Runs the game in this process through Program.Start and Program.Execute, and checks what its
 * controls, puzzle engine, billing and save code do. Tests drive it with commands such as show,
 * wait, tap and drag, or with single PlayerLoop frames that carry one touch. Each test gets its
 * own temporary data folder and a captured Console.Out: the constructor redirects output, Start
 * launches the game on that folder, and Dispose restores the console, clears the static touch
 * input and deletes the folder. Because game state lives in statics, tests read it directly and
 * search the captured text for log lines. The engine tests share one static Engine whose board
 * each Load replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Engines.Gravitron;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The game's static state is shared in one process, so these tests never run side by side.
	[CollectionDefinition("In-process game", DisableParallelization = true)]
	public class InProcessGame { }

	// Jobs started by other code: the game runs in this process (the Player's Start and Execute),
	// each test in a fresh data folder and a fresh MainMenu scene, its printed lines captured.
	[Collection("In-process game")]
	public class CallerJobTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance of this class for every test, so each test gets a fresh
		/// folder, which Dispose deletes with everything in it.
		/// </summary>
		readonly string data = Directory.CreateTempSubdirectory("game-data-").FullName;
		readonly StringWriter output = new StringWriter();
		/// <summary>
		/// Field initializers run before the constructor body, so this keeps the real console
		/// writer from before SetOut replaces it, and Dispose can put it back.
		/// </summary>
		readonly TextWriter console = Console.Out;

		public CallerJobTests()
		{
			Console.SetOut(output);
		}

		public void Dispose()
		{
			// Input is static and outlives the test; a test that stopped with a finger down would
			// otherwise leave that touch in every frame of the next test.
			Input.touches = new Touch[0];
			Console.SetOut(console);
			Directory.Delete(data, true);
		}

		void Start()
		{
			// Starts the game with this test's folder as its data folder; tests that call it twice
			// restart on the same folder and so read back what was saved.
			Program.Start(new[] { "--data", data, Player.ClosedFeed });
		}

		// What `show` prints now.
		string Show()
		{
			// The buffer length before the command marks where this show's text begins, so only
			// its output is returned while earlier lines stay for later Contains checks.
			int start = output.GetStringBuilder().Length;
			Program.Execute("show");
			return output.ToString().Substring(start);
		}

		/// <summary>
		/// Passes the seconds to the game's wait command; 0.1 seconds is three frames of one
		/// thirtieth of a second, and 1 second thirty frames.
		/// </summary>
		static void Run(float seconds) { Program.Execute("wait " + seconds); }

		// One frame with a finger at (x, y), as the Player sets Input.touches.
		static void Touch(TouchPhase phase, float x, float y)
		{
			// Exactly one finger, id 0, for exactly one frame; its deltaTime matches the fixed
			// frame length.
			Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y), deltaTime = PlayerLoop.FrameTime } };
			PlayerLoop.Frame();
			// Clearing after Ended keeps the lifted finger from being reported again on the next
			// frame.
			if (phase == TouchPhase.Ended) Input.touches = new Touch[0];
		}

		/// <summary>
		/// Value throws when the object draws nothing (no mesh filter or renderer, a disabled
		/// renderer, or an empty mesh), so a missing sprite fails the test here.
		/// </summary>
		static Rect Drawn(Component c) { return PlayerLoop.DrawnRect(c.gameObject).Value; }

		static T Create<T>(string name, float x, float y, params string[] frames) where T : Prop_InterfaceAtlasItem
		{
			// No scene is loading, so the component is awoken at once, before its position and
			// atlas names are set; its Start waits for the next frame.
			T item = new GameObject(name).AddComponent<T>();
			item.transform.localPosition = new Vector3(x, y, -800);
			foreach (string frame in frames) item.AtlasNames.Add("LumaLink/" + frame);
			return item;
		}

		// A script the controls send their messages to.
		class Receiver : MonoBehaviour
		{
			/// <summary>
			/// The methods are private; the stub's message lookup searches non-public methods and
			/// passes the one string argument the controls send. Run ignores its argument.
			/// </summary>
			public readonly List<string> calls = new List<string>();
			void On(string v) { calls.Add("On " + v); }
			void Off(string v) { calls.Add("Off " + v); }
			void Run(string v) { calls.Add("Run"); }
		}

		[Fact]
		public void Job20_QuickHelpSlidesInAnimatesAndEndsOnQuitOrBack()
		{
			Start();
			// Created as a caller would, over the running main menu (it lays out on the background's board rect).
			GameObject go = new GameObject("Quick Help");
			QuickHelpController help = go.AddComponent<QuickHelpController>();
			int ended = 0;
			help.tutorialEnded = () => ended++;
			// A snapshot of every active object under Quick Help with the rectangle it draws; two
			// different snapshots show that the help animates.
			Func<string> board = () => string.Join(";", PlayerLoop.Objects.Where(g => g.activeInHierarchy && PlayerLoop.PathOf(g).StartsWith("Quick Help/"))
				.Select(g => PlayerLoop.PathOf(g) + PlayerLoop.DrawnRect(g)));

			help.Play();
			// Play starts the panel one screen height (2048 here) below its resting y of 0; one
			// second of frames later it has arrived.
			Assert.Equal(-Screen.height, go.transform.localPosition.y);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialViewed", 0));
			Assert.Contains("Flurry: logEvent g_Tutorial", output.ToString());
			Run(1);
			Assert.Equal(0, go.transform.localPosition.y);
			string before = board();
			Run(3.5f);
			Assert.NotEqual(before, board());

			// Ending through the Quit button calls the callback once, switches the object off and
			// returns it to its starting height for the next Play.
			Program.Execute("tap Quit Button");
			Assert.Equal(1, ended);
			Assert.False(go.active);
			Assert.Equal(-Screen.height, go.transform.localPosition.y);

			// Switched on again first, because an inactive object gets no Update and its
			// coroutines neither start nor advance.
			go.SetActiveRecursively(true);
			help.Play();
			Run(1);
			// The back command is the second way out, so the callback count reaches 2.
			Program.Execute("back");
			Assert.Equal(2, ended);
			Assert.False(go.active);
			// PlayerLoop catches exceptions thrown by messages and coroutines and only prints
			// them, so the captured text is the only place a failure shows.
			Assert.DoesNotContain("Exception", output.ToString());
		}

		[Fact]
		public void Job21_TouchControlsAnswerGesturesWithCallbacksAndMessages()
		{
			Start();
			// The atlas material comes from the material manager singleton that the running main
			// menu has set up.
			Material atlas = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
			Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();

			Prop_InterfaceSlider slider = Create<Prop_InterfaceSlider>("Slider", 400, 1700, "TileOn", "TileOff", "Pawn");
			slider.DefaultMaterial = atlas;
			int sliderCalls = 0;
			slider.valueChanged = s => sliderCalls++;

			Prop_InterfaceJoyStick stick = Create<Prop_InterfaceJoyStick>("Stick", 1100, 1700, "TileOff", "Pawn");
			stick.DefaultMaterial = atlas;
			stick.Size = new Vector2(100, 100); // a size the Inspector holds; the base frame's 256 gives the half width

			Prop_InterfaceTouchPad pad = Create<Prop_InterfaceTouchPad>("Pad", 400, 1000, "SolverOff", "SolverOn", "SolverGlow", "SolverOff");
			pad.ScriptToCall = receiver.gameObject;
			pad.MethodToRunOn = "On";
			pad.MethodToRunOff = "Off";
			pad.VariableToPassOn = pad.VariableToPassOff = "pad";
			pad.State = Prop_GuiControlState.Normal; // setting a state gives the pad its hold recognizer
			string padEvents = "";
			pad.Press = c => padEvents += "press ";
			pad.Release = c => padEvents += "release ";
			pad.ReleaseAsButton = c => padEvents += "button";

			Prop_InterfaceButtonHold hold = Create<Prop_InterfaceButtonHold>("Hold", 1100, 1000, "ReloadOff", "ReloadOn", "ReloadOn", "ReloadOff");
			hold.ScriptToCall = receiver.gameObject;
			hold.MethodToRun = "Run";
			HoldButtonHandling handling = hold.gameObject.AddComponent<HoldButtonHandling>();
			handling.ScriptToCall = receiver.gameObject;
			handling.MethodToRunOn = "On";
			handling.MethodToRunOff = "Off";
			handling.VariableToPassOn = "hold-on";
			handling.VariableToPassOff = "hold-off";
			// Three frames, so every control has had Start before the first touch.
			Run(0.1f);

			Assert.Equal(128, Drawn(slider.GetComponentsInChildren<Prop_InterfaceSprite>()[0]).width);
			// A 200-pixel drag to the right of the slider's centre ends at the full value 1.
			Program.Execute("drag 400,1700 600,1700");
			Assert.Equal(1f, slider.SliderValue);
			Assert.True(sliderCalls > 0);
			Assert.Equal(256, Drawn(slider.GetComponentsInChildren<Prop_InterfaceSprite>()[0]).width);
			// A value set before Start puts the thumb on the track that Start lays out.
			Prop_InterfaceSlider early = Create<Prop_InterfaceSlider>("Early Slider", 400, 1400, "TileOn", "TileOff", "Pawn");
			early.SliderValue = 1f;
			Run(0.1f);
			Assert.Equal(128, early.transform.Find("Container/Thumb").localPosition.x);

			// The stick centre is at x 1100; the moves take the finger 30 and then 64 pixels
			// right. A 64-pixel offset over a half width of 128 (half of 256) gives an axis of
			// 0.5.
			Touch(TouchPhase.Began, 1100, 1700);
			Touch(TouchPhase.Moved, 1130, 1700);
			Touch(TouchPhase.Moved, 1164, 1700);
			Assert.Equal(0.5f, stick.Axis.x, 3);
			Assert.Equal(64, stick.JoyStickThumb.localPosition.x);
			Touch(TouchPhase.Ended, 1164, 1700);
			// Lifting the finger recentres the stick.
			Assert.Equal(Vector2.zero, stick.Axis);

			// The pad sends On while touched, Off on release.
			Touch(TouchPhase.Began, 400, 1000);
			Touch(TouchPhase.Stationary, 400, 1000);
			Assert.Equal("On pad", receiver.calls.Last());
			Touch(TouchPhase.Ended, 400, 1000);
			Assert.Equal("Off pad", receiver.calls.Last());
			Assert.Equal("press release button", padEvents);

			// A hold button alone, its message set as the Inspector would before Awake: a short press, a
			// one-second hold (drawn pressed while held), a touch beside it; one message after each release.
			GameObject lone = new GameObject("Lone Hold");
			// The object is switched off before AddComponent, so the button's Awake waits until
			// activation. The fields set in between are in place when Awake runs, as Inspector
			// values would be.
			lone.SetActiveRecursively(false);
			Prop_InterfaceButtonHold button = lone.AddComponent<Prop_InterfaceButtonHold>();
			button.ScriptToCall = receiver.gameObject;
			button.MethodToRun = "Run";
			lone.SetActiveRecursively(true);
			lone.transform.localPosition = new Vector3(1100, 400, -800);
			// The atlas frames are added after Awake but before the Start frame below.
			button.AtlasNames.AddRange(hold.AtlasNames);
			Run(0.1f);
			receiver.calls.Clear();
			// 3 frames is a short press; 30 frames is one second at 30 frames per second, long
			// enough for the button to be drawn in its active state.
			foreach (int frames in new[] { 3, 30 })
			{
				Touch(TouchPhase.Began, 1100, 400);
				// Counting from 1 makes the Began frame plus the Stationary frames add up to
				// frames.
				for (int i = 1; i < frames; i++) Touch(TouchPhase.Stationary, 1100, 400);
				Assert.True(frames == 3 || button.State == Prop_GuiControlState.Active);
				Assert.Empty(receiver.calls);
				Touch(TouchPhase.Ended, 1100, 400);
				// The message arrives only after release and a few more frames, never while the
				// finger is down.
				Run(0.1f);
				Assert.Equal(new[] { "Run" }, receiver.calls);
				Assert.Equal(Prop_GuiControlState.Normal, button.State);
				receiver.calls.Clear();
			}
			// The touch begins 200 pixels beside the button and only then moves onto it, so no
			// message may follow.
			Touch(TouchPhase.Began, 1300, 400);
			Touch(TouchPhase.Moved, 1100, 400);
			Touch(TouchPhase.Ended, 1100, 400);
			Run(0.1f);
			Assert.Empty(receiver.calls);

			// With HoldButtonHandling, its press and release pairs and the button follow each touch from the first.
			for (int touch = 0; touch < 2; touch++)
			{
				Touch(TouchPhase.Began, 1100, 1000);
				for (int i = 0; i < 6; i++) Touch(TouchPhase.Stationary, 1100, 1000);
				Assert.Equal(new[] { "Off hold-off" }, receiver.calls);
				Assert.Equal(Prop_GuiControlState.Active, hold.State);
				Assert.Equal(142, Drawn(hold).width);
				Touch(TouchPhase.Ended, 1100, 1000);
				Run(0.1f);
				Assert.Equal(new[] { "Off hold-off", "On hold-on", "Run" }, receiver.calls);
				Assert.Equal(Prop_GuiControlState.Normal, hold.State);
				receiver.calls.Clear();
			}

			// A scroll area whose pan recognizer was set in the Inspector follows a drag.
			GameObject scroll = new GameObject("Scroll");
			scroll.SetActiveRecursively(false);
			Prop_InterfaceScrollArea area = scroll.AddComponent<Prop_InterfaceScrollArea>();
			// The field is private, so reflection sets it. Both the area and its recognizer are
			// added while the object is off, so they wake together with the field already set.
			typeof(Prop_InterfaceScrollArea).GetField("_panRecognizer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(area, scroll.AddComponent<Prop_PanGestureRecognizer>());
			scroll.SetActiveRecursively(true);
			// The area is centred on the 1536 by 2048 stub screen and fills it, with content twice
			// as tall to scroll through.
			scroll.transform.localPosition = new Vector3(768, 1024, 0);
			area.Size = new Vector2(1536, 2048);
			area.ScrollSize = new Vector2(1536, 4096);
			Run(0.1f);
			// A 100-pixel downward y move during the touch gives an offset of 100 in y.
			Touch(TouchPhase.Began, 100, 1000);
			Touch(TouchPhase.Moved, 100, 1100);
			Assert.Equal(new Vector2(0, 100), area.Offset);
			Touch(TouchPhase.Ended, 100, 1100);
			Assert.DoesNotContain("Exception", output.ToString());
		}

		[Fact]
		public void Job21_DisplayControlsDrawAtlasFramesAndAskTheirCallers()
		{
			Start();
			Material atlas = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");

			Prop_InterfaceCard card = new GameObject("Card").AddComponent<Prop_InterfaceCard>();
			card.renderer.sharedMaterial = atlas;
			card.CopyTextureSize = true;
			card.Crop = true;
			card.CropRect = new Rect(0, 0, 320, 120);
			card.CreateCard();
			// A 320 by 120 crop is centred on the origin, so it spans -160 to 160 and -60 to 60;
			// the uv of 320/4096 shows the crop covers 320 of the texture's 4096 pixels in x.
			Assert.Equal(new Rect(-160, -60, 320, 120), Drawn(card));
			Assert.Equal(new Vector2(320f / 4096, 1), card.GetComponent<MeshFilter>().sharedMesh.uv[3]);
			// DrawnRect maps vertices through TransformPoint, which applies scale, so a scale of 2
			// doubles every edge of the drawn rectangle.
			card.transform.localScale = new Vector3(2, 2, 1);
			card.CreateCard();
			Assert.Equal(new Rect(-320, -120, 640, 240), Drawn(card));

			Prop_InterfaceNumber number = Create<Prop_InterfaceNumber>("Number", 700, 1400, "Black", "Black", "About", "Black", "Play", "Black", "Black", "Black", "Black", "Black");
			number.DefaultMaterial = atlas;
			number.Number = 42;
			Assert.Equal(new Vector2(620, 120), number.Size);
			// Frames are indexed by digit: 4 uses Play (300 wide) and 2 uses About (320 wide). The
			// total is 620; centred on x 700, the left edge is 700 - 310 = 390, and y is 1400 - 60
			// = 1340.
			Assert.Equal(new[] { new Rect(390, 1340, 300, 120), new Rect(690, 1340, 320, 120) }, number.Sprites.Select(Drawn));

			Prop_InterfaceProgressBar bar = Create<Prop_InterfaceProgressBar>("Bar", 700, 1100, "TileOn", "TileOff");
			bar.material = atlas;
			float changed = -1;
			bar.valueChanged = b => changed = b.SliderValue;
			Run(0.1f);
			// At 0.25 the minimum track covers 0.25 × 256 = 64 pixels while the maximum track
			// keeps its full 256.
			bar.SliderValue = 0.25f;
			Assert.Equal(0.25f, changed);
			Assert.Equal(64, Drawn(bar.MinimumTrackSprite).width);
			Assert.Equal(256, Drawn(bar.MaximumTrackSprite).width);

			Prop_InterfaceTracker tracker = new GameObject("Tracker").AddComponent<Prop_InterfaceTracker>();
			tracker.transform.position = new Vector3(300, 500, 0);
			Prop_InterfaceSprite label = Create<Prop_InterfaceSprite>("Label", 0, 0, "Pawn");
			label.HorTarget = label.VerTarget = tracker;
			label.AutoPosition();
			Assert.Equal(new Vector3(300, 500, 0), label.transform.position);

			Prop_InterfaceTileArea area = new GameObject("Area").AddComponent<Prop_InterfaceTileArea>();
			area.transform.position = new Vector3(100, 900, 0);
			area.ClipRect = new Rect(0, 700, 1536, 200);
			area.requestTileCount = a => 10;
			area.requestColumnCount = a => 3;
			List<int> asked = new List<int>();
			int created = 0;
			area.requestTile = (a, index, column, row) =>
			{
				asked.Add(index);
				Prop_InterfaceTile tile = a.DequeueTile();
				if (tile == null) { created++; tile = new GameObject("Tile").AddComponent<Prop_InterfaceTile>(); }
				return tile;
			};
			// Ten tiles in three columns; asking only for 0 to 8 means the clip rectangle shows
			// three rows at this position.
			area.ReloadTileArea();
			Assert.Equal(Enumerable.Range(0, 9), asked);
			asked.Clear();
			area.transform.position = new Vector3(100, 1100, 0);
			// Moving the area 200 up brings tile 9 into view. created staying at 9 shows its tile
			// came from DequeueTile, reused from one that left the clip rectangle.
			area.UpdateTiles();
			Assert.Equal(new[] { 9 }, asked);
			Assert.Equal(9, created);
			Assert.Equal(new Vector3(100, 800, 0), area.GetComponentsInChildren<Prop_InterfaceTile>().Single(t => t.Index == 9).transform.position);

			// A material manager's Start has the loaders fill their renderers: one material, and two slots.
			GameObject plain = new GameObject("Plain");
			plain.AddComponent<MeshRenderer>();
			plain.AddComponent<Prop_MaterialLoader>().MaterialName = "Text White";
			GameObject twoSlots = new GameObject("Two Slots");
			twoSlots.AddComponent<MeshRenderer>().sharedMaterials = new Material[2];
			twoSlots.AddComponent<Prop_MaterialLoaderMulti>().MaterialNames = new[] { "Text Blue", "Text Clear" };
			new GameObject("Material Manager").AddComponent<Prop_MaterialManager>();
			// The manager is added last; these frames run its Start, which has the loaders fill
			// their renderers.
			Run(0.1f);
			Assert.Equal("Text White", plain.renderer.sharedMaterial.name);
			Assert.Equal(new[] { "Text Blue", "Text Clear" }, twoSlots.renderer.sharedMaterials.Select(m => m.name));

			// From an Assets/Resources folder: a material with only its medium (~ipad) variant, and two fonts.
			string folder = Directory.GetCurrentDirectory(), res = Directory.CreateDirectory(data + "/Assets/Resources").FullName;
			// An empty .mat file gives a material with no texture, since the stub needs two
			// numbers for a texture size.
			File.WriteAllText(res + "/Medium~ipad.mat", "");
			File.WriteAllText(res + "/Narrow.fnt", "common lineHeight=10\nchar id=65 width=10 height=10 xadvance=10");
			File.WriteAllText(res + "/Wide.fnt", "common lineHeight=10\nchar id=65 width=20 height=10 xadvance=20\nkerning first=65 second=65 amount=-4");
			Directory.SetCurrentDirectory(data);
			Material medium = Prop_MaterialManager.Instance.MaterialForKey("Medium");
			// .fnt is one of the text extensions, so both fonts load as TextAssets.
			TextAsset narrow = (TextAsset)Resources.Load("Narrow"), wide = (TextAsset)Resources.Load("Wide");
			Directory.SetCurrentDirectory(folder);
			Assert.Equal("Medium~ipad", medium?.name);

			// A text keeps its mesh, lays out in a font given later and scales kerning with its characters.
			Prop_InterfaceText text = new GameObject("Text").AddComponent<Prop_InterfaceText>();
			text.FontAsset = narrow;
			text.Text = "A";
			Mesh mesh = text.GetComponent<MeshFilter>().sharedMesh;
			text.FontAsset = wide;
			text.Text = "AA";
			// Two A's of advance 20 with a kerning of -4 between them: 20 - 4 + 20 = 36. At
			// CharacterSize 2 the kerning scales too, giving 72.
			Assert.Equal(36, Drawn(text).width);
			Assert.Same(mesh, text.GetComponent<MeshFilter>().sharedMesh);
			text.CharacterSize = 2;
			text.Text = "AA";
			Assert.Equal(72, Drawn(text).width);
			Assert.DoesNotContain("Exception", output.ToString());
		}

		[Fact]
		public void Job22_SceneMarkersAndPlatformGiveMarketBuildAndOsAndAmazonSwitchesPaths()
		{
			Start();
			// Market and build come from marker objects named in the scene. The stub's platform is
			// always Android.
			new GameObject("Market_Amazon");
			new GameObject("Market_GooglePlay");
			new GameObject("Build_AmazonLite");
			Assert.Equal(Market.GooglePlay, Markets.market);
			Assert.Equal(Build.AmazonLite, Builds.build);
			Assert.Equal(OperatingSystem.Android, OperatingSystems.operatingSystem);

			Program.Execute("alert No");
			Program.Execute("tap Play Button");
			using Player player = new Player();
			// The third pack's centre is read from this process's show output and used as the tap
			// target in the Player's own run. The second argument overrides the market for that
			// run.
			string amazon = player.Run("alert No\ntap Play Button\ntap " + Player.Centres(Show(), "Level Pack/Background")[2], "PropRunTime.market=AmazonMobile");
			Assert.Contains("AmazonIAP: initiateItemDataRequest LUMEP2", amazon);
			Assert.Contains("MoPub: createBanner YOUR_MOPUB_AMAZON_728X90_AD_UNIT_ID", amazon);
			Assert.Contains("Flurry: onStartSession YOUR_FLURRY_AMAZON_API_KEY", amazon);
			Assert.Contains("AmazonIAP: initiatePurchaseRequest LUMEP2 -> purchaseFailed", amazon);
			// With the market overridden, no lines come from the other store's billing or from the
			// video ad code.
			Assert.DoesNotContain("IAB:", amazon);
			Assert.DoesNotContain("Vungle", amazon);
		}

		[Fact]
		public void Job23_EngineLoadsSolvesPadsCompactsRotatesAndPlaysPuzzles()
		{
			Engine engine = Load(Puzzle("05_634877175070087109"));
			string solved = engine.ReSolveBoard();
			Assert.Equal(5, engine.Solution().Count);
			// The engine is created inside a lambda so that nothing keeps it alive. After the
			// collection below, Save matching proves its finalization left the static
			// Engine.gameBoard unchanged.
			new Action(() => new Engine())(); // a scene's engine, dropped: collecting it leaves the board in use
			engine.Load(solved);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Assert.Equal(solved, engine.Save());

			// Padding changes the loaded board to 7 by 7, and its solution must still replay to a
			// win.
			EnginePuzzlePadder.PadPuzzles(7);
			Assert.Equal(7, engine.RowCount);
			Assert.Equal(7, engine.ColumnCount);
			Assert.True(Replay(engine, engine.Solution()));

			engine.Load(Puzzle("02_634877054740015838"));
			engine.Load(EnginePuzzleCompactor.CompactBoard());
			Assert.Equal(5, engine.RowCount);
			Assert.True(Replay(engine, engine.Solution()));

			// A landscape copy of a portrait puzzle (rows and columns swapped, runes mirrored) turns back to portrait.
			engine.Load(Puzzle("04_634877108220047514"));
			// The board is edited directly: rows and columns are swapped, and each platform's
			// runes are reordered to match the turned layout.
			EngineBoard b = Engine.gameBoard;
			(b.rowCount, b.columnCount) = (b.columnCount, b.rowCount);
			foreach (EnginePlatform p in b.platforms)
			{
				(p.row, p.column) = (p.column, p.row);
				p.runes = new[] { p.runes[1], p.runes[0], p.runes[3], p.runes[2] };
			}
			// Ranges depend on positions and runes, so they are computed again after the direct
			// edits before rotating.
			b.UpdatePlatformRanges();
			engine.Load(EngineBoardRotator.RotateToPortrait());
			Assert.Equal(7, engine.RowCount);
			Assert.Equal(5, engine.ColumnCount);
			Assert.Equal(4, engine.Solution().Count);
			Assert.True(Replay(engine, engine.Solution()));

			// Cleaning a board whose stored solution is no longer its own (its first move played) leaves it as it is.
			engine.Load(Puzzle("05_634877175070087109"));
			// Playing the first move makes the stored solution stale; Clean must then leave the
			// board unchanged.
			engine.DragPlatform(0, 2, 0);
			string played = engine.Save();
			EngineBoardGenerator.Clean();
			Assert.Equal(played, engine.Save());
		}

		// One engine serves these tests.
		static readonly Engine shared = new Engine();

		static Engine Load(string json)
		{
			shared.Load(json);
			return shared;
		}

		/// <summary>
		/// Loads the puzzle's text by name from a Resources folder; a missing puzzle gives null and
		/// fails on .text.
		/// </summary>
		static string Puzzle(string name) { return ((TextAsset)Resources.Load(name, typeof(TextAsset))).text; }

		// Plays the moves through the engine's API, each one checked legal first.
		static bool Replay(Engine engine, List<EngineMove> moves)
		{
			// Iterates over a copy of the list, so changes to the list while moves play cannot
			// break the loop.
			foreach (EngineMove m in moves.ToList())
			{
				EnginePlatformMove drag = m as EnginePlatformMove;
				if (drag == null)
				{
					// A pawn move must give exactly one result from CrossToPlatform.
					Assert.Single(engine.CrossToPlatform(((EnginePawnMove)m).toIndex));
					continue;
				}
				int row, column;
				int[] range;
				engine.PlatformInfo(drag.index, out row, out column, out range);
				// range holds the minimum and maximum column, then the minimum and maximum row. A
				// move along the row must land inside the column range, and any other move must
				// stay in the column and land inside the row range. For example, {0, 3, 1, 1}
				// allows columns 0 to 3 of row 1.
				Assert.True(drag.toRow == row ? drag.toColumn >= range[0] && drag.toColumn <= range[1] : drag.toColumn == column && drag.toRow >= range[2] && drag.toRow <= range[3]);
				Assert.NotNull(engine.DragPlatform(drag.index, drag.toRow, drag.toColumn));
			}
			return engine.CheckWin();
		}

		// A board of 3 rows by 5 columns with platforms on row 1 at the given columns and runes.
		static Engine Board(int goal, params (int column, int row, int[] runes)[] platforms)
		{
			// The player starts on platform 0. The tuples list column before row, while the JSON
			// stores row and column by name.
			return Load(MiniJSON.jsonEncode(new Hashtable
			{
				{ "rowCount", 3 }, { "columnCount", 5 },
				{ "platforms", new ArrayList(platforms.Select(p => new Hashtable { { "row", p.row }, { "column", p.column }, { "runes", new ArrayList(p.runes) } }).ToArray()) },
				{ "player", new Hashtable { { "platformIndex", 0 } } }, { "goal", new Hashtable { { "platformIndex", goal } } },
			}));
		}

		[Theory]
		[InlineData(2, 2, false, 3)]  // matching runes facing each other power both faces: slide up to the neighbour
		[InlineData(2, 3, false, 0)]  // different runes: no power, no range
		[InlineData(0, 0, false, 0)]  // blank runes never link
		[InlineData(2, 2, true, 0)]   // the nearest platform decides: a blank one in between blocks the link
		public void Engine_FacingRuneLinksPowerFacesAndGiveRanges(int right, int left, bool between, int maxColumn)
		{
			// Platform 0 sits at column 0 with its rune at index 1 facing right, and platform 1 at
			// column 4 with its rune at index 3 facing left. When linked, platform 0 slides up to
			// column 3 and platform 1 down to 4 - 3 = 1.
			var platforms = new List<(int, int, int[])> { (0, 1, new[] { 0, right, 0, 0 }), (4, 1, new[] { 0, 0, 0, left }) };
			if (between) platforms.Add((2, 1, new[] { 0, 0, 0, 0 }));
			Engine engine = Board(1, platforms.ToArray());
			int row, column;
			int[] range;
			engine.PlatformInfo(0, out row, out column, out range);
			Assert.Equal(new[] { 0, maxColumn, 1, 1 }, range);
			Assert.Equal(maxColumn > 0, engine.RunePowers(0)[1]);
			engine.PlatformInfo(1, out row, out column, out range);
			// Without a link, platform 1 can't move left, so its minimum column stays at its own
			// 4.
			Assert.Equal(maxColumn > 0 ? 4 - maxColumn : 4, range[0]);
			Assert.Equal(maxColumn > 0, engine.RunePowers(1)[3]);
		}

		[Fact]
		public void Engine_MovesFollowAdjacentPlatformsStopAtTheGoalAndAnIsolatedGoalHasNoSolution()
		{
			// All runes are blank: platforms sit at columns 0, 1 and 2 of row 1, plus one at
			// column 4 of row 0, away from the others.
			Engine engine = Board(1, (0, 1, new int[4]), (1, 1, new int[4]), (2, 1, new int[4]), (4, 0, new int[4]));
			Assert.Null(engine.DragPlatform(2, 1, 2));
			Assert.Empty(engine.CrossToPlatform(3));
			Assert.Equal(new[] { 1, 2 }, Engine.gameBoard.FindPath(2));
			Assert.Single(engine.CrossToPlatform(2));
			Assert.True(engine.CheckWin());
			Board(3, (0, 1, new int[4]), (4, 0, new int[4]));
			// With only blank runes no platform can move, so nothing joins the pawn to the goal.
			Assert.Empty(EngineSolver.SolveBoard(-1));
		}

		[Theory]
		[InlineData(-1, 5)]
		[InlineData(5, 5)]
		[InlineData(4, 0)]   // bounded below the shortest solution: none
		public void Engine_SolverFindsTheShortestSolutionWithinItsDepth(int depth, int moves)
		{
			Engine engine = Load(Puzzle("05_634877175070087109"));
			List<EngineMove> solution = EngineSolver.SolveBoard(depth);
			Assert.Equal(moves, solution.Count);
			if (moves > 0) Assert.True(Replay(engine, solution));
		}

		[Fact]
		public void Billing_PaidPurchasesUnlockThePackAddTokensRemoveTheBannerAndAreSaved()
		{
			// The store's answer that the purchase the game last asked for went through, raised as the billing
			// plug-in raises it (its stand-in answers unpaid); then the game runs on a second.
			Action storePaid = () =>
			{
				// Finds the product in the last purchase request the game printed; Last throws if
				// it never asked for one.
				string productId = Regex.Matches(output.ToString(), @"IAB: purchaseProduct (\S+) ->").Last().Groups[1].Value;
				// The event's private static backing field is read by reflection and invoked with
				// the product id and an empty second argument.
				Delegate succeeded = (Delegate)typeof(IABAndroidManager).GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
				succeeded.DynamicInvoke(productId, string.Empty);
				// One second of frames lets the game handle the success.
				Run(1);
			};
			Start();
			Program.Execute("alert No");
			Program.Execute("tap Play Button");
			List<string> packs = Player.Centres(Show(), "Level Pack/Background");
			Assert.True(DataManager.puzzlePacks[2].locked);
			Program.Execute("tap " + packs[2]);
			Assert.True(DataManager.puzzlePacks[2].locked);
			storePaid();
			Assert.False(DataManager.puzzlePacks[2].locked);
			Assert.Equal(PackStatus.Unplayed, DataManager.puzzlePacks[2].status);
			Assert.False(AdManager.showAds);
			Assert.DoesNotContain(PlayerLoop.Objects, g => g.name == "Banner Area");
			Assert.Contains("MoPub: destroyBanner", output.ToString());

			// An unlocked pack, its first level, then the hint screen's small solver pack, which
			// is paid for by the second storePaid.
			Program.Execute("tap " + packs[1]);
			Program.Execute("tap " + Player.Centres(Show(), "Level Selector")[0]);
			Program.Execute("tap Hint Button");
			Program.Execute("tap Small Solver Pack");
			storePaid();
			Assert.Equal(8, DataManager.SolversAvailable);

			// Restarting on the same data folder reads the saved state back: only the bought pack
			// is unlocked, and ads and solvers stay as bought.
			Start();
			Assert.False(DataManager.puzzlePacks[2].locked);
			Assert.True(DataManager.puzzlePacks[4].locked);
			Assert.False(AdManager.showAds);
			Assert.Equal(8, DataManager.SolversAvailable);
			Assert.DoesNotContain("Exception", output.ToString());
		}

		[Theory]
		[InlineData(false, "5 7", PackStatus.Perfect)]
		[InlineData(false, "6 7", PackStatus.Complete)]
		[InlineData(false, "-1 9", PackStatus.Incomplete)]
		[InlineData(false, "-1 -1", PackStatus.Unplayed)]
		[InlineData(true, "5 7", PackStatus.Locked)]
		public void PackInfo_StatusFollowsLockAndBestMoves(bool locked, string bestMoves, PackStatus status)
		{
			// Two puzzles with pars 5 and 7. Bests equal to both pars give Perfect, "6 7" is
			// complete but over par, any -1 counts as unplayed, and locked overrides all of these.
			int[] best = bestMoves.Split(' ').Select(int.Parse).ToArray();
			PackInfo pack = new PackInfo(new Hashtable
			{
				{ "n", "Pack1" }, { "l", locked },
				{ "d", new ArrayList { new Hashtable { { "n", "05_1" }, { "b", best[0] }, { "p", 5 } }, new Hashtable { { "n", "07_2" }, { "b", best[1] }, { "p", 7 } } } },
			});
			Assert.Equal(status, pack.status);
		}

		[Fact]
		public void PackInfo_ListWithWindowsLineEndingsNamesEachPuzzle()
		{
			TextAsset list = new TextAsset { name = "Pack1" };
			// Windows line endings and a trailing line break must give two names, with no stray
			// carriage returns or empty entry.
			typeof(TextAsset).GetProperty("text").SetValue(list, "05_1\r\n07_2\r\n");
			Assert.Equal(new[] { "05_1", "07_2" }, new PackInfo(list).packData.Select(p => p.name));
		}

		[Fact]
		public void DataManager_LegacySaveKeepsFirstCopyOfAPackLoadsMissingPacksAndIsReplaced()
		{
			// PlayerPrefs keeps its file under persistentDataPath, so pointing it at this test's
			// folder writes the legacy save where the game started below will find it.
			Application.persistentDataPath = data;
			Func<int, Hashtable> pack1 = best => new Hashtable { { "n", "Pack1" }, { "l", false }, { "d", new ArrayList { new Hashtable { { "n", "03_634877068110023757" }, { "b", best }, { "p", 3 } } } } };
			// Two copies of Pack1 with bests 3 and 9; keeping the first gives 3, which equals the
			// par of 3 and so makes the pack Perfect.
			PlayerPrefs.SetString("savedData", MiniJSON.jsonEncode(new Hashtable { { "packs", new ArrayList { pack1(3), pack1(9) } } }));
			Start();
			Assert.Equal(DataManager.packNames, DataManager.puzzlePacks.Select(p => p.packName));
			Assert.Equal(3, DataManager.puzzlePacks[1].packData.Single().bestMoves);
			Assert.Equal(PackStatus.Perfect, DataManager.puzzlePacks[1].status);
			Assert.Equal(PackStatus.Unplayed, DataManager.puzzlePacks[3].status);
			Assert.False(PlayerPrefs.HasKey("savedData"));
			// The legacy key is deleted and the packs are written again under the encrypted key,
			// now including packs the old save lacked.
			Assert.Contains("\"Pack2\"", EncryptedPlayerPrefs.GetString("SavedPacks", ""));
		}

		[Fact]
		public void SessionManager_ResetKeepsEarlierSessionsOutOfTheNextSave()
		{
			string file = Path.Combine(data, "SessionInfo.txt");
			// A session file holding one earlier session; after the reset and a save, only the
			// current session may remain in it.
			File.WriteAllText(file, "{\"keys\":[\"635000000000000000\"],\"values\":[{\"keys\":[],\"values\":[]}]}");
			Start();
			SessionManager.ResetSessionData();
			SessionManager.Save(); // as the next rating does
			Assert.DoesNotContain("635000000000000000", File.ReadAllText(file));
			Assert.Contains(SessionManager.sessionStart, File.ReadAllText(file));
		}
	}
}
