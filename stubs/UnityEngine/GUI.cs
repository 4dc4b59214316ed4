// Stand-in for Unity's IMGUI class GUI: the controls and state the scripts call. Nothing is rendered;
// IMGUIRecorder records each control and answers the queued clicks and typed text.
namespace UnityEngine
{
	public class GUI
	{
		static GUISkin s_Skin;

		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static GUISkin skin
		{
			get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; }
			set { s_Skin = value; }
		}

		public static void Label(Rect position, string text)
		{
			IMGUIRecorder.Add("Label", position, text);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			IMGUIRecorder.Add("Label", position, text);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			IMGUIRecorder.Add("Box", position, text);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return IMGUIRecorder.Clicked(IMGUIRecorder.Add("Button", position, text));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image == null)
				return;
			IMGUIRecorder.Add("Texture", position, image.name);
		}

		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
		{
			return IMGUIRecorder.Field("TextArea", position, text, maxLength);
		}

		public static void BeginGroup(Rect position)
		{
			IMGUIRecorder.PushGroup(position, new Vector2(position.x, position.y));
		}

		public static void EndGroup()
		{
			IMGUIRecorder.PopGroup();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			IMGUIRecorder.PushGroup(position, new Vector2(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y));
			// The scroll position comes back unchanged, since no wheel or scrollbar input moves
			// it. Unity returns the position as the user scrolled it.
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			IMGUIRecorder.PopGroup();
		}
	}
}
