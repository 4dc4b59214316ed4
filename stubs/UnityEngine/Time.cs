// Stand-in for Unity: UnityEngine.Time. Time runs in fixed steps so that a run is repeatable: each frame
// lasts captureDeltaTime seconds (1/30 s unless set), scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		const float DefaultStep = 1f / 30f;
		static double s_time, s_unscaled;
		static float s_delta;

		public static float captureDeltaTime { get; set; } = DefaultStep;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float deltaTime => s_delta;
		public static float time => (float)s_time;
		public static float realtimeSinceStartup => (float)s_unscaled;

		internal static void BeginFrame()
		{
			frameCount++;
			s_delta = captureDeltaTime * timeScale;
			s_time += s_delta;
			s_unscaled += captureDeltaTime;
		}

		internal static void Reset()
		{
			s_time = s_unscaled = 0;
			s_delta = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			captureDeltaTime = DefaultStep;
		}
	}
}
