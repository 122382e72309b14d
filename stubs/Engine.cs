// Stand-in for the Unity engine, which is not rebuilt: only the members this project calls, each doing the plain thing.
// Engine plays the host: it runs frames (Start, Update, coroutines, OnGUI, end-of-frame Destroy) and takes a caller's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
	public string name;
	internal bool destroyed;
	public static implicit operator bool(Object o) => o is not null && !o.destroyed;

	// Copies the object with its components' fields and its children, at the original's world place.
	public static GameObject Instantiate(GameObject original) {
		GameObject go = original.copy();
		go.transform.position = original.transform.position;
		go.transform.rotation = original.transform.rotation;
		return go;
	}
	public static void Destroy(GameObject go) { Engine.doomed.Add(go); }
}

public class GameObject : Object {
	public string tag = "Untagged";
	public Transform transform;
	internal bool active = true;
	internal List<Component> components = new List<Component>();

	public GameObject(string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}
	public bool activeSelf => active;
	internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public void SetActive(bool value) { active = value; }
	public bool CompareTag(string t) => tag == t;
	public T AddComponent<T>() where T : Component, new() {
		T c = new T { gameObject = this };
		components.Add(c);
		return c;
	}
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
	public void SendMessage(string method) { send(method); }
	public void SendMessage(string method, object value) { send(method, value); }
	void send(string method, params object[] args) {
		bool received = false;
		foreach (Component c in components.ToList())
			received |= c.call(method, args);
		if (!received)
			Debug.LogError("SendMessage " + method + " has no receiver!");
	}
	internal GameObject copy() {
		// The copy keeps the original's name, unlike Unity, whose Instantiate appends (Clone).
		GameObject go = new GameObject(name) { tag = tag, active = active };
		go.transform.localPosition = transform.localPosition;
		go.transform.localRotation = transform.localRotation;
		go.transform.localScale = transform.localScale;
		foreach (Component c in components.Where(c => c is not Transform)) {
			// A shallow field copy: references to objects inside the copied tree still point at
			// the originals, where Unity remaps them to the new copies.
			Component cc = (Component)c.clone();
			cc.gameObject = go;
			if (cc is MonoBehaviour b) b.started = false;
			go.components.Add(cc);
		}
		foreach (Transform child in transform.children)
			child.gameObject.copy().transform.SetParent(go.transform);
		return go;
	}
	internal IEnumerable<GameObject> tree() => transform.children.SelectMany(t => t.gameObject.tree()).Prepend(this);
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	public void SendMessage(string method) { gameObject.SendMessage(method); }
	public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
	internal object clone() => MemberwiseClone();
	internal bool call(string method, params object[] args) {
		MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
		m?.Invoke(this, args);
		return m != null;
	}
}

public enum Space { World, Self }

public class Transform : Component {
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;
	internal List<Transform> children = new List<Transform>();
	Transform up;

	public Transform parent { get => up; set => SetParent(value); }
	// Keeps the world position and rotation, as the engine does.
	public void SetParent(Transform p) {
		Vector3 pos = position;
		Quaternion rot = rotation;
		up?.children.Remove(this);
		up = p;
		p?.children.Add(this);
		position = pos;
		rotation = rot;
	}
	public int childCount => children.Count;
	public Transform GetChild(int i) => children[i];
	Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);
	public Vector3 position {
		get => up == null ? localPosition : up.TransformPoint(localPosition);
		set => localPosition = up == null ? value : up.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => up == null ? localRotation : up.rotation * localRotation;
		set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
	}
	public Vector3 forward => rotation * new Vector3(0, 0, 1);
	public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
	Vector3 InverseTransformPoint(Vector3 p) {
		Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
		return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
	}
	public void Rotate(Vector3 axis, float angle, Space space) {
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		rotation = space == Space.World ? q * rotation : rotation * q;
	}
	public void RotateAround(Vector3 point, Vector3 axis, float angle) {
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		position = point + q * (position - point);
		rotation = q * rotation;
	}
	public void LookAt(Vector3 target, Vector3 worldUp) { rotation = Quaternion.LookRotation(target - position, worldUp); }
}

