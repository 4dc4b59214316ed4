// Stand-in for Unity: UnityEngine.TextMesh (3D text). Keeps its text and colour; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
