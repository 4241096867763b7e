/*
 * Each frame, while canMove is true, slides the object along x at the axis times speed per second.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {

	public bool canMove = true;
	public float speed = 5f;

	void Update () {
		if (canMove == true) {
			transform.Translate(new Vector3(Input.GetAxis("Horizontal") * speed * Time.deltaTime, 0, 0));
		}
	}
}
