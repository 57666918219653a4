// Stand-in for the game engine's built-in components and services (UnityEngine): camera projection,
// sphere casts, renderers and materials (no pixels are drawn), GUI, GUIText, animation, particles,
// time, screen, input, logging. Only the members the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material
	{
		public string name;
		public Color color = Color.white;
		public Texture mainTexture;
		public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(string name) { this.name = name; }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Texture { }

	public class Texture2D : Texture
	{
		public readonly int width, height;
		public readonly Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
	}

	public class RenderTexture : Texture { }

	/// <summary>The renderer is not rebuilt: a blit draws nothing.</summary>
	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>Enabled, and its object's position lies inside the main camera's view.</summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy || Camera.main == null) return false;
				Vector3 v = Camera.main.WorldToViewportPoint(transform.position);
				return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
			}
		}
	}

	public class Collider : Component { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>
		/// Sweeps a sphere along the ray and reports the nearest SphereCollider of an active object it
		/// touches; colliders that the sphere overlaps at its start are passed over.
		/// </summary>
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (GameObject go in Engine.Active())
			{
				SphereCollider sc = go.GetComponent<SphereCollider>();
				if (sc == null) continue;
				Vector3 s = go.transform.lossyScale, oc = ray.origin - go.transform.position;
				float r = sc.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) + radius;
				float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r, disc = b * b - c;
				if (c <= 0 || disc < 0) continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0 || t > maxDistance || (hit && t >= hitInfo.distance)) continue;
				hit = true;
				hitInfo.collider = sc;
				hitInfo.distance = t;
			}
			return hit;
		}
	}

	/// <summary>A perspective camera; fieldOfView is vertical, in degrees.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Pixels from the bottom-left, z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) * 0.5f, (l.y / (l.z * TanHalf) + 1) * 0.5f, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float z = position.z;
			Vector3 l = new Vector3((position.x / Screen.width * 2 - 1) * TanHalf * Aspect * z, (position.y / Screen.height * 2 - 1) * TanHalf * z, z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			position.z = 1f;
			return new Ray(transform.position, ScreenToWorldPoint(position) - transform.position);
		}
	}

	/// <summary>Text placed by its transform's position in viewport units, 0..1 from the bottom-left.</summary>
	public class GUIText : Behaviour
	{
		public string text;
	}

	/// <summary>Immediate-mode controls; what each frame draws is kept for the host to show.</summary>
	public static class GUI
	{
		/// <summary>True on the frame a left-button press lands inside the rect.</summary>
		public static bool Button(Rect position, string text)
		{
			Engine.controls.Add("Button " + position + " " + text);
			return Input.GetMouseButtonDown(0) && position.Contains(Input.GuiMouse);
		}

		public static void Label(Rect position, string text)
		{
			Engine.controls.Add("Label " + position + " " + text);
		}

		/// <summary>A click in the field gives it the focus; the focused field takes the typed text.</summary>
		public static string TextField(Rect position, string text)
		{
			if (Input.GetMouseButtonDown(0)) Engine.focus = position.Contains(Input.GuiMouse) ? (Rect?)position : null;
			if (Engine.focus.Equals(position))
			{
				text += Input.typed;
				Input.typed = "";
			}
			Engine.controls.Add("TextField " + position + " " + text);
			return text;
		}
	}

	public class AnimationState
	{
		public string name;
		public float length;
	}

	/// <summary>Named clips with lengths set by the scene; queued clips play when the running one ends.</summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
		Queue<string> queue = new Queue<string>();
		public string playing;
		float left;

		public AnimationState this[string name] { get { return clips[name]; } }

		public void AddClip(string name, float length)
		{
			clips[name] = new AnimationState { name = name, length = length };
		}

		public void Play(string name)
		{
			queue.Clear();
			Begin(name);
		}

		/// <summary>Starts a clip and leaves the rest of the queue waiting behind it.</summary>
		void Begin(string name)
		{
			playing = name;
			left = clips[name].length;
			Debug.Log("[animation] " + gameObject.name + " plays " + name);
		}

		public void PlayQueued(string name)
		{
			if (playing == null) Play(name);
			else queue.Enqueue(name);
		}

		void Update()
		{
			if (playing == null) return;
			left -= Time.deltaTime;
			if (left > 0) return;
			playing = null;
			if (queue.Count > 0) Begin(queue.Dequeue());
		}

		internal override Component CloneTo(GameObject owner)
		{
			Animation a = (Animation)base.CloneTo(owner);
			a.clips = new Dictionary<string, AnimationState>(clips);
			a.queue = new Queue<string>();
			return a;
		}
	}

	public class ParticleEmitter : Component
	{
		public int emitted;

		public void Emit() { emitted++; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static void Quit()
		{
			Debug.Log("[application] quit");
			Engine.quit = true;
		}
	}

	/// <summary>One fixed step a frame.</summary>
	public static class Time
	{
		public const float deltaTime = 1f / 60f;
	}

	public static class Screen
	{
		public const int width = 1280, height = 720;
	}

	/// <summary>Fed by the host between frames; the mouse position runs up from the bottom.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool[] down = new bool[3], up = new bool[3];
		internal static List<KeyCode> keysUp = new List<KeyCode>();
		internal static string typed = "";

		internal static Vector3 GuiMouse { get { return new Vector3(mousePosition.x, Screen.height - mousePosition.y, 0); } }

		public static bool GetMouseButtonDown(int button) { return down[button]; }

		public static bool GetMouseButtonUp(int button) { return up[button]; }

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}
}
