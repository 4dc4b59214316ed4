// Stand-in for Unity's IMGUI GUISkin: a style asked for by name is a style with plain defaults, kept so
// that what a script sets on it stays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object
	{
		Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

		public GUIStyle verticalScrollbarThumb;

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!m_Styles.TryGetValue(styleName, out style))
			{
				style = new GUIStyle();
				m_Styles[styleName] = style;
			}
			return style;
		}
	}
}
