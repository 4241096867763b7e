/*
 * Loads the named scene when an object tagged "Player" enters this trigger.
 */
using UnityEngine;

public class SwitchLevels : MonoBehaviour {

	public string nextLevel = "";

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player") {
			Application.LoadLevel (nextLevel);
		}
	}
}
