/*
 * Boots the program as it starts up and checks what the boot leaves behind, how a level change is
 * covered by the loading screen, and when the intro hands over to the menu. Every test starts from
 * Boot and moves time forward with Run.
 */
using System.Collections.Generic;
using Start;
using UnityEngine;
using Xunit;

namespace EldaFen.Tests
{
	/// <summary>The boot, the loading screen around a scene change, and the intro splash.</summary>
	public class BootTests : TestHost
	{
		[Fact]
		public void BootStartsTheManagersAndCountsLaunches()
		{
			Boot();
			Transform global = GameObject.Find(Global.NAME).transform;
			foreach (string child in new[] { "_data", "_audio", "_dialogs", "_achievements" })
			{
				Assert.NotNull(global.Find(child));
			}
			Assert.Equal(1, GlobalReference.data.player.launchCount);

			// The second Boot after EngineHost.Reset must read back a launch count of 2, while
			// still ending with a single Global.
			EngineHost.Reset();
			Boot();
			Assert.Equal(2, GlobalReference.data.player.launchCount);
			Assert.Single(Object.FindObjectsOfType(typeof(Global)));
		}

		[Fact]
		public void LoadingScreenCoversTheSceneChange()
		{
			Boot();
			List<string> events = new List<string>();
			EventManager.AddListener("Loading Opened", o => events.Add("opened " + Application.loadedLevelName));
			EventManager.AddListener("Loading Closed", o => events.Add("closed " + Application.loadedLevelName));
			Object oldIntro = Object.FindObjectOfType<Intro>();

			GlobalReference.global.Level_Intro();
			Assert.NotNull(GlobalReference.loading);
			Run(1f);

			// The open event comes before the new scene is loaded, so its level name is empty;
			// only the close event sees scene_intro.
			Assert.Equal(new[] { "opened ", "closed scene_intro" }, events);
			Assert.True(oldIntro == null);
			Assert.Single(Object.FindObjectsOfType(typeof(Global)));
			Assert.True(GlobalReference.loading == null);
			Assert.True(Object.FindObjectOfType<Intro>().GetComponent<Animation>().isPlaying);
		}

		[Fact]
		public void IntroLoadsTheMenuAfterTheSplash()
		{
			Boot();
			// No loading screen is up at 3.4 seconds but one is by 3.6, so the splash is expected
			// to end between the two.
			Run(3.4f);
			Assert.True(GlobalReference.loading == null);
			Run(0.2f);
			Assert.Equal(Global.LoadType.Menu, GlobalReference.global.loadType);
			Assert.True(GlobalReference.loading != null);
		}
	}
}
