// Stand-in for the Unity engine: the Android Java bridge as a plain device stand-in; each call is logged and recorded in the stand-in's own AndroidJavaObject.calls;
// the stand-in's own AndroidJavaObject.answers holds what the device answers, by method name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The stand-in's own record: "class.method(args)" for every call, in order.</summary>
		public static readonly List<string> calls = new List<string>();

		/// <summary>The stand-in's own setting: the device's answer to a method, by name (else default(T)).</summary>
		public static readonly Dictionary<string, object> answers = new Dictionary<string, object>();

		// Runnables posted to the UI thread; they run on the next frame.
		static readonly List<AndroidJavaRunnable> uiThread = new List<AndroidJavaRunnable>();

		readonly string m_Class;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = className;
		}

		// Records the call; answers a new object where one is asked for, else the set answer or default(T).
		T Answer<T>(string pMethod, object[] pArgs)
		{
			Record(pMethod, pArgs);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_Class + "." + pMethod);
			return answers.TryGetValue(pMethod, out object answer) ? (T)answer : default(T);
		}

		void Record(string pMethod, object[] pArgs)
		{
			string call = m_Class + "." + pMethod + "(" + string.Join(", ", pArgs ?? new object[0]) + ")";
			calls.Add(call);
			Debug.Log("AndroidJavaObject: " + call);
		}

		/// <summary>runOnUiThread posts its runnable to the UI thread and returns at once.</summary>
		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			if (methodName == "runOnUiThread") uiThread.Add((AndroidJavaRunnable)args[0]);
		}

		internal static void RunUiThread()
		{
			AndroidJavaRunnable[] posted = uiThread.ToArray();
			uiThread.Clear();
			foreach (AndroidJavaRunnable runnable in posted) runnable();
		}

		/// <summary>An instance method called on a class handle has no object and fails, as on a device.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (this is AndroidJavaClass) throw new Exception("java.lang.NullPointerException: " + m_Class + "." + methodName + " called on a class");
			return Answer<T>(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }

		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
