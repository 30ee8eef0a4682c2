using UnityEngine;

// What the game's scenes held, built in code: one method a scene, named as the scene.
// Prefabs are inactive objects handed to the components that instantiate them.
public static class Scenes
{
	public static void Loader()
	{
		new GameObject("Loader").AddComponent<Loader>();
	}

	public static void MainMenu()
	{
		new GameObject("Main Camera").AddComponent<Camera>();
		// The interface is laid out on the whole portrait screen.
		Prop_InterfaceItem.interfaceWidth = Screen.width;
		Prop_InterfaceItem.interfaceHeight = Screen.height;

		GameObject managers = new GameObject("Managers");
		managers.AddComponent<Prop_MaterialManager>();
		Prop_AtlasManager atlasManager = managers.AddComponent<Prop_AtlasManager>();
		atlasManager.atlasData = Resources.Load("LumaLink_atlas", typeof(TextAsset)) as TextAsset;

		new GameObject("PropRunTime").AddComponent<PropRunTime>();
		// Made before the Background loads DataManager, so the window reads the best moves before a win records them.
		CompletionWindow completionWindow = CreateCompletionWindow(null);

		GameObject obj = new GameObject("Background");
		BackgroundController background = obj.AddComponent<BackgroundController>();
		obj = new GameObject("Gesture Manager");
		obj.transform.parent = background.transform;
		background.gestureManager = obj.AddComponent<Prop_GestureManager>();

		DailyContentLoader dailyContentLoader = new GameObject("Daily Content Loader").AddComponent<DailyContentLoader>();

		MainMenuController mainMenu = CreateController<MainMenuController>("Main Menu", 0);
		obj = new GameObject("Container");
		obj.transform.parent = mainMenu.transform;
		mainMenu.container = obj.AddComponent<Prop_InterfaceItem>();
		mainMenu.dailyContentLoader = dailyContentLoader;

		CreateController<PlayPackSelectController>("Play Pack Select", 1);
		CreateController<DailyPackSelectController>("Daily Pack Select", 2);
		CreateController<LevelSelectController>("Level Select", 3);
		GameController game = CreateController<GameController>("Game", 4);
		CreateController<AboutController>("About", 5);

		game.completionWindow = completionWindow;
		completionWindow.transform.parent = game.transform;
		game.rater = CreatePuzzleRater(game.transform);

		obj = new GameObject("Move Counter");
		obj.transform.parent = game.transform;
		game.moveCounter = obj.AddComponent<Prop_InterfaceText>();
		game.moveCounter.AnchorPoint = AnchorPoint.MiddleLeft;
		game.moveCounter.HorizontalJustification = Prop_HorizontalJustification.Left;
		game.moveCounter.FontAsset = Resources.Load("grav_creatorcredit_white", typeof(TextAsset)) as TextAsset;

		game.goalFX = new GameObject("Goal FX");
		game.goalFX.transform.parent = game.transform;
		obj = new GameObject("Goal Particles");
		obj.transform.parent = game.goalFX.transform;
		game.goalParticles = obj.AddComponent<ParticleSystem>();

		new GameObject("Solver Menu").AddComponent<SolverMenuController>();

		SoundManager sound = new GameObject("Sound Manager").AddComponent<SoundManager>();
		sound.blockInPlace = CreateAudioSource(sound.transform, "BlockInPlace", 0.3f);
		sound.guide = CreateAudioSource(sound.transform, "Guide", 2f);
		sound.menuClick = CreateAudioSource(sound.transform, "MenuClick", 0.1f);
		sound.victory = CreateAudioSource(sound.transform, "Victory", 1.5f);
		sound.walk = CreateAudioSource(sound.transform, "Walk", 0.2f);
		sound.fart = CreateAudioSource(sound.transform, "Fart", 0.5f);

		PurchaseManager purchases = new GameObject("Purchase Manager").AddComponent<PurchaseManager>();
		purchases.GoogleManager = CreatePrefab<IABAndroidManager>("IABAndroidManager");
		purchases.AmazonManager = CreatePrefab<AmazonIAPManager>("AmazonIAPManager");

		AdManager ads = new GameObject("Ad Manager").AddComponent<AdManager>();
		ads.AndroidMoPubManager = CreatePrefab<MoPubAndroidManager>("MoPubAndroidManager");
		ads.AndroidVungleManager = CreatePrefab<VungleAndroidManager>("VungleAndroidManager");

		new GameObject("Flurry").AddComponent<Flurry>().AndroidManager = CreatePrefab<FlurryAndroidManager>("FlurryAndroidManager");
		new GameObject("Etcetera").AddComponent<Etcetera>().AndroidManager = CreatePrefab<EtceteraAndroidManager>("EtceteraAndroidManager");

		// Playtest recording: ratings and move counts of this run go to SessionInfo.txt.
		SessionManager.Load();
		SessionManager.BeginSession();
	}

	public static void PuzzleGenerator()
	{
		new GameObject("Puzzle Generator").AddComponent<PuzzleGenerator>();
	}

	public static void PuzzleCleaner()
	{
		new GameObject("Puzzle Cleaner").AddComponent<PuzzleCleaner>();
	}

	public static void PuzzleSorter()
	{
		new GameObject("Puzzle Sorter").AddComponent<PuzzleSorter>();
	}

	public static void PackSeparator()
	{
		new GameObject("Pack Separator").AddComponent<PackSeparator>();
	}

	public static void DailyBundler()
	{
		new GameObject("Daily Bundler").AddComponent<DailyBundler>();
	}

	public static void SessionReport()
	{
		new GameObject("Session Report").AddComponent<SessionReportController>();
	}