public class MonoBehaviour : Component {
	internal bool started;
	// Runs the routine to its first yield now; the engine resumes it in later frames.
	public void StartCoroutine(IEnumerator routine) {
		if (routine.MoveNext())
			Engine.routines.Add((this, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
	}
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time {
	public static float deltaTime, time;
}

public static class Screen {
	/// <summary>
	/// Fixed size here; Unity reports the real window size.
	/// </summary>
	public static int width = 1280, height = 720;
}

public static class Debug {
	public static void Log(object message) { Console.WriteLine(message); }
	public static void LogError(object message) { Console.Error.WriteLine(message); }
}

public static class Random {
	static System.Random rng = new System.Random();
	public static int Range(int min, int max) => rng.Next(min, max);
}

public static class Application {
	/// <summary>
	/// A LocalApplicationData folder made on each read, unlike Unity, whose path depends on
	/// platform and the project's company and product names.
	/// </summary>
	public static string persistentDataPath => Directory.CreateDirectory(
		Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PlantArranger")).FullName;
}

public static class Resources {
	// Reads Resources/<path>.png beside the build; null when there is none.
	public static Object Load(string path) =>
		File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new Texture2D { name = path } : null;
}

public enum KeyCode { None, Escape }

// Input that a caller sets: the mouse position (y up from the bottom), whether the button is held, and a key pressed this frame.
public static class Input {
	public static Vector3 mousePosition;
	public static bool mouseHeld;
	public static KeyCode keyDown;
	internal static bool wasHeld;
	internal static bool mouseDown => mouseHeld && !wasHeld;
	/// <summary>
	/// The button number is ignored and every button reads the one held flag, unlike Unity, which
	/// tracks each button.
	/// </summary>
	public static bool GetMouseButton(int button) => mouseHeld;
	public static bool GetKeyDown(KeyCode key) => keyDown == key;
}

public class Event {
	/// <summary>
	/// A fresh event on each read, reporting a key for every OnGUI call of the frame; Unity hands
	/// OnGUI one event at a time.
	/// </summary>
	public static Event current => new Event();
	public bool isKey => Input.keyDown != KeyCode.None;
}

public static class Engine {
	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<GameObject> doomed = new List<GameObject>();
	internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
	// The GUI controls of the last pass.
	public static List<(string label, Rect rect)> controls = new List<(string, Rect)>();

	// A new scene: no objects, no input, time at 0.
	public static void reset() {
		objects.Clear(); doomed.Clear(); routines.Clear(); controls.Clear();
		Time.time = 0;
		Input.mouseHeld = Input.wasHeld = false;
		Input.keyDown = KeyCode.None;
	}

	public static void step(int frames = 1) {
		for (int f = 0; f < frames; f++) {
			// Every frame lasts exactly 1/60 s here, where Unity measures real frame time.
			Time.deltaTime = 1 / 60f;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			// Only Start and Update are called; Awake and OnEnable, which Unity calls first, never
			// run here.
			foreach (MonoBehaviour b in live.Where(b => !b.started)) {
				b.started = true;
				b.call("Start");
			}
			foreach (MonoBehaviour b in live.Where(b => b.gameObject.activeInHierarchy))
				b.call("Update");
			foreach (var r in routines.ToList()) {
				if (r.at > Time.time) continue;
				routines.Remove(r);
				if (r.owner && r.owner.gameObject.activeInHierarchy)
					r.owner.StartCoroutine(r.routine);
			}
			controls.Clear();
			// OnGUI runs once a frame here; Unity calls it several times, for layout, repaint and
			// each input event.
			foreach (MonoBehaviour b in live.Where(b => b.gameObject.activeInHierarchy)) {
				GUI.changed = false;
				b.call("OnGUI");
			}
			foreach (GameObject go in doomed) {
				go.transform.SetParent(null);
				foreach (GameObject g in go.tree().ToList()) {
					objects.Remove(g);
					g.destroyed = true;
					g.components.ForEach(c => c.destroyed = true);
				}
			}
			doomed.Clear();
			Input.wasHeld = Input.mouseHeld;
			Input.keyDown = KeyCode.None;
		}
	}

	internal static bool control(string label, Rect r) {
		controls.Add((label, r));
		float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
		return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
	}

	// Holds the mouse down on the nth control with this label, at a share of its width, for one frame.
	public static void press(string label, int nth = 0, float along = 0.5f) {
		Rect r = controls.Where(c => c.label == label).ElementAt(nth).rect;
		Input.mousePosition = new Vector3(r.x + r.width * along, Screen.height - r.y - r.height / 2, 0);
		Input.mouseHeld = true;
		step();
	}
	public static void drag(float dx) { Input.mousePosition.x += dx; step(); }
	public static void release() { Input.mouseHeld = false; step(); }
	public static void click(string label, int nth = 0) { press(label, nth); release(); }
	public static void key(KeyCode key) { Input.keyDown = key; step(); }
}
}
