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

	/// <summary>A material: a shader, named colours and texture scales (floats, textures and offsets are not kept).</summary>
	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			m_name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			m_name = source.m_name;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { set { } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { }
		public void SetTexture(string propertyName, Texture texture) { }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
	}

	/// <summary>A texture: a size.</summary>
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	/// <summary>A texture of pixels (not kept).</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void SetPixel(int x, int y, Color color)
		{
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
				if (Time.realtimeSinceStartup - m_start >= m_duration)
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

	/// <summary>A mesh: its uvs.</summary>
	public sealed class Mesh : Object
	{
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

	/// <summary>A polyline (its positions and widths are not kept).</summary>
	public sealed class LineRenderer : Renderer
	{
		public void SetVertexCount(int count)
		{
		}

		public void SetPosition(int index, Vector3 position)
		{
		}

		public void SetWidth(float start, float end)
		{
		}
	}

	/// <summary>A particle system: the particles set on it (Play and Stop do nothing here).</summary>
	public sealed class ParticleSystem : Component
	{
		Particle[] m_particles = new Particle[0];

		public float startSpeed = 5f;

		/// <summary>One particle.</summary>
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
		}

		public void Play() { }
		public void Stop() { }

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
		public Color textColor;
	}
}
