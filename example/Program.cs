// Plays the engine's part: the scene, as built in Unity's editor, and the gamepad, read from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// One fixed 1/60 s frame step; t in the output is frames times this step.
const float Dt = 1f / 60;
// With the invariant culture, input such as 0.5 parses with a dot and output prints dots on any
// locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

var camera = Make("Main Camera");
var mainCamera = camera.AddComponent<Camera>();
var player = Make("Player", true, "Player");
var control = player.AddComponent<PlayerControl>();
var animator = player.AddComponent<Animator>();
var collider = player.AddComponent<Collider2D>();
var renderer = Make("Boss Sprite").AddComponent<SpriteRenderer>();
renderer.sprite = new Sprite { name = "boss" };

var spawner = Make("Spawner", false);
// The first two arguments name the boss script types in the game's assembly. An unknown name makes
// Qte throw before any input is read.
var bossA = Boss("BossA", args.Length > 0 ? args[0] : "QTEBoss");
var bossB = Boss("BossB", args.Length > 1 ? args[1] : "QTEBoss1");
var spawnerScript = spawner.AddComponent<Spawner>();
spawnerScript.BossA = bossA;
spawnerScript.BossB = bossB;
var startup = Make("Startup").AddComponent<Startup>();
startup.playerAnimator = animator;
startup.mainCamera = mainCamera;
startup.spawner = spawner;

var runes = Make("Runes", false, "Runes");
var cleanup = Make("Cleanup", false);
Qte(runes, "QTERuins").cleanup = cleanup;
var runeTrigger = Make("RuneTrigger").AddComponent<RuneTrigger>();
runeTrigger.Runes = runes;
runeTrigger.playerAnimator = animator;
runeTrigger.mainCamera = camera;
runeTrigger.lerpSpeed = 0.5f;
runeTrigger.CameraSize = 3f;
runeTrigger.targetPosition = new Vector3(20, 2, 0);
var switchLevels = Make("SwitchLevels");
switchLevels.AddComponent<SwitchLevels>().nextLevel = "Level2";
// The keys are the object names Startup, RuneTrigger and SwitchLevels, the only names that enter
// accepts.
var triggers = new[] { startup.gameObject, runeTrigger.gameObject, switchLevels }.ToDictionary(o => o.name);

string[] buttons = { "QTE_A", "QTE_B", "QTE_X", "QTE_Y" };
int frames = 0;
// Reads one command per line until end of input: wait or walk with a number of seconds, press with
// a button, or enter with a trigger name.
for (string line; (line = Console.ReadLine()) != null;) {
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	// The argument is empty unless the line has exactly two words, so an extra word makes every
	// check fail.
	string verb = words[0], name = words.Length == 2 ? words[1] : "";
	// Negative, infinite and NaN values are rejected (NaN fails both comparisons), which keeps the
	// frame loop bounded.
	if ((verb == "wait" || verb == "walk") && float.TryParse(name, out float seconds) && seconds is >= 0 and < 1e6f) {
		// Runs Math.Round(seconds / Dt) frames, so 0.5 s gives 30, with the axis at 1 for walk,
		// and stops early once the game quits.
		for (int i = 0; i < Math.Round(seconds / Dt) && Application.isPlaying; i++, frames++) Engine.Frame(Dt, verb == "walk" ? 1f : 0f);
	} else if (verb == "press" && buttons.Contains(name)) {
		Engine.Frame(Dt, 0f, name);
		frames++;
	} else if (verb == "enter" && triggers.TryGetValue(name, out var trigger) && trigger != null) {
		// Delivered at once, outside any frame, so t does not move.
		trigger.SendMessage("OnTriggerEnter2D", collider);
	} else {
		Console.WriteLine("can't use: " + line);
		continue;
	}
	var c = camera.transform.position;
	Console.WriteLine($"t={frames * Dt:0.00} camera={mainCamera.orthographicSize:0.##} at ({c.x:0.##},{c.y:0.##}) player x={player.transform.position.x:0.00} canMove={control.canMove} isMagic={animator.GetBool("isMagic")}"
		+ $" | BossA {State(bossA)} | BossB {State(bossB)} | Runes {State(runes)} | cleanup={cleanup != null && cleanup.activeSelf} sprite={renderer.sprite.name} level={Application.loadedLevelName}");
	if (!Application.isPlaying) {
		Console.WriteLine("The game quits.");
		break;
	}
}

GameObject Make(string name, bool active = true, string tag = "Untagged") {
	var o = new GameObject();
	o.name = name;
	o.tag = tag;
	o.SetActive(active);
	return o;
}

GameObject Boss(string name, string script) {
	var boss = Make(name, false);
	var qte = Qte(boss, script);
	qte.thisRenderer = renderer;
	qte.lolSprite = new Sprite { name = "lol" };
	return boss;
}

// Returned as dynamic so the fields of whichever script type was loaded can be set by name; a
// field that type lacks throws at run time.
dynamic Qte(GameObject o, string script) {
	o.AddComponent<AudioSource>();
	dynamic qte = o.AddComponent(typeof(Spawner).Assembly.GetType(script) ?? throw new ArgumentException("no script " + script));
	qte.harmonySounds = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "harmony" + i, length = 4f }).ToArray();
	qte.objectSpeed = 34f;
	return qte;
}

// The null test comes first because a destroyed object equals null; otherwise the result shows an
// inactive object as waiting, or its angle and its audio clip and play state.
string State(GameObject o) {
	if (o == null) return "destroyed";
	if (!o.activeSelf) return "waiting";
	var audio = o.GetComponent<AudioSource>();
	return $"z={o.transform.rotation.eulerAngles.z:0} clip={audio.clip?.name} playing={audio.isPlaying}";
}
