// Stand-in for Unity's IMGUI Event: the one event of the frame's OnGUI pass, made by IMGUIRecorder from
// the queued clicks and the mouse state that Input holds.
namespace UnityEngine
{
	public class Event
	{
		public static Event current { get; internal set; }

		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;
		public Vector2 delta;
	}

	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7, Layout = 8
	}
}
