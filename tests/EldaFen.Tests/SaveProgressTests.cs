// Saved progress (DataManager through PlayerPrefs) and the rules it rests on: the event table, Range, the ease curves.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One engine per process: test classes that step it must not run side by side.

public class SaveProgressTests
{
	// A start of the program: everything destroyed, the prefs file read again, DataManager built as its scene does.
	private static DataManager Launch()
	{
		EngineHost.Reset();
		DataManager data = null;
		EngineHost.Scene(() => {
			data = new GameObject("_data").AddComponent<DataManager>();
			data.levels = new DataLevels();
		});
		EngineHost.Step();
		return data;
	}

	[Fact]
	public void ProgressIsSavedAndLoadedAcrossStarts()
	{
		string prefs = EngineHost.PrefsPath;
		EngineHost.PrefsPath = Path.GetTempFileName();
		File.Delete(EngineHost.PrefsPath);
		List<string> log = new List<string>();
		Action<string> logged = log.Add;
		EngineHost.Logged += logged;
		try
		{
			DataManager data = Launch();
			Assert.Equal(1, data.player.launchCount);
			string uid = data.player.uid;
			data.player.progression.Add(new DataPlayerProgression { levelName = "Park 1", score = 900, stars = 2, character = Character.Todd });
			data.Save();

			data = Launch();
			Assert.Equal(2, data.player.launchCount);
			Assert.Equal(uid, data.player.uid);
			Assert.Equal(900, data.player.progression[0].score);
			Assert.Equal(Character.Todd, data.player.progression[0].character);

			PlayerPrefs.SetString("PLAYER_DATA", "tampered");
			PlayerPrefs.Save();
			log.Clear();
			data = Launch();
			Assert.Contains("DATA: Hash not matched", log);
			Assert.Equal(1, data.player.launchCount);
			Assert.NotEqual(uid, data.player.uid);
			Assert.Empty(data.player.progression);

			uid = data.player.uid;
			PlayerPrefs.DeleteKey(DataManager.PLAYERPREFS_NAME);
			PlayerPrefs.Save();
			log.Clear();
			data = Launch();
			Assert.Contains("DATA: Keys not valid", log);
			Assert.Equal(1, data.player.launchCount);
			Assert.NotEqual(uid, data.player.uid);
		}
		finally
		{
			EngineHost.Logged -= logged;
			File.Delete(EngineHost.PrefsPath);
			EngineHost.PrefsPath = prefs;
		}
	}

	[Fact]
	public void EventsAreMadeOnFirstUseAndRegisteringKeepsListeners()
	{
		object got = null;
		EventManager.EventDelegate listener = pData => got = pData;
		EventManager.AddListener("TEST EVENT", listener);
		EventObject item = EventManager.RegisterEvent("TEST EVENT");
		Assert.Same(item, EventManager.RegisterEvent("TEST EVENT"));
		Assert.Same(item, EventManager.Get("TEST EVENT"));

		new EventObjectData { name = "TEST EVENT", data = "Main" }.Call();
		Assert.Equal("Main", got);

		EventManager.RemoveListener("TEST EVENT", listener);
		item.Call(1f);
		Assert.Equal("Main", got);

		EventManager.AddListener("TEST EVENT", listener);
		EventManager.Remove("TEST EVENT");
		EventManager.Get("TEST EVENT").Call(2f);
		Assert.Equal("Main", got);
	}

	[Fact]
	public void RangeFromAboveTo()
	{
		Range range = new Range(10f, 0f);
		Assert.Equal(0f, range.min);
		Assert.Equal(10f, range.max);
		Assert.Equal(10f, range.distance);
		Assert.Equal(7.5f, range.Lerp(0.25f));
		Assert.Equal(0.25f, range.Ratio(7.5f));
		Assert.Equal(0f, range.Ratio(20f));
		Assert.Equal(-1f, range.RatioFree(20f));
		Assert.Equal(10f, range.Clamp(20f));
		Assert.True(range.In(5));
		Assert.False(range.In(-1));
		Assert.InRange(range.Random(), 0f, 10f);
	}

	[Fact]
	public void EveryEaseStartsAtFromAndEndsAtTo()
	{
		Array types = Enum.GetValues(typeof(TweenHelper.EaseType));
		Assert.Equal(types.Length, TweenHelper.EaseMethods.Length);
		foreach (TweenHelper.EaseType type in types)
		{
			Assert.Equal(2f, TweenHelper.Ease(2f, 7f, 0f, type), 4);
			Assert.Equal(7f, TweenHelper.Ease(2f, 7f, 1f, type), 4);
		}
	}
}
