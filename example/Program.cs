// The host: the engine's part in starting the game. It loads the menu, then turns typed commands
// into frames, touches and button presses, and prints the state after each.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	const float frame = 0.02f;

	public static void Main () {
		Scenes.Register ();
		Application.LoadLevel ("mainMenu");
		System.Console.WriteLine (Status ());

		string line;
		while ((line = System.Console.ReadLine ()) != null) {
			string[] words = line.Split (' ', System.StringSplitOptions.RemoveEmptyEntries);
			string arg = words.Length == 2 ? words [1] : null;
			int direction = System.Array.IndexOf (Scenes.directions, arg);

			if (words.Length == 2 && words [0] == "wait" && float.TryParse (arg, out float seconds)) {
				Wait (seconds);
			} else if (words.Length == 2 && words [0] == "swipe" && direction >= 0) {
				Swipe (direction);
			} else if (words.Length == 2 && words [0] == "press") {
				if (!Press (arg)) {
					System.Console.WriteLine ("no button " + arg);
				}
			} else {
				System.Console.WriteLine ("unknown command: " + line);
				continue;
			}
			System.Console.WriteLine (Status ());
		}
		PlayerPrefs.Save ();
	}

	public static void Wait (float seconds) {
		for (int i = 0; i < System.Math.Round (seconds / frame); i ++) {
			Engine.Step (frame);
		}
	}

	/// <summary>
	/// 100 pixels up, down, left or right: CheckTouch's codes 0 to 3.
	/// </summary>
	public static void Swipe (int direction) {
		Swipe (new float[] { 0, 0, -100, 100 } [direction], new float[] { 100, -100, 0, 0 } [direction]);
	}

	/// <summary>
	/// One touch that begins, and ends the next frame dx, dy pixels away.
	/// </summary>
	public static void Swipe (float dx, float dy) {
		Input.touches = new Touch[] { new Touch { position = new Vector2 (320, 480), phase = TouchPhase.Began } };
		Engine.Step (frame);
		Input.touches = new Touch[] { new Touch { position = new Vector2 (320 + dx, 480 + dy), phase = TouchPhase.Ended } };
		Engine.Step (frame);
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// A button: the public method on the first behaviour in the scene that has one.
	/// </summary>
	public static bool Press (string name) {
		foreach (MonoBehaviour b in Engine.objects.ToArray ().SelectMany (g => g.GetComponents<MonoBehaviour> ())) {
			MethodInfo method = b.GetType ().GetMethod (name, System.Type.EmptyTypes);
			if (method != null) {
				method.Invoke (b, null);
				return true;
			}
		}
		return false;
	}

	public static string Banner () {
		return AdmobManager.banner != null && AdmobManager.banner.shown ? "AdMob" : StartApp.StartAppWrapper.bannerShown ? "StartApp" : "none";
	}

	static string Status () {
		bool run = Application.loadedLevelName == "mainScene";
		MainMenuManager menu = (MainMenuManager)Object.FindObjectOfType (typeof (MainMenuManager));
		GameObject music = GameObject.FindGameObjectWithTag ("BGMusic");
		string combos = string.Join (" | ", GameObject.FindGameObjectsWithTag ("Combo").Select (c =>
			c.transform.position.y.ToString ("0.00") + ": " + string.Join (" ", c.GetComponentsInChildren<Image> ().Skip (1).Select (a => a.sprite.name))));

		return "scene " + Application.loadedLevelName
			+ (run ? ", " + MainSceneManager.gameState + ", score " + GameObject.FindGameObjectWithTag ("SceneManager").GetComponent<MainSceneManager> ().scoreText.text
				+ ", HP " + MainSceneManager.player.GetComponent<HoodieController> ().currentHP : "")
			+ (menu != null ? ", \"" + menu.hiscoreText.text + "\"" : "")
			+ ", coins " + PlayerPrefs.GetInt ("CoinBalance") + ", banner " + Banner ()
			+ ", music " + (music != null && music.GetComponent<AudioSource> ().isPlaying ? "on" : "off")
			+ ", RemoveAds " + PlayerPrefs.GetInt ("RemoveAds") + ", UnlockCharacters " + PlayerPrefs.GetInt ("UnlockCharacters")
			+ (combos != "" ? ", rows " + combos : "");
	}
}
