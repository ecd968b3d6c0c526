// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, whose messages the engine calls by name.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		/// <summary>
		/// In this stub this still returns the object after the component is destroyed, unlike
		/// Unity, which throws a MissingReferenceException then.
		/// </summary>
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal override string GetName() { return (object)go != null ? go.name : base.GetName(); }
		internal override void SetName(string pName) { if ((object)go != null) go.name = pName; else base.SetName(pName); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		/// <summary>
		/// Called by the engine once a frame, after Update, on components of active objects; engine
		/// components that advance with time override it.
		/// </summary>
		internal virtual void EngineUpdate(float pDelta) { }

		/// <summary>
		/// Copies what a prefab carries from the original during Instantiate.
		/// </summary>
		internal virtual void EngineClone(Component pOriginal, Func<Object, Object> pRemap)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Component).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engineType)
					{
						object value = f.GetValue(pOriginal);
						f.SetValue(this, value is Object o ? pRemap(o) : value);
					}
					else if (Engine.IsSerialized(f))
					{
						f.SetValue(this, Engine.CopyValue(f.GetValue(pOriginal), f.FieldType, pRemap, 0));
					}
				}
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool selfEnabled = true;

		public bool enabled
		{
			get { return selfEnabled; }
			set { Engine.SetEnabled(this, value); }
		}

		public bool isActiveAndEnabled { get { return selfEnabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
