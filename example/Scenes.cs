// The two scenes with scripts, built in code as the engine's scene files would hold them. All art
// and sound is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builders for the scenes by name. Each runs inside Engine.Load while loading is set, so no Awake
/// runs until the whole scene exists, and every public field set below is in place by then.
/// </summary>
public static class Scenes {
	/// <summary>
	/// The index of each word is its swipe code: Program maps a typed word through IndexOf, and the
	/// arrow sprites below are named and ordered by it, so the order must stay up, down, left,
	/// right.
	/// </summary>
	public static readonly string[] directions = { "up", "down", "left", "right" };

	/// <summary>
	/// Must run before the first LoadLevel, because Engine.Load skips a name with no builder and
	/// leaves an empty scene.
	/// </summary>
	public static void Register () {
		Engine.scenes ["mainMenu"] = MainMenu;
		Engine.scenes ["mainScene"] = MainScene;
	}

	static void MainMenu () {
		// This is set before Awake, which reads bannerUnitId once the builder ends.
		Add<AdmobManager> ("Admob").bannerUnitId = "test-banner-unit";
		// SoundMusicManager and Program's status line find this source by its BGMusic tag.
		Add<AudioSource> ("BGMusic", "BGMusic").gameObject.AddComponent<MusicSingleton> ();

		GameObject menu = new GameObject ("Menu");
		menu.AddComponent<AudioSource> ();
		menu.AddComponent<MainMenuManager> ().hiscoreText = Add<Text> ("Hiscore");
		menu.AddComponent<IAPManager> ();
		menu.AddComponent<SoundMusicManager> ();

		Add<Animator> ("Logo").gameObject.AddComponent<LogoAnimation> ();
	}

