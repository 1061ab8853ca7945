// Stand-in for Unity's rendering types: they hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

		/// <summary>
		/// Any non-null name gives a shader here, made on first request and reused after; Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!_shaders.TryGetValue(name, out var s)) _shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static int PropertyToID(string name)
		{
			if (!_ids.TryGetValue(name, out int id)) _ids[name] = id = _ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[SerializeField] int m_RenderQueue = -1;
		[NonSerialized] Dictionary<int, Color> _colors = new Dictionary<int, Color>();
		[NonSerialized] Dictionary<int, float> _floats = new Dictionary<int, float>();

		public Material(Shader shader) { m_Shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			_colors = new Dictionary<int, Color>(source._colors);
			_floats = new Dictionary<int, float>(source._floats);
		}

		public Shader shader { get => m_Shader; set => m_Shader = value; }
		public int renderQueue { get => m_RenderQueue; set => m_RenderQueue = value; }
		public Color color { get => GetColor(Shader.PropertyToID("_Color")); set => SetColor(Shader.PropertyToID("_Color"), value); }
		public Color GetColor(int nameID) => _colors.TryGetValue(nameID, out var c) ? c : new Color(0, 0, 0, 0);
		public void SetColor(int nameID, Color value) => _colors[nameID] = value;
		public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out var f) ? f : 0f;
		public void SetFloat(int nameID, float value) => _floats[nameID] = value;
	}

	public class Mesh : Object { }

	public class Sprite : Object { }

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] Material _instance;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }

		// Like the engine, the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				var shared = sharedMaterial;
				if (shared != null && !ReferenceEquals(shared, _instance))
				{
					_instance = new Material(shared);
					_instance.name = shared.name + " (Instance)";
					sharedMaterial = _instance;
				}
				return _instance;
			}
			set { _instance = value; sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// The first enabled camera tagged MainCamera in the scene.
		public static Camera main
		{
			get
			{
				foreach (var c in FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect => pixelWidth / (float)pixelHeight;

		// Perspective projection from this camera's transform; z is the distance along its forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			float h = p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((p.x / (h * aspect) + 1f) * 0.5f * pixelWidth, (p.y / h + 1f) * 0.5f * pixelHeight, p.z);
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static Material skybox;
		public static float ambientIntensity = 1f;
	}

	public static class DynamicGI
	{
		/// <summary>
		/// Does nothing in this stub; in Unity it updates the environment lighting from the current
		/// render settings.
		/// </summary>
		public static void UpdateEnvironment() { }
	}

	public static class QualitySettings
	{
		static int _level = 2;

		/// <summary>
		/// The level names are fixed here; Unity reads them from the project's quality settings.
		/// </summary>
		public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static int GetQualityLevel() => _level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => _level = Mathf.Clamp(index, 0, names.Length - 1);
		public static void IncreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(_level + 1);
		public static void DecreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(_level - 1);
	}
}
