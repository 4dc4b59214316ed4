// Stand-in for Unity: physics queries, colliders and rigidbodies. A collider is its world bounds (an
// axis-aligned box); Physics.Raycast tests the enabled colliders of active objects whose layer is in the
// mask and fills RaycastHit from the nearest. Nothing is simulated: a Rigidbody keeps what is set on it.
using System;

namespace UnityEngine
{
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		public static int NameToLayer(string name) => Array.IndexOf(s_names, name);
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// The local centre and size of the collider's box, before the transform.
		internal virtual Vector3 LocalCenter => Vector3.zero;
		internal virtual Vector3 LocalSize => Vector3.one;

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = Vector3.Scale(LocalSize, t.lossyScale), c = t.TransformPoint(LocalCenter);
				Bounds b = new Bounds(c, Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(c + t.rotation * new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z) * 0.5f);
				return b;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalSize => size;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalSize
		{
			get { Vector3 s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return s; }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			Ray ray = new Ray(origin, direction);
			hitInfo = default;
			bool found = false;
			foreach (GameObject g in GameObject.s_all.ToArray())
				if (g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
					foreach (Component c in g.m_components)
						if (c is Collider col && col.enabled && Hit(col, ray, maxDistance, out RaycastHit h) && (!found || h.distance < hitInfo.distance))
						{
							hitInfo = h;
							found = true;
						}
			return found;
		}

		// A ray from inside a box does not hit it, as in Unity. The normal is that of the box face hit.
		static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			Bounds b = c.bounds;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d), rel = p - b.center, n = Vector3.zero;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float f = b.extents[i] > 0f ? Math.Abs(rel[i]) / b.extents[i] : 1f;
				if (f > best) { best = f; axis = i; }
			}
			n[axis] = rel[axis] >= 0f ? 1f : -1f;
			hit = new RaycastHit { point = p, normal = n, distance = d, collider = c };
			return true;
		}
	}
}
