/*
 * Sets up the main menu. It resets Session, picks banner choice 1 or 2 at even odds for the game
 * scene to read, and starts the shared background music unless NoMusic is set. It shows the saved
 * high score only when it is above zero. The load methods save the music position first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour {
	public int 			hiScore;
	public Text 		hiscoreText;
	public AudioSource[]	audios;

	//Music 	
	private AudioSource	music;

	void Awake () {
		PlayerPrefs.SetInt ("Session", 0);

		if (Random.value < 0.5f) {
			PlayerPrefs.SetInt("Banner", 1);
		} else {
			PlayerPrefs.SetInt("Banner", 2);
		}

		//Init
		//----------------------------------
		music = GameObject.FindGameObjectWithTag ("BGMusic").GetComponent <AudioSource> ();

		audios = GetComponents <AudioSource> ();

		int noMusic = PlayerPrefs.GetInt ("NoMusic");

		if (noMusic == 0) {
			music.Play ();
		}

		hiScore = PlayerPrefs.GetInt ("HiScore");
		
		if (hiScore > 0) {
			hiscoreText.text = "hiscore: " + hiScore.ToString();
		} else {
			hiscoreText.text = string.Empty;
		}
	}

	public void LoadMainScene(){
		// Saving the playback position lets the next scene resume the shared track where the menu
		// stopped it.
		MusicSingleton.musicPauseTime = music.time;
		Application.LoadLevel ("mainScene");
	}

	public void LoadSelectCharacterLevel(){
		MusicSingleton.musicPauseTime = music.time;
		Application.LoadLevel ("characterSelect");
	}

	public void PlayClickSound(){
		// Muted when noSound is 1, full volume when it is 0.
		audios [0].volume = 1.0f * (1 - SoundMusicManager.noSound);
		audios [0].Play ();
	}

}
