/*
 * Controls the player character, with nearly all scene objects reached through the
 * MainSceneManager found by tag in Awake. Update turns queued attacks in the static pendingAttack
 * into punch animations while attackable is set, and keeps the scene flash light on for 0.1 s
 * after a sparkle. The public methods play sounds from the manager's clip arrays, place sparkles,
 * award coins, react to hits and, once hit points are gone, bank the run's coins and call
 * GameOver.
 */
using UnityEngine;

public class HoodieController : MonoBehaviour
{
	public Color lightColor;
	public int HP;
	/// <summary>
	/// Remaining hit points. No method here lowers it; TakeDamage clamps it to 0 once it is at or
	/// below 0 and then ends the run.
	/// </summary>
	public int currentHP;

	/// <summary>
	/// Flash timer in seconds. -1 means off; the sparkle methods set it to 0, and Update counts it
	/// up and switches the light off at 0.1 s, about 6 frames at 60 fps.
	/// </summary>
	private float lightDuration;
	private  MainSceneManager sceneManager;


	/// <summary>
	/// Static count of queued attacks. Update starts one only while attackable is true, and
	/// MakeDamage takes one off after a hit that arrives while an attack is running.
	/// </summary>
	static public int pendingAttack;
	/// <summary>
	/// Update clears this when it starts an attack; TakeDamage, Idle, SetAttackable and MakeDamage
	/// set it again.
	/// </summary>
	private bool attackable;
	private Animator anim;

	void Awake(){
		pendingAttack = 0;
		attackable = true;
		currentHP = HP;
		// Needs an object tagged SceneManager that carries a MainSceneManager, because every
		// sound, sparkle, light and heart call below goes through it.
		sceneManager = GameObject.FindGameObjectWithTag ("SceneManager").GetComponent <MainSceneManager> ();
		lightDuration = -1;
		anim = GetComponent <Animator> ();
	}

	// Update is called once per frame
	void Update ()
	{
		//Light controlling
		//--------------------------------------------------
		if (lightDuration >= 0) {
			sceneManager.flashLight.enabled = true;
			lightDuration += Time.deltaTime;
			if (lightDuration >= 0.1f){
				lightDuration = -1;
				sceneManager.flashLight.enabled = false;	
			}
		}
		//Attacking
		if (pendingAttack > 0 && attackable) {
			Attack();
			// Cleared right after starting so Update does not restart the attack every frame while
			// pendingAttack stays above 0.
			attackable = false;
		}
	}

	public void DestroyHeart(){
		// Triggers the heart Animator at index currentHP, so heartAnims needs more entries than
		// currentHP at the time of the call.
		sceneManager.heartAnims [currentHP].SetTrigger ("Blink");
	}

	public void Attack(){
		// Random.value lies in [0,1], so DoublePunch and UpperCut are picked with about even odds.
		if (Random.value > 0.5f) {
			anim.SetTrigger ("DoublePunch");
		} else {
			anim.SetTrigger ("UpperCut");
		}
	}

	public void TakeDamage(){
		// currentHP is only read here: a value at or below 0 plays Die instead of Hurt.
		if (currentHP > 0) {
			anim.SetTrigger ("Hurt");
		} else {
			anim.SetTrigger ("Die");
		}

		if (currentHP <= 0) {
			currentHP = 0;

			//Add balance
			//---------------------------------
			MainSceneManager.coinBalance += MainSceneManager.coinCount;
			// The run's coinCount is added to the saved balance before GameOver, so the coins
			// outlast the scene change.
			PlayerPrefs.SetInt ("CoinBalance", MainSceneManager.coinBalance);

			//Destroy player
			//------------------------
			sceneManager.GameOver ();
		}

		attackable = true;
	}

	public void PlayWhipSound(){
		// Random.Range with ints excludes its upper bound, so i is a valid index as long as
		// playerWhips is not empty.
		int i = Random.Range (0, sceneManager.playerWhips.Length);
		
		// Volume is 1 - noSound: 0 gives full volume and 1 mutes. Audio slot 4 carries whips, 0
		// punches and 1 coins.
		sceneManager.audios [4].volume = 1.0f * (1 - SoundMusicManager.noSound);
		sceneManager.audios [4].clip = sceneManager.playerWhips [i];
		sceneManager.audios [4].Play ();
	}

