// Stand-in for the Unity engine's rendering and asset types: Mesh, MeshFilter, Renderer, Material, Shader, Camera, Screen, Resources, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	// One submesh; bounds follow the vertices.
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];
		public Bounds bounds;
		public Mesh() { name = ""; }
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
		public int subMeshCount => 1;
		/// <summary>
		/// The submesh argument is ignored and the whole triangle list comes back.
		/// </summary>
		public int[] GetTriangles(int submesh) => triangles;
		public void RecalculateBounds()
		{
			bounds = verts.Length == 0 ? default : new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) bounds.Encapsulate(v);
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		// Returns the shared mesh itself; callers here never edit it in place.
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
		// Unlike Unity, material gives the shared material itself, not a per-renderer copy.
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public Bounds bounds
		{
			get
			{
				Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
				return m == null ? new Bounds(transform.position, Vector3.zero) : m.bounds.Transformed(transform.localToWorldMatrix);
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; name = ""; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			// A name never seen before makes a new Shader; Unity's Shader.Find returns null for a
			// shader it does not have.
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public TextAsset() { name = ""; text = ""; }
	}
	public class AudioClip : Object { }
	public class InteractiveCloth : Behaviour { }
	public class Animator : Behaviour { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		// A perspective ray from the near plane through the screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 d = new Vector3((pos.x / Screen.width * 2 - 1) * t * aspect, (pos.y / Screen.height * 2 - 1) * t, 1);
			return new Ray(transform.position + transform.rotation * d * nearClipPlane, transform.rotation * d);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((l.x / (l.z * t * aspect) + 1) * 0.5f * Screen.width, (l.y / (l.z * t) + 1) * 0.5f * Screen.height, l.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here; in Unity these have getters only.
		/// </summary>
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		// A text file under the output's Resources folder is a TextAsset; anything else comes from Sim.prefabProvider.
		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object o) && o) return o;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			o = File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : Sim.prefabProvider?.Invoke(path);
			if (o != null) cache[path] = o;
			return o;
		}
	}
}
