// The start program's builders: the blank placeholders that stand where the scenes and prefabs would be.
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

namespace Start
{
	public static class Build
	{
		/// <summary>UI cameras show world units as pixels; each UI layer lives at its own spot in the world.</summary>
		public const float UI_DISTANCE = 100f;

		private static readonly Vector3 COLLIDER_SIZE = new Vector3(100f, 50f, 1f);

		public static GameObject Node(string pName, Transform pParent = null, Vector3 pLocal = default(Vector3))
		{
			GameObject go = new GameObject(pName);
			if (pParent != null) go.transform.SetParent(pParent, false);
			go.transform.localPosition = pLocal;
			return go;
		}

		public static T Node<T>(string pName, Transform pParent = null, Vector3 pLocal = default(Vector3)) where T : Component
		{
			GameObject go = Node(pName, pParent, pLocal);
			if (NeedsCollider(typeof(T))) Box(go, COLLIDER_SIZE);
			return go.AddComponent<T>();
		}

		public static BoxCollider Box(GameObject pObject, Vector3 pSize)
		{
			BoxCollider box = pObject.AddComponent<BoxCollider>();
			box.size = pSize;
			return box;
		}

		private static bool NeedsCollider(Type pType)
		{
			return typeof(InputColliderTouchButton).IsAssignableFrom(pType) || pType == typeof(InputColliderTouchSlider)
				|| pType == typeof(InputColliderTouchDragger);
		}

		/// <summary>
		/// A placeholder for a script: the object with the script, and for each serialized component,
		/// GameObject or Transform field still empty, a child named after the field with what it needs, laid
		/// out on a grid so that each collider can be hit on its own.
		/// </summary>
		public static T Placeholder<T>(string pName, Transform pParent = null, Vector3 pLocal = default(Vector3)) where T : Component
		{
			T script = Node<T>(pName, pParent, pLocal);
			Fill(script);
			return script;
		}

		public static void Fill(Component pScript)
		{
			Init(pScript, 0);
			int slot = 0;
			foreach (FieldInfo f in pScript.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(pScript) as UnityEngine.Object != null || f.FieldType.IsAbstract) continue;
				Vector3 at = new Vector3(-240f + (slot % 5) * 120f, 120f - (slot / 5) * 70f, -1f);
				if (f.FieldType == typeof(GameObject)) f.SetValue(pScript, Node(f.Name, pScript.transform, at));
				else if (f.FieldType == typeof(Transform)) f.SetValue(pScript, Node(f.Name, pScript.transform, at).transform);
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(Camera))
				{
					GameObject child = Node(f.Name, pScript.transform, at);
					if (NeedsCollider(f.FieldType)) Box(child, COLLIDER_SIZE);
					if (f.FieldType == typeof(InputColliderTouchSlider)) child.transform.SetParent(Node(f.Name + "Track", pScript.transform, at).transform, false);
					f.SetValue(pScript, child.AddComponent(f.FieldType));
				}
				else continue;
				slot++;
			}
		}

		/// <summary>What the inspector shows for a script: its empty serializable class fields made.</summary>
		public static void Init(object pTarget, int pDepth)
		{
			if (pDepth > 5) return;
			foreach (FieldInfo f in pTarget.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				if (f.GetValue(pTarget) != null || t.IsValueType || t == typeof(string) || t.IsArray || t.IsAbstract
					|| typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null
					|| !t.IsDefined(typeof(SerializableAttribute), false)) continue;
				object value = Activator.CreateInstance(t);
				Init(value, pDepth + 1);
				f.SetValue(pTarget, value);
			}
		}

		/// <summary>An orthographic camera on the object, one world unit a pixel, looking at the UI in front of it.</summary>
		public static Camera UICamera(GameObject pObject, float pDepth)
		{
			Camera camera = pObject.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = Screen.height / 2f;
			camera.nearClipPlane = 0.3f;
			camera.farClipPlane = 1000f;
			camera.depth = pDepth;
			return camera;
		}

		//////////////////////////////////////////////
		//	Clips and data
		//////////////////////////////////////////////

		/// <summary>A clip with a length and the events the asset carried: pairs of time and method name.</summary>
		public static AnimationClip Clip(string pName, float pLength, WrapMode pWrap, params object[] pEvents)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = pName;
			clip.length = pLength;
			clip.wrapMode = pWrap;
			for (int i = 0; i + 1 < pEvents.Length; i += 2)
			{
				clip.AddEvent(new AnimationEvent { time = Convert.ToSingle(pEvents[i]), functionName = (string)pEvents[i + 1] });
			}
			return clip;
		}

		/// <summary>An Animation holding the clips; it plays nothing by itself unless a default clip is given.</summary>
		public static Animation Anim(GameObject pObject, AnimationClip pDefault, params AnimationClip[] pClips)
		{
			Animation animation = pObject.AddComponent<Animation>();
			animation.playAutomatically = pDefault != null;
			animation.clip = pDefault;
			if (pDefault != null) animation.AddClip(pDefault, pDefault.name);
			foreach (AnimationClip clip in pClips) animation.AddClip(clip, clip.name);
			return animation;
		}

		/// <summary>A dialog's "In" and "Out" clips, whose ends call Event_Opened and Event_Closed.</summary>
		public static Animation DialogClips(GameObject pObject)
		{
			return Anim(pObject, null,
				Clip("In", 0.25f, WrapMode.Once, 0.25f, "Event_Opened"),
				Clip("Out", 0.25f, WrapMode.Once, 0.25f, "Event_Closed"));
		}

		public static AudioClip Sound(string pName, float pLength)
		{
			return AudioClip.Create(pName, Mathf.RoundToInt(pLength * 44100f), 1, 44100, false);
		}

		public static string Data(string pFile)
		{
			return File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, pFile));
		}

		/// <summary>Reads a data file into an object's fields, as Unity deserializes what the inspector holds.</summary>
		public static void Populate(string pFile, object pTarget)
		{
			JsonConvert.PopulateObject(Data(pFile), pTarget, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
		}
	}
}
