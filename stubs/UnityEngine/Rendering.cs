// Plain stand-in for the Unity engine (not the engine): renderers, meshes, materials, shaders, textures, GL, gizmos,
// particles, lines, GUI elements, lens flares and the quality and render settings. They keep their state and draw nothing.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum CubemapFace { PositiveY }

	public enum TexGenMode { CubeReflect, CubeNormal }

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public class Renderer : Component
	{
		Material instance;
		internal bool visible;

		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials { get; set; } = new Material[0];

		// The first read gives this renderer its own copy of its first material, which is then used in its place.
		// A renderer with no material gets an empty one.
		public Material material
		{
			get
			{
				if (instance == null || sharedMaterials.Length == 0 || (object)sharedMaterials[0] != instance)
				{
					Material[] list = sharedMaterials.Length > 0 ? (Material[])sharedMaterials.Clone() : new Material[1];
					instance = list[0] != null ? new Material(list[0]) : new Material("");
					list[0] = instance;
					sharedMaterials = list;
				}
				return instance;
			}
		}

		// World box: the mesh's box (or a unit box when there is no mesh) through the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				Bounds local = filter != null && filter.mesh != null ? filter.mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds world = new Bounds(m.MultiplyPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
					world.Encapsulate(m.MultiplyPoint(local.center + Vector3.Scale(local.extents, corner)));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		int[][] m_SubMeshes = { new int[0] };

		public Mesh()
		{
		}

		// The arrays are copied in and out.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = (Vector2[])value.Clone(); }
		}

		// All submeshes' triangles; setting them makes one submesh (null sets none).
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] t in m_SubMeshes)
					all.AddRange(t);
				return all.ToArray();
			}
			set { m_SubMeshes = new int[][] { value != null ? (int[])value.Clone() : new int[0] }; }
		}

		public int subMeshCount { get { return m_SubMeshes.Length; } }

		public int[] GetTriangles(int submesh)
		{
			return (int[])m_SubMeshes[submesh].Clone();
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Uv = new Vector2[0];
			m_SubMeshes = new int[][] { new int[0] };
		}

		// Local box around the vertices.
		internal Bounds bounds
		{
			get
			{
				if (m_Vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
				foreach (Vector3 v in m_Vertices)
					b.Encapsulate(v);
				return b;
			}
		}
	}

	public class Shader : Object
	{
		internal static Dictionary<string, object> globals = new Dictionary<string, object>();

		internal static Dictionary<string, TexGenMode> texGenModes = new Dictionary<string, TexGenMode>();
		internal static Dictionary<string, string> textureMatrixNames = new Dictionary<string, string>();

		internal Shader(string name)
		{
			this.name = name;
		}

		// Nothing is drawn here, so every shader can run.
		public bool isSupported { get { return true; } }

		public static void SetGlobalColor(string propertyName, Color color)
		{
			globals[propertyName] = color;
		}

		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat)
		{
			globals[propertyName] = mat;
		}

		public static void SetGlobalTexture(string propertyName, Texture tex)
		{
			globals[propertyName] = tex;
		}

		public static void SetGlobalTexGenMode(string propertyName, TexGenMode mode)
		{
			texGenModes[propertyName] = mode;
		}

		public static void SetGlobalTextureMatrixName(string propertyName, string matrixName)
		{
			textureMatrixNames[propertyName] = matrixName;
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		int m_PassCount;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture { get; set; }

		// The shader's name and its number of passes come from the shader text.
		public Material(string contents)
		{
			Match m = Regex.Match(contents, "Shader\\s*\"([^\"]*)\"");
			m_Shader = new Shader(m.Success ? m.Groups[1].Value : "");
			m_PassCount = Regex.Matches(contents, "\\bPass\\s*\\{").Count;
		}

		internal Material(Material source)
		{
			name = source.name + " (Instance)";
			m_Shader = source.m_Shader;
			m_PassCount = source.m_PassCount;
			colors = new Dictionary<string, Color>(source.colors);
			mainTexture = source.mainTexture;
		}

		public Shader shader { get { return m_Shader; } }
		public int passCount { get { return m_PassCount; } }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// A colour never set reads as (0, 0, 0, 0).
		public Color GetColor(string propertyName)
		{
			Color c;
			colors.TryGetValue(propertyName, out c);
			return c;
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public bool SetPass(int pass)
		{
			if (pass < 0 || pass >= m_PassCount)
				return false;
			return true;
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		// Host side: a named texture.
		internal Texture2D(string name, int width, int height) : this(width, height)
		{
			this.name = name;
		}
	}

	public class RenderTexture : Texture
	{
		static List<RenderTexture> temporaries = new List<RenderTexture>();
		int depth;
		bool inUse;

		public static RenderTexture active { get; set; }

		RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		// A released one of the same size is used again.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			RenderTexture t = temporaries.Find(r => !r.inUse && r.m_Width == width && r.m_Height == height && r.depth == depthBuffer);
			if (t == null)
			{
				t = new RenderTexture(width, height, depthBuffer);
				temporaries.Add(t);
			}
			t.inUse = true;
			return t;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			temp.inUse = false;
		}

		internal static void ClearTemporaries()
		{
			temporaries.Clear();
			active = null;
		}

		public void SetGlobalShaderProperty(string propertyName)
		{
			Shader.SetGlobalTexture(propertyName, this);
		}
	}

	public class Cubemap : Texture
	{
		Color m_Color;

		// Host side: a cubemap whose every pixel has the given colour.
		internal Cubemap(string name, int size, Color color)
		{
			this.name = name;
			m_Width = m_Height = size;
			m_Color = color;
		}

		public Color GetPixel(CubemapFace face, int x, int y)
		{
			return m_Color;
		}
	}

	public class MovieTexture : Texture
	{
		bool playing;

		// Host side: a named movie of the given frame size.
		internal MovieTexture(string name, int width, int height)
		{
			this.name = name;
			m_Width = width;
			m_Height = height;
		}

		internal bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	// Immediate drawing: only counts are kept.
	public sealed class GL
	{
		public const int QUADS = 7;

		internal static int primitives, vertices, matrixDepth;

		public static void Begin(int mode)
		{
			primitives++;
		}

		public static void End()
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
			vertices++;
		}

		public static void MultiTexCoord2(int unit, float x, float y)
		{
		}

		public static void LoadOrtho()
		{
		}

		public static void PushMatrix()
		{
			matrixDepth++;
		}

		public static void PopMatrix()
		{
			matrixDepth--;
		}
	}

	// Editor drawing: there is no editor here, so the draws do nothing.
	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawIcon(Vector3 center, string name)
		{
		}
	}

	// Particles are kept only as their remaining energies; they die when it runs out.
	public class ParticleEmitter : Component
	{
		List<float> energies = new List<float>();
		float due;

		public bool emit { get; set; } = true;
		public float minEmission { get; set; }
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public float minEnergy { get; set; }
		public float maxEnergy { get; set; }
		public Vector3 localVelocity { get; set; }

		// Host side: the particles alive.
		internal int particleCount { get { return energies.Count; } }

		// The list is replaced, never changed in place, so a copy made by Instantiate has its own.
		void Add(int count, float energy)
		{
			List<float> list = new List<float>(energies);
			for (int i = 0; i < count; i++)
				list.Add(energy < 0 ? Random.Range(minEnergy, maxEnergy) : energy);
			energies = list;
		}

		public void Emit()
		{
			Add((int)minEmission, -1);
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			Add(1, energy);
		}

		public void ClearParticles()
		{
			energies = new List<float>();
		}

		// One frame: particles age, and while emit is on minEmission particles a second come out.
		internal void Advance(float dt)
		{
			List<float> list = new List<float>();
			foreach (float e in energies)
				if (e - dt > 0)
					list.Add(e - dt);
			energies = list;
			if (!emit)
				return;
			due += minEmission * dt;
			int n = (int)due;
			due -= n;
			Add(n, -1);
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			Vector3[] p = new Vector3[count];
			Array.Copy(positions, p, Math.Min(count, positions.Length));
			positions = p;
		}

		// The array is replaced, never changed in place, so a copy made by Instantiate has its own.
		public void SetPosition(int index, Vector3 position)
		{
			Vector3[] p = (Vector3[])positions.Clone();
			p[index] = position;
			positions = p;
		}

		internal Vector3[] Positions { get { return positions; } }
	}

	// Screen elements placed in viewport coordinates (0..1 from the bottom left) by the transform's position.
	public class GUIElement : Behaviour
	{
		internal virtual bool Contains(float x, float y)
		{
			return false;
		}
	}

	public class GUIText : GUIElement
	{
		Material m_Material;

		public string text { get; set; } = "";

		// Made on first use, one per text.
		public Material material
		{
			get
			{
				if (m_Material == null)
					m_Material = new Material("");
				return m_Material;
			}
		}

		// The text hangs below and right of its position: 8 pixels a character, 16 a line.
		internal override bool Contains(float x, float y)
		{
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Math.Max(longest, l.Length);
			Vector3 p = transform.position;
			float left = p.x * Screen.width, top = p.y * Screen.height;
			return x >= left && x <= left + longest * 8 && y <= top && y >= top - lines.Length * 16;
		}
	}

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		// Centred on its position, as large as the transform's scale in viewport units.
		internal override bool Contains(float x, float y)
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			float cx = p.x * Screen.width, cy = p.y * Screen.height;
			return x >= cx - w / 2 && x <= cx + w / 2 && y >= cy - h / 2 && y <= cy + h / 2;
		}
	}

	public class GUILayer : Behaviour
	{
		// The element under a screen point (origin bottom left) that this camera shows, or null.
		public GUIElement HitTest(Vector3 screenPosition)
		{
			Camera cam = (Camera)GetComponent(typeof(Camera));
			return Systems.GUIElementAt(screenPosition, cam != null ? cam.cullingMask : ~0);
		}
	}

	public class LensFlare : Behaviour
	{
		public float brightness { get; set; }
		public Color color { get; set; }
	}

	public sealed class QualitySettings
	{
		public static QualityLevel currentLevel { get; set; } = QualityLevel.Good;
	}

	public sealed class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static Material skybox { get; set; }
	}
}
