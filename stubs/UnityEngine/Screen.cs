// Stand-in for Unity: UnityEngine.Screen and Cursor. The screen is 1136x640 unless set (width and height
// may be set directly by the start and tests, or by SetResolution).
namespace UnityEngine
{
	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Screen
	{
		public static int width { get; set; } = 1136;
		public static int height { get; set; } = 640;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = -2;

		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }

		internal static void Reset()
		{
			width = 1136;
			height = 640;
			fullScreen = false;
			sleepTimeout = -2;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
