// Stand-in for the game engine's player loop (UnityEngine): the scene's objects, the messages sent
// to scripts (Awake, Start, Update, OnRenderImage, OnGUI, OnDisable), coroutines and end-of-frame
// destruction. A host builds a scene, calls Load once and then Frame for each frame, feeding input
// between frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		internal static List<GameObject> destroyed = new List<GameObject>();
		internal static List<string> controls = new List<string>();
		internal static Rect? focus;
		internal static bool loaded;
		public static bool quit;
		public static int frameCount;
		public static float time;

		/// <summary>The GUI controls drawn in the last frame.</summary>
		public static List<string> Controls { get { return new List<string>(controls); } }

		/// <summary>Every active scene object.</summary>
		public static List<GameObject> Active()
		{
			return objects.Where(g => g.activeInHierarchy).ToList();
		}

		/// <summary>Clears the scene, the clock and the input, for a new scene.</summary>
		public static void Reset()
		{
			objects.Clear();
			routines.Clear();
			destroyed.Clear();
			controls.Clear();
			focus = null;
			loaded = quit = false;
			frameCount = 0;
			time = 0;
			Input.mousePosition = Vector3.zero;
			Input.typed = "";
			ClearInput();
		}

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
		}

		/// <summary>Takes an object and its children out of the scene, as a template for Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			Unregister(go);
			return go;
		}

		internal static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.tag = original.tag;
			copy.active = original.active;
			copy.transform.parent = parent;
			foreach (Component c in original.components)
			{
				Component cc = c.CloneTo(copy);
				if (cc != copy.transform) copy.components.Add(cc);
			}
			foreach (Transform child in original.transform) Clone(child.gameObject, copy.transform);
			if (parent == null && loaded) Awake(copy);
			return copy;
		}

		/// <summary>Every object of the scene exists before any Awake runs.</summary>
		public static void Load()
		{
			loaded = true;
			foreach (GameObject go in objects.ToList()) Awake(go);
		}

		internal static void Awake(GameObject go)
		{
			if (!go.inScene || !loaded || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList()) Awake(c);
			foreach (Transform child in go.transform) Awake(child.gameObject);
		}

		internal static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			Call(c, "Awake");
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Messages are found by name whatever their access, the most derived first.</summary>
		static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) methods[key] = found = Find(type, name, args);
			return found;
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			for (; type != null && type != typeof(Component); type = type.BaseType)
			{
				MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>An exception from a script is logged and the frame goes on.</summary>
		static void Call(Component c, string name, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), name, args.Length);
			if (m == null) return;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void Send(GameObject go, string name)
		{
			foreach (Component c in go.components.ToList()) Call(c, name);
			foreach (Transform child in go.transform) Send(child.gameObject, name);
		}

		static IEnumerable<Component> Running()
		{
			return Active().SelectMany(g => g.components).Where(c => !(c is Behaviour) || ((Behaviour)c).enabled).ToList();
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		/// <summary>Runs a coroutine to its next yield; false once it has ended or failed.</summary>
		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return false;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.frame = frameCount + 1;
			r.until = wait == null ? 0 : time + wait.seconds;
			return true;
		}

		/// <summary>
		/// One frame: Start for new components, Update, coroutines, the camera's OnRenderImage, OnGUI,
		/// then the destruction asked for during the frame.
		/// </summary>
		public static void Frame()
		{
			time += Time.deltaTime;
			foreach (Component c in Running())
			{
				if (c.started || !c.gameObject.activeInHierarchy) continue;
				c.started = true;
				Call(c, "Start");
			}
			foreach (Component c in Running()) if (c.started) Call(c, "Update");
			foreach (Routine r in routines.ToList())
			{
				if (!r.owner.gameObject.inScene) routines.Remove(r);
				else if (r.owner.gameObject.activeInHierarchy && frameCount >= r.frame && time >= r.until - 1e-4f && !Step(r)) routines.Remove(r);
			}
			Camera cam = Camera.main;
			if (cam != null) foreach (Component c in cam.gameObject.components.ToList()) Call(c, "OnRenderImage", new RenderTexture(), new RenderTexture());
			controls.Clear();
			foreach (Component c in Running()) if (c.started) Call(c, "OnGUI");
			foreach (GameObject go in destroyed.ToList()) Remove(go);
			destroyed.Clear();
			ClearInput();
			frameCount++;
		}

		static void Remove(GameObject go)
		{
			if (!go.inScene) return;
			Send(go, "OnDisable");
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			Unregister(go);
		}

		static void Unregister(GameObject go)
		{
			go.inScene = false;
			objects.Remove(go);
			foreach (Transform child in go.transform) Unregister(child.gameObject);
		}

		/// <summary>Runs frames for the given game time.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !quit; i++) Frame();
		}

		static void ClearInput()
		{
			Array.Clear(Input.down, 0, 3);
			Array.Clear(Input.up, 0, 3);
			Input.keysUp.Clear();
		}

		public static void MouseMove(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		public static void MouseDown(int button) { Input.down[button] = true; }

		public static void MouseUp(int button) { Input.up[button] = true; }

		public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }

		public static void Type(string text) { Input.typed += text; }
	}
}
