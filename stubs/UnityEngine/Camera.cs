// Stand-in for Unity: UnityEngine.Camera, Light, RenderSettings and Gizmos. They keep what the code
// sets; the camera maps world points to the screen with a real perspective projection; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public RenderTexture targetTexture { get; set; }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// x, y in pixels from the bottom left of the screen; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hy = l.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), hx = hy * Screen.width / Screen.height;
			if (hy == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, l.z);
			return new Vector3((0.5f + l.x / hx * 0.5f) * Screen.width, (0.5f + l.y / hy * 0.5f) * Screen.height, l.z);
		}
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public LightShadows shadows { get; set; }
	}
}
