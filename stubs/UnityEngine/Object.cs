// Stand-in for the Unity engine: the base of every engine object, with Unity's "destroyed equals null".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId;

		private readonly int id = ++nextId;
		private string objectName = string.Empty;
		internal bool destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string pName) { objectName = pName; }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object pOther)
		{
			if (pOther is Object other) return this == other;
			return pOther == null && IsNull(this);
		}

		public override int GetHashCode() { return id; }

		internal static bool IsNull(Object pObject)
		{
			return ReferenceEquals(pObject, null) || pObject.destroyed;
		}

		public static bool operator ==(Object pA, Object pB)
		{
			bool aNull = IsNull(pA), bNull = IsNull(pB);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(pA, pB);
		}

		public static bool operator !=(Object pA, Object pB) { return !(pA == pB); }

		public static implicit operator bool(Object pObject) { return !IsNull(pObject); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			Object clone = Engine.Instantiate(original, true, position, rotation);
			return (T)clone;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Unity applies DontDestroyOnLoad only to root GameObjects and warns for any other;
			// this stub instead marks the root of whatever object it is given.
			if ((object)go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) result.Add(c);
				}
			}
			return result.ToArray();
		}
	}
}
