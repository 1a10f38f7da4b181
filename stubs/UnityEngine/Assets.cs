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

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
	}

	/// <summary>A texture: a size.</summary>
	public class Texture : Object
	{
		public int width;
		public int height;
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

		public MovieTexture(float duration)
		{
			m_duration = duration;
		}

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
	}

	/// <summary>A mesh: vertices and uvs.</summary>
	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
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

	/// <summary>A polyline: positions and widths.</summary>
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		public float startWidth = 1f;
		public float endWidth = 1f;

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

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	/// <summary>A particle system: play state and the particles set on it.</summary>
	public sealed class ParticleSystem : Component
	{
		Particle[] m_particles = new Particle[0];
		bool m_playing;

		public float startSpeed = 5f;

		/// <summary>One particle.</summary>
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
		}

		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }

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

	/// <summary>Legacy particle emitter: the emit switch.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	/// <summary>3D text: its string.</summary>
	public sealed class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>A text or binary asset.</summary>
	public sealed class TextAsset : Object
	{
		public byte[] bytes = new byte[0];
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
		public static void Box(Rect position, Texture image)
		{
		}
	}

	/// <summary>Layout GUI: no-ops.</summary>
	public static class GUILayout
	{
		public static void FlexibleSpace()
		{
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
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
	}

	/// <summary>A GUI style state.</summary>
	public sealed class GUIStyleState
	{
		public Color textColor = Color.black;
	}
}
