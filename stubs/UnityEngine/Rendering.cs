// Stand-in for the Unity engine: renderers, meshes, materials, shaders, textures and render/quality/system settings, holding their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Material;

		public bool enabled = true;
		public int lightmapIndex = -1;

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

		/// <summary>This renderer's own copy of the shared material, made on first use (as in Unity).</summary>
		public Material material
		{
			get
			{
				if (m_Material != null && m_Material.m_Owner != this) m_Material = new Material(m_Material) { m_Owner = this };
				return m_Material;
			}
			set { m_Material = value; }
		}

		public Material[] sharedMaterials
		{
			// Only one material is held here, so this array has at most one entry, unlike Unity,
			// which keeps one material per sub-mesh.
			get { return m_Material != null ? new[] { m_Material } : new Material[0]; }
			// Only the first material is kept and the rest are dropped, unlike Unity, which stores
			// them all; an empty array clears the material.
			set { m_Material = value.Length > 0 ? value[0] : null; }
		}

		public Material[] materials
		{
			get { return m_Material != null ? new[] { material } : new Material[0]; }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>This filter's own copy of the shared mesh, made on first use (as in Unity).</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || sharedMesh.m_Owner != this) sharedMesh = new Mesh(sharedMesh) { m_Owner = this };
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public sealed class Mesh : Object
	{
		internal Object m_Owner;
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh pSource)
		{
			if (pSource == null) return;
			name = pSource.name + " Instance";
			m_Vertices = pSource.m_Vertices;
			m_Normals = pSource.m_Normals;
			m_Uv = pSource.m_Uv;
			m_Colors = pSource.m_Colors;
			m_Triangles = pSource.m_Triangles;
		}

		// Arrays are copied in and out, as Unity does.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }

		public Color32[] colors32
		{
			get { return Array.ConvertAll(m_Colors, c => (Color32)c); }
			set { m_Colors = Array.ConvertAll(value, c => (Color)c); }
		}

		/// <summary>
		/// Empty in this stub: normals stay as they were, whereas Unity computes them from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		/// <summary>
		/// Empty in this stub: no bounds are kept or updated, whereas Unity recomputes them from
		/// the vertices.
		/// </summary>
		public void RecalculateBounds()
		{
		}
	}

	public class Material : Object
	{
		internal Object m_Owner;
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return m_Floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color v; return m_Colors.TryGetValue(propertyName, out v) ? v : Color.white; }
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture v; return m_Textures.TryGetValue(propertyName, out v) ? v : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>One shader per name (every name is known here).</summary>
		public static Shader Find(string name)
		{
			Shader s;
			// Unity returns null for a shader name it does not know; this stub makes a new shader
			// for any name.
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Font : Object
	{
	}

	public sealed class RenderSettings : Object
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public sealed class QualitySettings : Object
	{
		static int level = 5;

		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public sealed class SystemInfo
	{
		/// <summary>True on a handheld device, as in Unity.</summary>
		public static bool supportsVibration { get { return Application.platform == RuntimePlatform.Android; } }

		/// <summary>
		/// Fixed at 1024 whatever the machine, whereas Unity reports the device's graphics memory.
		/// </summary>
		public static int graphicsMemorySize { get { return 1024; } }

		public static string deviceUniqueIdentifier
		{
			get
			{
				// Built only from a hash of the machine name, not from the device's hardware as in
				// Unity.
				using (var sha = System.Security.Cryptography.SHA1.Create())
					return BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName))).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	public sealed class Handheld
	{
		/// <summary>No motor here: logs the call.</summary>
		public static void Vibrate() { Debug.Log("Handheld.Vibrate()"); }
	}

	public class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