	public void PlayPunchSound(){
		int i = Random.Range (0, sceneManager.playerPunches.Length);
		
		sceneManager.audios [0].volume = 1.0f * (1 - SoundMusicManager.noSound);
		sceneManager.audios [0].clip = sceneManager.playerPunches [i];
		sceneManager.audios [0].Play ();
	}

	public void PlayCoinSound(){
		int i = Random.Range (0, sceneManager.coinPour.Length);
		
		sceneManager.audios [1].volume = 1.0f * (1 - SoundMusicManager.noSound);
		sceneManager.audios [1].clip = sceneManager.coinPour [i];
		sceneManager.audios [1].Play ();
	}

	public void Idle(){
		anim.SetTrigger ("Idle");
		attackable = true;
	}

	public void SparkleAtEnemy(){
		for (int i = 0; i < sceneManager.sparkleAnims.Length; i ++) {
			float scale = Random.Range (1.0f, 2.0f);
			sceneManager.sparkleAnims [i].gameObject.transform.position = sceneManager.enemyFXPos.position;
			sceneManager.sparkleAnims [i].gameObject.transform.Rotate(new Vector3 (Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)));
			sceneManager.sparkleAnims [i].gameObject.transform.localScale = new Vector3 (scale, scale, scale);
			sceneManager.sparkleAnims [i].SetTrigger ("Sparkle");
		}

		// Resetting the timer to 0 makes Update light the flash for the next 0.1 s.
		lightDuration = 0;
		Camera.main.GetComponent <CameraController>().CameraShake();
	}

	public void AddCoin(){

		// Example with coinAmount 10: a roll of 0.57 gives 5.7, truncated to 5, then times 10
		// gives 50. Awards range from 30 to 100 in steps of 10.
		MainSceneManager.coinsEarned = (int)(Random.Range (0.3f, 1.0f) * MainSceneManager.coinAmount) * 10;
		MainSceneManager.coinCount += MainSceneManager.coinsEarned;

		sceneManager.coinEarn.SetTrigger ("AddCoin");
		sceneManager.coinParticle.Play ();
	}

	public void SparkleAtPlayer(){
		for (int i = 0; i < sceneManager.sparkleAnims.Length; i ++) {
			float scale = Random.Range (1.0f, 2.0f);
			sceneManager.sparkleAnims [i].gameObject.transform.position = sceneManager.playerFXPos.position;
			sceneManager.sparkleAnims [i].gameObject.transform.Rotate(new Vector3 (Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)));
			sceneManager.sparkleAnims [i].gameObject.transform.localScale = new Vector3 (scale, scale, scale);
			sceneManager.sparkleAnims [i].SetTrigger ("Sparkle");
		}
		
		lightDuration = 0;
		Camera.main.GetComponent <CameraController>().CameraShake();
	}

	public  void SetAttackable(){
		attackable = true;

		// Banks coins and calls GameOver in the same way as TakeDamage when hit points are gone,
		// but does not clamp currentHP.
		if (currentHP <= 0) {
			//Add balance
			//---------------------------------
			MainSceneManager.coinBalance += MainSceneManager.coinCount;
			PlayerPrefs.SetInt ("CoinBalance", MainSceneManager.coinBalance);
			
			//Destroy player
			//------------------------
			sceneManager.GameOver ();
		}
	}

	public void MakeDamage(){

		MainSceneManager.enemy.GetComponent <Animator> ().SetTrigger ("Hurt");

		// && binds tighter than ||, so the boss changes at 100 points against enemy 0 or at 200
		// against enemy 1. ChangeBoss raises selectedEnemy, so each condition holds for only one
		// enemy.
		if (MainSceneManager.scorePoint >= 100 && MainSceneManager.selectedEnemy == 0
		    || MainSceneManager.scorePoint >= 200 && MainSceneManager.selectedEnemy == 1) {
			sceneManager.ChangeBoss();
		}

		// A queued attack is used up only when the hit lands while an attack is running. Setting
		// attackable afterwards lets Update start the next one.
		if (!attackable) {
			pendingAttack --;
		}
		attackable = true;
	}

}
