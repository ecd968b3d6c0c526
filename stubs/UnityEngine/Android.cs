// Stand-in for the Unity engine: the Android Java bridge as a plain device stand-in; each call is logged and recorded in the stand-in's own AndroidJavaObject.calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The stand-in's own record: "class.method(args)" for every call, in order.</summary>
		public static readonly List<string> calls = new List<string>();

		readonly string m_Class;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = className;
		}

		// Records the call; answers a new object where one is asked for, else default(T).
		T Answer<T>(string pMethod, object[] pArgs)
		{
			Record(pMethod, pArgs);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_Class + "." + pMethod) : default(T);
		}

		void Record(string pMethod, object[] pArgs)
		{
			string call = m_Class + "." + pMethod + "(" + string.Join(", ", pArgs ?? new object[0]) + ")";
			calls.Add(call);
			Debug.Log("AndroidJavaObject: " + call);
		}

		/// <summary>runOnUiThread runs its runnable at once.</summary>
		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			if (methodName == "runOnUiThread") ((AndroidJavaRunnable)args[0])();
		}

		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }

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
