// Stand-in for Unity: UnityEngine.TextMesh (3D text). Keeps its text and settings; nothing is drawn.
namespace UnityEngine
{
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public float offsetZ { get; set; }
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public bool richText { get; set; } = true;
	}
}
