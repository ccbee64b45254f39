using UnityEngine;

/// <summary>
/// The main camera. A saturated camera ends a run straight from Fading. CameraShake shakes the
/// camera about its place for shakeTime seconds, then puts it back.
/// </summary>
public class CameraController : MonoBehaviour {
	public bool saturated;
	public float shakeTime = 0.2f;
	public float shakeAmount = 0.1f;

	private Vector3 homePos;
	private float shakeTimer;

	void Awake () {
		homePos = transform.position;
	}

	void Update () {
		if (shakeTimer > 0) {
			shakeTimer -= Time.deltaTime;
			if (shakeTimer > 0) {
				transform.position = new Vector3 (homePos.x + Random.Range (-shakeAmount, shakeAmount), homePos.y + Random.Range (-shakeAmount, shakeAmount), homePos.z);
			} else {
				transform.position = homePos;
			}
		}
	}

	public void CameraShake () {
		shakeTimer = shakeTime;
	}
}
