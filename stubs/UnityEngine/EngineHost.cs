// The stand-in's own host-side members (not Unity's): what the start program and the tests use to drive the
// engine: the frame step, scene and prefab registries, the input feed, the screen size and the settings.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>Setting: the PlayerPrefs file (ELDAFEN_PREFS; "eldafen.prefs" in the working directory).</summary>
		public static string PrefsPath = Environment.GetEnvironmentVariable("ELDAFEN_PREFS") ?? "eldafen.prefs";

		/// <summary>Setting: the folder of Resources data files (ELDAFEN_RESOURCES; else 002_EldaFen/Resources found upwards).</summary>
		public static string ResourcesFolder = Environment.GetEnvironmentVariable("ELDAFEN_RESOURCES") ?? FindResources();

		/// <summary>Setting: scheme, host and port (ELDAFEN_SERVER, e.g. http://127.0.0.1:5080) put in every WWW request URL; unset, WWW requests end with an error.</summary>
		public static string Server = Environment.GetEnvironmentVariable("ELDAFEN_SERVER");

		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Set by Application.Quit.</summary>
		public static bool Quitting;

		/// <summary>Exceptions thrown inside messages, coroutines and engine updates (Unity logs and goes on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static event Action<string> Logged;

		internal static void OnLogged(string pLine) { if (Logged != null) Logged(pLine); }

		private static string FindResources()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string path = Path.Combine(d.FullName, "002_EldaFen", "Resources");
					if (Directory.Exists(path)) return path;
				}
			}
			return "Resources";
		}

		/// <summary>Runs one frame.</summary>
		public static void Step() { Engine.Step(FrameTime); }

		/// <summary>Runs frames for that many seconds of game time; while a WWW request is out, each frame takes its time for real.</summary>
		public static void Run(float pSeconds)
		{
			int frames = Mathf.CeilToInt(pSeconds / FrameTime - 0.001f);
			for (int i = 0; i < frames && !Quitting; i++)
			{
				Stopwatch frame = Stopwatch.StartNew();
				Step();
				int left = (int)(FrameTime * 1000f - frame.ElapsedMilliseconds);
				if (WWW.outstanding > 0 && left > 0) Thread.Sleep(left);
			}
		}

		/// <summary>Builds objects, then wakes them as a loaded scene's objects are woken.</summary>
		public static void Scene(Action pBuild) { Engine.Build(pBuild); }

		/// <summary>Builds an inert asset hierarchy: never awake, updated or found; Instantiate makes live copies.</summary>
		public static GameObject Prefab(Func<GameObject> pBuild)
		{
			GameObject root = null;
			Engine.Build(() => { root = pBuild(); Engine.MarkAsset(root); });
			return root;
		}

		public static void RegisterScene(string pName, Action pBuild) { Engine.scenes[pName] = pBuild; }
		public static void RegisterPrefab(string pPath, Object pAsset) { Engine.prefabs[pPath] = pAsset; }

		public static void SetScreen(int pWidth, int pHeight)
		{
			Screen.width = pWidth;
			Screen.height = pHeight;
		}

		/// <summary>The mouse as the next frames see it.</summary>
		public static void SetMouse(Vector3 pPosition, bool pDown)
		{
			Input.mouse = pPosition;
			Input.mouseHeld = pDown;
		}

		/// <summary>The fingers on the screen as the next frames see them, by finger index (null: lifted).</summary>
		public static void SetTouches(params Vector3?[] pPositions)
		{
			Input.touchFeed.Clear();
			Input.touchFeed.AddRange(pPositions);
		}

		public static void SetKey(KeyCode pKey, bool pDown)
		{
			if (pDown) Input.keysHeld.Add(pKey);
			else Input.keysHeld.Remove(pKey);
		}

		/// <summary>The application losing or getting focus, paused or resumed, or quitting, as the OS reports it.</summary>
		public static void ApplicationFocus(bool pFocus) { Engine.SendAll("OnApplicationFocus", pFocus); }
		public static void ApplicationPause(bool pPause) { Engine.SendAll("OnApplicationPause", pPause); }

		/// <summary>As Unity quits: OnApplicationQuit, then every live object is destroyed.</summary>
		public static void ApplicationQuit()
		{
			Engine.SendAll("OnApplicationQuit", null);
			Engine.DestroyAll();
			PlayerPrefs.Save();
		}

		/// <summary>For tests: destroys every object, clears the registries, time, input and errors, and rereads the prefs file.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Physics.Reset();
			Input.Clear();
			PlayerPrefs.Reload();
			Errors.Clear();
			Quitting = false;
		}
	}
}
