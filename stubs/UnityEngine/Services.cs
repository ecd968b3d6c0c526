// Stand-in for the Unity engine: Time, Debug, PlayerPrefs, Resources, Application, Input and Screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Read-only and tied to EngineHost.FrameTime in this stub, whereas Unity lets code set it.
		/// </summary>
		public static float fixedDeltaTime { get { return EngineHost.FrameTime; } }
		/// <summary>The stand-in has no time scale: the frame's time.</summary>
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Debug
	{
		private static readonly object gate = new object();

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }

		private static void Write(string pLine)
		{
			lock (gate)
			{
				Console.Out.WriteLine(pLine);
				EngineHost.OnLogged(pLine);
			}
		}
	}

	public sealed class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(EngineHost.PrefsPath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(EngineHost.PrefsPath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		/// <summary>
		/// A value saved with SetString that parses as a number is returned here, whereas Unity
		/// gives the default for a key not stored as an int.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			File.WriteAllText(EngineHost.PrefsPath, JsonSerializer.Serialize(Values));
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string pText) { text = pText; }

		public string text { get; private set; }
		/// <summary>
		/// The text is re-encoded as UTF-8, so the file's raw bytes are not kept as they are in
		/// Unity.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public sealed class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!Engine.prefabs.TryGetValue(path, out asset))
			{
				string folder = Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path) ?? string.Empty);
				string file = Directory.Exists(folder) ? Array.Find(Directory.GetFiles(folder), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
				if (file == null) return null;
				// Any file found is loaded as a TextAsset of its text, whatever type it holds,
				// unlike Unity.
				asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public sealed class Application
	{
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		public static void LoadLevel(string name) { Engine.LoadScene(name, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadScene(levelName, true); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			// Only logs and sets a flag here; Unity ends the player.
			EngineHost.Quitting = true;
		}

		/// <summary>
		/// Only logs the URL; no browser is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public sealed class Input
	{
		internal static Vector3 mouse;
		internal static bool mouseHeld, mouseWasHeld;
		internal static readonly List<Vector3?> touchFeed = new List<Vector3?>();
		private static readonly List<Touch> touches = new List<Touch>();
		private static readonly List<Vector3?> lastTouches = new List<Vector3?>();
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysLast = new HashSet<KeyCode>();
		private static bool mouseDown, mouseUp;

		internal static void BeginFrame()
		{
			mouseDown = mouseHeld && !mouseWasHeld;
			mouseUp = !mouseHeld && mouseWasHeld;
			mouseWasHeld = mouseHeld;

			keysDown.Clear();
			keysUp.Clear();
			foreach (KeyCode k in keysHeld) if (!keysLast.Contains(k)) keysDown.Add(k);
			foreach (KeyCode k in keysLast) if (!keysHeld.Contains(k)) keysUp.Add(k);
			keysLast.Clear();
			keysLast.UnionWith(keysHeld);

			touches.Clear();
			int count = Math.Max(touchFeed.Count, lastTouches.Count);
			for (int i = 0; i < count; i++)
			{
				Vector3? now = i < touchFeed.Count ? touchFeed[i] : null;
				Vector3? before = i < lastTouches.Count ? lastTouches[i] : null;
				if (now == null && before == null) continue;
				// tapCount is always 1 here, unlike Unity, which counts repeated taps.
				Touch t = new Touch { fingerId = i, tapCount = 1 };
				if (now == null) { t.phase = TouchPhase.Ended; t.position = before.Value; }
				else if (before == null) { t.phase = TouchPhase.Began; t.position = now.Value; }
				else
				{
					t.position = now.Value;
					t.deltaPosition = (Vector2)(now.Value - before.Value);
					t.phase = t.deltaPosition.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				touches.Add(t);
			}
			lastTouches.Clear();
			lastTouches.AddRange(touchFeed);
		}

		internal static void Clear()
		{
			mouseHeld = mouseWasHeld = mouseDown = mouseUp = false;
			touchFeed.Clear(); touches.Clear(); lastTouches.Clear();
			keysHeld.Clear(); keysDown.Clear(); keysUp.Clear(); keysLast.Clear();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only the left button (0) is fed here, so every other button reads false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Always true, and setting it is ignored, unlike Unity.
		/// </summary>
		public static bool multiTouchEnabled { get { return true; } set { } }

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public sealed class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}
}
