using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldaFen.Tests
{
	/// <summary>
	/// Each test starts from an empty engine with its own prefs and Parse files, logged out, with the
	/// same random numbers, and collects the log lines.
	/// </summary>
	public abstract class TestHost : IDisposable
	{
		protected readonly List<string> log = new List<string>();
		protected readonly string folder = Directory.CreateTempSubdirectory("eldafen").FullName;

		private readonly string prefs = EngineHost.PrefsPath;

		protected TestHost()
		{
			EngineHost.PrefsPath = Path.Combine(folder, "test.prefs");
			EngineHost.Reset();
			EngineHost.Logged += log.Add;
			InputManager.Flush(InputManager.InputScope.Global);
			Parse.ParseStore.FilePath = Path.Combine(folder, "parse.json");
			Parse.ParseUser.LogOutAsync().Wait();
			FB.Logout();
			Localisation.instance.Language = ELanguage.English;
			UnityEngine.Random.seed = 1;
		}

		public virtual void Dispose()
		{
			EngineHost.Logged -= log.Add;
			EngineHost.Reset();
			EngineHost.PrefsPath = prefs;
			Directory.Delete(folder, true);
		}

		protected static void Run(float pSeconds) { EngineHost.Run(pSeconds); }

		/// <summary>The program's boot: every scene and prefab registered, scene_intro loaded, one frame run.</summary>
		protected static void Boot()
		{
			Start.Boot.Register();
			EngineHost.Scene(Start.GlobalPrefabs.Intro);
			EngineHost.Step();
		}
	}
}
