/*
 * Drives the game's scripts through the stub engine, one scenario per test, and checks what each
 * does to the player, camera, audio, level and objects. The constructor's LoadLevel marks every
 * object of the previous test destroyed, so the next Frame drops them, and then builds a new
 * player tagged Player with PlayerControl, Animator and Collider2D. Wait runs whole 1/60 s frames.
 * Press runs frames until a rotating object reaches a z angle and then adds one frame with a
 * button down. Qte attaches a script by type, with four 4-second clips and a speed of 34.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one class, whose tests xunit runs one at a time, each on a fresh scene.
public class GameTests {

	const float Dt = 1f / 60;
	readonly PlayerControl control;
	readonly Animator animator;
	readonly Collider2D collider;

	public GameTests() {
		// LoadLevel also sets isPlaying back to true, which undoes the Quit left behind by the
		// spawner test.
		Application.LoadLevel("Test");
		var player = Make();
		player.tag = "Player";
		control = player.AddComponent<PlayerControl>();
		animator = player.AddComponent<Animator>();
		collider = player.AddComponent<Collider2D>();
	}

	static GameObject Make(bool active = true) {
		var o = new GameObject();
		o.SetActive(active);
		return o;
	}

	static void Wait(float seconds, float horizontal = 0f) {
		// The frame count is rounded, so 3.1 s gives 186 frames.
		for (int i = 0; i < Math.Round(seconds / Dt); i++) Engine.Frame(Dt, horizontal);
	}

	// Runs frames until the object's z angle reaches z, then one frame with the button down.
	static void Press(GameObject o, float z, string button) {
		// Stops once z lies within [z, z + 3], so a target of 95 stops between 95 and 98. The
		// 2000-frame cap, about 33 s, ends the loop if that angle never comes.
		for (int i = 0; i < 2000 && Math.Abs(o.transform.rotation.eulerAngles.z - z - 1.5f) > 1.5f; i++) Engine.Frame(Dt, 0f);
		Engine.Frame(Dt, 0f, button);
	}

	static dynamic Qte(GameObject o, Type script) {
		o.AddComponent<AudioSource>();
		dynamic qte = o.AddComponent(script);
		qte.harmonySounds = Enumerable.Range(0, 4).Select(i => new AudioClip { length = 4f }).ToArray();
		qte.objectSpeed = 34f;
		return qte;
	}

	[Fact]
	public void PlayerWalksWithTheAxisOnlyWhileItCanMove() {
		control.speed = 2f;
		Wait(1f, 1f);
		// 60 frames of 1/60 s at speed 2 with the axis at 1 give x = 2, checked to two decimals.
		// The second wait must leave x unchanged.
		Assert.Equal(2f, control.transform.position.x, 2);
		control.canMove = false;
		Wait(1f, 1f);
		Assert.Equal(2f, control.transform.position.x, 2);
	}

	[Theory]
	[InlineData(typeof(QTEBoss), "QTE_Y", "QTE_B", "QTE_X")]
	[InlineData(typeof(QTEBoss1), "QTE_A", "QTE_Y", "QTE_B")]
	[InlineData(typeof(QTEBoss2), "QTE_A", "QTE_X", "QTE_X")]
	public void BossFallsToThreeHitsInItsBands(Type script, string first, string second, string third) {
		var boss = Make();
		var qte = Qte(boss, script);
		qte.thisRenderer = Make().AddComponent<SpriteRenderer>();
		qte.lolSprite = new Sprite();
		AudioSource audio = boss.GetComponent<AudioSource>();
		Press(boss, 95, first);
		Assert.True(audio.isPlaying);
		Press(boss, 211, second);
		Assert.Same(qte.harmonySounds[1], audio.clip);
		Press(boss, 335, third);
		Assert.Same(qte.harmonySounds[2], audio.clip);
		Wait(3.1f);
		Assert.Same(qte.harmonySounds[3], audio.clip);
		Assert.Same(qte.lolSprite, qte.thisRenderer.sprite);
		Assert.False(boss == null);
		Wait(2f);
		Assert.True(boss == null);
	}

	[Fact]
	public void QteCountsOnlyTheRightButtonInItsBandAndStartsAgainAfterAMiss() {
		var boss = Make();
		var qte = Qte(boss, typeof(QTEBoss));
		AudioSource audio = boss.GetComponent<AudioSource>();
		// The wrong button in the first band plays nothing. The right one on the very next frame,
		// still in the band, plays, and Stop clears isPlaying for the next check.
		Press(boss, 95, "QTE_B");
		Assert.False(audio.isPlaying);
		Engine.Frame(Dt, 0f, "QTE_Y");
		Assert.True(audio.isPlaying);
		audio.Stop();
		Press(boss, 193, "QTE_B");
		Assert.False(audio.isPlaying);
		// The first clip playing here shows that the miss at 193 restarted the sequence.
		Press(boss, 330, "QTE_X");
		Assert.True(audio.isPlaying);
		Assert.Same(qte.harmonySounds[0], audio.clip);
	}

	[Fact]
	public void RuinsQteTurnsTheRunesAndEndsInCleanup() {
		var runes = Make();
		runes.tag = "Runes";
		var qte = Qte(runes, typeof(QTERuins));
		qte.cleanup = Make(false);
		Engine.Frame(Dt, 0f);
		// After one frame the runes are expected at a z angle between 330 and 331.
		Assert.InRange(runes.transform.rotation.eulerAngles.z, 330f, 331f);
		Press(runes, 88, "QTE_Y");
		Press(runes, 211, "QTE_B");
		Press(runes, 335, "QTE_X");
		Wait(3.1f);
		Assert.True(runes == null);
		Assert.True(qte.cleanup.activeSelf);
	}

	[Fact]
	public void StartupFreezesThePlayerThenWidensTheCameraAndStartsTheSpawner() {
		var startup = Make().AddComponent<Startup>();
		startup.playerAnimator = animator;
		startup.mainCamera = Make().AddComponent<Camera>();
		startup.spawner = Make(false);
		// A collider on an untagged object has no effect: the spawner is still inactive 4 s later.
		startup.gameObject.SendMessage("OnTriggerEnter2D", Make().AddComponent<Collider2D>());
		Wait(4f);
		Assert.False(startup.spawner.activeSelf);
		startup.gameObject.SendMessage("OnTriggerEnter2D", collider);
		Assert.False(control.canMove);
		Assert.True(animator.GetBool("isMagic"));
		// The camera must still be 5 at 3.4 s and 7 by 3.6 s.
		Wait(3.4f);
		Assert.Equal(5f, startup.mainCamera.orthographicSize);
		Wait(0.2f);
		Assert.Equal(7f, startup.mainCamera.orthographicSize);
		Assert.True(startup.spawner.activeSelf);
		Assert.True(startup == null);
	}

	[Fact]
	public void RuneTriggerGlidesTheCameraOnceThenRevealsTheRunes() {
		var trigger = Make().AddComponent<RuneTrigger>();
		trigger.Runes = Make(false);
		trigger.playerAnimator = animator;
		trigger.mainCamera = Make();
		trigger.mainCamera.AddComponent<Camera>();
		trigger.lerpSpeed = 0.5f;
		trigger.CameraSize = 3f;
		trigger.targetPosition = new Vector3(4, 2, -10);
		trigger.gameObject.SendMessage("OnTriggerEnter2D", collider);
		Assert.False(control.canMove);
		Assert.True(animator.GetBool("isMagic"));
		control.canMove = true;
		// A second entry is ignored, which shows the trigger fires only once.
		trigger.gameObject.SendMessage("OnTriggerEnter2D", collider);
		Assert.True(control.canMove);
		Wait(6.4f);
		// Vector3 == uses a tolerance, so a near match counts.
		Assert.True(trigger.mainCamera.transform.position == trigger.targetPosition);
		Assert.Equal(3f, trigger.theCamera.orthographicSize, 4);
		Assert.True(trigger.Runes.activeSelf);
		Assert.True(trigger == null);
	}

	[Fact]
	public void SpawnerSendsBossBAfterBossAThenQuits() {
		var spawner = Make().AddComponent<Spawner>();
		spawner.BossA = Make(false);
		spawner.BossB = Make(false);
		Wait(1f);
		Assert.True(spawner.BossA.activeSelf);
		Assert.False(spawner.BossB.activeSelf);
		GameObject.Destroy(spawner.BossA);
		// A Destroy with no delay takes effect at the end of the next frame, and 0.05 s is three
		// frames.
		Wait(0.05f);
		Assert.True(spawner.BossB.activeSelf);
		GameObject.Destroy(spawner.BossB);
		// The game must quit between 3.45 s and 3.55 s after BossB is destroyed.
		Wait(3.45f);
		Assert.True(Application.isPlaying);
		Wait(0.1f);
		Assert.False(Application.isPlaying);
	}

	[Fact]
	public void SwitchLevelsLoadsTheNextLevelForThePlayerOnly() {
		var switchLevels = Make();
		switchLevels.AddComponent<SwitchLevels>().nextLevel = "Level2";
		switchLevels.SendMessage("OnTriggerEnter2D", Make().AddComponent<Collider2D>());
		Assert.Equal("Test", Application.loadedLevelName);
		switchLevels.SendMessage("OnTriggerEnter2D", collider);
		Assert.Equal("Level2", Application.loadedLevelName);
	}
}
