// Stand-in for the Unity engine, which can't be had here: a plain replacement with only what src/ and
// example/ call. The host (example/, tests/) drives it through Engine: scenes, frames, keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y) : this(x, y, 0) {}
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString () { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Color {
		public float r, g, b;
		public Color (float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	}

	public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, Escape }

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static int Min (int a, int b) { return Math.Min(a, b); }
		public static float Sqrt (float f) { return (float)Math.Sqrt(f); }
		public static float Pow (float f, float p) { return (float)Math.Pow(f, p); }
		public static float Abs (float f) { return Math.Abs(f); }
		public static float Sin (float f) { return (float)Math.Sin(f); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		// The int form excludes max, the float form includes it.
		public static int Range (int min, int max) { return random.Next(min, max); }
		public static float Range (float min, float max) { return min + (max - min) * random.Next(16777217) / 16777216f; }
		public static float RandomRange (float min, float max) { return Range(min, max); }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool GetKeyDown (KeyCode key) { return down.Contains(key); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
	}

	public static class Application {
		public static void Quit () { Engine.quit = true; }
	}

	public class Object {
		public string name;

		public static GameObject Instantiate (GameObject original) {
			int before = Engine.scene.Count;
			GameObject copy = Copy(original, null);
			copy.name = original.name + "(Clone)";
			Engine.Wake(before);
			return copy;
		}

		static GameObject Copy (GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name);
			copy.active = original.active;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.eulerAngles = original.transform.eulerAngles;
			if (parent != null) copy.transform.parent = parent;
			foreach (Component component in original.components) {
				// A shallow copy: a field that points at another part of the original still points
				// there in the copy, whereas Unity's Instantiate redirects such references to the
				// matching part of the copy.
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour) ((MonoBehaviour)clone).started = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
			return copy;
		}

		public static void Destroy (GameObject obj) {
			obj.destroyed = true;
			foreach (Transform child in obj.transform.children) Destroy(child.gameObject);
		}

		public static void DontDestroyOnLoad (GameObject target) { target.kept = true; }
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true, destroyed, kept;
		public Transform transform = new Transform();

		// A new object joins the loaded scene.
		public GameObject (string name) {
			this.name = name;
			transform.gameObject = this;
			Engine.scene.Add(this);
		}

		/// <summary>
		/// Only sets the flag. Awake runs only when a component is added or woken while its object
		/// is active, so an object built inactive and activated later never gets Awake here, unlike
		/// Unity, which calls it on first activation.
		/// </summary>
		public void SetActive (bool value) { active = value; }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (!Engine.building) Engine.Wake(component);
			return component;
		}

		public T GetComponent<T> () where T : Component { return components.Find(c => c is T) as T; }

		/// <summary>
		/// Searches inactive children too, unlike Unity's default, which looks only at active
		/// objects.
		/// </summary>
		public T GetComponentInChildren<T> () where T : Component {
			T found = GetComponent<T>();
			foreach (Transform child in transform.children) if (found == null) found = child.gameObject.GetComponentInChildren<T>();
			return found;
		}

		public T GetComponentInParent<T> () where T : Component {
			T found = GetComponent<T>();
			return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
		}

		public static GameObject Find (string name) { return Engine.scene.Find(o => o.name == name && o.active); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
	}

	// Translation only: position is the parent's position plus localPosition.
	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, eulerAngles, localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
			// The local position is kept, so the world position moves with the new parent, whereas
			// Unity's parent setter keeps the world position. Setting null throws here, and the
			// old parent keeps the child in its list.
			set { parentTransform = value; value.children.Add(this); }
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform Find (string childName) { return children.Find(c => c.gameObject.name == childName); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Runs the routine to its first yield before it returns.
		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal void Send (string message) {
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke(this, null);
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		Coroutine waiter;
		int frame;
		float until;

		internal bool due { get { return !done && Engine.frame >= frame && Time.time >= until; } }

		// null resumes next frame, WaitForSeconds once that long has passed, a Coroutine when it ends.
		internal void Step () {
			while (routine.MoveNext()) {
				Coroutine inner = routine.Current as Coroutine;
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				if (inner != null && inner.done) continue;
				if (inner != null) inner.waiter = this;
				frame = inner != null ? int.MaxValue : Engine.frame + 1;
				until = wait != null ? Time.time + wait.seconds : 0;
				return;
			}
			done = true;
			if (waiter != null) waiter.Step();
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// Named blank placeholders for the art and sounds.
	public class Sprite : Object {
		public Sprite (string name) { this.name = name; }
	}

	public class AudioClip : Object {
		public AudioClip (string name) { this.name = name; }
	}

	public class SpriteRenderer : Component {
		bool shown = true;
		public Sprite sprite;
		public Color color = new Color(1, 1, 1);

		public bool enabled {
			get { return shown; }
			set { if (value != shown) Engine.Show(this, value ? "shown" : "hidden"); shown = value; }
		}
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public void PlayOneShot (AudioClip clip) { Engine.Show(this, "plays " + clip.name); }
		/// <summary>
		/// The time is ignored and the clip plays at once, whereas Unity waits for that audio time.
		/// </summary>
		public void PlayScheduled (double time) { PlayOneShot(clip); }
	}

	public class Animator : Component {
		public void SetTrigger (string name) { Engine.Show(this, "trigger " + name); }
	}

	public class TextMesh : Component {
		string shownText;

		public string text {
			get { return shownText; }
			set { if (value != shownText) Engine.Show(this, "text " + value); shownText = value; }
		}
	}

	// The host's side: the build's scene list, one frame step, key presses, prefabs and Quit.
	public static class Engine {
		public static Action[] scenes;
		public static List<GameObject> scene = new List<GameObject>();
		public static bool quit;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		internal static int frame, load = -1;
		static double clock;
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		// The key is down for the next frame only.
		public static void Press (KeyCode key) { pressed.Add(key); }

		// A prefab stays out of the scene: it never runs, only its copies do.
		public static void Prefab (GameObject prefab) { scene.Remove(prefab); }

		// Destroys every scene object but those kept on load, then builds the scene and wakes it.
		public static void Load (int buildIndex) {
			foreach (GameObject o in scene) if (!o.kept) Object.Destroy(o);
			Sweep();
			int before = scene.Count;
			building = true;
			scenes[buildIndex]();
			building = false;
			Wake(before);
		}

		public static void Step (float deltaTime) {
			frame++;
			clock += deltaTime;
			Time.time = (float)clock;
			Time.deltaTime = deltaTime;
			Input.down = pressed;
			pressed = new HashSet<KeyCode>();
			List<MonoBehaviour> live = scene.Where(o => o.active && !o.destroyed).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach (MonoBehaviour behaviour in live.Where(b => !b.started)) {
				behaviour.started = true;
				behaviour.Send("Start");
			}
			foreach (MonoBehaviour behaviour in live) if (!behaviour.gameObject.destroyed) behaviour.Send("Update");
			foreach (Coroutine coroutine in coroutines.ToList()) if (coroutine.due && !coroutine.owner.gameObject.destroyed) coroutine.Step();
			Sweep();
			if (load >= 0) Load(load);
			load = -1;
		}

		// Removes what was destroyed, with its coroutines, and the coroutines that have ended.
		static void Sweep () {
			coroutines.RemoveAll(c => c.done || c.owner.gameObject.destroyed);
			scene.RemoveAll(o => o.destroyed);
		}

		internal static void Wake (int from) {
			foreach (Component component in scene.Skip(from).SelectMany(o => o.components).ToList()) Wake(component);
		}

		internal static void Wake (Component component) {
			if (component is MonoBehaviour && component.gameObject.active) ((MonoBehaviour)component).Send("Awake");
		}

		// What a player would see or hear, one line each.
		internal static void Show (Component component, string what) {
			Transform parent = component.transform.parent;
			if (!building) Console.WriteLine((parent != null ? parent.gameObject.name + "/" : "") + component.gameObject.name + ": " + what);
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Carried out at the end of the frame.
		public static void LoadScene (int sceneBuildIndex) { Engine.load = sceneBuildIndex; }
	}
}
