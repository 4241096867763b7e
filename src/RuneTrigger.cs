/*
 * A trigger that, when the player enters, freezes the player, starts the magic animation and,
 * after 3.5 s, moves the camera toward a target position and size. Once the camera arrives, it
 * shows the runes and removes itself. The isAnimating flag stops repeated entries from
 * rescheduling.
 */
using UnityEngine;

public class RuneTrigger : MonoBehaviour {

	public GameObject Runes;
	public Animator playerAnimator;
	private bool isAnimating;
	public GameObject mainCamera;
	public Camera theCamera;
	public float lerpSpeed;
	public float CameraSize = 5f;
	public Vector3 targetPosition = new Vector3();
	private float currentLerpPos;
	private bool canLerpNow;

	void Awake() {
		theCamera = mainCamera.GetComponent<Camera> ();
	}

	void Update() {
		if (canLerpNow == true) {
			if (mainCamera.transform.position != targetPosition) {
				currentLerpPos += lerpSpeed * Time.deltaTime;
				// currentLerpPos grows without a cap, so once it reaches 1 the Lerp returns the
				// target exactly and Finish runs on the next frame. For example, with lerpSpeed
				// 0.5 this takes about 2 s.
				mainCamera.transform.position = Vector3.Lerp (mainCamera.transform.position, targetPosition, currentLerpPos);
				theCamera.orthographicSize = Mathf.Lerp(theCamera.orthographicSize, CameraSize, currentLerpPos);
			} else {
				Finish ();
			}
		}
	}

	void StartLerp() {
		canLerpNow = true;
	}

	void Finish() {
		Runes.SetActive (true);
		Destroy (this.gameObject);
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player" && isAnimating == false) {
			col.gameObject.GetComponent<PlayerControl> ().canMove = false;
			playerAnimator.SetBool("isMagic", true);
			Invoke ("StartLerp", 3.5f);
			isAnimating = true;
		}
	}
}
