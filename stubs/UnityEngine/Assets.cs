// Part of the stand-in for the Unity engine (headless): renderers, materials, textures, meshes,
// particles, text: plain data holders (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader, known by name.</summary>
	public sealed class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.m_name = name;
			return s;
		}
	}

	/// <summary>A material: a shader and named colours, floats and textures.</summary>
	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
			m_name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			m_name = source.m_name;
			renderQueue = source.renderQueue;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}

		public Material(string contents) : this((Shader)null)
		{
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

		public bool HasProperty(string propertyName)
		{
			return m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
		}
	}

	/// <summary>A texture: a size.</summary>
	public class Texture : Object
	{
		public int width;
		public int height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	/// <summary>Texture addressing.</summary>
	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	/// <summary>Texture filtering.</summary>
	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	/// <summary>A texture of pixels.</summary>
	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[Math.Max(0, width * height)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				m_pixels[y * width + x] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return width > 0 && height > 0 ? m_pixels[y * width + x] : Color.clear;
		}

		public void Apply()
		{
		}
	}

	/// <summary>A movie: plays for its duration in unscaled time.</summary>
	public sealed class MovieTexture : Texture
	{
		float m_duration;
		float m_start = -1;

		public bool loop;
		public AudioClip audioClip;

		public MovieTexture(float duration)
		{
			m_duration = duration;
		}

		public float duration { get { return m_duration; } }
		public bool isReadyToPlay { get { return true; } }

		public bool isPlaying
		{
			get
			{
				if (m_start < 0)
				{
					return false;
				}
				if (!loop && Time.realtimeSinceStartup - m_start >= m_duration)
				{
					m_start = -1;
				}
				return m_start >= 0;
			}
		}

		public void Play()
		{
			if (m_start < 0)
			{
				m_start = Time.realtimeSinceStartup;
			}
		}

		public void Pause()
		{
			m_start = -1;
		}

		public void Stop()
		{
			m_start = -1;
		}
	}

	/// <summary>A mesh: vertices and uvs.</summary>
	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];

		public void RecalculateBounds()
		{
		}
	}

	/// <summary>Holds a mesh; mesh is a per-filter copy of sharedMesh, as Unity.</summary>
	public sealed class MeshFilter : Component
	{
		[NonSerialized] bool m_instanced;
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get
			{
				// As Unity, a filter with no mesh makes a new one.
				if (!m_instanced || sharedMesh == null)
				{
					Mesh copy = sharedMesh != null ? (Mesh)sharedMesh.ShallowCopy() : new Mesh();
					copy.uv = (Vector2[])copy.uv.Clone();
					copy.vertices = (Vector3[])copy.vertices.Clone();
					sharedMesh = copy;
					m_instanced = true;
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				m_instanced = true;
			}
		}
	}

	/// <summary>Draws the object (not here): enabled, materials; material is a per-renderer copy.</summary>
	public class Renderer : Component
	{
		[NonSerialized] bool m_instanced;
		Material[] m_materials = new Material[0];

		public bool enabled = true;
		public bool castShadows;
		public bool receiveShadows;
		public int sortingOrder;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				m_materials[0] = value;
				m_instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = (Material[])value.Clone(); m_instanced = false; }
		}

		public Material material
		{
			get
			{
				Instance();
				return m_materials.Length > 0 ? m_materials[0] : null;
			}
			set
			{
				sharedMaterial = value;
				m_instanced = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])m_materials.Clone();
			}
			set
			{
				m_materials = (Material[])value.Clone();
				m_instanced = true;
			}
		}

		void Instance()
		{
			if (m_instanced)
			{
				return;
			}
			if (m_materials.Length == 0)
			{
				m_materials = new Material[] { new Material((Shader)null) };
			}
			for (int i = 0; i < m_materials.Length; i++)
			{
				Material m = m_materials[i] != null ? new Material(m_materials[i]) : new Material((Shader)null);
				m.m_name = (m_materials[i] != null ? m_materials[i].name : "") + " (Instance)";
				m_materials[i] = m;
			}
			m_instanced = true;
		}
	}

	/// <summary>Renders a mesh.</summary>
	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Renders a skinned mesh.</summary>
	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>A polyline: positions and widths.</summary>
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool useWorldSpace = true;

		public int positionCount { get { return m_positions.Length; } }

		public void SetVertexCount(int count)
		{
			Array.Resize(ref m_positions, Math.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < m_positions.Length)
			{
				m_positions[index] = position;
			}
		}

		public Vector3 GetPosition(int index)
		{
			return m_positions[index];
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
		}
	}

	/// <summary>A particle system: play state and the particles set on it.</summary>
	public sealed class ParticleSystem : Component
	{
		Particle[] m_particles = new Particle[0];
		bool m_playing;

		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float duration = 5f;
		public bool enableEmission = true;

		/// <summary>One particle.</summary>
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public float size;
			public Color32 color;
		}

		public bool isPlaying { get { return m_playing; } }
		public bool isStopped { get { return !m_playing; } }
		public int particleCount { get { return m_particles.Length; } }

		public void Play() { m_playing = true; }
		public void Play(bool withChildren) { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Stop(bool withChildren) { m_playing = false; }
		public void Pause() { m_playing = false; }
		public void Clear() { m_particles = new Particle[0]; }
		public void Emit(int count) { }

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_particles.Length);
			Array.Copy(m_particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
			Array.Copy(particles, m_particles, m_particles.Length);
		}
	}

	/// <summary>A 32-bit colour.</summary>
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public static implicit operator Color32(Color c) { return new Color32((byte)(Mathf.Clamp01(c.r) * 255), (byte)(Mathf.Clamp01(c.g) * 255), (byte)(Mathf.Clamp01(c.b) * 255), (byte)(Mathf.Clamp01(c.a) * 255)); }
	}

	/// <summary>Legacy particle emitter: the emit switch.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public float minEmission = 10f;
		public float maxEmission = 10f;

		public void Emit()
		{
		}

		public void Emit(int count)
		{
		}

		public void ClearParticles()
		{
		}
	}

	/// <summary>3D text: its string.</summary>
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
	}

	/// <summary>A text or binary asset.</summary>
	public sealed class TextAsset : Object
	{
		public byte[] bytes = new byte[0];

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			bytes = System.Text.Encoding.UTF8.GetBytes(text);
		}

		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>How the cursor is drawn.</summary>
	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	/// <summary>The mouse cursor (nothing to draw here).</summary>
	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}

	/// <summary>Immediate-mode GUI: no-ops.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;

		public static void Box(Rect position, Texture image)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	/// <summary>Layout GUI: no-ops.</summary>
	public static class GUILayout
	{
		public static void FlexibleSpace()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}
	}

	/// <summary>A layout option.</summary>
	public sealed class GUILayoutOption
	{
	}

	/// <summary>A GUI style.</summary>
	public sealed class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			normal.textColor = other.normal.textColor;
			fontSize = other.fontSize;
		}
	}

	/// <summary>A GUI style state.</summary>
	public sealed class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}
}
