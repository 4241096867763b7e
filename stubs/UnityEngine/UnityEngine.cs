// A stand-in for the Unity engine, the host that loads the game's scripts: only the members that the scripts,
// the example and the tests use. Engine.Frame is the host's own frame loop, not Unity's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
	public string name;
	internal bool destroyed;
	internal virtual bool Dead { get { return destroyed; } }

	public static void Destroy(Object obj, float t = 0f) { Engine.destroys.Add((obj, Engine.time + t)); }

	// A destroyed object compares equal to null, as in Unity.
	public static bool operator ==(Object a, Object b) {
		bool deadA = ReferenceEquals(a, null) || a.Dead, deadB = ReferenceEquals(b, null) || b.Dead;
		return deadA || deadB ? deadA == deadB : ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) { return !(a == b); }
}

public class GameObject : Object {
	public string tag = "Untagged";
	public bool activeSelf = true;
	public Transform transform;
	internal List<Component> components = new();

	public GameObject() {
		Engine.objects.Add(this);
		transform = AddComponent<Transform>();
	}

	public void SetActive(bool value) { activeSelf = value; }
	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
	public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

	public Component AddComponent(Type componentType) {
		// Awake is not called here. This stub's Frame calls it just before Start, whereas Unity
		// calls it inside AddComponent on an active object.
		var component = (Component)Activator.CreateInstance(componentType);
		component.gameObject = this;
		components.Add(component);
		return component;
	}

	/// <summary>
	/// A method that no component has is skipped silently, whereas Unity by default logs an error
	/// when there is no receiver.
	/// </summary>
	public void SendMessage(string methodName, object value) {
		foreach (var component in components.ToList()) Engine.Call(component, methodName, value);
	}

	public static GameObject FindGameObjectWithTag(string tag) {
		return Engine.objects.FirstOrDefault(o => o.activeSelf && !o.Dead && o.tag == tag);
	}
}

public class Component : Object {
	public GameObject gameObject;
	internal override bool Dead { get { return destroyed || gameObject.Dead; } }
	public Transform transform { get { return gameObject.transform; } }
	public string tag { get { return gameObject.tag; } }
}

public class MonoBehaviour : Component {
	internal bool started;

	public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Engine.time + time)); }
}

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation;

	public void Rotate(Vector3 eulers) { rotation = Quaternion.Euler(rotation.eulerAngles + eulers); }
	/// <summary>
	/// Adds the vector in world space and ignores rotation, whereas Unity's Translate by default
	/// moves along the object's own axes.
	/// </summary>
	public void Translate(Vector3 translation) { position += translation; }
}

public struct Vector3 {
	public float x, y, z;

	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
	}
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static bool operator ==(Vector3 a, Vector3 b) {
		float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
		return dx * dx + dy * dy + dz * dz < 1e-10f;
	}
	public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
}

// Rotation is about z in this 2D game: the quaternion keeps its Euler angles, z in [0, 360).
public struct Quaternion {
	public Vector3 eulerAngles;

	public static Quaternion Euler(Vector3 euler) {
		return new Quaternion { eulerAngles = new Vector3(euler.x, euler.y, (euler.z % 360f + 360f) % 360f) };
	}
}

public static class Mathf { public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); } }

public static class Time { public static float deltaTime { get; internal set; } }

public static class Input {
	internal static string[] buttonsDown = { };
	internal static float horizontal;

	public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
	/// <summary>
	/// Returns the raw value and 0 for any other axis name, whereas Unity smooths Horizontal and
	/// throws for an axis that is not set up.
	/// </summary>
	public static float GetAxis(string axisName) { return axisName == "Horizontal" ? horizontal : 0f; }
}

public static class Application {
	public static bool isPlaying { get; private set; } = true;
	public static string loadedLevelName { get; private set; } = "";

	public static void Quit() { isPlaying = false; }

	// A new scene: every object of the current one is destroyed.
	public static void LoadLevel(string name) {
		loadedLevelName = name;
		isPlaying = true;
		Engine.objects.ForEach(o => o.destroyed = true);
	}
}

public class Camera : Component { public float orthographicSize = 5f; }

public class Animator : Component {
	Dictionary<string, bool> bools = new();

	public void SetBool(string name, bool value) { bools[name] = value; }
	public bool GetBool(string name) { return bools.GetValueOrDefault(name); }
}

public class AudioSource : Component {
	public AudioClip clip;
	public bool isPlaying;

	/// <summary>
	/// isPlaying stays true until Stop, whereas Unity's AudioSource stops on its own when a
	/// non-looping clip ends.
	/// </summary>
	public void Play() { isPlaying = true; }
	public void Stop() { isPlaying = false; }
}

public class AudioClip : Object { public float length; }
public class Sprite : Object { }
public class SpriteRenderer : Component { public Sprite sprite; }
public class Collider2D : Component { }

public static class Engine {
	internal static List<GameObject> objects = new();
	internal static List<(MonoBehaviour behaviour, string methodName, double due)> invokes = new();
	internal static List<(Object obj, double due)> destroys = new();
	internal static double time;

	// One frame: Awake and Start once, then Update, for each behaviour of an active object; then Invokes and Destroys that are due.
	public static void Frame(float deltaTime, float horizontal, params string[] buttonsDown) {
		time += deltaTime;
		Time.deltaTime = deltaTime;
		Input.horizontal = horizontal;
		Input.buttonsDown = buttonsDown;
		foreach (var o in objects.ToList()) {
			foreach (var behaviour in o.components.OfType<MonoBehaviour>().ToList()) {
				if (!o.activeSelf || behaviour.Dead) continue;
				if (!behaviour.started) {
					behaviour.started = true;
					Call(behaviour, "Awake");
					Call(behaviour, "Start");
				}
				Call(behaviour, "Update");
			}
		}
		foreach (var invoke in invokes.Where(i => i.due <= time).ToList()) {
			invokes.Remove(invoke);
			if (!invoke.behaviour.Dead) Call(invoke.behaviour, invoke.methodName);
		}
		foreach (var destroy in destroys.Where(d => d.due <= time).ToList()) {
			destroys.Remove(destroy);
			destroy.obj.destroyed = true;
		}
		objects.RemoveAll(o => o.Dead);
	}

	internal static void Call(object target, string methodName, params object[] args) {
		var method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
	}
}
