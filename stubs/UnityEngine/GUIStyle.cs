// Stand-in for Unity's IMGUI GUIStyle: the fields the scripts set and a plain size estimate from the
// text's length and the font size.
namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;

		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13f;
			string[] lines = (content == null || content.text == null ? "" : content.text).Split('\n');
			int longest = 0;
			foreach (string line in lines)
				if (line.Length > longest)
					longest = line.Length;
			return new Vector2(longest * size * 0.5f, lines.Length * size * 1.2f);
		}
	}
}
