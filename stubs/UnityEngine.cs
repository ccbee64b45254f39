// Stand-in for the Unity engine, which cannot run here: no rendering, physics or sound output.
// It holds only the members that the scripts in src/ call, and runs them as Unity does: scenes
// built by the host, Awake, Start, Update, coroutines, animation events and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// The player loop that the host drives: scene builders by name, and one Step a frame.
	/// </summary>
	public static class Engine {
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		public static List<GameObject> objects = new List<GameObject> ();
		internal static List<Routine> routines = new List<Routine> ();
		internal static bool loading, inFrame;
		internal static string pending;

		/// <summary>
		/// An object outside the scene: never awoken or updated, cloned into it by Instantiate.
		/// </summary>
		public static GameObject Prefab (string name) {
			GameObject g = new GameObject (name);
			objects.Remove (g);
			return g;
		}

		internal static void Load (string name) {
			objects.RemoveAll (g => !g.kept);
			routines.RemoveAll (r => !objects.Contains (r.owner.gameObject));
			Application.loadedLevelName = name;
			loading = true;
			if (scenes.ContainsKey (name)) {
				scenes [name] ();
			}
			loading = false;
			foreach (GameObject g in objects.ToArray ()) {
				g.Wake ();
			}
		}

		public static void Step (float dt) {
			Time.deltaTime = dt * Time.timeScale;
			inFrame = true;
			Routine[] frameRoutines = routines.ToArray ();
			foreach (GameObject g in objects.ToArray ()) {
				foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour> ().ToArray ()) {
					if (!g.active || !b.enabled) {
						continue;
					}
					if (!b.started) {
						b.started = true;
						Call (b, "Start");
					}
					Call (b, "Update");
				}
			}
			foreach (Routine r in frameRoutines) {
				if (routines.Contains (r) && (r.wait -= Time.deltaTime) <= 0) {
					r.Next ();
				}
			}
			foreach (GameObject g in objects.ToArray ()) {
				foreach (Animator a in g.comps.OfType<Animator> ()) {
					a.Fire ();
				}
				foreach (AudioSource a in g.comps.OfType<AudioSource> ()) {
					a.time += a.isPlaying ? Time.deltaTime : 0;
				}
			}
			inFrame = false;
			if (pending != null) {
				string name = pending;
				pending = null;
				Load (name);
			}
		}

		/// <summary>
		/// An exception in a callback escapes Step to its caller here, unlike Unity, which logs it
		/// and goes on with the frame.
		/// </summary>
		internal static void Call (object target, string method) {
			target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
				?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	internal class Routine {
		internal MonoBehaviour owner;
		internal IEnumerator steps;
		internal float wait;

		internal void Next () {
			if (steps.MoveNext ()) {
				wait = steps.Current is WaitForSeconds w ? w.seconds : 0;
			} else {
				Engine.routines.Remove (this);
			}
		}
	}

	public class Object {
		public string name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Component component = original as Component;
			// Only the object's own components are copied, not its children, unlike Unity, which
			// clones the whole hierarchy.
			GameObject clone = (component != null ? component.gameObject : (GameObject)original).Clone ();
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.Wake ();
			return component != null ? clone.comps.Find (c => c.GetType () == component.GetType ()) : clone;
		}

		/// <summary>
		/// Removes a GameObject at once and ignores any other object, unlike Unity, which destroys
		/// at the end of the frame and also removes a component passed in.
		/// </summary>
		public static void Destroy (Object obj) {
			Engine.objects.Remove (obj as GameObject);
		}

		public static void DontDestroyOnLoad (Object target) {
			((GameObject)target).kept = true;
		}

		public static Object FindObjectOfType (Type type) {
			return Engine.objects.Where (g => g.active).SelectMany (g => g.comps).FirstOrDefault (type.IsInstanceOfType);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> comps = new List<Component> ();
		internal bool active = true, kept;

		public GameObject (string name) {
			this.name = name;
			transform = (Transform)Attach (typeof (Transform));
			Engine.objects.Add (this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public void SetActive (bool value) {
			active = value;
			Wake ();
		}

		public T AddComponent<T> () where T : Component {
			T component = (T)Attach (typeof (T));
			Wake ();
			return component;
		}

		public T GetComponent<T> () {
			return comps.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return comps.OfType<T> ().ToArray ();
		}

		public T[] GetComponentsInChildren<T> () {
			return GetComponents<T> ().Concat (transform.children.Where (c => c.gameObject.active).SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray ();
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return FindGameObjectsWithTag (tag).FirstOrDefault ();
		}

		/// <summary>
		/// A tag that no object uses gives an empty array here, while Unity throws for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where (g => g.active && g.tag == tag).ToArray ();
		}

		Component Attach (Type type) {
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			comps.Add (component);
			return component;
		}

		/// <summary>
		/// Awake on the behaviours not yet awoken, once the object is active in a built scene.
		/// </summary>
		internal void Wake () {
			if (!active || Engine.loading || !Engine.objects.Contains (this)) {
				return;
			}
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour> ().Where (b => !b.awoken).ToArray ()) {
				b.awoken = true;
				Engine.Call (b, "Awake");
			}
		}

		/// <summary>
		/// A copy with new components that hold the public fields of the originals, as Unity's
		/// serialized fields.
		/// </summary>
		internal GameObject Clone () {
			GameObject clone = new GameObject (name + "(Clone)") { tag = tag, active = active };
			foreach (Component c in comps) {
				Component copy = c is Transform ? clone.transform : clone.Attach (c.GetType ());
				foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
					f.SetValue (copy, f.GetValue (c));
				}
			}
			return clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponents<T> () {
			return gameObject.GetComponents<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		/// <summary>
		/// Returns nothing, and the routine runs on when its object is deactivated or destroyed,
		/// until a scene load drops it. In Unity, StartCoroutine returns a Coroutine, and
		/// deactivating or destroying the object stops it.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) {
			Routine r = new Routine { owner = this, steps = routine };
			Engine.routines.Add (r);
			r.Next ();
		}

		public void StartCoroutine (string methodName) {
			StartCoroutine ((IEnumerator)GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke (this, null));
		}
	}

	public class Transform : Component {
		/// <summary>
		/// There is one position with no local space: moving a parent doesn't move its children,
		/// unlike Unity, where children follow.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		internal Transform parent;
		internal List<Transform> children = new List<Transform> ();

		public void Rotate (Vector3 eulers) {
			Vector3 r = rotation.eulerAngles;
			// The angles are summed with no wrapping, while Unity's eulerAngles reads back within
			// 0 to 360.
			rotation = Quaternion.Euler (r.x + eulers.x, r.y + eulers.y, r.z + eulers.z);
		}

		public void SetParent (Transform p) {
			parent?.children.Remove (this);
			parent = p;
			// A null parent throws here, while Unity's SetParent(null) moves the transform to the
			// root.
			p.children.Add (this);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude {
			get { return (float)Math.Sqrt (x * x + y * y); }
		}

		public static Vector2 operator - (Vector2 a, Vector2 b) {
			return new Vector2 (a.x - b.x, a.y - b.y);
		}
	}

	public struct Vector3 {
		public static Vector3 zero = new Vector3 (0, 0, 0);
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	/// <summary>
	/// Kept as Euler angles, which is all that the scripts use.
	/// </summary>
	public struct Quaternion {
		public static Quaternion identity = new Quaternion ();
		public Vector3 eulerAngles;

		public static Quaternion Euler (float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3 (x, y, z) };
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Material : Object {
		Dictionary<string, object> properties = new Dictionary<string, object> ();

		public Material () {
		}

		public Material (Material source) {
			name = source.name;
			properties = new Dictionary<string, object> (source.properties);
		}

		public void SetColor (string property, Color color) {
			properties [property] = color;
		}

		public void SetTexture (string property, Texture2D texture) {
			properties [property] = texture;
		}
	}

	// Blank placeholders for art and sound: a name and nothing else.
	public class Texture2D : Object {
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float time;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}

		public void Pause () {
			isPlaying = false;
		}
	}

	public class Animator : Behaviour {
		public string trigger;

		/// <summary>
		/// The event methods that each trigger's clip calls, in order, as the host gives them.
		/// </summary>
		public Dictionary<string, string[]> events;
		List<string> queued = new List<string> ();

		public void SetTrigger (string name) {
			trigger = name;
			if (events != null && events.ContainsKey (name)) {
				queued.AddRange (events [name]);
			}
		}

		/// <summary>
		/// Calls the queued events on the behaviours of this object, as SendMessage does.
		/// </summary>
		internal void Fire () {
			// Every queued event runs together at the end of the next Step, even on an inactive
			// object or a disabled animator. Unity fires each event at its time in the clip, only
			// while the object plays.
			string[] methods = queued.ToArray ();
			queued.Clear ();
			foreach (string method in methods) {
				foreach (MonoBehaviour b in GetComponents<MonoBehaviour> ()) {
					Engine.Call (b, method);
				}
			}
		}
	}

	public class Camera : Behaviour {
		public Color backgroundColor;
		public float orthographicSize = 5;

		public static Camera main {
			get { return GameObject.FindGameObjectsWithTag ("MainCamera").Select (g => g.GetComponent<Camera> ()).FirstOrDefault (c => c != null && c.enabled); }
		}

		/// <summary>
		/// For an orthographic camera: 0 to 1 across the screen, z the distance in front.
		/// </summary>
		public Vector3 WorldToViewportPoint (Vector3 p) {
			// The camera's rotation is ignored here, unlike in Unity.
			Vector3 c = transform.position;
			float height = 2 * orthographicSize;
			float width = height * Screen.width / Screen.height;
			return new Vector3 ((p.x - c.x) / width + 0.5f, (p.y - c.y) / height + 0.5f, p.z - c.z);
		}
	}

	public class Canvas : Behaviour {
		public float referencePixelsPerUnit;
	}

	public class Light : Behaviour {
	}

	public class ParticleSystem : Component {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}
	}

	public class MeshRenderer : Component {
		public Material[] materials;
		bool ownMaterial;

		/// <summary>
		/// The first read gives this renderer its own copy of the material.
		/// </summary>
		public Material material {
			get {
				if (!ownMaterial) {
					materials [0] = new Material (materials [0]);
					ownMaterial = true;
				}
				return materials [0];
			}
			set {
				materials = new Material[] { value };
				ownMaterial = false;
			}
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static void InitState (int seed) {
			random = new System.Random (seed);
		}

		public static float value {
			get { return (float)random.NextDouble (); }
		}

		public static float Range (float min, float max) {
			// The result never reaches max, unlike Unity's float Range, which includes it.
			return min + value * (max - min);
		}

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	/// <summary>
	/// Kept in a text file in the working folder, read at first use and written by Save.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs {
			get {
				return prefs ??= File.Exists (file)
					? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1]))
					: new Dictionary<string, int> ();
			}
		}

		public static int GetInt (string key) {
			return Prefs.GetValueOrDefault (key);
		}

		public static void SetInt (string key, int value) {
			Prefs [key] = value;
		}

		public static void DeleteAll () {
			Prefs.Clear ();
		}

		public static void Save () {
			File.WriteAllLines (file, Prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public static class Application {
		public static string loadedLevelName;

		/// <summary>
		/// Takes effect at the end of the frame, or at once when no frame is running.
		/// </summary>
		public static void LoadLevel (string name) {
			if (Engine.inFrame) {
				Engine.pending = name;
			} else {
				Engine.Load (name);
			}
		}
	}

	public static class Resources {
		public static void UnloadUnusedAssets () {
		}
	}

	public static class Screen {
		public static int width = 640;
		public static int height = 960;
	}

	public static class Mathf {
		public static float Ceil (float f) {
			return (float)Math.Ceiling (f);
		}

		public static float Abs (float f) {
			return Math.Abs (f);
		}
	}

	/// <summary>
	/// The host sets the touches of each frame.
	/// </summary>
	public static class Input {
		public static Touch[] touches = new Touch[0];

		public static int touchCount {
			get { return touches.Length; }
		}
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase {
		Began,
		Ended
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) {
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Sprite sprite;
	}
}
