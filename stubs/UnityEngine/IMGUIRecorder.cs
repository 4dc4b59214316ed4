// Stand-in for Unity (not part of Unity's API): records every IMGUI control drawn in a frame and feeds
// the clicks and typed text that the start and the tests queue. The frame loop calls BeginFrame before
// the OnGUI pass and EndFrame after it; EngineLoop.Reset calls Reset.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class IMGUIRecorder
	{
		public class Control
		{
			public string kind;
			public Rect rect;		// on screen: after the groups' offsets and clips and GUI.matrix
			public string text;		// the text, or the texture's name
		}

		struct Group
		{
			public Vector2 offset;
			public Rect clip;
		}

		static List<Control> s_Controls = new List<Control>();
		static List<Control> s_Drawing = new List<Control>();
		static List<Group> s_Groups = new List<Group>();
		static Queue<Vector2> s_Clicks = new Queue<Vector2>();
		static Queue<string> s_Texts = new Queue<string>();
		static Vector2? s_Click;		// this frame's click
		static bool s_ClickTaken;		// a control took this frame's click
		static Vector2? s_LastClick;	// last frame's click: its mouse-up event
		static string s_Text;			// this frame's typed text, until a field takes it
		static int s_Focus = -1;		// the focused text field, by its order in the frame
		static int s_Fields;
		static bool s_FocusClicked;
		static bool s_MouseDown;
		static Vector2 s_Mouse;
		internal static float layoutY;

		/// <summary>What the last frame drew, in drawing order.</summary>
		public static List<Control> Controls { get { return s_Controls; } }

		/// <summary>The next frame (one click a frame) clicks at x, y in GUI coordinates (y down).</summary>
		public static void QueueClick(float x, float y)
		{
			s_Clicks.Enqueue(new Vector2(x, y));
		}

		/// <summary>The next frame without a click types the text into the focused field, or the first one.</summary>
		public static void QueueText(string text)
		{
			s_Texts.Enqueue(text);
		}

		/// <summary>The centre of the last-drawn control with that text (else containing it, any case), or null.</summary>
		public static Vector2? Find(string text)
		{
			for (int i = s_Controls.Count - 1; i >= 0; i--)
				if (s_Controls[i].text == text)
					return Centre(s_Controls[i].rect);
			for (int i = s_Controls.Count - 1; i >= 0; i--)
				if (!string.IsNullOrEmpty(text) && s_Controls[i].text != null && s_Controls[i].text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
					return Centre(s_Controls[i].rect);
			return null;
		}

		/// <summary>One line a control of the last frame: Kind [x,y,w,h] "text".</summary>
		public static List<string> Dump()
		{
			List<string> lines = new List<string>();
			foreach (Control c in s_Controls)
				lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0},{3:0},{4:0}] \"{5}\"", c.kind, c.rect.x, c.rect.y, c.rect.width, c.rect.height, (c.text ?? "").Replace("\n", "\\n")));
			return lines;
		}

		public static void BeginFrame()
		{
			s_Drawing = new List<Control>();
			s_Groups.Clear();
			s_Fields = 0;
			s_FocusClicked = false;
			s_ClickTaken = false;
			layoutY = 0f;
			GUI.matrix = Matrix4x4.identity;
			s_LastClick = s_Click;
			s_Click = s_Clicks.Count > 0 ? s_Clicks.Dequeue() : (Vector2?)null;
			s_Text = s_Click == null && s_Texts.Count > 0 ? s_Texts.Dequeue() : null;

			Vector3 mouse3 = Input.mousePosition;
			Vector2 mouse = new Vector2(mouse3.x, Screen.height - mouse3.y);
			bool down = Input.GetMouseButton(0);
			Event e = new Event();
			e.mousePosition = mouse;
			if (s_Click != null)
			{
				e.type = EventType.MouseDown;
				e.mousePosition = s_Click.Value;
			}
			else if (s_LastClick != null)
			{
				e.type = EventType.MouseUp;
				e.mousePosition = s_LastClick.Value;
			}
			else if (down && !s_MouseDown)
				e.type = EventType.MouseDown;
			else if (!down && s_MouseDown)
				e.type = EventType.MouseUp;
			else if (down && (mouse.x != s_Mouse.x || mouse.y != s_Mouse.y))
			{
				e.type = EventType.MouseDrag;
				e.delta = new Vector2(mouse.x - s_Mouse.x, mouse.y - s_Mouse.y);
			}
			s_MouseDown = down;
			s_Mouse = mouse;
			Event.current = e;
		}

		public static void EndFrame()
		{
			if (s_Click != null && !s_FocusClicked)
				s_Focus = -1;
			s_Controls = s_Drawing;
			s_Groups.Clear();
		}

		public static void Reset()
		{
			s_Controls = new List<Control>();
			s_Drawing = new List<Control>();
			s_Groups.Clear();
			s_Clicks.Clear();
			s_Texts.Clear();
			s_Click = null;
			s_ClickTaken = false;
			s_LastClick = null;
			s_Text = null;
			s_Focus = -1;
			s_Fields = 0;
			s_MouseDown = false;
			s_Mouse = new Vector2(0f, 0f);
			layoutY = 0f;
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.matrix = Matrix4x4.identity;
			GUI.skin = null;
			Event.current = new Event();
		}

		internal static Vector2 GroupOffset()
		{
			return s_Groups.Count > 0 ? s_Groups[s_Groups.Count - 1].offset : new Vector2(0f, 0f);
		}

		internal static void PushGroup(Rect position, Vector2 offset)
		{
			Rect clip = ToScreen(position);
			if (s_Groups.Count > 0)
				clip = Intersect(clip, s_Groups[s_Groups.Count - 1].clip);
			Vector2 parent = GroupOffset();
			Group g = new Group();
			g.offset = new Vector2(parent.x + offset.x, parent.y + offset.y);
			g.clip = clip;
			s_Groups.Add(g);
		}

		internal static void PopGroup()
		{
			if (s_Groups.Count > 0)
				s_Groups.RemoveAt(s_Groups.Count - 1);
		}

		/// <summary>Records a control; null when a group clips it away entirely.</summary>
		internal static Control Add(string kind, Rect position, string text)
		{
			Rect r = ToScreen(position);
			if (s_Groups.Count > 0)
			{
				r = Intersect(r, s_Groups[s_Groups.Count - 1].clip);
				if (r.width <= 0f || r.height <= 0f)
					return null;
			}
			Control c = new Control();
			c.kind = kind;
			c.rect = r;
			c.text = text;
			s_Drawing.Add(c);
			return c;
		}

		/// <summary>True for the first control drawn this frame under this frame's click.</summary>
		internal static bool Clicked(Control c)
		{
			if (c == null || s_Click == null || s_ClickTaken)
				return false;
			Vector2 p = s_Click.Value;
			if (p.x < c.rect.x || p.y < c.rect.y || p.x >= c.rect.x + c.rect.width || p.y >= c.rect.y + c.rect.height)
				return false;
			s_ClickTaken = true;
			return true;
		}

		internal static string Field(string kind, Rect position, string text, int maxLength)
		{
			Control c = Add(kind, position, text);
			int index = s_Fields++;
			if (Clicked(c))
			{
				s_Focus = index;
				s_FocusClicked = true;
			}
			if (c != null && s_Text != null && (s_Focus == index || (s_Focus < 0 && index == 0)))
			{
				text = (text ?? "") + s_Text;
				if (maxLength >= 0 && text.Length > maxLength)
					text = text.Substring(0, maxLength);
				s_Text = null;
				c.text = text;
			}
			return text;
		}

		static Rect ToScreen(Rect r)
		{
			Vector2 o = GroupOffset();
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = GUI.matrix.MultiplyPoint3x4(new Vector3(o.x + r.x + (i % 2) * r.width, o.y + r.y + (i / 2) * r.height, 0f));
				x0 = Math.Min(x0, p.x);
				y0 = Math.Min(y0, p.y);
				x1 = Math.Max(x1, p.x);
				y1 = Math.Max(y1, p.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			return new Rect(x, y, Math.Max(0f, Math.Min(a.x + a.width, b.x + b.width) - x), Math.Max(0f, Math.Min(a.y + a.height, b.y + b.height) - y));
		}

		static Vector2 Centre(Rect r)
		{
			return new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);
		}
	}
}
