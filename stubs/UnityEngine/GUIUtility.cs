// Stand-in for Unity's IMGUI GUIUtility: rotation and scale about a pivot, applied to GUI.matrix as
// Unity does (the pivot is given in the current group's coordinates).
namespace UnityEngine
{
	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			AroundPivot(Quaternion.Euler(0f, 0f, angle), Vector3.one, pivotPoint);
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			AroundPivot(Quaternion.identity, new Vector3(scale.x, scale.y, 1f), pivotPoint);
		}

		static void AroundPivot(Quaternion rotation, Vector3 scale, Vector2 pivotPoint)
		{
			Vector2 offset = IMGUIRecorder.GroupOffset();
			Vector3 pivot = new Vector3(pivotPoint.x + offset.x, pivotPoint.y + offset.y, 0f);
			GUI.matrix = Matrix4x4.TRS(pivot, rotation, scale) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
