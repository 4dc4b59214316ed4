// Stand-in for Unity: the asset types (textures, fonts, audio clips, materials, shaders, meshes). They keep
// what the code sets and reads; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		protected int m_width = 1, m_height = 1;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			this.format = format;
			m_pixels = new Color[width * height];
			name = "";
		}

		public TextureFormat format { get; private set; }
		public static Texture2D whiteTexture => Fill(Color.white);
		public static Texture2D blackTexture => Fill(Color.black);
		static Texture2D Fill(Color c) { Texture2D t = new Texture2D(4, 4); t.SetPixels(new Color[16] { c, c, c, c, c, c, c, c, c, c, c, c, c, c, c, c }); return t; }

		public Color GetPixel(int x, int y) => m_pixels[Mathf.Clamp(y, 0, m_height - 1) * m_width + Mathf.Clamp(x, 0, m_width - 1)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = c; }
		public Color[] GetPixels() => (Color[])m_pixels.Clone();
		public void SetPixels(Color[] colors) { System.Array.Copy(colors, m_pixels, System.Math.Min(colors.Length, m_pixels.Length)); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public bool Resize(int w, int h) { m_width = w; m_height = h; m_pixels = new Color[w * h]; return true; }
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
		public byte[] EncodeToPNG() => new byte[0];
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; this.depth = depth; }
		public int depth { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
		public bool IsCreated() => true;
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public int fontSize { get; set; } = 16;
		public Material material { get; set; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name) => name.GetHashCode();
		public bool isSupported => true;
		public int maximumLOD { get; set; }
		public static int globalMaximumLOD { get; set; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST", Vector2.one); } set { m_props["_MainTex_ST"] = value; } }

		T Get<T>(string key, T def) => m_props.TryGetValue(key, out object v) && v is T t ? t : def;
		public bool HasProperty(string name) => m_props.ContainsKey(name);
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public float GetFloat(string name) => Get(name, 0f);
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public int GetInt(string name) => Get(name, 0);
		public void SetInt(string name, int value) { m_props[name] = value; }
		public Vector4 GetVector(string name) => Get(name, Vector4.zero);
		public void SetVector(string name, Vector4 value) { m_props[name] = value; }
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public Vector2 GetTextureOffset(string name) => Get(name + "_Offset", Vector2.zero);
		public void SetTextureOffset(string name, Vector2 value) { m_props[name + "_Offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_props[name + "_Scale"] = value; }
		public void EnableKeyword(string k) { m_props["#" + k] = true; }
		public void DisableKeyword(string k) { m_props.Remove("#" + k); }
		public bool IsKeywordEnabled(string k) => m_props.ContainsKey("#" + k);
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
		public int vertexCount => vertices.Length;
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = default; return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}
}
