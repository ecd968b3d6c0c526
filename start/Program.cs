// The start program: does the engine's part (scenes, prefabs, frames, input) and reads one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Drives the game from standard input. Boot.Start sets up the engine; then each line is
	/// trimmed, blank and "#" lines are skipped, and the rest are echoed with "&gt; " and run by
	/// Commands.Run. A failing command prints its message and the loop goes on. "quit", the end of
	/// input or EngineHost.Quitting ends the loop, after which ApplicationQuit runs and 0 is
	/// returned.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] pArgs)
		{
			Boot.Start();
			string line;
			while (!EngineHost.Quitting && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				try
				{
					if (!Commands.Run(line)) break;
				}
				catch (Exception e)
				{
					// Missing arguments throw an index error and bad numbers a format error; both
					// end up here.
					Console.WriteLine("command failed: " + e.Message);
				}
			}
			EngineHost.ApplicationQuit();
			return 0;
		}
	}

	/// <summary>
	/// The typed commands: wait, tap, swipe, press, key, show, quit. Screen coordinates are pixels from the
	/// bottom left, as Unity's.
	/// </summary>
	public static class Commands
	{
		public static bool Run(string pLine)
		{
			// A null separator splits on any whitespace. a[0] exists when the caller is Main,
			// which drops blank lines.
			string[] a = pLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (a[0].ToLowerInvariant())
			{
				case "wait": EngineHost.Run(F(a[1])); break;
				case "tap": Tap(new Vector3(F(a[1]), F(a[2]), 0f)); break;
				case "swipe": Swipe(new Vector3(F(a[1]), F(a[2]), 0f), new Vector3(F(a[3]), F(a[4]), 0f), F(a[5])); break;
				// press takes the rest of the line, so names with spaces work.
				case "press": Press(pLine.Substring(a[0].Length).Trim()); break;
				// Key names are matched ignoring case.
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
				case "show": Show.Print(); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + a[0]); break;
			}
			return true;
		}

		/// <summary>
		/// With the invariant culture, "0.5" parses with a dot whatever the machine's locale.
		/// </summary>
		private static float F(string pText) { return float.Parse(pText, CultureInfo.InvariantCulture); }

		public static void Tap(Vector3 pScreen)
		{
			// The button is held down for two frames and released on a third.
			EngineHost.SetMouse(pScreen, true);
			EngineHost.Step();
			EngineHost.Step();
			EngineHost.SetMouse(pScreen, false);
			EngineHost.Step();
		}

		public static void Swipe(Vector3 pFrom, Vector3 pTo, float pSeconds)
		{
			// At least 2 frames. For example, 0 seconds gives 2, so the pointer is pressed at 0,
			// 0.5 and 1 of the way, then released on a fourth step.
			int frames = Math.Max(2, Mathf.CeilToInt(pSeconds / EngineHost.FrameTime));
			for (int i = 0; i <= frames; i++)
			{
				EngineHost.SetMouse(Vector3.Lerp(pFrom, pTo, (float)i / frames), true);
				EngineHost.Step();
			}
			EngineHost.SetMouse(pTo, false);
			EngineHost.Step();
		}

		public static void Key(KeyCode pKey)
		{
			EngineHost.SetKey(pKey, true);
			EngineHost.Step();
			EngineHost.SetKey(pKey, false);
			EngineHost.Step();
		}

		/// <summary>
		/// Taps the centre of the active collider of the object named so (or "Parent/Name"), through the camera
		/// above it; the newest such object when there are several.
		/// </summary>
		public static void Press(string pName)
		{
			Collider target = Find(pName);
			if (target == null)
			{
				Console.WriteLine("no active collider named " + pName);
				return;
			}
			Camera camera = null;
			// Walks up from the collider, itself included, to the nearest Camera; if there is
			// none, Camera.main is used.
			for (Transform t = target.transform; t != null && camera == null; t = t.parent) camera = t.GetComponent<Camera>();
			// Box and sphere colliders use their centre; any other collider type uses the
			// transform's origin.
			Vector3 centre = target is BoxCollider box ? box.center : target is SphereCollider sphere ? sphere.center : Vector3.zero;
			Tap((camera ?? Camera.main).WorldToScreenPoint(target.transform.TransformPoint(centre)));
		}

		public static Collider Find(string pName)
		{
			// The last segment is the collider's object name, matched exactly. Earlier segments
			// must be ancestors in that order but need not be direct parents, and "(Clone)" is
			// stripped from ancestor names only. For example, "Dialogs/OK" matches an OK under
			// Dialogs(Clone)/Panel.
			string[] path = pName.Split('/');
			Collider found = null;
			// FindObjectsOfType returns only active objects, and disabled colliders are skipped as
			// well. The last match it returns wins.
			foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled || c.name != path[path.Length - 1]) continue;
				Transform t = c.transform.parent;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					while (t != null && t.name.Replace("(Clone)", string.Empty) != path[i]) t = t.parent;
					match = t != null;
					if (t != null) t = t.parent;
				}
				if (match) found = c;
			}
			return found;
		}
	}

	/// <summary>The "show" command: the open dialogs and the texts of the visible labels.</summary>
	public static class Show
	{
		public static void Print()
		{
			List<string> dialogs = new List<string>();
			// Lists every Dialog found, by its object name.
			foreach (Dialog d in UnityEngine.Object.FindObjectsOfType(typeof(Dialog))) dialogs.Add(d.name);
			Console.WriteLine("dialogs: " + (dialogs.Count > 0 ? string.Join(", ", dialogs) : "none"));
			// Labels whose text is null or empty are left out.
			foreach (FontSelector label in UnityEngine.Object.FindObjectsOfType(typeof(FontSelector)))
			{
				if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("  " + label.gameObject.name + ": " + label.text);
			}
			foreach (NGUILabel label in UnityEngine.Object.FindObjectsOfType(typeof(NGUILabel)))
			{
				if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("  " + label.gameObject.name + ": " + label.text);
			}
		}
	}
}
