// Stand-in for Unity's IMGUI class GUILayout: the one control the scripts call, laid out top-down from
// the screen's top left corner.
namespace UnityEngine
{
	public class GUILayout
	{
		public static void Label(string text)
		{
			Vector2 size = new GUIStyle().CalcSize(new GUIContent(text));
			IMGUIRecorder.Add("Label", new Rect(0f, IMGUIRecorder.layoutY, size.x, size.y), text);
			IMGUIRecorder.layoutY += size.y;
		}
	}
}
