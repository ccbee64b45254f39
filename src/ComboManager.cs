using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One falling row of arrows, spawned and pooled by MainSceneManager. The lowest row on screen
/// takes the swipes. A fully lit row scores and queues an attack; a row that reaches the dead line
/// hurts the player.
/// </summary>
public class ComboManager : MonoBehaviour {
	static public GameObject enemy;
	static public GameObject player;

	private MainSceneManager sceneManager;
	private Image bg;
	private List<Image> arrows;
	private int[] directions;
	private int arrowCount;
	private int litCount;

	void Awake () {
		sceneManager = GameObject.FindGameObjectWithTag ("SceneManager").GetComponent <MainSceneManager> ();
		arrows = new List<Image> ();
		directions = new int[sceneManager.bgSprites.Length];
	}

	/// <summary>
	/// A new row of 1 to bgSprites.Length arrows at the top of the screen. A pooled combo reuses
	/// its images.
	/// </summary>
	public void Init () {
		if (bg == null) {
			bg = (Image)Instantiate (sceneManager.bgPrefab, transform.position, Quaternion.identity);
			bg.transform.SetParent (transform);
		}
		arrowCount = Random.Range (1, sceneManager.bgSprites.Length + 1);
		bg.sprite = sceneManager.bgSprites [arrowCount - 1];

		for (int i = arrows.Count; i < arrowCount; i ++) {
			arrows.Add ((Image)Instantiate (sceneManager.arrowPrefab, transform.position, Quaternion.identity));
			arrows [i].transform.SetParent (transform);
		}
		for (int i = 0; i < arrows.Count; i ++) {
			// 0 up, 1 down, 2 left, 3 right, as in MainSceneManager.CheckTouch.
			directions [i] = Random.Range (0, 4);
			arrows [i].gameObject.SetActive (i < arrowCount);
		}
		Unlight ();

		transform.position = new Vector3 (0, 1, 0);
	}

	void Update () {
		if (MainSceneManager.gameState != "Playing") {
			return;
		}

		// Viewport units: the row falls from 1 at the top.
		float y = transform.position.y - MainSceneManager.baseSpeed * MainSceneManager.level / Screen.height * Time.deltaTime;
		transform.position = new Vector3 (0, y, 0);

		if (MainSceneManager.touchCharacter >= 0 && IsLowest ()) {
			if (MainSceneManager.touchCharacter == directions [litCount]) {
				arrows [litCount].sprite = sceneManager.activeArrowSprites [directions [litCount]];
				litCount ++;
			} else {
				Unlight ();
			}
			// The swipe is used up, so no other row takes it in this frame.
			MainSceneManager.touchCharacter = -1;
		}

		if (litCount == arrowCount) {
			MainSceneManager.scorePoint += arrowCount;
			HoodieController.pendingAttack ++;

			MainSceneManager.explosionParticle.transform.position = transform.position;
			MainSceneManager.explosionParticle.Play ();
			MainSceneManager.explosionParticle2.transform.position = transform.position;
			MainSceneManager.explosionParticle2.Play ();
			Leave ();
		} else if (y <= MainSceneManager.deadLine) {
			enemy.GetComponent <Animator> ().SetTrigger ("Attack");

			HoodieController hoodieController = player.GetComponent <HoodieController> ();
			hoodieController.currentHP --;
			hoodieController.TakeDamage ();
			Leave ();
		}
	}

	bool IsLowest () {
		foreach (GameObject combo in GameObject.FindGameObjectsWithTag ("Combo")) {
			if (combo.transform.position.y < transform.position.y) {
				return false;
			}
		}
		return true;
	}

	void Unlight () {
		litCount = 0;
		for (int i = 0; i < arrowCount; i ++) {
			arrows [i].sprite = sceneManager.normalArrowSprites [directions [i]];
		}
	}

	void Leave () {
		gameObject.SetActive (false);
		MainSceneManager.comboPool.Push (gameObject);
		MainSceneManager.comboCount --;
	}
}
