// Stand-in for the Unity engine: Transform, the hierarchy and the local and world pose.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		private Vector3 lp = Vector3.zero;
		private Quaternion lr = Quaternion.identity;
		private Vector3 ls = Vector3.one;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 localEulerAngles
		{
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)parentTransform != null ? parentTransform.TransformPoint(lp) : lp; }
			set { lp = (object)parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return (object)parentTransform != null ? parentTransform.rotation * lr : lr; }
			set { lr = (object)parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				// Scales multiply axis by axis and ignore rotation. Unity's value differs under a
				// rotated parent with non-uniform scale.
				Vector3 s = (object)parentTransform != null ? parentTransform.lossyScale : Vector3.one;
				return new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z);
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		//////////////////////////////////////////////
		//	Hierarchy
		//////////////////////////////////////////////

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentTransform) return;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = go.activeInHierarchy;

			if ((object)parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = parent;
			if ((object)parent != null) parent.children.Add(this);

			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 s = (object)parent != null ? parent.lossyScale : Vector3.one;
				ls = new Vector3(Div(worldScale.x, s.x), Div(worldScale.y, s.y), Div(worldScale.z, s.z));
			}
			Engine.ActivityChanged(go, wasActive);
		}

		private static float Div(float pA, float pB) { return pB == 0f ? 0f : pA / pB; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		[Obsolete("use Transform.childCount instead.")]
		public int GetChildCount() { return children.Count; }

		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part) { next = child; break; }
				}
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; (object)t != null; t = t.parentTransform)
			{
				if (t == parent) return true;
			}
			return false;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		//////////////////////////////////////////////
		//	Space conversion
		//////////////////////////////////////////////

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = lp + lr * new Vector3(position.x * ls.x, position.y * ls.y, position.z * ls.z);
			return (object)parentTransform != null ? parentTransform.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)parentTransform != null ? parentTransform.InverseTransformPoint(position) : position;
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		//////////////////////////////////////////////
		//	Moving
		//////////////////////////////////////////////

		public void Translate(Vector3 translation) { position += rotation * translation; }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>
		/// Unity's obsolete form: angle in radians, around a world axis through the object's own position.
		/// </summary>
		[Obsolete("use Transform.Rotate instead.")]
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 forward = worldPosition - position;
			if (forward.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(forward, worldUp);
		}

		internal override void EngineClone(Component pOriginal, Func<Object, Object> pRemap)
		{
			Transform original = (Transform)pOriginal;
			lp = original.lp;
			lr = original.lr;
			ls = original.ls;
		}
	}

	/// <summary>
	/// Empty in this stub: it has no rect, anchors or pivot, unlike Unity's RectTransform.
	/// </summary>
	public sealed class RectTransform : Transform
	{
	}
}
