// Stand-in for the Unity engine: Camera, with perspective and orthographic projection from its transform (looking along local +Z) and the Screen size.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;

		[Obsolete("use Camera.fieldOfView instead.")]
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		/// <summary>The first live enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.Live<Camera>())
					if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>The camera taken as rendering: the main camera, else the first live enabled one.</summary>
		public static Camera current
		{
			get
			{
				Camera m = main;
				if (m != null) return m;
				foreach (Camera c in Engine.Live<Camera>())
					if (c.isActiveAndEnabled) return c;
				return null;
			}
		}

		// Half extents of the view at camera-space depth z.
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(h * aspect, h);
		}

		Vector3 ScreenToLocal(Vector3 p, float z)
		{
			Vector2 half = HalfSize(z);
			return new Vector3((p.x / pixelWidth * 2f - 1f) * half.x, (p.y / pixelHeight * 2f - 1f) * half.y, z);
		}

		Vector3 LocalToWorld(Vector3 l) { return transform.position + transform.rotation * l; }

		public Vector3 ScreenToWorldPoint(Vector3 position) { return LocalToWorld(ScreenToLocal(position, position.z)); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize(l.z);
			return new Vector3((l.x / half.x + 1f) * 0.5f * pixelWidth, (l.y / half.y + 1f) * 0.5f * pixelHeight, l.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 l = ScreenToLocal(position, nearClipPlane);
			Ray r = new Ray();
			r.origin = LocalToWorld(l);
			r.direction = transform.rotation * (orthographic ? Vector3.forward : l);
			return r;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }

		public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }

		public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
	}
}
