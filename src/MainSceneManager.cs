/*
 * Runs one play session of the main scene. Awake sets everything up in one pass: banner ads unless
 * RemoveAds is set, resumed music, a color theme chosen from the play count, the player and first
 * enemy, screen-based scaling and randomly placed decor. While gameState is "Playing", Update
 * spawns combo objects on a timer, raising level with each one, and turns the first touch's swipe
 * into touchCharacter. Score, coins, enemy and the combo pool are static so HoodieController and
 * ComboManager can use them. GameOver records the score and loads the game-over scene one second
 * later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainSceneManager : MonoBehaviour {
	/// <summary>
	/// Swipe direction for the current frame: -1 none, 0 up, 1 down, 2 left, 3 right.
	/// </summary>
	public static int touchCharacter;
	/// <summary>
	/// Recomputed in Awake as 96 * (height * 640) / (width * 960). A 640-wide, 960-high screen
	/// gives 96, and a 1080-by-1920 screen gives about 113.8.
	/// </summary>
	public static float baseSpeed = 2.5f;
	/// <summary>
	/// Round state as a string: "Playing" from Awake, "Fading" after GameOver, and "GameOver" once
	/// fading and the camera reports saturated.
	/// </summary>
	public static string gameState;
	public static int heartTobeDestroyed;
	
	//Sound
	//--------------
	[Header ("Sound ------------------------------------")]
	[Header ("Ads --------------------------------------")]
	public AudioSource[]	audios;
	public AudioClip[]		playerWhips;
	public AudioClip[]		enemyAttack;
	public AudioClip[]		coinPour;
	public AudioClip[]		playerPunches;
	public AudioClip[]		playerHurts;
	public AudioClip		gameOver;

	//Music 	
	private AudioSource	bgMusic;
	
	//Pixelate
	//----------------------------
	[Header ("Pixelate ---------------------------------")]
	public static int cellSize;
	public static float pixelSize;
	public static int widthPixel;
	
	//Materials
	//----------------
	[Header ("Materials --------------------------------")]
	public Material playerMat;
	public Material unlitTextureMat;
	public Material mainColorMat;
	public Material extraColorMat;
	public Material whiteColorMat;
	public Material blackColorMat;
	public Material fxMat;
	
	[Header ("Colors --------------------------------")]
	public Color[] mainColors;
	public Color[] extraColors;
	public Color[] blackColors;
	public Color[] whiteColors;
	public Color[] skyColors;
	
	
	//Texture
	//---------------
	[Header ("Textures --------------------------------")]
	public Texture2D[] playerTexture;
	public Texture2D[] decorTexturePrefab;
	/// <summary>
	/// Two textures picked per theme in Awake: [0] is the main decor texture, also put on the
	/// ground, and [1] is the rarer alternate.
	/// </summary>
	private Texture2D[] decorTexture = new Texture2D[2];
	
	//References
	//------------------
	[Header ("Canvas ----------------------------------")]
	public Canvas myCanvas;
	
	//Camers
	//---------------
	[Header ("Camera ----------------------------------")]
	public Camera guiCamera;
	
	//Score
	//---------
	[Header ("Score -----------------------------------")]
	public Text scoreText;
	public static int scorePoint;
	public static bool newHiscore;
	/// <summary>
	/// Added to level for each spawned combo; Update sets it from the score.
	/// </summary>
	public static float deltaLevel;
	public static float deadLine;
	private float timer;
	
	//Combo
	//-------
	[Header ("Combos ----------------------------------")]
	public int maxCombos = 10;
	public float timeToSpawn = 1.5f;
	public float spawnRate = 0.5f;
	public float timeOut = 1.5f;
	public float minScale = 1.0f;
	public float maxScale = 5.0f;
	public int minDecor = 5;
	public int maxDecor = 10;
	/// <summary>
	/// Slots for spawned combos, indexed by comboCount and sized maxCombos in Awake.
	/// </summary>
	private GameObject[] comboObjs;
	/// <summary>
	/// Holds combo objects kept for reuse; SpawnCombo pops one before it creates a new one.
	/// </summary>
	public static Stack comboPool;
	public static int comboCount;
	public static float level;
	public Sprite[] bgSprites;
	public Sprite[] normalArrowSprites;
	public Sprite[] activeArrowSprites;
	public Image bgPrefab;
	public Image arrowPrefab;
	public GameObject comboPrefab;
	
	//Player & Enemy
	//-----------------
	[Header ("Player & Enemy --------------------------")]
	public GameObject[] players;
	public GameObject[] enemies;
	public Animator[] enemyParent;
	
	public Transform playerPos;
	public Transform enemyPos;
	
	public static int selectedPlayer;
	public static int selectedEnemy;
	public static GameObject player;
	public static GameObject enemy;
	
	public static int coinCount;
	public static int coinsEarned;
	public static int coinBalance;
	
	private HoodieController hoodieController;

	private int playTime;

	//Decors
	//--------------
	[Header ("Decor Objects ---------------------------")]
	public GameObject theSun;
	public Transform[] sunPos;
	
	public GameObject[] decorPrefabs;
	private GameObject[] decorObjects;
	public Transform[] decorPos;
	
	/// <summary>
	/// Indices into decorPos already taken, so no two decor objects share a spot.
	/// </summary>
	private int[] usingPos;
	
	//Ground
	//--------------
	[Header ("Ground ----------------------------------")]
	public GameObject ground;
	
	//FX
	//-----------------
	[Header ("FX --------------------------------------")]
	public Animator[] sparkleAnims;

    public ParticleSystem coinParticle;
	public Light flashLight;
	
	public Transform enemyFXPos;
	public Transform playerFXPos;
	
	public Animator coinEarn;
	
	public Animator[] heartAnims;
	
	public Transform linePos;
	
	public static ParticleSystem explosionParticle;
	public static ParticleSystem explosionParticle2;
	
	private bool saturated;
	
	/// <summary>
	/// Theme index used for every color array, playerTexture and decorTexturePrefab.
	/// </summary>
	public int selectedColor;
	private Vector2 startPos = new Vector2(0, 0);
	private Vector2 endPos = new Vector2(0, 0);
	private Vector2 deltaPos = new Vector2 (0, 0);

	private float timeToGC;
	/// <summary>
	/// Scales the coin award in HoodieController.AddCoin: with 10, each award is between 30 and
	/// 100.
	/// </summary>
	public static int coinAmount = 10;
	
	void Awake (){
		Resources.UnloadUnusedAssets ();
		// Resets time to normal speed, whatever value a previous scene left.
		Time.timeScale = 1;
		

		playTime = PlayerPrefs.GetInt ("PlayTime");

		// Ads appear only when the RemoveAds flag, which IAPManager writes, is 0. The Banner value
		// picked in the main menu chooses which banner provider is shown.
		if (PlayerPrefs.GetInt("RemoveAds") == 0){
			//-----------------
			if (PlayerPrefs.GetInt("Banner") == 1) {
				AdmobManager.banner.LoadAd(AdmobManager.adsRequest);
				AdmobManager.banner.Show ();
			} else {
				StartApp.StartAppWrapper.addBanner(StartApp.StartAppWrapper.BannerType.AUTOMATIC, StartApp.StartAppWrapper.BannerPosition.BOTTOM);
			}	
		}
		
		audios = GetComponents <AudioSource> ();
		int noMusic = PlayerPrefs.GetInt ("NoMusic");
		bgMusic = GameObject.FindGameObjectWithTag ("BGMusic").GetComponent <AudioSource> ();
		// Resumes the shared music at the position the previous scene saved, instead of restarting
		// it.
		bgMusic.time = MusicSingleton.musicPauseTime;
		bgMusic.volume = 1.0f;

		if (noMusic == 0) {
			bgMusic.Play ();
		} else {
			bgMusic.Pause();
		}
		
		//Color
		//--------
		if (playTime == 0) {
			selectedColor = 1;
		} else if (playTime == 1) {
			selectedColor = 0;
		} else {
			selectedColor = Random.Range (0, playerTexture.Length);
		}

		fxMat.SetColor ("_OutlineColor", extraColors [selectedColor]);
		// The count is saved at once, so the next load of this scene applies the next rule above.
		playTime ++;
		PlayerPrefs.SetInt ("PlayTime", playTime);

		//Camera
		myCanvas = (Canvas)FindObjectOfType (typeof(Canvas));
		
		//Player init
		//-----------------
		selectedPlayer = PlayerPrefs.GetInt ("SelectedCharacter");

		coinBalance = PlayerPrefs.GetInt ("CoinBalance");
		
		// Indexed by the saved SelectedCharacter, which is 0 if never saved, so players must cover
		// every saved value.
		player = (GameObject)Instantiate (players [selectedPlayer], Vector3.zero, Quaternion.identity);
		player.transform.position = playerPos.position;
		player.transform.rotation = playerPos.rotation;
		player.GetComponent <HoodieController>().lightColor = whiteColors [selectedColor];

		playerMat.SetTexture ("_MainTex", playerTexture [selectedColor]);
		playerMat.SetColor ("_RimColor", mainColors [selectedColor]);

		coinCount = 0;
		hoodieController = player.GetComponent <HoodieController>();
		
		//Enemy
		//--------
		selectedEnemy = 0;	
		// Each session starts with enemy 0; ChangeBoss moves on from there.
		InitEnemy ();
		
		//Pixelate
		//----------
		widthPixel = 160;
		// Screen.width / widthPixel is integer division, so a 1080-wide screen gives 6 before Ceil
		// runs, and Ceil keeps 6.
		cellSize = (int) Mathf.Ceil (Screen.width/widthPixel);
		pixelSize = 0.0046875f;
		
		gameState = "Playing";
		
		mainColorMat.SetColor ("_Color", mainColors [selectedColor]);
		extraColorMat.SetColor ("_Color", extraColors [selectedColor]);
		blackColorMat.SetColor ("_Color", blackColors [selectedColor]);
		whiteColorMat.SetColor ("_Color", whiteColors [selectedColor]);
		
		deadLine = guiCamera.WorldToViewportPoint(linePos.position).y;
		// The line's viewport height is stretched around 0.5 by 10.1 and shifted to 0.55. A line
		// at 0.48 gives 0.55 - 0.02 * 10.1 = 0.348; one at 0.5 gives 0.55.
		deadLine = 0.55f - (0.5f - deadLine) * 10.1f;
		
		level = 1;
		deltaLevel = 0.01f;
		
		//Calculate base speed
		baseSpeed = 96.0f * (Screen.height*640f) / (Screen.width*960f);

		timer = 0;
		comboCount = 0;
		// SpawnCombo writes comboObjs[comboCount] before incrementing it, so comboCount must stay
		// below maxCombos whenever a spawn happens.
		comboObjs = new GameObject[maxCombos];
		comboPool = new Stack ();
		
		//Sky background
		//-------------------------------------
		Camera.main.backgroundColor = skyColors [selectedColor];
		
		// Read once here; Update uses it to move from "Fading" to "GameOver".
		saturated = Camera.main.GetComponent <CameraController>().saturated;
		
		scorePoint = 0;
		scoreText.text = "0";
		newHiscore = false;
		
		//Texture for decor objects
		//-----------------------
		decorTexture[0] = decorTexturePrefab [selectedColor];
		// decorTexturePrefab holds two halves with one entry per theme. With 8 entries and theme
		// 2, indices 2 and 6 are used.
		decorTexture[1] = decorTexturePrefab [selectedColor + decorTexturePrefab.Length/2];
		
		//Create decorObjs
		//-----------------------
		int decorObjCount = Random.Range (minDecor, maxDecor);
		usingPos = new int[decorObjCount];
		decorObjects = new GameObject[decorObjCount];
		
		int pos = -1; 
		bool isUsed = true;
		for (int i = 0; i < decorObjCount; i ++) {
			float scale = Random.Range (minScale, maxScale);
			isUsed = true;
			// Draws spots again until one differs from every spot taken by earlier decor objects.
			while (isUsed) {
				pos = Random.Range (0, decorPos.Length);
				isUsed = false;
				for (int j = 0; j < i; j ++) {
					if (pos == usingPos[j]){
						isUsed = true;
					}
				}
			}
			usingPos[i] = pos;
			
			decorObjects[i] = (GameObject)Instantiate (decorPrefabs [Random.Range (0, decorPrefabs.Length)], decorPos [pos].position, Quaternion.Euler (-90, 0, 0));
			decorObjects [i].transform.localScale = new Vector3 (scale, scale, scale);
			// Parenting to the CameraRotator makes the decor move with that object's transform.
			decorObjects [i].transform.SetParent (GameObject.FindGameObjectWithTag ("CameraRotator").transform);
			
			// Reading material after assigning it gives this renderer its own copy, so setting the
			// texture next leaves unlitTextureMat itself unchanged.
			decorObjects [i].GetComponent <MeshRenderer> ().material = unlitTextureMat;
			
			// About 80% of decor objects get the main texture and the rest the alternate.
			if (Random.value < 0.8f) {
				decorObjects [i].GetComponent <MeshRenderer> ().material.SetTexture ("_MainTex", decorTexture [0]);
			} else {
				decorObjects [i].GetComponent <MeshRenderer> ().material.SetTexture ("_MainTex", decorTexture [1]);
			}
		}
		
		theSun.transform.position = sunPos [Random.Range (0, sunPos.Length)].position;
		
		ground.GetComponent <MeshRenderer> ().materials [1].SetTexture ("_MainTex", decorTexture [0]);
		explosionParticle = GameObject.FindGameObjectWithTag ("explosionParticle").GetComponent <ParticleSystem>();
		explosionParticle2 = GameObject.FindGameObjectWithTag ("explosionParticle2").GetComponent <ParticleSystem>();
		
		// With the integer cellSize above, a 1080-wide screen gives 600 pixels per unit.
		myCanvas.referencePixelsPerUnit = 100 * cellSize;

		// ComboManager reads the player and enemy through statics, and ChangeBoss refreshes them.
		ComboManager.enemy = enemy;
		ComboManager.player = player;
	}

	void InitEnemy(){
		enemy = enemies [selectedEnemy];
		enemy.SetActive (true);
		enemy.transform.position = enemyPos.position;
		enemy.transform.rotation = enemyPos.rotation;
	}

	public void ChangeBoss(){
		//Sparkle
		//----------------
		hoodieController.SparkleAtEnemy ();

		//Active new enemy
		selectedEnemy ++;
		// selectedEnemy now names the next entry, so enemies and enemyParent need one more entry
		// for each boss change.
		enemies [selectedEnemy].SetActive (true);
		enemy = enemies [selectedEnemy];
		enemy.transform.position = enemyPos.position;
		enemy.transform.rotation = enemyPos.rotation;

		//Disappear or Appear
		enemyParent [selectedEnemy - 1].SetTrigger ("Disappear");
		enemyParent [selectedEnemy].SetTrigger ("Appear");

		//Update enemy
		ComboManager.enemy = enemy;
		ComboManager.player = player;

		//Disable old boss
		//-----------------------
		StartCoroutine (DisableOldBoss (0.25f));
	}

	IEnumerator DisableOldBoss(float delayTime){
		yield return new WaitForSeconds (delayTime);
		// The old enemy stays active for 0.25 s after its Disappear trigger. The index is read
		// when the coroutine resumes.
		enemies [selectedEnemy - 1].SetActive (false);
	}
	
	void Update(){
		// The fade ends only when the camera's saturated flag, read in Awake, is true; otherwise
		// the state stays "Fading".
		if (saturated && gameState == "Fading") {
			gameState = "GameOver";
		}
		
		if (gameState == "Playing") {
			// Scores below 150 give 0.0075 per spawn and higher scores 0.005. For example, ten
			// early spawns take level from 1 to 1.075.
			if (scorePoint < 50) {
				deltaLevel = 0.0075f;
			} else if (scorePoint < 150) {
				deltaLevel = 0.0075f;
			} else {
				deltaLevel = 0.005f;
			}
			//Spawn
			//-----------------
			timer += Time.deltaTime;
			// After timeToSpawn seconds, each frame spawns with chance spawnRate, and timeOut
			// forces a spawn. With both defaults at 1.5, the first frame at or past 1.5 s always
			// spawns.
			if (timer >= timeToSpawn){
				if (Random.value > 1.0f - spawnRate || timer >= timeOut) {
					SpawnCombo ();
					timer = 0;
				}
			}
			//Touch
			//---------------
			CheckTouch ();
		}		
		
		// "##,0" groups thousands and still shows a single 0, so 1234 becomes "1,234".
		scoreText.text = scorePoint.ToString ("##,0");

		timeToGC += Time.deltaTime;
		// Forces a garbage collection about every 2 seconds, in every game state.
		if (timeToGC > 2.0f) {
			timeToGC = 0;
			System.GC.Collect ();
		}
	}
	
	void SpawnCombo(){
		// Uses a pooled combo when one is available. Either kind gets Init before use, and level
		// then rises by the current deltaLevel.
		if (comboPool.Count > 0) {
			comboObjs [comboCount] = (GameObject)comboPool.Pop ();
		} else {
			comboObjs [comboCount] = (GameObject)Instantiate (comboPrefab, new Vector3 (0, 0, 0), Quaternion.identity);
		}
		
		comboObjs [comboCount].SetActive (true);
		comboObjs [comboCount].GetComponent <ComboManager> ().Init();
		comboCount ++;
		level += deltaLevel;
	}
	
	void CheckTouch(){
		// Cleared on every call, so a direction lasts only for the frame in which its swipe ends.
		touchCharacter = -1;
		if (Input.touchCount > 0) {
			// Only the first touch is read: Began stores the start point and Ended compares
			// against it.
			Touch t = Input.touches [0];
			if (t.phase == TouchPhase.Began) {
				startPos = t.position;
			} else if (t.phase == TouchPhase.Ended) {
				endPos = t.position;
				deltaPos = endPos - startPos;
				// Any movement over 0.5 pixels counts; the larger axis wins and a tie counts as
				// vertical. Example: (100,100) to (160,120) has dx 60 > dy 20 and moves right,
				// giving 3.
				if (deltaPos.magnitude > 0.5f) {
					if (Mathf.Abs (deltaPos.x) > Mathf.Abs (deltaPos.y)) {
						if (endPos.x < startPos.x) {
							touchCharacter = 2; //left
						} else {
							touchCharacter = 3; //right
						}
					} else {
						if (endPos.y < startPos.y) {
							touchCharacter = 1; //down
						} else {
							touchCharacter = 0; //up
						}
					}
				}
			}
		}
	}
	
	public void GameOver(){
		
		// Slot 3 carries the game-over clip.
		audios [3].volume = 1.0f * (1 - SoundMusicManager.noSound);
		audios [3].clip = gameOver;
		audios [3].Play ();
		
		// "Fading" stops spawning and touch handling in Update.
		gameState = "Fading";
		
		
		//Check hiscore
		//-------------
		PlayerPrefs.SetInt ("Score", scorePoint);
		
		// Only a strictly higher score replaces HiScore; an equal score sets isHiscore to 0.
		if (scorePoint > PlayerPrefs.GetInt ("HiScore")) {
			PlayerPrefs.SetInt ("HiScore", scorePoint);
			PlayerPrefs.SetInt ("isHiscore", 1);
			
			newHiscore = true;
		} else {
			PlayerPrefs.SetInt ("isHiscore", 0);
		}
		
		// Started by name; the scene load happens inside it after one second.
		StartCoroutine ("GameOverScene");
	}
	
	IEnumerator GameOverScene(){
		//Ads on game over
		//-------------------

		if (PlayerPrefs.GetInt("RemoveAds") == 0){
			AdmobManager.banner.Hide();
			// Banners are hidden before leaving the scene, and with Banner 2 the bottom banner is
			// also removed.
			if (PlayerPrefs.GetInt("Banner") == 2) {
				StartApp.StartAppWrapper.removeBanner(StartApp.StartAppWrapper.BannerPosition.BOTTOM);
			}
		}
		
		yield return new WaitForSeconds (1.0f);
		
		// Saves the music position for the next scene, as the menu does.
		MusicSingleton.musicPauseTime = bgMusic.time;
		Application.LoadLevel ("gameOver");
	}
	
	public void Replay(){
		
		// Reloading runs Awake again, which resets score, coins and the combo pool and raises
		// PlayTime.
		Application.LoadLevel (Application.loadedLevelName);
	}
	
	public void LoadSelectCharacterLevel(){
		Application.LoadLevel ("characterSelect");
	}
	
	public void ResetPlayerPrefs(){
		// Zeroes scores, coins, purchase flags, unlocks and counters; NoMusic, Banner and
		// SelectedCharacter keep their values.
		PlayerPrefs.SetInt ("HiScore", 0);
		PlayerPrefs.SetInt ("isHiscore", 0);
		
		PlayerPrefs.SetInt ("CoinBalance", 0);
		
		PlayerPrefs.SetInt ("RemoveAds", 0);
		
		PlayerPrefs.SetInt ("UnlockCharacters", 0);
		PlayerPrefs.SetInt ("UnlockCharacter1", 0);
		PlayerPrefs.SetInt ("UnlockCharacter2", 0);
		PlayerPrefs.SetInt ("UnlockCharacter3", 0);
		PlayerPrefs.SetInt ("UnlockCharacter4", 0);
		PlayerPrefs.SetInt ("UnlockCharacter5", 0);
		PlayerPrefs.SetInt ("UnlockCharacter6", 0);
		PlayerPrefs.SetInt ("UnlockCharacter7", 0);
		
		PlayerPrefs.SetInt ("PlayTime", 0);
		PlayerPrefs.SetInt ("Session", 0);

		PlayerPrefs.SetInt ("Score", 0);
	}
	
	void Cheat(){
		PlayerPrefs.SetInt ("RemoveAds", 1);
		PlayerPrefs.SetInt ("UnlockCharacters", 1);
	}
}
