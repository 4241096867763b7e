using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests stay in this one class, which xunit runs one test at a time,
// and each begins with a fresh scene.
public class JobTests {

	const float Dt = 1f / 60;

	public JobTests() {
		Application.LoadLevel("Test");
	}

	static GameObject Make(string tag = "Untagged", bool active = true) {
		var o = new GameObject();
		o.tag = tag;
		o.SetActive(active);
		return o;
	}

	static Collider2D Player() {
		var player = Make("Player");
		player.AddComponent<PlayerControl>();
		player.AddComponent<Animator>();
		return player.AddComponent<Collider2D>();
	}

	static AudioClip[] Sounds() {
		return Enumerable.Range(0, 4).Select(i => new AudioClip { name = "harmony" + i, length = 4f }).ToArray();
	}

	static void Wait(float seconds, float horizontal = 0f) {
		for (int i = 0; i < Math.Round(seconds / Dt); i++) {
			Engine.Frame(Dt, horizontal);
		}
	}

	// Runs frames until the object's z angle reaches z, then one frame with the button down.
	static void Press(GameObject o, float z, string button) {
		for (int i = 0; i < 2000 && (o.transform.rotation.eulerAngles.z < z || o.transform.rotation.eulerAngles.z > z + 3); i++) {
			Engine.Frame(Dt, 0f);
		}
		Engine.Frame(Dt, 0f, button);
	}

	[Fact]
	public void PlayerWalksWithTheAxisOnlyWhileItCanMove() {
		var control = Player().gameObject.GetComponent<PlayerControl>();
		control.speed = 2f;
		Wait(1f, 1f);
		Assert.Equal(2f, control.transform.position.x, 2);
		control.canMove = false;
		Wait(1f, 1f);
		Assert.Equal(2f, control.transform.position.x, 2);
	}
}
