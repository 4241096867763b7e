/*
 * Activates boss A at start, then boss B once A is destroyed. After B is gone, it quits the
 * application 3.5 s later.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	public GameObject BossA;
	public GameObject BossB;

	void Start () {
		BossA.SetActive (true);
	}

	void Update () {
		if (BossA == null && BossB != null) {
			BossB.SetActive (true);
		}
		if (BossB == null) {
			Invoke ("QuitGame", 3.5f);	
		}
	}

	void QuitGame() {
		Application.Quit ();
	}
}
