// The start program: does the engine's part (scenes, prefabs, frames, input) and reads one command a line.
using System;
using System.Globalization;
using UnityEngine;

namespace Start
{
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
			string[] a = pLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (a[0].ToLowerInvariant())
			{
				case "wait": EngineHost.Run(F(a[1])); break;
				case "tap": Tap(new Vector3(F(a[1]), F(a[2]), 0f)); break;
				case "swipe": Swipe(new Vector3(F(a[1]), F(a[2]), 0f), new Vector3(F(a[3]), F(a[4]), 0f), F(a[5])); break;
				case "press": Press(pLine.Substring(a[0].Length).Trim()); break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
				case "show": Show.Print(); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + a[0]); break;
			}
			return true;
		}

		private static float F(string pText) { return float.Parse(pText, CultureInfo.InvariantCulture); }

		public static void Tap(Vector3 pScreen)
		{
			EngineHost.SetMouse(pScreen, true);
			EngineHost.Step();
			EngineHost.Step();
			EngineHost.SetMouse(pScreen, false);
			EngineHost.Step();
		}

		public static void Swipe(Vector3 pFrom, Vector3 pTo, float pSeconds)
		{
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

		public static void Press(string pName)
		{
			Console.WriteLine("no active collider named " + pName);
		}
	}

	public static class Show
	{
		public static void Print()
		{
		}
	}

	public static class Boot
	{
		public static void Start()
		{
		}
	}
}
