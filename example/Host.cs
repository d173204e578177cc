// Plays the part of Unity, which can't be had here: builds in code the scene that the Unity editor
// would hold, runs the frames, and takes a player's typed commands, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Host {
	/// <summary>
	/// The game's main component, set by Build. Buttons, Look and the command loop all read it, so
	/// Build has to run before any of them.
	/// </summary>
	public static main game;
	/// <summary>
	/// Root of the UI tree that Look walks; only what is active under it gets printed.
	/// </summary>
	static GameObject canvas;

	/// <summary>
	/// Words accepted by the "key" command, each mapped to the key it releases for one frame.
	/// </summary>
	static readonly Dictionary<string, KeyCode> keys = new() {
		["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["up"] = KeyCode.UpArrow,
		["down"] = KeyCode.DownArrow, ["escape"] = KeyCode.Escape };
	/// <summary>
	/// Offsets in pixels from the press point to the lift point of a swipe.
	/// </summary>
	static readonly Dictionary<string, Vector3> swipes = new() {
		["left"] = new(-200, 0, 0), ["right"] = new(200, 0, 0), ["up"] = new(0, 200, 0), ["down"] = new(0, -200, 0) };

	static void Main() {
		// Points PlayerPrefs at the save file and drops any cached values. The file is read lazily
		// on the first GetInt or SetInt, so the path has to be set before the first frame reads
		// it.
		PlayerPrefs.Open("PlayerPrefs.txt");
		Build();
		// One frame runs every Start, which fills the menu before Look prints it.
		Run(1);
		Look();
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null) Do(line);
		// Reading stops at the end of input or once a command has made the game quit. Quit is sent
		// here only in the first case, so OnApplicationQuit is not delivered twice.
		if (!Application.quitting) Application.Quit();
	}

	// The scene, as the editor would hold it; the game menu shows after the first frame.
	public static main Build() {
		// Clears the scene, the clock, input and the quitting flag, so Build can be called again
		// for a fresh game, as the tests do.
		Engine.Reset();
		// Registers the three placements and resets the listeners and the ad result to Finished.
		// The placements become ready one frame after the game calls Initialize.
		Advertisement.Setup("rewardedVideo", "Interstitialvideo", "banner");
		// Set before the first frame so that every Start sees the menu state.
		Static.gameState = Static.STATE_MENU;

		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		game = camera.AddComponent<main>();
		// The terrain sits on the camera because it compares tile ends with its own transform's z,
		// which is the camera's.
		var terrain = camera.AddComponent<InfiniteTerrain>();

		var torpedo = Make("torpedo");
		var player = torpedo.AddComponent<Player>();
		torpedo.AddComponent<BoxCollider>();
		// Four fish models, fish0 to fish3, hang under the torpedo. Fish looks up its Renderer in
		// Start, which runs on the first frame, after the Renderer has been added here.
		for (int i = 0; i < 4; i++) {
			var fish = Make("fish" + i, torpedo);
			fish.AddComponent<Fish>();
			fish.AddComponent<Renderer>();
		}
		// The fish are parented while the torpedo is still at the origin, so their local position
		// is zero and they follow it down to depth -14.
		torpedo.transform.position = new Vector3(0, -14, 0);

		canvas = Make("Canvas");
		var gameUI = Make("gameUI", canvas);
		player.inGameScoreTextObject = Label("inGameScoreText", gameUI);
		player.distanceTextObject = Label("distanceText", gameUI);
		player.hearts = Hearts(gameUI);
		player.swipeIcon = Make("swipeIcon", gameUI);

		var startMenu = Make("startMenu", canvas);
		Make("start", startMenu);
		game.starsCollectedText = Label("starsCollectedText", startMenu);
		game.fishName = Label("fishName", startMenu);
		game.fishCost = Label("fishCost", startMenu);
		game.fishBonus = Label("fishBonus", startMenu);
		game.buyButton = Make("buyButton", startMenu);
		game.prevFishButton = Make("prevFishButton", startMenu);
		game.nextFishButton = Make("nextFishButton", startMenu);
		game.hearts = Hearts(startMenu);
		game.fishesArray = Make("fishesArray", startMenu);
		for (int i = 0; i < 4; i++) Make("fish" + i, game.fishesArray);

		game.endGameButton = Make("endGameButton", canvas);
		game.distanceText = Label("distanceText", game.endGameButton);
		game.finCollected = Label("finCollected", game.endGameButton);
		game.finBonus = Label("finBonus", game.endGameButton);
		game.finTotal = Label("finTotal", game.endGameButton);
		// Five labels, top0 to top4, for the best distances.
		game.topsText = Enumerable.Range(0, 5).Select(i => Label("top" + i, game.endGameButton)).ToArray();
		game.contAdsGameButton = Make("contAdsGameButton", canvas);
		Make("ad", game.contAdsGameButton);
		Make("noad", game.contAdsGameButton);

		game.torpedo = torpedo;
		game.gameUI = gameUI;
		game.startMenu = startMenu;
		game.buySound = new AudioClip("buy");
		player.coin = new AudioClip("coin");
		player.boom = new AudioClip("boom");

		terrain.player = torpedo;
		terrain.tileLength = 50;
		terrain.terrains = new GameObject[3];
		// Three 50-long tiles sit at z 0, 50 and 100. Each has three coins, one per lane at x
		// -LINE_SIZE, 0 and LINE_SIZE and at local z 10, 22 and 34. Tile 1 also has a heart at
		// local z 45, which is world z 95.
		for (int t = 0; t < 3; t++) {
			var tile = terrain.terrains[t] = Make("floor" + t);
			tile.transform.position = new Vector3(0, -14, 50 * t);
			for (int i = 0; i < 3; i++) Pickup("floor_coin" + i, tile, new Vector3(Static.LINE_SIZE * (i - 1), 0, 10 + 12 * i));
			if (t == 1) Pickup("floor_heart", tile, new Vector3(0, 0, 45));
		}
		// Obstacle 0 is the rock that the tests' Hit copies. Only the crab gets MovingObstacle,
		// which makes placeObstacle put it beside the outer lanes rather than in one.
		var rock = Prefab("rock");
		var crab = Prefab("crab");
		crab.AddComponent<MovingObstacle>();
		terrain.obstacles = new[] { rock, crab };

		var bomber = Make("bomber").AddComponent<MineBomber>();
		bomber.player = torpedo;
		bomber.mines = new[] { Prefab("mine") };
		// Added to the inactive template, so Instantiate copies it onto each mine.
		bomber.mines[0].AddComponent<MineRoll>();
		// Kept inactive like a prefab, and given a one-second particle system that
		// ParticleSystemAutoDestroy can watch.
		bomber.splashparticles = Make("splash");
		bomber.splashparticles.SetActive(false);
		bomber.splashparticles.AddComponent<ParticleSystem>().duration = 1;
		bomber.splashparticles.AddComponent<ParticleSystemAutoDestroy>();
		bomber.sound = new AudioClip("splash");
		return game;
	}

	static GameObject Make(string name, GameObject parent = null) {
		var g = new GameObject(name);
		// A null parent leaves the object at the root of the scene.
		g.transform.parent = parent?.transform;
		return g;
	}

	// A text that ToonText writes to, with the child text under it.
	static GameObject Label(string name, GameObject parent) {
		var g = Make(name, parent);
		g.AddComponent<Text>();
		g.AddComponent<ToonText>();
		// The shadow is child 0; Look and the tests read its colour as the label's colour.
		Make("shadow", g).AddComponent<Text>();
		return g;
	}

	static GameObject[] Hearts(GameObject parent) => Enumerable.Range(0, 4).Select(i => Make("heart" + i, parent)).ToArray();

	static void Pickup(string name, GameObject tile, Vector3 at) {
		var g = Make(name, tile);
		g.transform.localPosition = at;
		g.AddComponent<BoxCollider>();
	}

	// An obstacle at the fish's depth, kept inactive as the editor keeps a prefab.
	static GameObject Prefab(string name) {
		var g = Make(name);
		// Depth -14 matches the torpedo. placeObstacle takes y from here and only sets x and z.
		g.transform.position = new Vector3(0, -14, 0);
		g.AddComponent<SeaObject>();
		g.AddComponent<BoxCollider>();
		g.SetActive(false);
		return g;
	}

	public static void Run(int frames) {
		// Stops early once the game has quit, so no frame runs after OnApplicationQuit.
		for (int i = 0; i < frames && !Application.quitting; i++) Engine.Frame();
	}

	public static void Key(string key) {
		// Engine.Frame clears input at its end, so the key counts as released in exactly the one
		// frame that follows.
		Input.ReleaseKey(keys[key]);
		Run(1);
	}

	// A finger down in the middle of an 800 x 600 screen, lifted 200 pixels away four frames later.
	public static void Swipe(string direction) {
		// The middle of an 800 x 600 screen. For "left" the finger lifts at (200, 300, 0).
		var middle = new Vector3(400, 300, 0);
		Input.Mouse(true, middle);
		// Four frames, 0.08 seconds of game time, pass with the finger down before it lifts.
		Run(4);
		Input.Mouse(false, middle + swipes[direction]);
		Run(1);
	}

	// Each button and what Unity's Button would call on a click.
	static Dictionary<string, (GameObject button, Action click)> Buttons() => new() {
		["start"] = (game.startMenu.transform.Find("start").gameObject, game.startGame),
		["buy"] = (game.buyButton, game.buyFish),
		["prev"] = (game.prevFishButton, game.prevFish),
		["next"] = (game.nextFishButton, game.nextFish),
		["end"] = (game.endGameButton, game.endGame),
		["ad"] = (game.contAdsGameButton.transform.Find("ad").gameObject, game.showAds),
		["noad"] = (game.contAdsGameButton.transform.Find("noad").gameObject, game.notShowAds) };

	public static bool Click(string name) {
		// An unknown name throws here, which is why Do checks the name first.
		var (button, click) = Buttons()[name];
		// A hidden button, or one under a hidden parent, is reported and not clicked.
		if (!button.activeInHierarchy) {
			Console.WriteLine(name + " is not shown");
			return false;
		}
		click();
		return true;
	}

	/// <summary>
	/// Walks depth first, each object before its children. An object that is not active itself is
	/// skipped together with its whole subtree.
	/// </summary>
	static IEnumerable<GameObject> Shown(GameObject g) =>
		g.activeSelf ? Enumerable.Range(0, g.transform.childCount).SelectMany(i => Shown(g.transform.GetChild(i).gameObject)).Prepend(g) : [];

	public static void Look() {
		var shown = Shown(canvas).ToList();
		foreach (var g in shown.Where(g => g.GetComponent<ToonText>() != null)) {
			var color = g.transform.GetChild(0).GetComponent<Text>().color;
			// White prints no mark and red prints "(red)". Any other colour prints its RGB bytes
			// in hex, truncated: (0.5, 0, 0) gives 127, so " (#7F0000)".
			var mark = color == Color.red ? " (red)" : color == Color.white ? "" : $" (#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2})";
			Console.WriteLine($"{g.name}: {g.GetComponent<Text>().text}{mark}");
		}
		Console.WriteLine("buttons: " + string.Join(" ", Buttons().Where(b => b.Value.button.activeInHierarchy).Select(b => b.Key)));
		if (shown.Any(g => g.name == "swipeIcon")) Console.WriteLine("swipe hint shown");
		// Counts every shown object whose name starts with heart, from the run's UI or the start
		// menu, whichever is shown.
		Console.WriteLine("hearts: " + shown.Count(g => g.name.StartsWith("heart")));
		// Prints the current fish's position and whether its blink is running.
		var fish = game.torpedo.GetComponent<Player>().getCurrentFish();
		Console.WriteLine($"fish: {fish.name} at {fish.transform.position}{(fish.GetComponent<Fish>().Started ? ", blinking" : "")}");
	}

	public static void Do(string line) {
		// Extra spaces are dropped. The argument counts only when there are exactly two words, so
		// "run 50" runs 50 frames while "run" or "run 5 6" are unknown commands.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string what = words.Length == 2 ? words[1] : "";
		switch (words.Length > 0 ? words[0] : "") {
			case "run" when int.TryParse(what, out int frames): Run(frames); break;
			case "key" when keys.ContainsKey(what): Key(what); break;
			case "swipe" when swipes.ContainsKey(what): Swipe(what); break;
			case "click" when Buttons().ContainsKey(what): Click(what); break;
			// Sends the pause and then, at once, the resume to every behaviour on an active
			// object.
			case "pause" when words.Length == 1:
				Engine.SendAll("OnApplicationPause", true);
				Engine.SendAll("OnApplicationPause", false);
				break;
			case "look" when words.Length == 1: Look(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}
}
