// Stand-in for the Unity engine's components and assets: plain holders of their values. Nothing is drawn or
// heard; a camera only casts rays and a NavMeshAgent walks straight to its destination.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			colors32 = new Color32[0];
			triangles = new int[0];
		}

		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = vertices[triangles[i]];
				Vector3 n = Vector3.Cross(vertices[triangles[i + 1]] - a, vertices[triangles[i + 2]] - a);
				for (int k = 0; k < 3; k++) normals[triangles[i + k]] += n;
			}
			for (int i = 0; i < normals.Length; i++) normals[i].Normalize();
		}

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Vector3 low = vertices[0], high = vertices[0];
				foreach (Vector3 v in vertices)
				{
					low = new Vector3(Mathf.Min(low.x, v.x), Mathf.Min(low.y, v.y), Mathf.Min(low.z, v.z));
					high = new Vector3(Mathf.Max(high.x, v.x), Mathf.Max(high.y, v.y), Mathf.Max(high.z, v.z));
				}
				return new Bounds((low + high) / 2, high - low);
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material() { colors["_Color"] = Color.white; }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public bool HasProperty(string property) { return colors.ContainsKey(property) || floats.ContainsKey(property); }

		public Color GetColor(string property)
		{
			Color c;
			return colors.TryGetValue(property, out c) ? c : new Color(0, 0, 0, 0);
		}

		public void SetColor(string property, Color value) { colors[property] = value; }

		public float GetFloat(string property)
		{
			float f;
			return floats.TryGetValue(property, out f) ? f : 0;
		}

		public void SetFloat(string property, float value) { floats[property] = value; }
	}

	public class Texture : Object { }

	/// <summary>Reading material gives this renderer its own copy of the shared material, once.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		internal bool ownsMaterial;
		bool hasBounds;
		Bounds setBounds;

		public Material material
		{
			get
			{
				if (!ownsMaterial && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownsMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownsMaterial = true;
			}
		}

		/// <summary>World bounds of the object's mesh, unless set.</summary>
		public Bounds bounds
		{
			get
			{
				if (hasBounds) return setBounds;
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds b = filter && filter.mesh ? filter.mesh.bounds : new Bounds();
				return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
			}
			set
			{
				setBounds = value;
				hasBounds = true;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class Light : Behaviour
	{
		public float intensity = 1;
		public float range = 10;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The enabled camera of an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Host.FindObjectsOfType<Camera>())
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>From the camera through a screen point, with a vertical view of fieldOfView degrees.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float h = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * h * aspect, (position.y / Screen.height * 2 - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}

	/// <summary>Walks straight at speed toward its destination each frame until stopped.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public Vector3 destination;
		bool walking;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			walking = true;
			return true;
		}

		public void Stop() { walking = false; }

		void Update()
		{
			if (!walking) return;
			Vector3 toTarget = destination - transform.position;
			float step = speed * Time.deltaTime;
			transform.position = toTarget.magnitude <= step ? destination : transform.position + toTarget.normalized * step;
		}
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class HideInInspector : System.Attribute { }

	public static class Time
	{
		/// <summary>The host's fixed frame step in seconds, before timeScale.</summary>
		public static float frameStep = 1f / 30f;
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	/// <summary>Keys, buttons and axes hold what the host set until it sets them again.</summary>
	public static class Input
	{
		static readonly HashSet<string> keys = new HashSet<string>();
		static readonly HashSet<int> buttons = new HashSet<int>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetMouseButton(int button) { return buttons.Contains(button); }

		public static float GetAxis(string name)
		{
			if (name == "Horizontal") return (GetKey("d") ? 1 : 0) - (GetKey("a") ? 1 : 0);
			if (name == "Vertical") return (GetKey("w") ? 1 : 0) - (GetKey("s") ? 1 : 0);
			float value;
			return axes.TryGetValue(name, out value) ? value : 0;
		}

		public static void SetKey(string name, bool down) { if (down) keys.Add(name); else keys.Remove(name); }
		public static void SetMouseButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }
		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static void ReleaseAll()
		{
			keys.Clear();
			buttons.Clear();
			axes.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool showCursor = true;
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
	}

	public static class Application
	{
		/// <summary>At the end of the frame every object is destroyed and the level the host registered is built.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }

		public static string dataPath { get { return DataFolder(); } }
		public static string persistentDataPath { get { return DataFolder(); } }

		/// <summary>GAME_DATA_DIR, else data under the working folder; made when missing.</summary>
		static string DataFolder()
		{
			string path = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "data");
			System.IO.Directory.CreateDirectory(path);
			return path;
		}
	}
}
