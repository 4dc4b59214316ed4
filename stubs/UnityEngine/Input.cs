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
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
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
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey { get { foreach (var k in s_keys.Keys) if (GetKey(k)) return true; return s_buttons[0] || s_buttons[1] || s_buttons[2]; } }
		public static bool anyKeyDown { get { foreach (var k in s_keys.Keys) if (GetKeyDown(k)) return true; return GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2); } }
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
		public static bool GetKey(KeyCode key) => key >= KeyCode.Mouse0 ? GetMouseButton(key - KeyCode.Mouse0) : GetKey(Name(key));
		public static bool GetKeyDown(KeyCode key) => key >= KeyCode.Mouse0 ? GetMouseButtonDown(key - KeyCode.Mouse0) : GetKeyDown(Name(key));
		public static bool GetKeyUp(KeyCode key) => key >= KeyCode.Mouse0 ? GetMouseButtonUp(key - KeyCode.Mouse0) : GetKeyUp(Name(key));
		public static bool GetButton(string name) => GetKey(name);
		public static bool GetButtonDown(string name) => GetKeyDown(name);
		public static bool GetButtonUp(string name) => GetKeyUp(name);
		public static float GetAxis(string name) => s_axes.TryGetValue(name, out float v) ? v : 0f;
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static string[] GetJoystickNames() => new string[0];

		static string Name(KeyCode key) => key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9 ? ((int)key - 48).ToString() : key.ToString();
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
