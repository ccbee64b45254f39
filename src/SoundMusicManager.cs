using UnityEngine;

/// <summary>
/// The menu's sound and music switches. Every sound is played at volume 1 - noSound.
/// </summary>
public class SoundMusicManager : MonoBehaviour {
	static public float noSound;

	void Awake () {
		noSound = PlayerPrefs.GetInt ("NoSound");
	}

	public void ToggleSound () {
		PlayerPrefs.SetInt ("NoSound", 1 - PlayerPrefs.GetInt ("NoSound"));
		noSound = PlayerPrefs.GetInt ("NoSound");
	}

	public void ToggleMusic () {
		PlayerPrefs.SetInt ("NoMusic", 1 - PlayerPrefs.GetInt ("NoMusic"));
		AudioSource music = GameObject.FindGameObjectWithTag ("BGMusic").GetComponent <AudioSource> ();

		if (PlayerPrefs.GetInt ("NoMusic") == 0) {
			music.Play ();
		} else {
			music.Pause ();
		}
	}
}
