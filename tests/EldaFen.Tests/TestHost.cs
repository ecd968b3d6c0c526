using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

		protected static void RunUntil(Func<bool> pDone, float pSeconds)
		{
			for (float t = 0f; t < pSeconds && !pDone(); t += EngineHost.FrameTime) EngineHost.Step();
		}

		protected static FruitController Fruit(Dispenser.OwnerType pOwner, FruitController.FruitState pState)
		{
			return UnityEngine.Object.FindObjectsOfType(typeof(FruitController)).Cast<FruitController>().FirstOrDefault(f => f.dispencer.ownerType == pOwner && f.fruitState == pState);
		}

		/// <summary>A swipe up from the fruit on the screen, the way a player aims at a point of the field.</summary>
		protected static void Swipe(FruitController pFruit, Vector3 pTarget)
		{
			Camera camera = Camera.main;
			Vector3 from = camera.WorldToScreenPoint(pFruit.transform.position);
			Ray ray = camera.ScreenPointToRay(from);
			Vector3 to = camera.WorldToScreenPoint(ray.GetPoint(-ray.origin.y / ray.direction.y) + (pTarget - pFruit.transform.position) * 0.1f);
			Start.Commands.Swipe(new Vector3(from.x, from.y, 0f), new Vector3(to.x, to.y, 0f), 0.2f);
		}
	}
}
