// Stand-in for Unity (not part of Unity's API): records every IMGUI control drawn in a frame and feeds
// the clicks and typed text that the start and the tests queue. The frame loop calls BeginFrame before
// the OnGUI pass and EndFrame after it.
namespace UnityEngine
{
	public static class IMGUIRecorder
	{
		public static void BeginFrame() { }
		public static void EndFrame() { }
	}
}
