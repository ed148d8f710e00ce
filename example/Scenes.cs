// The start's scene code: what Unity's scenes and prefabs would hold for the game's scripts. It
// registers the two scenes by name, builds the objects that nothing in the code creates, assigns the
// data files a scene would assign, and sizes the arrays that the code indexes. Art is blank.
using System;
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	public const int LevelChips = 125;
	public const int Episodes = 5;

	static string DataPath(string path)
	{
		return Path.Combine(Engine.ResourcesPath, path);
	}

	static TextAsset Data(string path)
	{
		return new TextAsset(File.ReadAllText(DataPath(path))) { name = Path.GetFileNameWithoutExtension(path) };
	}

	/// <summary>The phone's language setting (a SystemLanguage name), kept beside the save.</summary>
	public static string LanguageFile
	{
		get { return PlayerPrefs.FilePath + ".language"; }
	}

	/// <summary>
	/// A fresh engine with the game's two scenes, the game server stand-in on loopback and the save
	/// at prefsPath; then "Loader" is loaded, as the player does on launch.
	/// </summary>
	public static void Start(string prefsPath)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = prefsPath;
		if (File.Exists(LanguageFile))
			Engine.SystemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), File.ReadAllText(LanguageFile));
		GameServer.StatePath = PlayerPrefs.FilePath + ".server";
		ServerAPI.ServerUrl = GameServer.Start();
		Engine.RegisterScene("Loader", BuildLoader);
		Engine.RegisterScene("MainScene", BuildMainScene);
		Engine.LoadScene("Loader");
	}

	static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = Engine.NewBlank(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A plain scene object: GetComponent answers null for what it does not hold.</summary>
	static GameObject Plain(string name, Transform parent, Vector3 localPosition, int layer)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		go.layer = layer;
		return go;
	}

	static Sprite[] Sprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = new Sprite { name = name + i };
		return sprites;
	}

	static void BuildLoader()
	{
		GameObject canvas = Make("Canvas");
		canvas.SetActive(false);
		Make("Loader", canvas.transform).AddComponent<Loader>();
		canvas.SetActive(true);
	}

	/// <summary>
	/// "Main Camera", inactive: the orthographic camera with the texts (Localization) of the five
	/// language files.
	/// </summary>
	public static GameObject MakeCamera()
	{
		GameObject cameraGO = Make("Main Camera");
		cameraGO.SetActive(false);
		cameraGO.tag = "MainCamera";
		cameraGO.transform.position = new Vector3(0f, 0f, -20f);
		cameraGO.AddComponent<Camera>().orthographicSize = 8f;
		cameraGO.AddComponent<CameraControls>();
		Localization localization = cameraGO.AddComponent<Localization>();
		localization.i18n_files = new TextAsset[5];
		string[] languages = { "en", "fr", "de", "it", "ru" };
		for (int i = 0; i < languages.Length; i++)
			localization.i18n_files[i] = Data("Localization/" + languages[i] + ".json");
		return cameraGO;
	}

	static void BuildMainScene()
	{
		// Everything is built inactive, assigned, then woken in the order the scene relies on.
		GameObject shadow = Make("DialogShadow");
		Make("Panel", shadow.transform);

		GameObject cameraGO = MakeCamera();

		GameObject config = Make("GameConfig");
		config.SetActive(false);
		GameConfig gameConfig = config.AddComponent<GameConfig>();
		gameConfig.typeGoods = Sprites("typeGoods", 4);
		gameConfig.allCoins = Sprites("coins", 5);
		gameConfig.allRuby = Sprites("ruby", 5);

		GameObject framework = Make("Framework");
		framework.SetActive(false);
		framework.AddComponent<Framework>();
		framework.AddComponent<SoundCollection>();
		framework.AddComponent<AudioSource>();
		Make("EventSystem", framework.transform).AddComponent<UnityEngine.EventSystems.EventSystem>();
		// The services' scene objects: the store, the ad and push listeners, Facebook.
		foreach (Type service in new[] { typeof(Payments), typeof(ApplovinListener), typeof(MediabrixManager), typeof(OneSignalController), typeof(NotificationResponder), typeof(FacebookInterface) })
			Make(service.Name, framework.transform).AddComponent(service);

		GameObject board = BuildBoard();
		GameObject canvas = BuildCanvas();

		GameObject mainGO = Make("Main");
		mainGO.SetActive(false);
		mainGO.AddComponent<Main>().shopData = Data("Data/shop.json");
		GameObject dialogs = Make("DialogManager");
		dialogs.SetActive(false);
		DialogManager manager = dialogs.AddComponent<DialogManager>();
		manager.Instance = manager;
		manager.list = new Dialog[] { canvas.transform.Find("ExitGamePopup").GetComponent<ExitGamePopup>() };

		// What each part of the game needs of the scene and its prefabs.
		SetUpPlay(canvas, board);
		SetUpMap(canvas, board);
		SetUpShop(canvas, board);
		SetUpFriends(canvas, board);
		SetUpSettings(canvas, board);

		foreach (GameObject go in new[] { cameraGO, config, framework, board, canvas, dialogs, mainGO })
			go.SetActive(true);
		// The booster tooltip wakes with the scene (LevelStart reaches it through its Instance) and
		// stays closed until a locked booster is tapped.
		canvas.transform.Find("BoosterBlocked").gameObject.SetActive(false);
	}

	static partial void SetUpPlay(GameObject canvas, GameObject level);
	static partial void SetUpMap(GameObject canvas, GameObject level);
	static partial void SetUpShop(GameObject canvas, GameObject level);
	static partial void SetUpFriends(GameObject canvas, GameObject level);
	static partial void SetUpSettings(GameObject canvas, GameObject level);

	static GameObject BuildBoard()
	{
		GameObject level = Make("LevelManager");
		level.SetActive(false);
		level.transform.position = new Vector3(0f, -6.8f, 0f);
		LevelManager levelManager = level.AddComponent<LevelManager>();
		GameObject board = Make("GameBoard", level.transform);
		GameObject shot = Make("shotManager", level.transform);
		shot.transform.localPosition = new Vector3(0f, 1.3f, 0f);
		levelManager.shotManager = shot.AddComponent<ShotManager>();
		ShotController controller = Make("ShotController", level.transform).AddComponent<ShotController>();
		controller.weaponMain = Make("weaponMain", shot.transform).transform;
		controller.pointPrefab = Make("pointPrefab", level.transform);
		controller.pointPrefab.AddComponent<SpriteRenderer>();
		controller.pointPrefab.SetActive(false);
		// The light ball's road bounces off the walls (8) up to the top board (26, LevelManager puts it
		// there); it passes through the placed bubbles (23), blowing those it touches.
		controller.layerMask = (1 << 26) | (1 << 8);
		controller.pointerMask = (1 << 23) | (1 << 26) | (1 << 8);
		controller.mouseAccuracy = 1f;
		controller.hitLoyalty = 0.45f;
		controller.pointerDensity = 0.6f;
		controller.pointerLowerCoord = 0.1f;
		controller.bubbleSpeed = 40f;
		levelManager.shotController = controller;
		// The board above the field, where the aiming path ends. It and the walls are what a shot or
		// a falling bubble hits; the code asks them for a BubbleManager or a Rigidbody2D to tell a
		// bubble from a border, so they are plain objects holding only their own components.
		GameObject top = Plain("BorderTop", level.transform, Vector3.zero, 0);
		Make("AnimationWin", top.transform).AddComponent<Animator>();
		levelManager.TopBoard = top;

		// Walls at the field's sides, and the floor the aim ray lands on.
		foreach (float x in new[] { -1f, 1f })
		{
			GameObject wall = Plain(x < 0 ? "WallLeftRoot" : "WallRightRoot", level.transform, new Vector3(x * 10.5f, 10f, 0f), 8);
			wall.AddComponent<BoxCollider2D>().size = new Vector2(2f, 40f);
			wall.AddComponent<WallsManager>();
		}
		GameObject floor = Make("Floor", level.transform);
		floor.layer = 25;
		floor.transform.localPosition = new Vector3(0f, 6.8f, 0f);
		floor.AddComponent<BoxCollider>().size = new Vector3(40f, 60f, 0.1f);
		floor.AddComponent<CheckField>();
		Make("ignore", level.transform);
		return level;
	}

	static GameObject BuildCanvas()
	{
		GameObject canvas = Make("Canvas");
		canvas.SetActive(false);
		Make("Welcome", canvas.transform).AddComponent<Welcome>();
		StatusBar statusBar = Make("StatusBar", canvas.transform).AddComponent<StatusBar>();
		statusBar.settinsMenu = Make("settinsMenu", statusBar.transform).AddComponent<SettingsMenu>();
		statusBar.settinsMenu.soundIcons = Sprites("sound", 2);
		statusBar.settinsMenu.musicIcons = Sprites("music", 2);
		Make("ExitGamePopup", canvas.transform).AddComponent<ExitGamePopup>();
		Make("BoosterBlocked", canvas.transform).AddComponent<BoosterBlocked>();
		BuildMap(canvas.transform);
		return canvas;
	}

	static void BuildMap(Transform canvas)
	{
		GameObject mapGO = Make("Map", canvas);
		Map map = mapGO.AddComponent<Map>();
		map.mapBG = Make("mapBG", mapGO.transform).AddComponent<MapEpisodesBG>();
		// The map picture (SCROLL_SIZE high) scrolls in the scroll view; its background is as high as
		// the chips' heights run (MAP_SIZE).
		GameObject scrollView = Make("scrollView", mapGO.transform);
		RectTransform mapPic = Make("mapPic", scrollView.transform).GetComponent<RectTransform>();
		mapPic.sizeDelta = new Vector2(mapPic.sizeDelta.x, GameConfig.SCROLL_SIZE);
		map.scrollRect = scrollView.AddComponent<UnityEngine.UI.ScrollRect>();
		map.scrollRect.content = mapPic;
		map.mapBG.sizey = GameConfig.MAP_SIZE;
		Transform episodes = Make("episodes", mapPic).transform;
		for (int i = 1; i <= Episodes; i++)
			Make("EpisodeUnlock_" + i, episodes).AddComponent<EpisodeUnlockItem>();
		Engine.MarkComplete(episodes);
		GameObject chips = Make("levelChips", mapGO.transform);
		map.levelChips = chips.transform;
		for (int i = 1; i <= LevelChips; i++)
		{
			GameObject chip = Make("levelChip_" + i, chips.transform);
			chip.transform.localPosition = new Vector3(0f, i * 2f, 0f);
			chip.AddComponent<BoxCollider2D>();
			LevelChip levelChip = chip.AddComponent<LevelChip>();
			levelChip.starsList = new SpriteRenderer[3];
			for (int s = 0; s < 3; s++)
				levelChip.starsList[s] = Make("star" + (s + 1), chip.transform).AddComponent<SpriteRenderer>();
		}
		map.mapList.Add(Make("map_1", mapGO.transform));
		mapGO.AddComponent<CheckMap>();
	}
}
