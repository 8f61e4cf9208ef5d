// A plain stand-in for the Unity 4 engine: the types and members the scripts call, the host's side and the player loop; no rendering, no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})"); }
	}

	public struct Quaternion
	{
		/// <summary>
		/// All four components are zero here, whereas Unity's identity is (0, 0, 0, 1).
		/// </summary>
		public static readonly Quaternion identity = new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
		public override string ToString() { return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		public static int Range(int min, int max) { return rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts a fixed 0.02 seconds in this stub; Unity measures each frame's real
		/// duration.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public static class Screen
	{
		public static int width, height;
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public enum TouchPhase { Began }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool down;
		public static int touchCount { get { return down ? 1 : 0; } }
		/// <summary>
		/// The index is ignored and each touch is a Began touch at the mouse position; Unity
		/// reports real touches and their phases.
		/// </summary>
		public static Touch GetTouch(int index) { return new Touch { position = mousePosition, phase = TouchPhase.Began }; }
		public static bool GetMouseButtonDown(int button) { return down && button == 0; }
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int loadedLevel;

		public static void LoadLevel(int index)
		{
			foreach (var go in Player.Scene.ToList())
			{
				Object.Destroy(go);
			}
			loadedLevel = index;
			Player.Levels[index]();
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only a GameObject can be copied here; Unity's Instantiate also takes a component and
			// returns its copy.
			var copy = ((GameObject)original).Copy(map);
			foreach (Component c in map.Values.OfType<Component>())
			{
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(c, Remap(f.GetValue(c), map));
					}
				}
				if (c is Renderer r) r.material = new Material { color = r.material.color };
			}
			copy.name = original.name + "(Clone)";
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var c) ? c : o;
			if (!(value is IList list)) return value;
			var copy = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType());
			for (int i = 0; i < list.Count; i++)
			{
				if (copy.Count > i) copy[i] = Remap(list[i], map); else copy.Add(Remap(list[i], map));
			}
			return copy;
		}

		/// <summary>
		/// Objects are marked destroyed at once here, while Unity delays destruction until after
		/// the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
				go.transform.parent = null;
				Player.Scene.Remove(go);
				foreach (var c in go.components) c.destroyed = true;
			}
			if (obj != null) obj.destroyed = true;
		}

		public static void Destroy(Object obj, float t) { Player.Later.Add(Tuple.Create(Time.time + t, obj)); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static T FindObjectOfType<T>() where T : Component
		{
			return Player.Objects.SelectMany(go => go.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();
		internal int born = Player.frame;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Player.Scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>
		/// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).Where(c => c != null)).FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}

		/// <summary>
		/// A missing method or a parameter-count mismatch is skipped silently here, whereas Unity's
		/// SendMessage by default logs an error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName) { Player.Send(this, methodName); }

		internal GameObject Copy(Dictionary<Object, Object> map)
		{
			var copy = (GameObject)MemberwiseClone();
			map[this] = copy;
			copy.born = Player.frame;
			copy.components = components.Select(c => (Component)(map[c] = c.Clone())).ToList();
			Player.Scene.Add(copy);
			copy.transform.children = transform.children.Select(c => (Transform)c.gameObject.Copy(map).components[0]).ToList();
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		internal Component Clone()
		{
			var c = (Component)MemberwiseClone();
			if (c is MonoBehaviour m) m.started = false;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;
		public Quaternion rotation;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				var world = position;
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// Parent rotation and scale are ignored here: world position is only the parents'
			// positions added up, unlike Unity's full transform.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }
	}

	public class Material : Object
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		public Bounds bounds;
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Debug.Log("PlayOneShot: " + clip.name); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying = true;
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// Any camera on an active object is returned here, tagged or not; Unity's main is the
		/// first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		/// <summary>
		/// Every camera is treated as unrotated and orthographic here, with z added to the camera's
		/// z; in Unity z is the distance in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3(Screen.width / 2f + (w.x - c.x) / UnitsPerPixel, Screen.height / 2f + (w.y - c.y) / UnitsPerPixel, w.z - c.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		public bool isTrigger;

		internal bool Overlaps(Vector2 min, Vector2 max) { return min.x <= Max.x && max.x >= Min.x && min.y <= Max.y && max.y >= Min.y; }
		internal Vector2 Min { get { return transform.position + offset - (Vector3)size * 0.5f; } }
		internal Vector2 Max { get { return transform.position + offset + (Vector3)size * 0.5f; } }
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 velocity;
		/// <summary>
		/// The body is moved at once here, while Unity moves it during the next physics step.
		/// </summary>
		public void MovePosition(Vector2 position) { transform.position = position; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		public static Collider2D OverlapPoint(Vector2 point)
		{
			return Player.Colliders().FirstOrDefault(c => c.Overlaps(point, point));
		}
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		public static bool Button(Rect position, string text)
		{
			Player.Buttons.Add(Tuple.Create(position, text));
			// True here on the frame of the tap itself; Unity's Button reports the click when the
			// mouse is released.
			return Input.down && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public static class Social
	{
		public static ISocialPlatform Active;
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}

	/// <summary>
	/// The host's side: the scene, the levels, input and the player loop, one frame of Time.deltaTime at a time.
	/// </summary>
	public static class Player
	{
		internal static int frame;
		internal static readonly List<GameObject> Scene = new List<GameObject>();
		internal static readonly List<Tuple<float, Object>> Later = new List<Tuple<float, Object>>();
		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
		public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();
		public static List<Tuple<Rect, string>> Buttons = new List<Tuple<Rect, string>>();

		/// <summary>Active objects in the scene; prefabs are not in it.</summary>
		public static IEnumerable<GameObject> Objects { get { return Scene.Where(go => go.activeInHierarchy).ToList(); } }

		internal static IEnumerable<GameObject> Live() { return Objects.Where(go => go.born < frame); }

		internal static IEnumerable<Collider2D> Colliders() { return Objects.SelectMany(go => go.components).OfType<Collider2D>().Where(c => c.enabled); }

		/// <summary>Takes a prefab out of the scene: an asset that only its copies bring to life.</summary>
		public static T Prefab<T>(T go) where T : GameObject
		{
			Scene.Remove(go);
			foreach (var child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		public static void Tap(Vector3 screenPoint) { Input.mousePosition = screenPoint; Input.down = true; }

		public static void Frame()
		{
			frame++;
			Time.time += Time.deltaTime;
			foreach (var later in Later.Where(l => l.Item1 <= Time.time).ToList())
			{
				Later.Remove(later);
				Object.Destroy(later.Item2);
			}
			Run("Start");
			Run("FixedUpdate");
			Step();
			if (Input.down)
			{
				var hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				if (hit) Send(hit.gameObject, "OnMouseDown");
			}
			Run("Update");
			if (Input.down) Run("OnGUI");
			Input.down = false;
			Buttons = new List<Tuple<Rect, string>>();
			Run("OnGUI");
		}

		static void Run(string method)
		{
			foreach (var script in Live().SelectMany(go => go.components).OfType<MonoBehaviour>().ToList())
			{
				// Start runs once, before the script's first frame; the other methods only after it.
				if (!script || !script.enabled || !script.gameObject.activeInHierarchy || (method == "Start") == script.started) continue;
				script.started = true;
				Call(script, method);
			}
		}

		internal static void Send(GameObject go, string method, params object[] args)
		{
			foreach (var script in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (script) Call(script, method, args);
			}
		}

		static void Call(MonoBehaviour script, string method, params object[] args)
		{
			var m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && m.GetParameters().Length == args.Length) m.Invoke(script, args);
		}

		static void Step()
		{
			foreach (var body in Objects.Select(go => go.GetComponent<Rigidbody2D>()).Where(b => b != null && !b.isKinematic))
			{
				// Gravity ignores mass and gravity scale, and overlapping bodies are reported but
				// never pushed apart, unlike Unity's physics.
				body.velocity = (Vector3)body.velocity + (Vector3)Physics2D.gravity * Time.deltaTime;
				body.transform.position = body.transform.position + (Vector3)body.velocity * Time.deltaTime;
			}
			var all = Colliders().ToList();
			var now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null || !a.Overlaps(b.Min, b.Max)) continue;
					var pair = Tuple.Create(a, b);
					now.Add(pair);
					if (touching.Contains(pair) || !a || !b) continue;
					if (a.isTrigger || b.isTrigger)
					{
						Send(a.gameObject, "OnTriggerEnter2D", b);
						Send(b.gameObject, "OnTriggerEnter2D", a);
					}
					else
					{
						Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
						Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
					}
				}
			}
			touching = now;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
	}
}
