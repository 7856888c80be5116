// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events): only the members the game calls, and a
// frame loop that a host drives (EngineLoop). Nothing is drawn; what a person would see or hear outside the
// game's own screens (a URL opened, a sound played, quit) prints one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}

	public class UnityEvent<T0>
	{
		private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
	}
}

namespace UnityEngine
{
	public class Object
	{
		public string name;
		/// <summary>
		/// Unlike Unity, where == on a destroyed object gives true against null, this stub does not
		/// overload ==, so a destroyed object still compares unequal to null and only this flag
		/// marks it.
		/// </summary>
		internal bool destroyed;

		/// <summary>
		/// Destroy here acts at once and only on a GameObject, taking it and its children out of
		/// the scene; Unity defers destruction to the end of the frame and also destroys a
		/// component passed to it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null) return;
			go.transform.SetParent(null);
			foreach (Transform t in go.GetComponentsInChildren<Transform>())
			{
				t.gameObject.destroyed = true;
				EngineLoop.objects.Remove(t.gameObject);
				foreach (Component c in t.gameObject.components) c.destroyed = true;
			}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		private bool active = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<RectTransform>();
			EngineLoop.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// This only sets the flag; Unity also calls Awake, OnEnable and OnDisable at that moment,
		/// while here a pending Awake waits for the next Frame.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			if (component is MonoBehaviour)
			{
				EngineLoop.behaviours.Add(component as MonoBehaviour);
				EngineLoop.Awaken(component as MonoBehaviour);
			}
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Components on inactive children are included, unlike Unity's default, which skips
		/// inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>(components.OfType<T>());
			foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class MonoBehaviour : Component
	{
		public bool enabled = true;
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) { EngineLoop.Step(new EngineLoop.Routine { owner = this, body = routine }); }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 position;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent)
		{
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (parent != null) parent.children.Add(this);
		}

		public void SetAsLastSibling()
		{
			if (parent != null) SetParent(parent);
		}

		public bool IsChildOf(Transform other)
		{
			return this == other || (parent != null && parent.IsChildOf(other));
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Rect rect;
		public Vector2 anchorMin, anchorMax = new Vector2(1, 1);

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			// The rect size is written directly and the anchors are ignored; Unity sets sizeDelta
			// relative to the anchors.
			if (axis == Axis.Horizontal) rect.width = size;
			else rect.height = size;
		}
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class AudioSource : Component
	{
		public void Play() { Console.WriteLine("sound: " + name); }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public bool enabled = true;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	// There is no art: every load gives a blank placeholder named after its path.
	public static class Resources
	{
		public static Object Load(string path) { return Load<Texture2D>(path); }

		public static T Load<T>(string path) where T : Object
		{
			Texture2D texture = new Texture2D(512, 512) { name = path };
			Object asset = typeof(T) == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f)) : texture;
			return (T)asset;
		}

		public static void UnloadUnusedAssets() { }
	}

	// Keeps its values in a file, written on Save and on Quit.
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values = new Dictionary<string, int>();
		private static string file;

		public static void Load(string path)
		{
			file = path;
			values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void Save() { File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class Application
	{
		public static string version = "1.0";
		public static bool isQuitting;

		public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }

		public static void Quit()
		{
			PlayerPrefs.Save();
			Console.WriteLine("quit");
			isQuitting = true;
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;
		/// <summary>
		/// The safe area is always the whole screen here, while Unity leaves out notches and system
		/// bars on devices that have them.
		/// </summary>
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
	}

	public enum KeyCode { None, Escape }

	// The host sets a frame's input before it runs the frame; it is cleared after.
	public static class Input
	{
		public static KeyCode keyDown;
		public static bool pointerHeld;
		public static float pointerDeltaX;

		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
		/// <summary>
		/// The button number is ignored and any held pointer counts, unlike Unity, which tells
		/// buttons apart.
		/// </summary>
		public static bool GetMouseButton(int button) { return pointerHeld; }
		public static float GetAxis(string axisName) { return axisName == "Mouse X" ? pointerDeltaX : 0; }
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60;
		internal static int frameCount;
		public static float time { get { return frameCount * deltaTime; } }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Logger
	{
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static Logger unityLogger = new Logger();
		public static void Log(object message) { if (unityLogger.logEnabled) Console.WriteLine(message); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		private static System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	// The host's side of the engine: the scene's objects and behaviours, and the frames that run them.
	public static class EngineLoop
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static List<Routine> routines = new List<Routine>();

		public static IEnumerable<GameObject> roots { get { return objects.Where(o => o.transform.parent == null); } }

		public static void Reset()
		{
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			Time.frameCount = 0;
			Application.isQuitting = false;
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < seconds / Time.deltaTime && !Application.isQuitting; i++) Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			behaviours.RemoveAll(b => b.destroyed);
			foreach (MonoBehaviour b in behaviours.ToArray()) Awaken(b);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Call(b, "Update");
			}
			foreach (Routine r in routines.ToArray())
			{
				routines.Remove(r);
				if (!r.owner.destroyed && r.owner.gameObject.activeInHierarchy)
				{
					if (Time.time + 0.0001f < r.resumeAt) routines.Add(r);
					else Step(r);
				}
			}
			Input.keyDown = KeyCode.None;
			Input.pointerHeld = false;
			Input.pointerDeltaX = 0;
		}

		// Awake runs once, when the behaviour is added to an active object or its object first becomes active.
		internal static void Awaken(MonoBehaviour b)
		{
			if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
		}

		internal static void Step(Routine r)
		{
			if (!r.body.MoveNext()) return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeAt = Time.time + (wait == null ? Time.deltaTime / 2 : wait.seconds);
			routines.Add(r);
		}

		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		private static void Call(MonoBehaviour b, string method)
		{
			string key = b.GetType().FullName + "." + method;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = m;
			}
			if (m != null) m.Invoke(b, null);
		}
	}
}
