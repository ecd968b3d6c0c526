// Stand-in for the Unity engine: the internal frame loop, life-cycle messages, coroutines, Invoke and Instantiate.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Component> components = new List<Component>();
		private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		private static readonly List<Component> pendingWake = new List<Component>();
		private static readonly List<Component> built = new List<Component>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<InvokeItem> invokes = new List<InvokeItem>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static readonly Dictionary<Type, bool> tickers = new Dictionary<Type, bool>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		private static int suspended;
		private static string pendingScene;
		private static int pendingSceneFrame;
		private static AsyncOperation pendingOperation;
		internal static string loadedLevelName = string.Empty;

		private struct InvokeItem
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		//////////////////////////////////////////////
		//	Registry
		//////////////////////////////////////////////

		internal static void Register(GameObject pObject) { objects.Add(pObject); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.asset) yield return go;
			}
		}

		internal static IEnumerable<T> Live<T>() where T : Component
		{
			foreach (Component c in components.ToArray())
			{
				if (!c.destroyed && !c.go.asset && c is T t) yield return t;
			}
		}

		internal static void Attach(GameObject pObject, Component pComponent)
		{
			pComponent.go = pObject;
			pObject.components.Add(pComponent);
			components.Add(pComponent);
			if (pObject.asset) return;
			if (suspended > 0) { pendingWake.Add(pComponent); built.Add(pComponent); }
			else if (pObject.activeInHierarchy) Wake(pComponent);
		}

		//////////////////////////////////////////////
		//	Messages
		//////////////////////////////////////////////

		private static MethodInfo Find(Type pType, string pName)
		{
			string key = pType.FullName + ":" + pName;
			MethodInfo result;
			if (methods.TryGetValue(key, out result)) return result;
			for (Type t = pType; (object)t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == pName && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
					{
						if (result == null || m.GetParameters().Length == 0) result = m;
					}
				}
				if (result != null) break;
			}
			methods[key] = result;
			return result;
		}

		/// <summary>
		/// Calls the most-derived method of that name, with the argument when it takes one. False when there
		/// is none. An exception thrown inside is logged, as Unity does, and the frame goes on.
		/// </summary>
		internal static bool Call(Component pTarget, string pMethod, object pArg = null, bool pHasArg = false)
		{
			MethodInfo m = Find(pTarget.GetType(), pMethod);
			if (m == null) return false;
			ParameterInfo[] parameters = m.GetParameters();
			object[] args = parameters.Length == 0 ? null : new object[] { pArg };
			if (parameters.Length == 1 && pArg != null && !parameters[0].ParameterType.IsInstanceOfType(pArg)) return false;
			try
			{
				object result = m.Invoke(pTarget, args);
				if (result is IEnumerator routine && pTarget is MonoBehaviour mb && pMethod == "Start")
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException ?? e);
			}
			return true;
		}

		internal static void Fail(Exception pException)
		{
			EngineHost.Errors.Add(pException);
			Debug.LogError(pException.GetType().Name + ": " + pException.Message + "\n" + pException.StackTrace);
		}

		private static void Send(string pMessage)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.started && mb.selfEnabled && !mb.destroyed && !mb.go.asset && mb.go.activeInHierarchy)
				{
					Call(mb, pMessage);
				}
			}
		}

		internal static void SendAll(string pMessage, object pArg)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && !mb.go.asset && mb.go.activeInHierarchy)
				{
					Call(mb, pMessage, pArg, true);
				}
			}
		}

		//////////////////////////////////////////////
		//	Life cycle
		//////////////////////////////////////////////

		private static void Wake(Component pComponent)
		{
			if (pComponent.awoken || pComponent.destroyed) return;
			pComponent.awoken = true;
			if (pComponent is MonoBehaviour mb)
			{
				Call(mb, "Awake");
				if (!mb.destroyed) startQueue.Add(mb);
			}
			if (pComponent is Behaviour b && b.selfEnabled && !b.destroyed && b.go.activeInHierarchy && b is MonoBehaviour)
			{
				Call(b, "OnEnable");
			}
		}

		private static void WakeTree(GameObject pObject)
		{
			if (pObject.destroyed || !pObject.activeInHierarchy) return;
			foreach (Component c in pObject.components.ToArray())
			{
				if (!c.awoken) Wake(c);
				else if (c is MonoBehaviour mb && mb.selfEnabled && !mb.destroyed && pObject.activeInHierarchy) Call(mb, "OnEnable");
			}
			foreach (Transform child in pObject.transform.children.ToArray()) WakeTree(child.gameObject);
		}

		private static void SleepTree(GameObject pObject)
		{
			if (!pObject.selfActive) return;
			foreach (Component c in pObject.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken && mb.selfEnabled && !mb.destroyed) Call(mb, "OnDisable");
			}
			foreach (Transform child in pObject.transform.children.ToArray()) SleepTree(child.gameObject);
		}

		internal static void SetActive(GameObject pObject, bool pValue)
		{
			if (pObject.selfActive == pValue) return;
			bool wasActive = pObject.activeInHierarchy;
			if (!pValue && wasActive && !pObject.asset && suspended == 0)
			{
				SleepTree(pObject);
			}
			pObject.selfActive = pValue;
			if (pValue) ActivityChanged(pObject, wasActive);
		}

		internal static void ActivityChanged(GameObject pObject, bool pWasActive)
		{
			if (pObject.asset || suspended > 0) return;
			bool now = pObject.activeInHierarchy;
			if (!pWasActive && now) WakeTree(pObject);
		}

		internal static void SetEnabled(Behaviour pBehaviour, bool pValue)
		{
			if (pBehaviour.selfEnabled == pValue) return;
			pBehaviour.selfEnabled = pValue;
			if (!(pBehaviour is MonoBehaviour) || !pBehaviour.awoken || pBehaviour.destroyed || !pBehaviour.go.activeInHierarchy) return;
			Call(pBehaviour, pValue ? "OnEnable" : "OnDisable");
		}

		private static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in startQueue.ToArray())
				{
					if (mb.destroyed) { startQueue.Remove(mb); continue; }
					if (!mb.selfEnabled || !mb.go.activeInHierarchy) continue;
					startQueue.Remove(mb);
					mb.started = true;
					any = true;
					Call(mb, "Start");
				}
				if (!any) return;
			}
		}

		//////////////////////////////////////////////
		//	Building
		//////////////////////////////////////////////

		internal static void Build(Action pBuild)
		{
			suspended++;
			try { pBuild(); }
			finally { suspended--; }
			if (suspended == 0)
			{
				foreach (Component c in built.ToArray()) Fill(c);
				built.Clear();
				WakePending();
			}
		}

		/// <summary>
		/// What loading a scene or an asset does to a script's serialized fields: a null serializable class,
		/// array or list becomes an empty one.
		/// </summary>
		private static void Fill(Component pComponent)
		{
			for (Type t = pComponent.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f) && !f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(pComponent, CopyValue(f.GetValue(pComponent), f.FieldType, o => o, 0));
					}
				}
			}
		}

		private static void WakePending()
		{
			while (pendingWake.Count > 0)
			{
				Component c = pendingWake[0];
				pendingWake.RemoveAt(0);
				if (!c.go.asset && !c.destroyed && c.go.activeInHierarchy) Wake(c);
			}
		}

		internal static void MarkAsset(GameObject pRoot)
		{
			pRoot.asset = true;
			foreach (Component c in pRoot.components) pendingWake.Remove(c);
			foreach (Transform child in pRoot.transform.children) MarkAsset(child.gameObject);
		}

		//////////////////////////////////////////////
		//	Instantiate
		//////////////////////////////////////////////

		internal static Object Instantiate(Object pOriginal, bool pPlace = false, Vector3 pPosition = default(Vector3), Quaternion pRotation = default(Quaternion))
		{
			if (IsNullObject(pOriginal)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = pOriginal as GameObject ?? (pOriginal as Component)?.go;
			// Any Object that is neither a GameObject nor a Component is returned as itself here,
			// not copied, unlike Unity's Instantiate, which gives a new copy of such objects too.
			if (source == null) return pOriginal;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = null;
			suspended++;
			try
			{
				clone = CloneTree(source, null, map);
				clone.name = source.name + "(Clone)";
				Func<Object, Object> remap = o => (o != null && map.TryGetValue(o, out Object c)) ? c : o;
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component original)
					{
						Component copy = (Component)pair.Value;
						copy.EngineClone(original, remap);
						if (original is Behaviour ob) ((Behaviour)copy).selfEnabled = ob.selfEnabled;
					}
				}
				if (pPlace)
				{
					clone.transform.position = pPosition;
					clone.transform.rotation = pRotation;
				}
			}
			finally { suspended--; }
			if (suspended == 0)
			{
				built.Clear();
				WakePending();
			}
			return map[pOriginal];
		}

		private static bool IsNullObject(Object pObject) { return Object.IsNull(pObject); }

		private static GameObject CloneTree(GameObject pSource, Transform pParent, Dictionary<Object, Object> pMap)
		{
			GameObject copy = new GameObject(pSource.name);
			copy.layer = pSource.layer;
			copy.tag = pSource.tag;
			copy.selfActive = pSource.selfActive;
			pMap[pSource] = copy;
			pMap[pSource.transform] = copy.transform;
			if ((object)pParent != null)
			{
				copy.transform.parentTransform = pParent;
				pParent.children.Add(copy.transform);
			}
			foreach (Component c in pSource.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(copy, cc);
				pMap[c] = cc;
			}
			foreach (Transform child in pSource.transform.children)
			{
				if (!child.go.destroyed) CloneTree(child.go, copy.transform, pMap);
			}
			return copy;
		}

		internal static bool IsSerialized(FieldInfo pField)
		{
			if (pField.IsStatic || pField.IsInitOnly || pField.IsLiteral || (pField.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (!pField.IsPublic && pField.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializable(pField.FieldType);
		}

		private static bool IsSerializable(Type pType)
		{
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(pType)) return true;
			if (pType.IsArray) return pType.GetArrayRank() == 1 && IsSerializable(pType.GetElementType());
			if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(pType.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(pType) || pType.IsAbstract || pType.IsInterface || pType.IsGenericType) return false;
			return pType.Assembly == typeof(Object).Assembly || (pType.Attributes & TypeAttributes.Serializable) != 0;
		}

		/// <summary>
		/// Copies a serialized value as Unity's serializer does: lists, arrays and serializable classes
		/// deeply (null ones made anew), engine objects through the remap.
		/// </summary>
		internal static object CopyValue(object pValue, Type pType, Func<Object, Object> pRemap, int pDepth)
		{
			if (typeof(Object).IsAssignableFrom(pType)) return pRemap(pValue as Object);
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || pType.IsValueType) return pValue;
			if (pDepth > 7) return null;
			if (pType.IsArray)
			{
				Type element = pType.GetElementType();
				Array source = pValue as Array;
				Array copy = Array.CreateInstance(element, source != null ? source.Length : 0);
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), element, pRemap, pDepth + 1), i);
				return copy;
			}
			if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = pType.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(pType);
				if (pValue is IList source) foreach (object item in source) copy.Add(CopyValue(item, element, pRemap, pDepth + 1));
				return copy;
			}
			object result = Activator.CreateInstance(pType, true);
			if (pValue == null) return result;
			bool engineType = pType.Assembly == typeof(Object).Assembly;
			for (Type t = pType; (object)t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engineType) f.SetValue(result, f.GetValue(pValue));
					else if (IsSerialized(f)) f.SetValue(result, CopyValue(f.GetValue(pValue), f.FieldType, pRemap, pDepth + 1));
				}
			}
			return result;
		}

		//////////////////////////////////////////////
		//	Destroy
		//////////////////////////////////////////////

		internal static void Destroy(Object pObject, float pDelay)
		{
			if (Object.IsNull(pObject)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(pObject, Time.time + pDelay));
		}

		internal static void DestroyNow(Object pObject)
		{
			if (Object.IsNull(pObject)) return;
			// Destroying a Transform destroys its whole GameObject in this stub, unlike Unity,
			// which refuses and logs an error saying to destroy the game object instead.
			if (pObject is Transform t) pObject = t.go;
			if (pObject is GameObject go)
			{
				if (go.activeInHierarchy && !go.asset) SleepTree(go);
				DestroyTree(go);
				if ((object)go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			}
			else if (pObject is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken && mb.selfEnabled && c.go.activeInHierarchy) Call(mb, "OnDisable");
				if (c is MonoBehaviour && c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
				components.Remove(c);
			}
			else
			{
				pObject.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject pObject)
		{
			if (pObject.destroyed) return;
			pObject.destroyed = true;
			foreach (Component c in pObject.components.ToArray())
			{
				if (c is MonoBehaviour && c.awoken && !pObject.asset) Call(c, "OnDestroy");
				c.destroyed = true;
				components.Remove(c);
			}
			foreach (Transform child in pObject.transform.children.ToArray()) DestroyTree(child.go);
			objects.Remove(pObject);
		}

		private static void RunDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> item in destroyQueue.ToArray())
			{
				if (item.Value <= Time.time)
				{
					destroyQueue.Remove(item);
					DestroyNow(item.Key);
				}
			}
		}

		//////////////////////////////////////////////
		//	Invoke and coroutines
		//////////////////////////////////////////////

		internal static void AddInvoke(MonoBehaviour pTarget, string pMethod, float pDelay)
		{
			invokes.Add(new InvokeItem { target = pTarget, method = pMethod, time = Time.time + pDelay });
		}

		private static void RunInvokes()
		{
			foreach (InvokeItem item in invokes.ToArray())
			{
				if (item.target.destroyed) { invokes.Remove(item); continue; }
				if (item.time > Time.time) continue;
				invokes.Remove(item);
				if (!Call(item.target, item.method)) Debug.LogError("Trying to Invoke method: " + item.target.GetType().Name + "." + item.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
		{
			Coroutine c = new Coroutine(pOwner, pRoutine);
			if (!pOwner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + pOwner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour pOwner)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner == pOwner) { c.done = true; coroutines.Remove(c); }
			}
		}

		private static void Resume(Coroutine pRoutine)
		{
			while (pRoutine.stack.Count > 0)
			{
				IEnumerator top = pRoutine.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Fail(e);
					more = false;
					pRoutine.stack.Clear();
					break;
				}
				if (!more) { pRoutine.stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					pRoutine.stack.Push(nested);
					continue;
				}
				pRoutine.waitFor = current;
				pRoutine.waitFrame = Time.frameCount;
				pRoutine.waitUntil = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
			pRoutine.done = true;
			coroutines.Remove(pRoutine);
		}

		private static bool Ready(Coroutine pRoutine)
		{
			object w = pRoutine.waitFor;
			if (w is WaitForSeconds) return Time.time >= pRoutine.waitUntil;
			if (w is Coroutine other) return other.done;
			if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
			if (w is AsyncOperation op) return op.isDone;
			return Time.frameCount > pRoutine.waitFrame;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
				{
					c.done = true;
					coroutines.Remove(c);
					continue;
				}
				if (Ready(c)) Resume(c);
			}
		}

		//////////////////////////////////////////////
		//	Scenes
		//////////////////////////////////////////////

		internal static AsyncOperation LoadScene(string pName, bool pAsync)
		{
			if (!scenes.ContainsKey(pName))
			{
				Debug.LogError("Level '" + pName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pendingScene = pName;
			pendingSceneFrame = Time.frameCount + (pAsync ? 1 : 0);
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		private static void RunSceneLoad()
		{
			if (pendingScene == null) return;
			if (Time.frameCount < pendingSceneFrame)
			{
				pendingOperation.progress = 0.5f;
				return;
			}
			string scene = pendingScene;
			AsyncOperation op = pendingOperation;
			pendingScene = null;
			pendingOperation = null;
			foreach (GameObject go in LiveObjects())
			{
				if ((object)go.transform.parentTransform == null && !go.persistent && !go.destroyed) DestroyNow(go);
			}
			loadedLevelName = scene;
			Build(scenes[scene]);
			op.progress = 1f;
			op.isDone = true;
		}

		//////////////////////////////////////////////
		//	Frame
		//////////////////////////////////////////////

		private static bool IsTicker(Type pType)
		{
			bool result;
			if (!tickers.TryGetValue(pType, out result))
			{
				MethodInfo m = pType.GetMethod("EngineUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
				result = m != null && m.DeclaringType != typeof(Component);
				tickers[pType] = result;
			}
			return result;
		}

		internal static void Step(float pDelta)
		{
			Time.deltaTime = pDelta;
			Time.time += pDelta;
			Time.frameCount++;
			Input.BeginFrame();
			AndroidJavaObject.RunUiThread();

			RunStarts();
			// FixedUpdate and the physics step run exactly once per frame in this stub, unlike
			// Unity, which runs them on a fixed timestep, so one frame can hold none or several of
			// them.
			Send("FixedUpdate");
			Physics.EngineStep();
			Send("Update");
			RunInvokes();
			RunCoroutines();
			RunStarts();
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed || c.go.asset || !IsTicker(c.GetType()) || !c.go.activeInHierarchy) continue;
				if (c is Behaviour b && !b.selfEnabled) continue;
				try { c.EngineUpdate(pDelta); }
				catch (Exception e) { Fail(e); }
			}
			Send("LateUpdate");
			// OnGUI gets one call per frame here, unlike Unity, which calls it at least twice a
			// frame, once for layout and once for repaint, and again for each input event.
			Send("OnGUI");
			RunDestroyQueue();
			RunSceneLoad();
		}

		internal static void DestroyAll()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && (object)go.transform.parentTransform == null && !go.asset) DestroyNow(go);
			}
		}

		internal static void Reset()
		{
			DestroyAll();
			objects.Clear();
			components.Clear();
			startQueue.Clear();
			pendingWake.Clear();
			built.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			prefabs.Clear();
			pendingScene = null;
			pendingOperation = null;
			loadedLevelName = string.Empty;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
		}
	}
}
