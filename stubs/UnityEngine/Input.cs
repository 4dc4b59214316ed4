// Stand-in for Unity: UnityEngine.Input. Its state is set from outside (the start's typed commands, tests):
//   Input.SetMousePosition(Vector3), Input.SetMouseButton(int, bool), Input.SetKey(string name, int frames)
//   (held for the next N frames; also serves GetButton), Input.SetAxis(string, float),
//   Input.SetTouches(params Touch[]).
// A press or release set between frames shows as Down/Up during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		class Span { public int start, end; }

		static readonly Dictionary<string, Span> s_keys = new Dictionary<string, Span>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static readonly bool[] s_buttons = new bool[3];
		static readonly int[] s_down = { -1, -1, -1 }, s_up = { -1, -1, -1 };
		static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])s_touches.Clone();
		public static int touchCount => s_touches.Length;
		public static Touch GetTouch(int index) => s_touches[index];

		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetMouseButton(int button, bool pressed)
		{
			if (s_buttons[button] == pressed) return;
			s_buttons[button] = pressed;
			if (pressed) s_down[button] = Time.frameCount + 1; else s_up[button] = Time.frameCount + 1;
		}
		public static void SetKey(string name, int frames)
		{
			s_keys[Norm(name)] = new Span { start = Time.frameCount + 1, end = Time.frameCount + frames };
		}
		public static void SetAxis(string name, float value) { s_axes[name] = value; }
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

		public static bool GetMouseButton(int button) => s_buttons[button] || s_up[button] == Time.frameCount && s_down[button] == Time.frameCount;
		public static bool GetMouseButtonDown(int button) => s_down[button] == Time.frameCount;
		public static bool GetMouseButtonUp(int button) => s_up[button] == Time.frameCount;

		public static bool GetKey(string name) => s_keys.TryGetValue(Norm(name), out Span s) && Time.frameCount >= s.start && Time.frameCount <= s.end;
		public static bool GetKeyDown(string name) => s_keys.TryGetValue(Norm(name), out Span s) && s.end >= s.start && Time.frameCount == s.start;
		public static bool GetKeyUp(string name) => s_keys.TryGetValue(Norm(name), out Span s) && s.end >= s.start && Time.frameCount == s.end + 1;
		/// <summary>
		/// GetButton here reads the key of that name, while Unity looks the name up as a virtual
		/// button in the Input Manager and throws for a name that is not defined there.
		/// </summary>
		public static bool GetButton(string name) => GetKey(name);
		public static bool GetButtonDown(string name) => GetKeyDown(name);
		public static bool GetButtonUp(string name) => GetKeyUp(name);
		/// <summary>
		/// An axis never set reads 0 in this stub, while Unity throws for an axis not defined in
		/// its Input Manager and smooths keyboard axes over several frames.
		/// </summary>
		public static float GetAxis(string name) => s_axes.TryGetValue(name, out float v) ? v : 0f;
		/// <summary>
		/// Always empty here, whereas Unity lists the names of the connected controllers.
		/// </summary>
		public static string[] GetJoystickNames() => new string[0];

		static string Norm(string name) => name.Replace(" ", "").ToLowerInvariant();

		internal static void Reset()
		{
			s_keys.Clear();
			s_axes.Clear();
			for (int i = 0; i < 3; i++) { s_buttons[i] = false; s_down[i] = s_up[i] = -1; }
			s_touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
