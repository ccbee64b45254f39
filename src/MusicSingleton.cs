/*
 * Keeps the first music object alive across scene loads and destroys later duplicates.
 * musicPauseTime carries the playback position between scenes.
 */
using UnityEngine;

public class MusicSingleton : MonoBehaviour {
	static public float musicPauseTime = 0;
	private static MusicSingleton instance;
	
	public static MusicSingleton Instance{
		get { return instance; }
	}
	
	void Awake() {
		if (instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		} else {
			instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
	}
}
