/*
 * Runs the game: it loads and saves progress in PlayerPrefs, drives the fish shop menu, starts and
 * ends runs, reads keys and swipes, and moves the player each physics step. Input in Update only
 * sets the lane and jump flags; FixedUpdate turns them into movement, and when the player reports
 * a collision it either resumes the run or shows the end screen and updates the distance table.
 * Unity Ads callbacks feed back into the run: a finished rewarded video revives the player, while
 * a skipped or failed one ends the run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;
using System.Collections;

public class main : MonoBehaviour, IUnityAdsListener {
	public GameObject torpedo, gameUI, startMenu, endGameButton, prevFishButton, nextFishButton, fishesArray, starsCollectedText, distanceText;
	public GameObject[] hearts;
	public GameObject fishName, fishCost, fishBonus, buyButton;
	public AudioClip buySound;
	public GameObject finCollected, finBonus, finTotal;
	public GameObject[] topsText;
	public GameObject contAdsGameButton;
	
	private Player player;
	private InfiniteTerrain iterrain;
	private Matrix4x4 matrixGui;
	private int curLine;
	private bool isJump, isDead;
	
	private float playerSpeed = 1f;
	private int mMessageIndex;
	private int maxFishes = 4;
	private int selFishNum;
	private Color oldCostCol;
	private bool showContAds = true;
	
	private int saveVer;
	/// <summary>
	/// These arrays are indexed by fish number and all hold four entries, matching maxFishes.
	/// </summary>
	private bool[] ownedFishesArr = {true,false,false,false};
	private int[] heartsArr = {1,1,1,2};
	private string[] namesArr = {"Small Fish",
								"Coral Fish",
								"Sea Horse",
								"Tupik Fish"	}; 
	private int[] costArr = {0,1500,8000,20000}; 
	private int[] bonusArr = {0,5,10,15}; 
	private int[] tops = new int[5];
	/// <summary>
	/// Holds the distance table as it was when the run started, so makeTops can rebuild from it.
	/// </summary>
	private int[] topsBeforeRun = new int[5];
	private int activeFishNum;
	private int starsCollected;
	private System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks & 0x0000FFFF);
	private float SWIM_DELAY = 10f;
	private float MAX_PLAYER_SPEED = 25f;
	private float PLAYER_Y = -14f;
	private readonly Vector2 mXAxis = new Vector2(1, 0);
    private readonly Vector2 mYAxis = new Vector2(0, 1);
	private const float mAngleRange = 30; // Swipe angle allowed to detect direction
    private const float mMinSwipeDist = 10.0f; // min distance for swipe to be registered
    private const float mMinVelocity = 100.0f; // min velocity for swipe to be registered
	private Vector2 mStartPosition;
    private float mSwipeStartTime;
	/// <summary>
	/// Stores coordinates passed to mouseUpEvent.
	/// </summary>
	private float mouseX = -1, mouseY = -1;
	private Transform camTransform;
    private float shakeDuration;
    private float shakeAmount = 0.7f;
    private float decreaseFactor = 1f;
    private Vector3 originalPos;
	private bool jumpUp = true, jumpDir = true;
	
	private string gameId = "YOUR_GAME_ID";
	
	private bool testMode = false;
	private string rewVideo = "rewardedVideo";
	private string intVideo = "Interstitialvideo";
	private string banner = "banner";
	private string currentAds = string.Empty;
	private bool canShowRewAds = false, canShowIntAds = false;
	private int endGameCounterAds;
	bool rewAdsShowed = false;
	/// <summary>
	/// The z position the fish must pass before a jump may go on to its next phase; 0 lets it
	/// continue at once.
	/// </summary>
	private float swimZDelay;
	
	void Awake() {
		// Progress is loaded here so activeFishNum is already set when Start copies it into
		// selFishNum.
		Load();
        Screen.sleepTimeout = -1;
		// With vSync disabled, targetFrameRate is what limits the frame rate.
		QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 45;
    }
	
	void OnApplicationQuit() {
        Save();
    }

    void OnApplicationPause(bool pauseStatus) {
        Save();
    }
	
	void Save() {
		// Every key carries the saveVer suffix, so changing saveVer makes the game read and write
		// a separate set of saved values.
		PlayerPrefs.SetInt("activeFishNum_v"+saveVer, activeFishNum);
		PlayerPrefs.SetInt("starsCollected_v"+saveVer, starsCollected);
		for(int i=0; i<ownedFishesArr.Length; i++) {
			PlayerPrefs.SetInt("ownedFishesArr" + i+"_v"+saveVer, ownedFishesArr[i] ? 1 : 0);
		}
		for(int i=0; i<tops.Length; i++) {
			PlayerPrefs.SetInt("tops"+i+"_v"+saveVer, tops[i]);
		}
		PlayerPrefs.Save();
	}
	
	void Load() {
		activeFishNum = PlayerPrefs.GetInt("activeFishNum_v"+saveVer , 0);
		starsCollected =  PlayerPrefs.GetInt("starsCollected_v"+saveVer, 0);
		for(int i=0; i<ownedFishesArr.Length; i++) {
			ownedFishesArr[i] =  PlayerPrefs.GetInt("ownedFishesArr" + i+"_v"+saveVer, 0) == 1;
		}
		// On a first launch GetInt returns 0 for every fish, so the first fish is forced to owned
		// to make sure there is always a fish to play.
		if(!ownedFishesArr[0]) {
			ownedFishesArr[0] = true;
		}
		for(int i=0; i<tops.Length; i++) {
			tops[i] = PlayerPrefs.GetInt("tops"+i+"_v"+saveVer, 0);
		}
	}

	// Use this for initialization
	void Start () {
		Advertisement.AddListener (this);
		Advertisement.Initialize (gameId, testMode);
		
		oldCostCol = fishCost.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color; 
		iterrain = Camera.main.GetComponent<InfiniteTerrain>();
		player = torpedo.GetComponent<Player>();
		iterrain.init();
		
		startCamera();
		applyBomber();
		
		iterrain.UpdateTerrainPositionsAndNeighbors();
		gameUI.SetActive(false);
		startMenu.SetActive(true);
		endGameButton.SetActive(false);
		contAdsGameButton.SetActive(false);
		camTransform = Camera.main.transform;
		
		selFishNum = activeFishNum;
		
		createFishes();
		// Adding zero only refreshes the stars label with the loaded total.
		addCollectedStars(0);
		
		nextFishButton.SetActive(selFishNum < maxFishes - 1);
		prevFishButton.SetActive(selFishNum != 0);
		
		StartCoroutine(ShowBannerWhenReady());
	}
	
	IEnumerator ShowBannerWhenReady () {
		// Polls every half second until the banner placement is ready.
		while (!Advertisement.IsReady(banner)) {
		yield return new WaitForSeconds(0.5f);
		}
		Advertisement.Banner.Show (banner);
	}

	public void buyFish() {
		if(starsCollected >= costArr[selFishNum]) {
			ownedFishesArr[selFishNum] = true;
			// Ownership is set before createFishes runs, so the menu shows the fish as owned and
			// hides the buy button.
			createFishes();
			activeFishNum = selFishNum;
			AudioSource.PlayClipAtPoint(buySound, Camera.main.transform.position);
			addCollectedStars(-costArr[selFishNum]);
		}
		Save();
	}

	public void prevFish() {
		if(selFishNum > 0) {
			selFishNum--;
			createFishes();
			// Moving onto an owned fish selects it for play; moving onto an unowned one leaves the
			// previous fish active.
			if(ownedFishesArr[selFishNum]) {
				activeFishNum = selFishNum;
				Save();
			}
		}
		prevFishButton.SetActive(selFishNum != 0);
		nextFishButton.SetActive(selFishNum < maxFishes - 1);
	}

	public void nextFish() {
		if(selFishNum < maxFishes - 1) {
			selFishNum++;
			createFishes();
		}
		if(ownedFishesArr[selFishNum]) {
			activeFishNum = selFishNum;
			Save();
		}
		prevFishButton.SetActive(selFishNum != 0);
		nextFishButton.SetActive(selFishNum < maxFishes - 1);
	}
	
	void addCollectedStars(int add) {
		starsCollected += add;
		starsCollectedText.GetComponent<ToonText>().setText("STARS " + starsCollected);
	}
	
	void makeHearts() {
		for(int i=0; i<hearts.Length; i++) {
			if(i<heartsArr[selFishNum]) {
				hearts[i].SetActive(true);
			} else {
				hearts[i].SetActive(false);
			}
		}
	}

	void createFishes() {
		Transform item;
		int i = 0;
		// Visits children named "fish0", "fish1" and so on until a name is missing, showing only
		// the selected fish.
		while((item=fishesArray.transform.Find("fish"+i))) {
			GameObject go = item.gameObject;
			if(i==selFishNum) {
				go.SetActive(true);
			} else {
				go.SetActive(false);
			}
			i++;
		}
		makeHearts();
		fishName.GetComponent<ToonText>().setText(namesArr[selFishNum]);
		if(ownedFishesArr[selFishNum]) {
			fishCost.GetComponent<ToonText>().setText("YOUR");
		} else {
			fishCost.GetComponent<ToonText>().setText("Cost " + costArr[selFishNum] + " Stars");
		}
		fishBonus.GetComponent<ToonText>().setText("Bonus " + bonusArr[selFishNum] + "%");
		// The price is drawn in red only when the fish is both unowned and unaffordable.
		if(starsCollected < costArr[selFishNum] && !ownedFishesArr[selFishNum]) {
			fishCost.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Color.red;
		} else {
			fishCost.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = oldCostCol;
		}
		if(ownedFishesArr[selFishNum]) {
			buyButton.SetActive(false);
		} else {
			buyButton.SetActive(true);
		}
	}
	
	void applyBomber() {
		int skillbomber = 0;
		// With skillbomber at 0 this gives distance 50 and time 2 s. Because skillbomber / 5 is
		// integer division, a value of 100 would give 30 and 0 s, and the clamps hold them at 30
		// and 1 s.
		Static.MINEDROP_DISTANCE = 50 - skillbomber / 5;
		if(Static.MINEDROP_DISTANCE<30) Static.MINEDROP_DISTANCE = 30;
		Static.MINEDROP_TIME = 2f - skillbomber / 50f;
		if(Static.MINEDROP_TIME<1) Static.MINEDROP_TIME = 1f;
	}
	
	void startCamera() {
		Camera.main.transform.position = new Vector3(20f, -8f, -17f);
	}

	public void startGame() {
		player.setCurrentFishNum(activeFishNum);
		player.setMaxLives(heartsArr[activeFishNum]);
		resetPlayer();
		Static.gameState = Static.STATE_RUN;
		gameUI.SetActive(true);
		startMenu.SetActive(false);
		endGameButton.SetActive(false);
		contAdsGameButton.SetActive(false);
		showContAds = true;
		rewAdsShowed = false;
		// This copy lets makeTops rebuild the table from the values held before the run.
		tops.CopyTo(topsBeforeRun, 0);
	}
	
	public void endGame() {
		int starsBonus = player.getInGameScore() + player.getDistance() / 20;
		// Adds bonusArr percent: 200 base stars with a 15 bonus gives 200 + (int)(2 * 15) = 230.
		// The same formula in FixedUpdate produces the total shown on the end screen.
		int totalStars = starsBonus + (int)(starsBonus / 100f * bonusArr[activeFishNum]);
		addCollectedStars(totalStars);
		resetPlayer();
		Static.gameState = Static.STATE_MENU;
		startCamera();
		gameUI.SetActive(false);
		startMenu.SetActive(true);
		endGameButton.SetActive(false);
		contAdsGameButton.SetActive(false);
		selFishNum = activeFishNum;
		createFishes();
		Save();

		endGameCounterAds ++;
		// An interstitial plays on every fourth finished run, but not in a run where a rewarded
		// video was shown.
		if(!rewAdsShowed && endGameCounterAds % 4 == 0 ) {
			currentAds = intVideo;
			Advertisement.Show(intVideo);
		}
	}
	
	void resetPlayer() {
		torpedo.transform.position = new Vector3(0, PLAYER_Y, 0);
		torpedo.transform.rotation = Quaternion.identity;
		Camera.main.transform.position = torpedo.transform.position;
		torpedo.SetActive(true);
		playerSpeed = 1;
		isJump = false;
		jumpUp = true;
		isDead = false;
		curLine = 0;
		swimZDelay = 0;
		posCamera();
		iterrain.setAllPos();
		// Destroys every object whose name starts with "tmp_", including mines from earlier runs.
		removeGenerated();
		player.newGame();
	}
	
	public void showAds() {
		if (canShowRewAds) {
			currentAds = rewVideo;
			Advertisement.Show (rewVideo); //rewardedVideo
			rewAdsShowed = true;
		} else {
			endGame();
		}
	}
	
	public void notShowAds() {
		contAdsGameButton.SetActive(false);
		endGameButton.SetActive(true);
	}
	
	public void mouseUpEvent(float x, float y) {
		mouseX = x;
		mouseY = y;
	}
	
	void Update() {
		if(Input.GetKeyUp(KeyCode.LeftArrow)) {
			// Lanes run from -1 to 1; each is LINE_SIZE wide in x once FixedUpdate applies it.
			if(curLine > -1) curLine --;
		}
		if(Input.GetKeyUp(KeyCode.RightArrow)) {
			if(curLine < 1) curLine ++;
		}
		// A new jump or dive can start only once the current one has finished.
		if(!isJump && Input.GetKeyUp(KeyCode.UpArrow)) {
			isJump = true;
			jumpUp = true;
			jumpDir = true;
		}
		if(!isJump && Input.GetKeyUp(KeyCode.DownArrow)) {
			isJump = true;
			jumpUp = true;
			jumpDir = false;
		}
		
		//SWIPE
		if(Input.GetMouseButtonDown(0)) {
			// Record start time and position
			mStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			mSwipeStartTime = Time.time;
		}
		
		if(Input.GetMouseButtonUp(0)) {
			// Figure out time delta
			float deltaTime = Time.time - mSwipeStartTime;
		
			// Get the end position and cacluate the distance
			Vector2 endPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			Vector2 swipeVector = endPosition - mStartPosition;
		
			// Determine if the swipe happens fast enough to preference
			float velocity = swipeVector.magnitude/deltaTime;

			if (velocity > mMinVelocity && swipeVector.magnitude > mMinSwipeDist) {
				// if so, compare the angle of swipe
				// to the vector that defines right swipe
				swipeVector.Normalize();
				float angleOfSwipe = Vector2.Dot(swipeVector, mXAxis);
				// The angle to the positive x axis is taken from the acos of the dot product of
				// unit vectors; under 30 degrees counts as right, over 150 as left.
				angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;
			
				// if the angle of swipe is less than certain angle, then right swipe
				if(angleOfSwipe < mAngleRange) {
					if(curLine < 1) curLine ++;
				}
				else if((180.0f - angleOfSwipe) < mAngleRange) {
					if(curLine > -1) curLine --;
				} else {
					// Swipes that are neither right nor left are tested against the y axis: within
					// 30 degrees of up starts a jump and within 30 degrees of down starts a dive.
					angleOfSwipe = Vector2.Dot(swipeVector, mYAxis);
					angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;
					if(!isJump) {
						if(angleOfSwipe < mAngleRange) {
							isJump = true;
							jumpUp = true;
							jumpDir = true;
							swimZDelay = 0;
						}
						else if((180.0f - angleOfSwipe) < mAngleRange) {
							isJump = true;
							jumpUp = true;
							jumpDir = false;
							swimZDelay = 0;
						} else {
							mMessageIndex = 0;
						}
					}
				}
			}
		}
	}

	void LateUpdate() {
		if(Input.GetKeyUp(KeyCode.Escape)) {
				Application.Quit();
		}
		
		if(Static.gameState != Static.STATE_RUN) return;
	}
	
	void FixedUpdate() {
		if(Static.gameState != Static.STATE_RUN) return;
		// While the shake lasts the camera is jittered around originalPos and the method returns
		// early, so the player does not move for those 0.5 seconds.
		if (shakeDuration > 0) {
			camTransform.position = originalPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
			shakeDuration -= Time.deltaTime * decreaseFactor;
			return;
		} else {
			shakeDuration = 0.0f;
			camTransform.position = originalPos;
		}
		
		// The speed cap grows with distance: at distance 1000 it is 25 + 5 = 30, and speed rises 4
		// units per second until it reaches the cap.
		float maxPlayerSpeed = MAX_PLAYER_SPEED + player.getDistance()/200f;
		if (playerSpeed < maxPlayerSpeed)
			playerSpeed += Time.deltaTime*4f;
		else
			playerSpeed = maxPlayerSpeed;
		
		
		if(!player.isAfterCollide()) {
			torpedo.transform.Translate(Vector3.forward * playerSpeed * Time.deltaTime);
			float newX = curLine * Static.LINE_SIZE;
			Vector3 fv = torpedo.transform.position;
			if(Mathf.Abs(torpedo.transform.position.x - newX) != 0)	{
				fv.x = newX;		
				// Lerping by 10 × deltaTime eases the fish into its lane over several steps.
				torpedo.transform.position = Vector3.Lerp(torpedo.transform.position, fv, 10f * Time.deltaTime);
			}
			//jump Z
			if(isJump && jumpDir) {
				// In the jump, the fish rises at 8 units per second to 2.5 above PLAYER_Y. When it
				// passes 2.45, swimZDelay is set 10 units ahead in z, so it stays up until it has
				// swum that far, then sinks and ends the jump at PLAYER_Y.
				if(swimZDelay - player.getCurrentFish().transform.position.z <=0) {
					if(jumpUp) {
						fv.y = PLAYER_Y + 2.5f;
					} else {
						fv.y = PLAYER_Y - 0.1f;
					}
					torpedo.transform.position = Vector3.MoveTowards(torpedo.transform.position, fv, 8f * Time.deltaTime);
					if(jumpUp) {
						player.getCurrentFish().transform.Rotate(Vector3.left, 120f * Time.deltaTime);
					} else {
						player.getCurrentFish().transform.Rotate(Vector3.right, 120f * Time.deltaTime);
					}
					if(jumpUp) {
						// The check uses 2.45 instead of 2.5 so the rise ends at the top even when
						// the height lands just short of the exact target.
						if (torpedo.transform.position.y >= PLAYER_Y + 2.45f) {
							jumpUp = false;
							swimZDelay = player.getCurrentFish().transform.position.z + SWIM_DELAY;
						}
					}
					if(!jumpUp) {
						if (torpedo.transform.position.y <= PLAYER_Y) {
							isJump = false;
							player.getCurrentFish().transform.rotation = Quaternion.identity;
						}
					}
				}
			}
			//jump Z backwards
			if(isJump && !jumpDir) {
				// The dive mirrors the jump: it sinks at 5 units per second to 1.5 below PLAYER_Y,
				// holds for 10 units of travel in z, then rises and ends at PLAYER_Y.
				if(swimZDelay - player.getCurrentFish().transform.position.z <=0) {
					if(jumpUp) {
						fv.y = PLAYER_Y - 1.5f;
					} else {
						fv.y = PLAYER_Y + 0.1f;
					}
					torpedo.transform.position = Vector3.MoveTowards(torpedo.transform.position, fv, 5f * Time.deltaTime);
					if(jumpUp) {
						player.getCurrentFish().transform.Rotate(Vector3.forward, 40f * Time.deltaTime);
					} else {
						player.getCurrentFish().transform.Rotate(Vector3.back, 40f * Time.deltaTime);
					}
					if(jumpUp) {
						if (torpedo.transform.position.y <= PLAYER_Y - 1.45f) {
							jumpUp = false;
							swimZDelay = player.getCurrentFish().transform.position.z + SWIM_DELAY;
						}
					}
					if(!jumpUp) {
						if (torpedo.transform.position.y >= PLAYER_Y) {
							isJump = false;
							player.getCurrentFish().transform.rotation = Quaternion.identity;
						}
					}
				}
			}
		} else if(!isDead) {
			// With lives left the run resumes at reduced speed 10.
			if(player.getLives() > 0) {
				playerSpeed = 10f;
				player.continueAfterCollision();
			} else {
				isJump = false;
				// The continue button is offered once per run, only while a rewarded video is
				// ready.
				if(showContAds && canShowRewAds && Advertisement.IsReady(rewVideo)) {
					contAdsGameButton.SetActive(true);
				} else {
					endGameButton.SetActive(true);
				}
				isDead = true;
				distanceText.GetComponent<ToonText>().setText("Distance Bonus " + player.getDistance() / 20);
				finCollected.GetComponent<ToonText>().setText("Stars Collected " + player.getInGameScore());
				finBonus.GetComponent<ToonText>().setText("Bonus " + bonusArr[activeFishNum] + "%");
				int starsBonus = player.getInGameScore() + player.getDistance() / 20;
				// Uses the same bonus formula as endGame, so the total shown here matches what is
				// added.
				int totalStars = starsBonus + (int)(starsBonus / 100f * bonusArr[activeFishNum]);
				finTotal.GetComponent<ToonText>().setText("Total " + totalStars + " Stars");
				makeTops();
			}
			shakeDuration = 0.5f;
			posCamera();
			// The shake is centred on the camera position after posCamera places it behind the
			// player.
			originalPos = Camera.main.transform.position;
		}
		posCamera();
	}
	
	void makeTops() {
		// Starts again from the table as it was when the run began, so a second death after a
		// continue replaces this run's entry instead of adding another.
		topsBeforeRun.CopyTo(tops, 0);
		for(int i=0; i<tops.Length;i++) {
			// "D6" pads values to six digits, so 42 is shown as 000042.
			topsText[i].GetComponent<ToonText>().setText(tops[i].ToString("D6"));
			topsText[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = new Color32(255, 174, 0, 255); 
		}
		for(int i=0; i<tops.Length;i++) {
			// The table is kept in descending order. With [500, 300, 200, 0, 0] and a distance of
			// 300, the loop stops at index 1, shifts the lower entries down to give [500, 300,
			// 300, 200, 0], and highlights the new entry in cyan.
			if(tops[i] <= player.getDistance()) {
				for(int j=tops.Length-1; j>i;j--) {
					if(j>0) tops[j] = tops[j-1];
					topsText[j].GetComponent<ToonText>().setText(tops[j].ToString("D6"));
				}
				tops[i] = player.getDistance();
				topsText[i].GetComponent<ToonText>().setText(tops[i].ToString("D6"));
				topsText[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = new Color32(0, 234, 255, 255); 
				break;
			}
		}
	}
	
	void posCamera() {
		Vector3 pos = new Vector3();
		pos.x = torpedo.transform.position.x;
		pos.y = -6f;
		// Places this object 6 units behind the player at a fixed height of -6.
		pos.z = torpedo.transform.position.z - 6f;

		transform.position = pos;
	}
	
	void removeGenerated() {
		GameObject[] gameObjects = FindObjectsOfType<GameObject>();
		foreach(GameObject go in gameObjects) {
			if(go.name.StartsWith("tmp_")) {
				Destroy(go);
			}
		}
	}
	
	int calcSpeed(int level) {
		// Gives 25 plus one for every 8 levels, capped at 35; for example, level 80 gives 35.
		int x = 25 + level / 8;
		if(x > 35) x = 35;
		return x;
	}
	
	
	
	//------------------------------------ADS SECTION
	
	public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
	{
		// currentAds tells the two placements apart, because only the rewarded video affects the
		// run.
		if(currentAds == rewVideo) {
			if (showResult == ShowResult.Finished)
			{
				// A completed rewarded video revives the player at speed 10 and returns it to lane
				// height. showContAds is cleared so no second continue is offered in the same run.
				isDead = false;
				player.respawnOnce();
				playerSpeed = 10f;
				contAdsGameButton.SetActive(false);
				showContAds = false;
				torpedo.transform.position = new Vector3(torpedo.transform.position.x, PLAYER_Y, torpedo.transform.position.z);
			}
			else if (showResult == ShowResult.Skipped)
			{
				endGame();
			}
			// The ad failed to finish due to an error.
			else if (showResult == ShowResult.Failed)
			{
				endGame();
				Debug.LogWarning("The ad did not finish due to an error.");
			}
			Debug.Log("rewVideo finished");
		} else {
			Debug.Log("intVideo finished");
		}
	}
	
	public void OnUnityAdsReady(string placementId)
	{
		if(placementId == rewVideo) {
			Debug.Log("rewADS is ready!");
			// These flags stay true once set; showAds and FixedUpdate check canShowRewAds before
			// offering or playing the rewarded video.
			canShowRewAds = true;
		}
		if(placementId == intVideo) {
			Debug.Log("intADS is ready!");
			canShowIntAds = true;
		}
	}

	//Implement IUnityAdsListener interface methods:
	public void OnUnityAdsDidError(string message)
	{
		// An ad error ends only a run whose fish has no lives left; a live run and the menu go on.
		if(isDead) endGame();
		Debug.LogWarning("Ads DidError");
	}
	
	public void OnUnityAdsDidStart(string placementId)
	{
		Debug.Log("Showing ADS");
	}
}
