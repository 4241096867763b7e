/*
 * When the player enters, freezes the player and plays the magic animation. After 3.5 s, it sets
 * the camera size to 7, enables the spawner and removes itself.
 */
using UnityEngine;

public class Startup : MonoBehaviour {

	public Animator playerAnimator;
	public Camera mainCamera;
	public GameObject spawner;

	void Finish() {
		mainCamera.orthographicSize = 7f;
		spawner.SetActive (true);
		Destroy (this.gameObject);
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player") {
			col.gameObject.GetComponent<PlayerControl> ().canMove = false;
			playerAnimator.SetBool("isMagic", true);
			Invoke ("Finish", 3.5f);
		}
	}
}
