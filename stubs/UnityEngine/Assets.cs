// Stand-in for Unity: the asset types (textures, fonts, audio clips, materials, shaders, meshes). They keep
// what the code sets and reads; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; } = 1;
		public int height { get; protected set; } = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
		public static Texture2D whiteTexture { get; } = new Texture2D(4, 4) { name = "UnityWhite" };
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			// Any name yields a shader here, made on first request; Unity gives null for a shader
			// it cannot find.
			if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; }

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_props["_MainTex"] = value; } }

		T Get<T>(string key, T def) => m_props.TryGetValue(key, out object v) && v is T t ? t : def;
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public float GetFloat(string name) => Get(name, 0f);
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public void SetVector(string name, Vector4 value) { m_props[name] = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		/// <summary>
		/// One mesh under both names here; Unity's mesh getter gives a copy of the shared mesh.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}
}
