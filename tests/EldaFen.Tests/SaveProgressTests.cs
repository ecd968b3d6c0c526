// Saved progress (DataManager through PlayerPrefs).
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
		// Reset also clears input, errors and registries, so each launch starts only from what the
		// prefs file holds.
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
		// A fresh temp path, deleted at once, means the first launch finds no saved data; the
		// original path comes back in finally.
		EngineHost.PrefsPath = Path.GetTempFileName();
		File.Delete(EngineHost.PrefsPath);
		List<string> log = new List<string>();
		Action<string> logged = log.Add;
		EngineHost.Logged += logged;
		try
		{
			DataManager data = Launch();
			// No prefs file gives a launch count of 1; each later launch from the saved file adds
			// one, so 2 at the second start.
			Assert.Equal(1, data.player.launchCount);
			string uid = data.player.uid;
			data.player.progression.Add(new DataPlayerProgression { levelName = "Park 1", score = 900, stars = 2, character = Character.Todd });
			data.Save();

			data = Launch();
			Assert.Equal(2, data.player.launchCount);
			Assert.Equal(uid, data.player.uid);
			Assert.Equal(900, data.player.progression[0].score);
			Assert.Equal(Character.Todd, data.player.progression[0].character);

			// Replacing PLAYER_DATA without its matching hash makes the load reject everything:
			// count back to 1, a new uid, no progress.
			PlayerPrefs.SetString("PLAYER_DATA", "tampered");
			PlayerPrefs.Save();
			log.Clear();
			data = Launch();
			Assert.Contains("DATA: Hash not matched", log);
			Assert.Equal(1, data.player.launchCount);
			Assert.NotEqual(uid, data.player.uid);
			Assert.Empty(data.player.progression);

			uid = data.player.uid;
			// Removing the key named by PLAYERPREFS_NAME fails loading differently but still
			// starts a fresh player.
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
}
