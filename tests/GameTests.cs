/*
 * Drives the example scene through Host as a player would, then checks what the game shows and
 * saves. Each test gets its own temporary PlayerPrefs file: Launch appends the given key=value
 * lines to it, rebuilds the scene with Host.Build and runs one frame so the menu is filled.
 * Clicks, keys, swipes and frame runs then advance the game at 0.02 seconds a frame. The checks
 * read UI texts, the torpedo's position and the saved lines. Host, Engine and the ads class keep
 * static state, so tests are not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene as a player would, with PlayerPrefs in a file of its own.
public class GameTests : IDisposable {
	/// <summary>
	/// A fresh, empty temporary file, so each test starts with nothing saved; Dispose deletes it.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();
	main game;
	Player player;
	InfiniteTerrain terrain;

	/// <summary>
	/// Every test starts launched. Calling Launch again appends more lines to the same file and
	/// rebuilds the scene over the old one.
	/// </summary>
	public GameTests() => Launch();

	public void Dispose() => File.Delete(prefs);

	void Launch(params string[] saved) {
		// Lines are written before PlayerPrefs.Open, whose cache refills on the next read, so the
		// first frame's Start sees them. Values from an earlier Launch stay in the file.
		File.AppendAllLines(prefs, saved);
		PlayerPrefs.Open(prefs);
		game = Host.Build();
		player = game.torpedo.GetComponent<Player>();
		terrain = Camera.main.GetComponent<InfiniteTerrain>();
		Host.Run(1);
	}

	static string Text(GameObject g) => g.GetComponent<Text>().text;
	/// <summary>
	/// A label's colour is read from its shadow, child 0.
	/// </summary>
	static bool Red(GameObject g) => g.transform.GetChild(0).GetComponent<Text>().color == Color.red;
	/// <summary>
	/// Reads the file, so it sees only what the game has saved.
	/// </summary>
	bool Saved(string line) => File.ReadAllLines(prefs).Contains(line);
	Vector3 Fish => game.torpedo.transform.position;
	/// <summary>
	/// The middle-lane coin of tile 0, at local z 10.
	/// </summary>
	GameObject Coin => terrain.terrains[0].transform.Find("floor_coin1").gameObject;
	GameObject[] Generated => UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name.StartsWith("tmp_")).ToArray();

	/// <summary>
	/// The console is restored even when the action throws.
	/// </summary>
	static string Output(Action act) {
		var console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { act(); } finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>
	/// Shows the object where the fish is and runs one frame, so Engine sees the boxes start to
	/// overlap and sends OnCollisionEnter to both. A hidden pickup that is shown again counts as a
	/// new contact.
	/// </summary>
	void Touch(GameObject thing) {
		thing.SetActive(true);
		thing.transform.position = Fish;
		Host.Run(1);
	}

	// A rock from the scene's obstacles, met where the fish is.
	void Hit() {
		// An active copy of the rock template, whose Awake runs. The tmp_ name lets Generated and
		// the cleanup at a new run find it.
		var rock = UnityEngine.Object.Instantiate(terrain.obstacles[0]);
		rock.name = "tmp_rock";
		rock.GetComponent<SeaObject>().setPlayer(game.torpedo);
		Touch(rock);
	}

	void Die() {
		// Thirty frames, 0.6 seconds, run between hits. With no lives left it does nothing.
		while (player.getLives() > 0) {
			Hit();
			Host.Run(30);
		}
	}

	[Fact]
	public void LaunchShowsTheMenuWithSavedStarsTheActiveFishAndTheBanner() {
		// Fish 3 is saved as owned and active. Its menu shows two hearts and no next button, since
		// it is the last fish.
		Launch("starsCollected_v0=120", "ownedFishesArr3_v0=1", "activeFishNum_v0=3");
		Assert.Equal("STARS 120", Text(game.starsCollectedText));
		Assert.Equal(("Tupik Fish", "YOUR", "Bonus 15%"), (Text(game.fishName), Text(game.fishCost), Text(game.fishBonus)));
		Assert.Equal(2, game.hearts.Count(h => h.activeSelf));
		Assert.True(game.prevFishButton.activeSelf);
		Assert.False(game.nextFishButton.activeSelf);
		Assert.True(game.startMenu.activeSelf && !game.gameUI.activeSelf);
		// The banner shows within 30 frames of launch.
		Assert.Contains("banner shown: banner", Output(() => Host.Run(30)));
	}

	[Fact]
	public void BrowsingTheShopShowsEachFishAndMakesAnOwnedOneActive() {
		// With fish 2 owned and 2000 stars, Coral Fish at 1500 is affordable and so not red, while
		// 20000 is red.
		Launch("starsCollected_v0=2000", "ownedFishesArr2_v0=1");
		Assert.False(game.prevFishButton.activeSelf);
		Host.Click("next");
		Assert.Equal(("Coral Fish", "Cost 1500 Stars", false), (Text(game.fishName), Text(game.fishCost), Red(game.fishCost)));
		Host.Click("next");
		Assert.Equal(("Sea Horse", "YOUR"), (Text(game.fishName), Text(game.fishCost)));
		Assert.True(Saved("activeFishNum_v0=2"));
		Host.Click("next");
		Assert.Equal(("Cost 20000 Stars", true), (Text(game.fishCost), Red(game.fishCost)));
		Assert.True(game.fishesArray.transform.Find("fish3").gameObject.activeSelf);
		// At the last fish the next button is hidden, so Click refuses. Calling nextFish directly
		// leaves the last fish shown.
		Assert.False(Host.Click("next"));
		game.nextFish();
		Assert.Equal("Tupik Fish", Text(game.fishName));
		// Three clicks and one direct call back from fish 3 end at fish 0, which hides prev and is
		// saved as active.
		for (int i = 0; i < 3; i++) Host.Click("prev");
		game.prevFish();
		Assert.Equal("Small Fish", Text(game.fishName));
		Assert.False(game.prevFishButton.activeSelf);
		Assert.True(Saved("activeFishNum_v0=0"));
	}

	[Fact]
	public void BuyingAFishTakesItsCostWhenTheStarsReach() {
		// 9000 stars less the cost of fish 2 leave 1000, so that fish costs 8000. Coral Fish at
		// 1500 then can't be bought, and buy plays no sound.
		Launch("starsCollected_v0=9000");
		Host.Click("next");
		Host.Click("next");
		Assert.Equal("sound: buy", Output(() => Host.Click("buy")).Trim());
		Assert.Equal(("STARS 1000", "YOUR", false), (Text(game.starsCollectedText), Text(game.fishCost), game.buyButton.activeSelf));
		Assert.True(Saved("ownedFishesArr2_v0=1") && Saved("starsCollected_v0=1000") && Saved("activeFishNum_v0=2"));
		Host.Click("prev");
		Assert.Equal("", Output(() => Host.Click("buy")));
		Assert.Equal(("STARS 1000", "Cost 1500 Stars"), (Text(game.starsCollectedText), Text(game.fishCost)));
		Assert.True(Saved("ownedFishesArr1_v0=0"));
	}

	[Fact]
	public void StartingARunShowsTheActiveFishAndClearsTheLastRun() {
		Launch("ownedFishesArr3_v0=1", "activeFishNum_v0=3");
		Host.Click("start");
		Assert.True(game.gameUI.activeSelf && !game.startMenu.activeSelf);
		Assert.Equal("fish3", player.getCurrentFish().name);
		Assert.Equal(2, player.hearts.Count(h => h.activeSelf));
		var heart = terrain.terrains[1].transform.Find("floor_heart").gameObject;
		// 345 frames is 6.9 seconds of swimming. By then tile 0 has moved ahead, obstacles have
		// been placed and the middle-lane heart has been taken.
		Host.Run(345);
		Assert.NotEqual(0f, terrain.terrains[0].transform.position.z);
		Assert.NotEmpty(Generated);
		Assert.False(heart.activeSelf);
		// startGame called directly clears the tmp_ obstacles, the score and the tile positions,
		// and shows the heart again, while the bomber stays.
		game.startGame();
		Host.Run(1);
		Assert.Empty(Generated);
		Assert.Equal(("STARS 0", 0f), (Text(player.inGameScoreTextObject), terrain.terrains[0].transform.position.z));
		Assert.True(heart.activeSelf && terrain.terrains[2] && GameObject.FindObjectsOfType<GameObject>().Any(g => g.name == "bomber"));
	}

	[Fact]
	public void SwimmingSpeedsUpToTheCapWithTheCameraAndDistanceFollowing() {
		Host.Click("start");
		Assert.True(player.swipeIcon.activeSelf);
		// By 320 frames the speed has reached its cap: 50 more frames cover 25 to 26 units, about
		// half a unit a frame. The camera sits 8 above and 6 behind the fish.
		Host.Run(320);
		float z = Fish.z;
		Host.Run(50);
		Assert.InRange(Fish.z - z, 25f, 26f);
		Assert.Equal(Fish + new Vector3(0, 8, -6), Camera.main.transform.position);
		Assert.Equal("DISTANCE " + player.getDistance(), Text(player.distanceTextObject));
		Assert.InRange(player.getDistance(), 80, 110);
		Assert.False(player.swipeIcon.activeSelf);
		// The swipe hint shows on runs one to three. After a relaunch from the same file the
		// fourth run has none, so the count is kept across launches.
		for (int run = 2; run <= 3; run++) {
			game.endGame();
			Host.Click("start");
			Assert.True(player.swipeIcon.activeSelf);
			Host.Run(250);
		}
		Launch();
		Host.Click("start");
		Assert.False(player.swipeIcon.activeSelf);
	}

	[Fact]
	public void ArrowKeysAndSwipesChangeLanesJumpAndDive() {
		Host.Click("start");
		// One left key moves the fish one lane, to x -4.5, within 40 frames; two right swipes then
		// reach 4.5.
		Host.Key("left");
		Host.Run(40);
		Assert.Equal(-4.5f, Fish.x, 0.01f);
		Host.Swipe("right");
		Host.Swipe("right");
		Host.Run(40);
		Assert.Equal(4.5f, Fish.x, 0.01f);
		// A jump is 2.5 above the floor after 20 frames and back near -14 within 170. A down swipe
		// dives to -15.5.
		Host.Key("up");
		Host.Run(20);
		Assert.Equal(-11.5f, Fish.y, 0.06f);
		Host.Run(150);
		Assert.Equal(-14f, Fish.y, 0.11f);
		Host.Swipe("down");
		Host.Run(20);
		Assert.Equal(-15.5f, Fish.y, 0.06f);
	}

	[Fact]
	public void LanesStopAtTheOuterOnesAndNoJumpStartsMidJump() {
		Host.Click("start");
		// A second left press in the outer lane keeps the fish at -4.5. A down press during a jump
		// never takes it below the floor.
		Host.Key("left");
		Host.Key("left");
		Host.Run(40);
		Assert.Equal(-4.5f, Fish.x, 0.01f);
		Host.Key("up");
		Host.Run(20);
		Host.Key("down");
		float lowest = Fish.y;
		for (int i = 0; i < 200; i++) {
			Host.Run(1);
			lowest = Math.Min(lowest, Fish.y);
		}
		Assert.InRange(lowest, -14.11f, -11f);
	}

	[Fact]
	public void PickingUpAStarScoresAndAHeartAddsALife() {
		Host.Click("start");
		// The coin at z 10 is met within the first 160 frames. By frame 360 the heart at z 95 has
		// raised the default fish's lives to 2.
		Host.Run(20);
		Assert.Contains("sound: coin", Output(() => Host.Run(140)));
		Assert.Equal("STARS 1", Text(player.inGameScoreTextObject));
		Host.Run(200);
		Assert.Equal(2, player.getLives());
		Assert.Equal(2, player.hearts.Count(h => h.activeSelf));
	}

	[Fact]
	public void HeartsCapLivesAtFour() {
		Host.Click("start");
		var heart = terrain.terrains[1].transform.Find("floor_heart").gameObject;
		// Five touches of the heart still leave four lives.
		for (int i = 0; i < 5; i++) Touch(heart);
		Assert.Equal(4, player.getLives());
		Assert.Equal(4, player.hearts.Count(h => h.activeSelf));
	}

	[Fact]
	public void HittingAnObstacleCostsALifeThenTheLastEndsTheRun() {
		Launch("ownedFishesArr3_v0=1", "activeFishNum_v0=3");
		Host.Click("start");
		Host.Run(200);
		// The hit costs one of fish 3's two lives and starts the blink.
		Assert.Contains("sound: boom", Output(Hit));
		var fish = player.getCurrentFish();
		Assert.Equal(1, player.hearts.Count(h => h.activeSelf));
		Assert.True(fish.GetComponent<Fish>().Started);
		float z = Fish.z;
		// Within five frames the camera stops following. The fish stands still for the next 20
		// frames, then moves again, 2 to 2.3 units in 10 frames.
		Host.Run(5);
		Assert.NotEqual(Fish + new Vector3(0, 8, -6), Camera.main.transform.position);
		Host.Run(20);
		Assert.Equal(z, Fish.z);
		Host.Run(10);
		z = Fish.z;
		Host.Run(10);
		Assert.InRange(Fish.z - z, 2f, 2.3f);
		// Once the last life is gone, the rotation's z part reaches 0.7. The end panel shows
		// stars, bonus, total and the new best distance, and the ad offer shows rather than the
		// end button.
		Die();
		Host.Run(20);
		Assert.True(fish.transform.rotation.z >= 0.7f);
		Assert.Equal("Distance Bonus " + player.getDistance() / 20, Text(game.distanceText));
		Assert.Equal(("Stars Collected 1", "Bonus 15%"), (Text(game.finCollected), Text(game.finBonus)));
		Assert.Equal("Total " + (1 + player.getDistance() / 20) + " Stars", Text(game.finTotal));
		// D6 pads the distance to six digits, so 42 gives "000042".
		Assert.Equal(player.getDistance().ToString("D6"), Text(game.topsText[0]));
		Assert.True(game.contAdsGameButton.activeSelf && !game.endGameButton.activeSelf);
	}

	[Fact]
	public void TheBlinkSwitchesTheModelOffAndOnForOneSecond() {
		Launch("ownedFishesArr3_v0=1", "activeFishNum_v0=3");
		Host.Click("start");
		Hit();
		var model = player.getCurrentFish().GetComponent<Renderer>();
		// Sample i comes after i + 2 Fish updates since the hit, because Touch's frame already ran
		// one. At i = 2, blinkTime is 0.08 and (int)0.8 = 0, which is even, so the model is
		// hidden. Each fifth sample adds 0.1 and flips it. At i = 47 the time is 0.98, still
		// blinking; three more frames pass one second.
		var seen = Enumerable.Range(0, 48).Select(i => { Host.Run(1); return model.enabled; }).ToList();
		Assert.Equal(new[] { false, true, false, true }, seen.Where((on, i) => i % 5 == 2).Take(4));
		Assert.Contains(false, seen.Skip(40));
		Host.Run(3);
		Assert.True(model.enabled && !player.getCurrentFish().GetComponent<Fish>().Started);
	}

	[Fact]
	public void OneObstacleCostsOneLifeHoweverOftenItTouches() {
		Launch("ownedFishesArr3_v0=1", "activeFishNum_v0=3");
		Host.Click("start");
		Hit();
		var rock = Generated.Single();
		Host.Run(30);
		// The fish is set 3 behind the same rock and touched again three times, yet only one life
		// is lost.
		for (int i = 0; i < 3; i++) {
			game.torpedo.transform.position = rock.transform.position + new Vector3(0, 0, -3);
			Host.Run(1);
			Touch(rock);
		}
		Assert.Equal(1, player.getLives());
	}

	[Fact]
	public void TheTopFiveTakesTheNewDistanceAboveATieAndShiftsTheRestDown() {
		// The run ends at distance 20, tied with two saved entries. It goes in above both, at
		// index 1, takes the checked colour, and the 5 drops off the list.
		Launch("tops0_v0=40", "tops1_v0=20", "tops2_v0=20", "tops3_v0=10", "tops4_v0=5");
		Host.Click("start");
		while (player.getDistance() < 20) Host.Run(1);
		Die();
		Assert.Equal(new[] { "000040", "000020", "000020", "000020", "000010" }, game.topsText.Select(Text));
		Assert.Equal(1, Array.FindIndex(game.topsText, t => t.transform.GetChild(0).GetComponent<Text>().color == new Color32(0, 234, 255, 255)));
	}

	[Fact]
	public void EndingARunAddsTheStarsWithTheFishBonusAndEveryFourthShowsAnAd() {
		Launch("ownedFishesArr3_v0=1", "activeFishNum_v0=3");
		Host.Click("start");
		// 20 coins plus fish 3's 15% bonus give 20 + 3 = 23 stars; distance / 20 is still 0 this
		// early.
		for (int i = 0; i < 20; i++) Touch(Coin);
		Die();
		Assert.Equal("Total 23 Stars", Text(game.finTotal));
		Host.Click("noad");
		Assert.DoesNotContain("Interstitialvideo", Output(() => Host.Click("end")));
		Assert.Equal("STARS 23", Text(game.starsCollectedText));
		Assert.True(game.startMenu.activeSelf && !game.gameUI.activeSelf && Saved("starsCollected_v0=23"));
		// Counting the first run, which ended through the end button, only the fourth run ends
		// with the interstitial.
		for (int run = 2; run <= 4; run++) {
			Host.Click("start");
			string output = Output(game.endGame);
			Assert.Equal(run == 4, output.Contains("ad shown: Interstitialvideo"));
		}
	}

	[Fact]
	public void AFinishedRewardedAdBringsTheFishBackWithOneLife() {
		// The saved tops are low, so the run's distance goes first and the rest shift down one.
		// Two deaths in the same run add only one entry.
		Launch("tops0_v0=5", "tops1_v0=4", "tops2_v0=3", "tops3_v0=2", "tops4_v0=1");
		Host.Click("start");
		Host.Run(100);
		Die();
		// A finished ad brings back one life a frame later, when the finish callback runs. The
		// fish then swims on at the floor depth.
		Host.Click("ad");
		Host.Run(1);
		Assert.Equal(1, player.getLives());
		Assert.Equal(1, player.hearts.Count(h => h.activeSelf));
		Assert.False(game.contAdsGameButton.activeSelf);
		float z = Fish.z;
		Host.Run(40);
		Assert.True(Fish.z > z && Fish.y == -14f);
		Die();
		Assert.True(game.endGameButton.activeSelf && !game.contAdsGameButton.activeSelf);
		Assert.Equal(new[] { "000005", "000004", "000003", "000002" }, game.topsText.Skip(1).Select(Text));
	}

	[Theory]
	[InlineData(ShowResult.Skipped)]
	[InlineData(ShowResult.Failed)]
	public void ASkippedOrFailedRewardedAdEndsTheRun(ShowResult result) {
		// The result is read when the ad's finish callback runs, one frame after Show.
		Advertisement.result = result;
		Host.Click("start");
		Die();
		Host.Click("ad");
		Host.Run(1);
		Assert.True(game.startMenu.activeSelf && !game.gameUI.activeSelf);
	}

	[Fact]
	public void DecliningShowsTheEndButtonAndAnAdErrorEndsTheRun() {
		Host.Click("start");
		// An ad error during a run leaves the run going; after declining the ad, an error ends it.
		game.OnUnityAdsDidError("banner failed");
		Assert.True(game.gameUI.activeSelf && !game.startMenu.activeSelf);
		Die();
		Host.Click("noad");
		Assert.True(game.endGameButton.activeSelf && !game.contAdsGameButton.activeSelf);
		game.OnUnityAdsDidError("no fill");
		Assert.True(game.startMenu.activeSelf && !game.endGameButton.activeSelf);
	}

	[Fact]
	public void NoInterstitialEndsARunInWhichARewardedAdWasWatched() {
		// Three runs ended at once make the fourth an ad run. Yet because a rewarded ad was
		// watched in it, ending it shows no interstitial.
		for (int run = 1; run <= 3; run++) {
			Host.Click("start");
			game.endGame();
		}
		Host.Click("start");
		Die();
		Host.Click("ad");
		Host.Run(1);
		Die();
		Assert.DoesNotContain("Interstitialvideo", Output(() => Host.Click("end")));
	}

	[Fact]
	public void MinesDropOnlyInTheSecondHalfOfEachCycleAndFallToTheFloor() {
		Launch("ownedFishesArr3_v0=1", "activeFishNum_v0=3");
		Host.Click("start");
		// No mine drops in the first 9.9 seconds, but one splashes within the next 2.4. It lands
		// in a lane, sheds its splash child and rests at -14 within 60 more frames.
		Host.Run(495);
		Assert.DoesNotContain(Generated, g => g.name.StartsWith("tmp_gen_minebomber"));
		Assert.Contains("sound: splash", Output(() => Host.Run(120)));
		var mine = Generated.First(g => g.name.StartsWith("tmp_gen_minebomber"));
		Assert.Contains(mine.transform.position.x, new[] { -4.5f, 0, 4.5f });
		Assert.NotNull(mine.transform.Find("splash"));
		Host.Run(60);
		Assert.Equal(-14f, mine.transform.position.y);
		Assert.Null(mine.transform.Find("splash"));
	}

	[Fact]
	public void NoMinesDropOnceTheLivesAreGone() {
		Host.Click("start");
		// After 8 seconds of swimming and then death, 16 more seconds bring no splash.
		Host.Run(400);
		Die();
		Assert.DoesNotContain("sound: splash", Output(() => Host.Run(800)));
	}

	[Fact]
	public void PassedFloorTilesMoveAheadWithObstaclesThatAreRemovedBehindTheFish() {
		Host.Click("start");
		Touch(Coin);
		Assert.False(Coin.activeSelf);
		// With the fish at z 60, the camera sits 6 behind at 54, past tile 0's end at 50. That
		// tile moves to 100 + 50 = 150 with its coin shown again and one obstacle within its
		// length.
		game.torpedo.transform.position = new Vector3(0, -14, 60);
		Host.Run(1);
		Assert.Equal(150f, terrain.terrains[0].transform.position.z);
		Assert.True(Coin.activeSelf);
		var obstacle = Generated.Single();
		Assert.InRange(obstacle.transform.position.z, 150f, 199f);
		GameObject crab = null;
		// Steps ahead tile by tile until a crab shows more than 40 beyond the fish. It starts at x
		// ±7, which is LINE_SIZE 4.5 plus 2.5, and moves 1 toward the lanes in five frames.
		for (int tile = 2; crab == null; tile++) {
			game.torpedo.transform.position = new Vector3(0, -14, 10 + 50 * tile);
			Host.Run(1);
			crab = Generated.FirstOrDefault(g => g.name == "tmp_crab" && g.transform.position.z > Fish.z + 40);
		}
		float side = crab.transform.position.x;
		Assert.Equal(7f, Math.Abs(side));
		game.torpedo.transform.position = crab.transform.position + new Vector3(-side, 0, -28);
		Host.Run(5);
		Assert.Equal(Math.Abs(side) - 1, Math.Abs(crab.transform.position.x), 0.01f);
		// Moving the fish 40 further puts the crab behind it, and it is gone within 60 frames.
		game.torpedo.transform.position += new Vector3(0, 0, 40);
		Host.Run(60);
		Assert.False(crab);
	}

	[Fact]
	public void ProgressIsSavedOnPauseAndQuitAndLoadedAtLaunch() {
		// Buying Coral Fish for 1500 leaves 500 stars.
		Launch("starsCollected_v0=2000");
		Host.Click("next");
		Host.Click("buy");
		Host.Click("start");
		Host.Run(150);
		Die();
		int distance = player.getDistance();
		// The file is deleted before both pause and escape, so each check sees only what that
		// event saved; escape quits the game.
		File.Delete(prefs);
		Host.Do("pause");
		Assert.True(Saved("tops0_v0=" + distance));
		File.Delete(prefs);
		Host.Key("escape");
		Assert.True(Application.quitting);
		Launch();
		Assert.Equal(("STARS 500", "Coral Fish", "YOUR"), (Text(game.starsCollectedText), Text(game.fishName), Text(game.fishCost)));
		Host.Click("start");
		Die();
		Assert.Equal(distance.ToString("D6"), Text(game.topsText[0]));
	}

	[Fact]
	public void LoadKeepsTheFirstFishOwned() {
		Launch("ownedFishesArr0_v0=0");
		Assert.Equal("YOUR", Text(game.fishCost));
		Assert.False(game.buyButton.activeSelf);
	}
}
