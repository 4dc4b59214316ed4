// Stand-in for Unity's IMGUI GUIContent: the text a style measures.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}
}
