// Stand-in for Unity: UnityEngine.AI.NavMeshPath (a path the code keeps; no navigation mesh is baked here,
// so a new path is invalid and has no corners).
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public sealed class NavMeshPath
	{
		Vector3[] m_corners = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
		public Vector3[] corners => (Vector3[])m_corners.Clone();
		public void ClearCorners() { m_corners = new Vector3[0]; }
	}
}
