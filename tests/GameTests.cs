/*
 * Plays the game's scenes through Program and Engine, and checks the results in PlayerPrefs,
 * loaded scene names, MainSceneManager's static fields and animator triggers. Every test starts
 * with Begin, and StartRun adds loading the main menu and pressing into the main scene. Arrow rows
 * are the objects tagged "Combo", and the lowest one by y is played next. PlayUntil swipes the
 * first arrow whose sprite name has no trailing "*", or steps the engine 0.02 seconds when no row
 * exists.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The jobs driven as the start drives them: its scenes, frames, swipes and button presses.
/// </summary>
public class GameTests {
	/// <summary>
	/// Seeding with 7 makes the random results (decor count, banner choice, rows) repeat from run
	/// to run. Clearing prefs and bannerShown keeps one test's state out of the next.
	/// </summary>
	static void Begin () {
		Random.InitState (7);
		PlayerPrefs.DeleteAll ();
		StartApp.StartAppWrapper.bannerShown = false;
		Scenes.Register ();
	}

	static void StartRun () {
		Begin ();
		Application.LoadLevel ("mainMenu");
		Program.Press ("LoadMainScene");
	}

	/// <summary>
	/// FindObjectOfType(Type) returns an Object, so the cast goes through object to reach T.
	/// </summary>
	static T Find<T> () {
		return (T)(object)Object.FindObjectOfType (typeof (T));
	}

	static AudioSource Music () {
		return GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource> ();
	}

	static GameObject Lowest () {
		// Null means no row exists yet, and PlayUntil waits a frame in that case.
		return GameObject.FindGameObjectsWithTag ("Combo").OrderBy (c => c.transform.position.y).FirstOrDefault ();
	}

	static string[] Arrows (GameObject row) {
		// Skip(1) drops the first Image found, which is the row's own when it has one, since
		// GetComponentsInChildren searches the object itself first. The names left are the arrows,
		// and a trailing "*" marks one as lit.
		return row.GetComponentsInChildren<Image> ().Skip (1).Select (a => a.sprite.name).ToArray ();
	}

	/// <summary>
	/// Swipes the next unlit arrow of the lowest row, or waits a frame for one, until done.
	/// </summary>
	static void PlayUntil (System.Func<bool> done) {
		for (int frames = 0; !done (); frames ++) {
			// The cap counts both waiting frames and swipes, so a run that never meets done fails
			// instead of hanging.
			Assert.True (frames < 10000);
			if (Lowest () == null) {
				Engine.Step (0.02f);
			} else {
				// IndexOf turns the arrow's sprite name into the direction index that Swipe takes.
				Program.Swipe (System.Array.IndexOf (Scenes.directions, Arrows (Lowest ()).First (a => !a.EndsWith ("*"))));
			}
		}
	}

	[Fact]
	public void MainMenuShowsHiscorePlaysMusicAndCopiesTheStore () {
		Begin ();
		// These prefs are set before the menu loads, so the asserts below show what the menu does
		// with them: it shows HiScore, zeroes Session, chooses Banner 1 or 2, and copies RemoveAds
		// from the store, where it is 0.
		PlayerPrefs.SetInt ("HiScore", 42);
		PlayerPrefs.SetInt ("Session", 3);
		PlayerPrefs.SetInt ("RemoveAds", 1);
		Application.LoadLevel ("mainMenu");
		Program.Wait (0.5f);

		Assert.Equal ("hiscore: 42", Find<MainMenuManager> ().hiscoreText.text);
		Assert.True (Music ().isPlaying);
		Assert.Equal (0, PlayerPrefs.GetInt ("Session"));
		Assert.Contains (PlayerPrefs.GetInt ("Banner"), new[] { 1, 2 });
		Assert.Equal (0, PlayerPrefs.GetInt ("RemoveAds"));
		Assert.Contains (Find<LogoAnimation> ().GetComponent<Animator> ().trigger, new[] { "Blink", "Idle" });
	}

	[Fact]
	public void MenuButtonsSetSoundAndMusicAndLoadScenes () {
		Begin ();
		Application.LoadLevel ("mainMenu");
		Program.Wait (1);
		AudioSource music = Music ();

		// Sound is toggled off first, so the click still plays but at volume 0.
		Program.Press ("ToggleSound");
		Program.Press ("PlayClickSound");
		AudioSource click = Find<MainMenuManager> ().audios [0];
		Assert.True (click.isPlaying);
		Assert.Equal (0, click.volume);
		Program.Press ("ToggleMusic");
		Assert.False (music.isPlaying);
		Assert.Equal (1, PlayerPrefs.GetInt ("NoMusic"));
		// The second toggle turns music back on before the scene change.
		Program.Press ("ToggleMusic");

		// This time is kept so the test can check that musicPauseTime records the music's position
		// when mainScene loads, with only one BGMusic object surviving the load.
		float time = music.time;
		Program.Press ("LoadMainScene");
		Assert.Equal ("mainScene", Application.loadedLevelName);
		Assert.Same (music, GameObject.FindGameObjectsWithTag ("BGMusic").Single ().GetComponent<AudioSource> ());
		Assert.True (music.isPlaying);
		Assert.Equal (time, MusicSingleton.musicPauseTime);

		Application.LoadLevel ("mainMenu");
		Program.Press ("LoadSelectCharacterLevel");
		Assert.Equal ("characterSelect", Application.loadedLevelName);
	}

	[Fact]
	public void PurchasesAnsweredUnpaidLeaveTheFlagsAndAGivenGoodSetsOne () {
		Begin ();
		Application.LoadLevel ("mainMenu");
		Program.Press ("PurchaseRemoveAds");
		Program.Press ("PurchaseUnlockCharacters");
		// The wait lets both purchases be answered unpaid, which leaves both flags at 0.
		Program.Wait (0.6f);
		Assert.Equal (0, PlayerPrefs.GetInt ("RemoveAds"));
		Assert.Equal (0, PlayerPrefs.GetInt ("UnlockCharacters"));

		StoreInventory.GiveItem ("unlock_characters", 1);
		Program.Wait (0.5f);
		Assert.Equal (1, PlayerPrefs.GetInt ("UnlockCharacters"));
		Assert.Equal (0, PlayerPrefs.GetInt ("RemoveAds"));
	}

	[Fact]
	public void ARunStartsWithTheChosenPlayerTheFirstBossAndDecor () {
		Begin ();
		// Character 1 chooses Player1, sky color 1 and selectedColor 1, and the first run sets
		// PlayTime to 1.
		PlayerPrefs.SetInt ("SelectedCharacter", 1);
		Application.LoadLevel ("mainMenu");
		Program.Press ("LoadMainScene");
		MainSceneManager m = Find<MainSceneManager> ();

		Assert.Equal (1, m.selectedColor);
		Assert.Equal (1, PlayerPrefs.GetInt ("PlayTime"));
		Assert.Equal (m.skyColors [1], Camera.main.backgroundColor);
		Assert.Equal ("Player1(Clone)", MainSceneManager.player.name);
		Assert.Same (m.enemies [0], MainSceneManager.enemy);
		Assert.True (m.enemies [0].activeSelf);
		MeshRenderer[] decor = GameObject.FindGameObjectWithTag ("CameraRotator").GetComponentsInChildren<MeshRenderer> ();
		// The upper bound maxDecor - 1 means the decor count falls in [minDecor, maxDecor). The
		// next assert requires each piece to sit at its own x.
		Assert.InRange (decor.Length, m.minDecor, m.maxDecor - 1);
		Assert.Equal (decor.Length, decor.Select (d => d.transform.position.x).Distinct ().Count ());
		Assert.Equal ("0", m.scoreText.text);
	}

	[Theory]
	[InlineData (1, 0, "AdMob")]
	[InlineData (2, 0, "StartApp")]
	[InlineData (1, 1, "none")]
	public void TheBannerFollowsBannerUnlessAdsAreRemoved (int banner, int removeAds, string shown) {
		Begin ();
		Application.LoadLevel ("mainMenu");
		// One step starts the menu before the item arrives. With removeAds 0 nothing is given.
		Engine.Step (0.02f);
		StoreInventory.GiveItem ("remove_ads", removeAds);
		Program.Wait (0.5f);
		// Banner is written after the menu's wait, so this value replaces the one the menu chose.
		PlayerPrefs.SetInt ("Banner", banner);
		Program.Press ("LoadMainScene");
		Assert.Equal (shown, Program.Banner ());
	}

	[Fact]
	public void RowsScoreWhenLitAndHurtThePlayerAtTheLine () {
		StartRun ();
		// 1.6 seconds lets the first row appear.
		Program.Wait (1.6f);
		GameObject row = Lowest ();
		int arrows = Arrows (row).Length;
		PlayUntil (() => !row.activeSelf);
		// Each arrow in a cleared row scores one point.
		Assert.Equal (arrows, MainSceneManager.scorePoint);
		Assert.True (MainSceneManager.explosionParticle.isPlaying);
		// The cleared row goes back to the pool and is active again 1.5 seconds later.
		Assert.Contains (row, MainSceneManager.comboPool.ToArray ());
		Program.Wait (1.5f);
		Assert.True (row.activeSelf);

		// Without more swipes, a row reaches the line, leaving HP at 2 and blinking heart 2.
		Program.Wait (8.5f);
		Assert.Equal (2, MainSceneManager.player.GetComponent<HoodieController> ().currentHP);
		Assert.Equal ("Blink", Find<MainSceneManager> ().heartAnims [2].trigger);
		Assert.Equal ("Attack", MainSceneManager.enemy.GetComponent<Animator> ().trigger);
	}

	[Fact]
	public void AttacksHurtTheBossEarnCoinsAndChangeItAt100 () {
		StartRun ();
		MainSceneManager m = Find<MainSceneManager> ();
		PlayUntil (() => MainSceneManager.scorePoint >= 100);
		// Two steps after reaching 100 let the boss change and the hit effects show.
		Engine.Step (0.02f);
		Engine.Step (0.02f);

		Assert.True (m.flashLight.enabled);
		Assert.NotEqual (Vector3.zero, Camera.main.transform.position);
		Assert.Equal ("Sparkle", m.sparkleAnims [0].trigger);
		Assert.Contains (m.audios [0].clip, m.playerPunches);
		Assert.Equal ("Hurt", m.enemies [0].GetComponent<Animator> ().trigger);
		// Coins land between 30 and 90 per run, and the total stays a multiple of 10 and above
		// them.
		Assert.InRange (MainSceneManager.coinsEarned, 30, 90);
		Assert.True (MainSceneManager.coinCount > MainSceneManager.coinsEarned);
		Assert.Equal (0, MainSceneManager.coinCount % 10);
		Assert.Equal (1, MainSceneManager.selectedEnemy);
		Assert.Same (m.enemies [1], MainSceneManager.enemy);
		Assert.Equal ("Disappear", m.enemyParent [0].trigger);
		Assert.Equal ("Appear", m.enemyParent [1].trigger);

		// After 0.3 seconds the flash and camera shake end and the old boss is hidden.
		Program.Wait (0.3f);
		Assert.False (m.enemies [0].activeSelf);
		Assert.False (m.flashLight.enabled);
		Assert.Equal (Vector3.zero, Camera.main.transform.position);
	}

	[Fact]
	public void GameOverBanksCoinsSavesTheHiscoreAndLoadsGameOver () {
		StartRun ();
		// A score above 0 beats the cleared HiScore of 0.
		PlayUntil (() => MainSceneManager.scorePoint > 0);
		int score = MainSceneManager.scorePoint;
		// Idle for 16 seconds, rows drain HP until gameOver loads.
		Program.Wait (16);

		Assert.Equal ("gameOver", Application.loadedLevelName);
		Assert.True (MainSceneManager.coinCount > 0);
		Assert.Equal (MainSceneManager.coinCount, PlayerPrefs.GetInt ("CoinBalance"));
		Assert.Equal (score, PlayerPrefs.GetInt ("Score"));
		Assert.Equal (score, PlayerPrefs.GetInt ("HiScore"));
		Assert.Equal (1, PlayerPrefs.GetInt ("isHiscore"));
		Assert.Equal ("none", Program.Banner ());
	}

	[Fact]
	public void AnEqualScoreIsNoNewHiscore () {
		StartRun ();
		// Prefs were cleared, so a score of 0 equals HiScore 0, and game over must clear this 1.
		PlayerPrefs.SetInt ("isHiscore", 1);
		Program.Wait (14);
		Assert.Equal ("gameOver", Application.loadedLevelName);
		Assert.Equal (0, PlayerPrefs.GetInt ("isHiscore"));
	}

	[Fact]
	public void RunButtonsResetPrefsReplayAndLoadCharacterSelect () {
		StartRun ();
		PlayerPrefs.SetInt ("HiScore", 9);
		PlayerPrefs.SetInt ("CoinBalance", 50);
		Program.Wait (2);
		Program.Press ("ResetPlayerPrefs");
		Assert.Equal (0, PlayerPrefs.GetInt ("HiScore"));
		Assert.Equal (0, PlayerPrefs.GetInt ("CoinBalance"));
		Assert.Equal (0, PlayerPrefs.GetInt ("PlayTime"));

		GameObject player = MainSceneManager.player;
		// Replay reloads mainScene with a new player and no rows, and PlayTime returns to 1.
		Program.Press ("Replay");
		Assert.Equal ("mainScene", Application.loadedLevelName);
		Assert.NotSame (player, MainSceneManager.player);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Combo"));
		Assert.Equal (1, PlayerPrefs.GetInt ("PlayTime"));

		Program.Press ("LoadSelectCharacterLevel");
		Assert.Equal ("characterSelect", Application.loadedLevelName);
	}

	[Fact]
	public void SwipesReadTheLargerAxisAndIgnoreTinyOnes () {
		StartRun ();
		for (int direction = 0; direction < 4; direction ++) {
			Program.Swipe (direction);
			Assert.Equal (direction, MainSceneManager.touchCharacter);
		}
		// An equal 0.3 by 0.3 swipe is treated as too small and leaves touchCharacter at -1.
		Program.Swipe (0.3f, 0.3f);
		Assert.Equal (-1, MainSceneManager.touchCharacter);
	}

	[Fact]
	public void AWrongSwipePutsTheRowBackToUnlit () {
		StartRun ();
		// A row with at least two arrows is needed so the second arrow can be swiped wrongly.
		PlayUntil (() => Lowest () != null && Arrows (Lowest ()).Length > 1);
		GameObject row = Lowest ();
		PlayUntil (() => Arrows (row) [0].EndsWith ("*"));
		// Adding 1 mod 4 always picks a different direction. For example, a second arrow at index
		// 3 is swiped as 0.
		Program.Swipe ((System.Array.IndexOf (Scenes.directions, Arrows (row) [1]) + 1) % 4);
		Assert.DoesNotContain (Arrows (row), a => a.EndsWith ("*"));
	}
}