	static T CreateController<T>(string name, int index) where T : NavigationController
	{
		T controller = new GameObject(name).AddComponent<T>();
		controller.index = index;
		return controller;
	}

	static GameObject CreatePrefab<T>(string name) where T : Component
	{
		GameObject prefab = new GameObject(name);
		prefab.AddComponent<T>();
		prefab.SetActiveRecursively(false);
		return prefab;
	}

	static AudioSource CreateAudioSource(Transform parent, string name, float seconds)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		AudioSource source = obj.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = AudioClip.Create(name, Mathf.RoundToInt(seconds * 22050), 1, 22050, false, false);
		return source;
	}

	static T CreateItem<T>(string name, Transform parent, Vector3 position) where T : Prop_InterfaceItem
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = position;
		return obj.AddComponent<T>();
	}

	static CompletionWindow CreateCompletionWindow(Transform parent)
	{
		CompletionWindow window = new GameObject("Completion Window").AddComponent<CompletionWindow>();
		window.transform.parent = parent;

		window.background = CreateItem<Prop_InterfaceNineSliceSprite>("Completion Background", window.transform, new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -400f));
		window.background.SetAtlasNameAtIndex("LumaLink/Black", 0);
		window.background.TopLeftCap = new Vector2(2f, 2f);
		window.background.BottomRightCap = new Vector2(2f, 2f);
		window.background.Size = new Vector2(Screen.width, Screen.height);

		window.container = new GameObject("Completion Container");
		window.container.transform.parent = window.transform;
		Transform container = window.container.transform;

		window.infoFrame = CreateItem<Prop_InterfaceNineSliceSprite>("Info Frame", container, new Vector3(0f, 150f, -450f));
		window.infoFrame.SetAtlasNameAtIndex("LumaLink/TutFrame", 0);
		window.infoFrame.SetAtlasNameAtIndex("LumaLink/IAP_SolverMenuFrame", 1);
		window.infoFrame.TopLeftCap = new Vector2(40f, 40f);
		window.infoFrame.BottomRightCap = new Vector2(40f, 40f);
		window.infoFrame.Size = new Vector2(1100f, 600f);

		window.title = CreateItem<Prop_InterfaceSprite>("Title", container, new Vector3(0f, 560f, -460f));
		window.title.SetAtlasNameAtIndex("LumaLink/CompleteTitle", 0);
		window.title.SetAtlasNameAtIndex("LumaLink/PerfectTitle", 1);

		window.movesLabel = CreateItem<Prop_InterfaceSprite>("Moves Label", container, new Vector3(-200f, 260f, -460f));
		window.movesLabel.SetAtlasNameAtIndex("LumaLink/MovesLabel", 0);
		window.perfectLabel = CreateItem<Prop_InterfaceSprite>("Perfect Label", container, new Vector3(-200f, 60f, -460f));
		window.perfectLabel.SetAtlasNameAtIndex("LumaLink/PerfectLabel", 0);

		window.moves = CreateItem<Prop_InterfaceText>("Moves", container, new Vector3(250f, 260f, -460f));
		window.moves.FontAsset = Resources.Load("grav_creatorcredit_blue", typeof(TextAsset)) as TextAsset;
		window.perfect = CreateItem<Prop_InterfaceText>("Perfect", container, new Vector3(250f, 60f, -460f));
		window.perfect.FontAsset = Resources.Load("grav_creatorcredit_blue", typeof(TextAsset)) as TextAsset;

		window.nextComplete = CreateNextButton("Next Complete", container);
		window.nextPerfect = CreateNextButton("Next Perfect", container);
		window.nextLabel = CreateItem<Prop_InterfaceSprite>("Next Label", container, new Vector3(0f, -400f, -480f));
		window.nextLabel.SetAtlasNameAtIndex("LumaLink/NextLabel", 0);
		window.background.gameObject.SetActiveRecursively(false);
		window.container.SetActiveRecursively(false);
		return window;
	}

	static GravitronButton CreateNextButton(string name, Transform container)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = container;
		obj.transform.localPosition = new Vector3(0f, -400f, -460f);
		return obj.AddComponent<GravitronButton>();
	}

	static PuzzleRater CreatePuzzleRater(Transform parent)
	{
		PuzzleRater rater = new GameObject("Puzzle Rater").AddComponent<PuzzleRater>();
		rater.transform.parent = parent;
		rater.display = new GameObject("Rater Display");
		rater.display.transform.parent = rater.transform;
		rater.display.transform.localPosition = new Vector3(Screen.width * 0.5f, 420f, -500f);

		CreateRaterButton(rater, "Thumbs Up", -200f, "LumaLink/IAP_CheckButton", "ThumbsUpButtonPressed");
		CreateRaterButton(rater, "Thumbs Down", 200f, "LumaLink/SolverMenuExit", "ThumbsDownButtonPressed");
		rater.display.SetActiveRecursively(false);
		return rater;
	}

	static void CreateRaterButton(PuzzleRater rater, string name, float x, string frame, string method)
	{
		Prop_InterfaceButton button = CreateItem<Prop_InterfaceButton>(name, rater.display.transform, new Vector3(x, 0f, 0f));
		button.SetAtlasNameAtIndex(frame + "Off", 0);
		button.SetAtlasNameAtIndex(frame + "Off", 1);
		button.SetAtlasNameAtIndex(frame + "On", 2);
		button.SetAtlasNameAtIndex(frame + "Off", 3);
		button.ScriptToCall = rater.gameObject;
		button.MethodToRun = method;
		button.renderer.sharedMaterial = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
	}
}
