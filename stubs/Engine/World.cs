// Stand-in for the engine's 3D parts that src calls: rays, planes, colliders and Physics.Raycast
// (a touch the player aims at a 3D object hits its collider), matrices, meshes, text meshes, render
// textures, and the device services (full-screen movies, push notifications, layers, GUILayout).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, Vector3 point, float distance) { this.collider = collider; this.point = point; this.distance = distance; }
		public Collider collider { get; private set; }
		public Vector3 point { get; private set; }
		public float distance { get; private set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		public bool Raycast(Ray ray, out float enter)
		{
			float d = Vector3.Dot(ray.direction, normal), o = -Vector3.Dot(ray.origin, normal) - distance;
			if (Mathf.Abs(d) < 1e-6f) { enter = 0f; return false; }
			enter = o / d;
			return enter > 0f;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider of a shown object that the ray enters, but on the Ignore Raycast layer.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (GameObject go in EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.layer != 2))
				foreach (Collider c in go.GetComponents<Collider>())
				{
					RaycastHit hit;
					if (c.enabled && c.Raycast(ray, out hit, distance) && (!any || hit.distance < hitInfo.distance)) { hitInfo = hit; any = true; }
				}
			return any;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The slab test in the collider's own space.</summary>
		internal override bool Intersect(Ray ray, out float t)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				float half = Mathf.Abs(size[i]) * 0.5f;
				if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < -half || o[i] > half) return false; continue; }
				float a = (-half - o[i]) / d[i], b = (half - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(a, b));
				far = Mathf.Min(far, Mathf.Max(a, b));
			}
			if (far < Mathf.Max(near, 0f)) return false;
			t = Mathf.Max(near, 0f);
			return true;
		}
	}

	/// <summary>A capsule along its direction axis (0 x, 1 y, 2 z), in the collider's own space.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override bool Intersect(Ray ray, out float t)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float scale = d.magnitude;
			d = d / scale;
			float best = float.PositiveInfinity, half = Mathf.Max(0f, height * 0.5f - radius);
			int a1 = (direction + 1) % 3, a2 = (direction + 2) % 3;
			// the cylinder
			float qa = d[a1] * d[a1] + d[a2] * d[a2], qb = 2f * (o[a1] * d[a1] + o[a2] * d[a2]), qc = o[a1] * o[a1] + o[a2] * o[a2] - radius * radius;
			float disc = qb * qb - 4f * qa * qc;
			if (qa > 1e-9f && disc >= 0f)
				foreach (float r in new[] { (-qb - Mathf.Sqrt(disc)) / (2f * qa), (-qb + Mathf.Sqrt(disc)) / (2f * qa) })
					if (r >= 0f && Mathf.Abs(o[direction] + d[direction] * r) <= half) best = Mathf.Min(best, r);
			// the end caps
			foreach (float end in new[] { -half, half })
			{
				Vector3 c = new Vector3();
				c[direction] = end;
				Vector3 oc = o - c;
				float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - radius * radius, sd = b * b - cc;
				if (sd < 0f) continue;
				foreach (float r in new[] { -b - Mathf.Sqrt(sd), -b + Mathf.Sqrt(sd) }) if (r >= 0f) best = Mathf.Min(best, r);
			}
			t = best / scale;
			return best < float.PositiveInfinity;
		}
	}

	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}

		/// <summary>
		/// This does nothing here, and Mesh keeps no normals. Unity's call computes vertex normals
		/// from the vertices and triangles.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		Mesh mMesh;
		/// <summary>
		/// The getter hands back the one stored mesh, creating an empty one if none is set. Unity's
		/// getter instead duplicates the shared mesh on first access and returns that copy.
		/// </summary>
		public Mesh mesh { get { return mMesh ?? (mMesh = new Mesh()); } set { mMesh = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public enum RenderTextureFormat { ARGB32, Depth, RGB565, Default }

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public bool isPowerOfTwo;
		/// <summary>
		/// The depth and format arguments are ignored here, unlike Unity, which keeps them as the
		/// texture's depth buffer and format.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { }
		public void MarkRestoreExpected() { }
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "NGUI" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			EngineHost.deviceLog.Add("play movie " + path);
			return true;
		}
	}

	[Flags] public enum RemoteNotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

	/// <summary>The device's push notifications: registering gives a device token.</summary>
	public static class NotificationServices
	{
		public static byte[] deviceToken { get; private set; }
		public static int remoteNotificationCount { get; internal set; }
		public static void ClearRemoteNotifications() { remoteNotificationCount = 0; }

		public static void RegisterForRemoteNotificationTypes(RemoteNotificationType types)
		{
			EngineHost.deviceLog.Add("register for notifications " + types);
			// The token is set at once from the device identifier. In Unity the token stays null
			// until the operating system answers the registration, which comes later.
			deviceToken = System.Text.Encoding.ASCII.GetBytes(SystemInfo.deviceUniqueIdentifier);
		}

		internal static void Reset() { deviceToken = null; remoteNotificationCount = 0; }
	}

	public class GUIStyleState { public Color textColor = Color.white; }
	public class GUIStyle { public int fontSize; public GUIStyleState normal { get; private set; } = new GUIStyleState(); }
	public class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
	}

	/// <summary>
	/// Immediate-mode drawing: what OnGUI draws in a frame is kept as text lines for the player's
	/// screen ("[text]" a button, "== title ==" a window), and a button answers true once the player
	/// has pressed the button with its text.
	/// </summary>
	public static class GUILayout
	{
		public static List<string> shown = new List<string>();
		internal static List<string> drawing = new List<string>();
		public static string pressed;

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			drawing.Add("[" + text.Trim() + "]");
			if (pressed != text.Trim()) return false;
			pressed = null;
			return true;
		}

		public static void Label(string text, params GUILayoutOption[] options) { drawing.Add(text.Trim()); }
		/// <summary>
		/// The style is ignored here, while Unity draws the label with the style's font size and
		/// text colour.
		/// </summary>
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(text); }

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			drawing.Add("== " + text + " ==");
			func(id);
			return screenRect;
		}

		internal static void EndFrame() { shown = drawing; drawing = new List<string>(); pressed = null; }
	}
}
