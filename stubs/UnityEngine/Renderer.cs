// Stand-in for Unity: renderers. They keep their materials and settings; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		bool m_instanced;

		public bool enabled { get; set; } = true;

		// The first access to material(s) gives this renderer its own copies, as in Unity.
		public Material material
		{
			get { Instance(); return m_materials[0]; }
			set { m_materials = new[] { value }; m_instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_materials.Clone(); }
			set { m_materials = (Material[])value.Clone(); m_instanced = true; }
		}

		void Instance()
		{
			if (m_instanced) return;
			m_instanced = true;
			if (m_materials.Length == 0) m_materials = new[] { new Material((Shader)null) };
			for (int i = 0; i < m_materials.Length; i++)
				if (m_materials[i] != null) m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];

		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public void SetVertexCount(int count) { System.Array.Resize(ref m_positions, count); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public Vector3 GetPosition(int index) => m_positions[index];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
}
