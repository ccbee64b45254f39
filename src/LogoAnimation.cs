/*
 * Drives a logo Animator on a timer: every timeInterval seconds it fires Blink with probability
 * blinkRate, otherwise Idle.
 */
using UnityEngine;

public class LogoAnimation : MonoBehaviour {
	
	private Animator anim;
	private float timer;
	public float timeInterval = 0.5f;
	public float blinkRate = 0.2f;

	void Awake () {
		anim = GetComponent <Animator>();
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		if (timer >= timeInterval){
			timer = 0;
			if (Random.value > 1.0f - blinkRate) {
				anim.SetTrigger ("Blink");
			} else {
				anim.SetTrigger ("Idle");
			}	
		}
	}
}