	static void MainScene () {
		// It is tagged MainCamera so that Camera.main finds it.
		Add<Camera> ("Main Camera", "MainCamera").gameObject.AddComponent<CameraController> ();
		Add<Canvas> ("Canvas");
		Add<AudioSource> ("BGMusic", "BGMusic").gameObject.AddComponent<MusicSingleton> ();
		Add<ParticleSystem> ("Explosion", "explosionParticle");
		Add<ParticleSystem> ("Explosion2", "explosionParticle2");
		new GameObject ("CameraRotator") { tag = "CameraRotator" };

		GameObject manager = new GameObject ("SceneManager") { tag = "SceneManager" };
		for (int i = 0; i < 5; i ++) {
			manager.AddComponent<AudioSource> ();
		}
		// ComboManager.Awake finds this component by the SceneManager tag and sizes its direction
		// array from bgSprites.
		MainSceneManager m = manager.AddComponent<MainSceneManager> ();
		m.playerWhips = Many (2, i => new AudioClip { name = "whip" + i });
		m.enemyAttack = Many (2, i => new AudioClip { name = "enemyAttack" + i });
		m.coinPour = Many (2, i => new AudioClip { name = "coin" + i });
		m.playerPunches = Many (2, i => new AudioClip { name = "punch" + i });
		m.playerHurts = Many (2, i => new AudioClip { name = "hurt" + i });
		m.gameOver = new AudioClip { name = "gameOver" };

		m.playerMat = new Material ();
		m.unlitTextureMat = new Material ();
		m.mainColorMat = new Material ();
		m.extraColorMat = new Material ();
		m.whiteColorMat = new Material ();
		m.blackColorMat = new Material ();
		m.fxMat = new Material ();

		// Two colour schemes.
		m.mainColors = new Color[] { new Color (0.9f, 0.3f, 0.2f), new Color (0.2f, 0.5f, 0.9f) };
		m.extraColors = new Color[] { new Color (1, 0.8f, 0.2f), new Color (0.3f, 0.9f, 0.5f) };
		m.blackColors = new Color[] { new Color (0.1f, 0.1f, 0.1f), new Color (0.1f, 0.1f, 0.2f) };
		m.whiteColors = new Color[] { new Color (1, 1, 0.9f), new Color (0.9f, 1, 1) };
		m.skyColors = new Color[] { new Color (1, 0.7f, 0.5f), new Color (0.5f, 0.8f, 1) };
		m.playerTexture = Many (2, i => new Texture2D { name = "player" + i });
		m.decorTexturePrefab = Many (4, i => new Texture2D { name = "decor" + i });

		m.guiCamera = Add<Camera> ("GUI Camera");
		m.scoreText = Add<Text> ("Score");

		// One background for each row length, and the arrows in CheckTouch's order. A lit arrow's
		// name is marked with *.
		m.bgSprites = Many (4, i => new Sprite { name = "row" + (i + 1) });
		// With four backgrounds, ComboManager.Init draws 1 to 4 arrows. A row of 3 shows row3
		// (bgSprites[2]), and arrow code d shows normalArrowSprites[d], named directions[d].
		m.normalArrowSprites = Many (4, i => new Sprite { name = directions [i] });
		m.activeArrowSprites = Many (4, i => new Sprite { name = directions [i] + "*" });
		m.bgPrefab = Engine.Prefab ("Background").AddComponent<Image> ();
		m.arrowPrefab = Engine.Prefab ("Arrow").AddComponent<Image> ();
		m.comboPrefab = Engine.Prefab ("Combo");
		// The tag is set on the prefab because Clone copies it, so every pooled row carries Combo
		// for IsLowest and the status line.
		m.comboPrefab.tag = "Combo";
		// The prefab's ComboManager is never awoken, since the prefab is outside the scene. Each
		// clone wakes in Instantiate, after this scene is built.
		m.comboPrefab.AddComponent<ComboManager> ();

		Dictionary<string, string[]> attack = new Dictionary<string, string[]> ();
		// Both attacks share one array. On a trigger, the Animator queues these names and calls
		// each one on the player's behaviours; Engine.Call skips a name that no behaviour has.
		attack ["DoublePunch"] = attack ["UpperCut"] = new string[] { "PlayWhipSound", "PlayPunchSound", "SparkleAtEnemy", "MakeDamage", "AddCoin", "PlayCoinSound", "Idle" };
		attack ["Hurt"] = new string[] { "SparkleAtPlayer", "DestroyHeart", "SetAttackable" };
		attack ["Die"] = new string[] { "DestroyHeart" };
		m.players = Many (2, i => {
			GameObject player = Engine.Prefab ("Player" + i);
			player.AddComponent<Animator> ().events = attack;
			player.AddComponent<HoodieController> ().HP = 3;
			return player;
		});
		m.enemies = Many (3, i => {
			GameObject enemy = Add<Animator> ("Boss" + i).gameObject;
			enemy.SetActive (false);
			return enemy;
		});
		m.enemyParent = Many (3, i => Add<Animator> ("BossParent" + i));
		m.playerPos = Pos (-1, -2);
		m.enemyPos = Pos (1, -2);

		m.theSun = new GameObject ("Sun");
		m.sunPos = Many (3, i => Pos (i - 1, 4));
		m.decorPrefabs = Many (2, i => {
			GameObject decor = Engine.Prefab ("Decor" + i);
			decor.AddComponent<MeshRenderer> ();
			return decor;
		});
		// These are twelve points along y 1, with x from -6 (i 0) to 5 (i 11).
		m.decorPos = Many (12, i => Pos (i - 6, 1));
		m.ground = new GameObject ("Ground");
		// The renderer has two materials, but its material getter copies only the first, on first
		// read.
		m.ground.AddComponent<MeshRenderer> ().materials = new Material[] { new Material (), new Material () };

		m.sparkleAnims = Many (3, i => Add<Animator> ("Sparkle" + i));
		m.coinParticle = Add<ParticleSystem> ("CoinParticle");
		m.flashLight = Add<Light> ("FlashLight");
		m.flashLight.enabled = false;
		m.enemyFXPos = Pos (1, -1);
		m.playerFXPos = Pos (-1, -1);
		m.coinEarn = Add<Animator> ("CoinEarn");
		m.heartAnims = Many (3, i => Add<Animator> ("Heart" + i));
		// Viewport height 0.465 with the GUI camera's size 5: the dead line is about 0.2.
		m.linePos = Pos (0, -0.35f);
	}

	/// <summary>
	/// Each call adds a new scene object that holds just T beside its Transform. The default tag
	/// matches GameObject's own.
	/// </summary>
	static T Add<T> (string name, string tag = "Untagged") where T : Component {
		return new GameObject (name) { tag = tag }.AddComponent<T> ();
	}

	/// <summary>
	/// Calls make with 0 to count - 1, in order. A count of 0 gives an empty array.
	/// </summary>
	static T[] Many<T> (int count, Func<int, T> make) {
		return Enumerable.Range (0, count).Select (make).ToArray ();
	}

	/// <summary>
	/// A bare scene object used as a point. Its z is always 0, and it keeps the identity rotation.
	/// </summary>
	static Transform Pos (float x, float y) {
		Transform t = new GameObject ("Pos").transform;
		t.position = new Vector3 (x, y, 0);
		return t;
	}
}
