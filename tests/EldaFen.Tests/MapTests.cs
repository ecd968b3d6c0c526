/*
 * Goes from the boot through Level_Map to the map and its VS dialog. It checks which level buttons
 * are open and what they show, where the player marker walks, what is saved, how dragging and
 * flicking move the map, and how the VS dialog links to the leaderboards and the game. Won writes
 * results straight into the player data, so progress can be set up without playing.
 */
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace EldaFen.Tests
{
	/// <summary>The map (J7) and its VS dialog (J8), reached from the boot through Level_Map.</summary>
	public class MapTests : TestHost
	{
		private static DataPlayer Player { get { return GlobalReference.data.player; } }

		private static Map Map { get { return Object.FindObjectOfType<Map>(); } }

		private static MapButton Button(string pLevel) { return Map.buttonLevels.First(b => b.levelName == pLevel); }

		private static void Won(string pLevel, int pScore, int pStars)
		{
			// The entry uses the player's current character, which is the character the map reads
			// its progress for.
			Player.progression.Add(new DataPlayerProgression { levelName = pLevel, character = Player.character, score = pScore, stars = pStars });
		}

		private static int Stars(MapButton pButton) { return pButton.stars.Count(s => s.gameObject.activeSelf); }

		private static MapDialog_VS VS { get { return Object.FindObjectOfType<MapDialog_VS>(); } }

		private static string[] Characters(params Transform[] pSlots)
		{
			// Each slot's avatar name is read with the "(Clone)" that Unity adds to instantiated
			// copies removed.
			return pSlots.Select(s => s.GetComponentInChildren<AvatarMenu>().name.Replace("(Clone)", string.Empty)).ToArray();
		}

		[Fact]
		public void MapShowsProgressWalksTheMarkerSavesAndDrags()
		{
			Boot();
			GlobalReference.global.Level_Map();
			Run(3.5f);
			// A new player can drag the map, and sees the tutorial and Park 1 open while Park 2 is
			// still closed.
			Assert.True(Map.dragger.active);
			Assert.True(Button("TUTORIAL").gameObject.activeSelf && Button("Park 1").gameObject.activeSelf);
			Assert.False(Button("Park 2").gameObject.activeSelf);

			Won("Park 1", 700, 2);
			Won("Park 2", 1600, 3);
			GlobalReference.global.Level_Map();
			// After two wins the marker walks on to map index 2, which lies at three level
			// spacings along x. The 14 seconds give it time to arrive.
			Run(14f);
			Assert.Equal(2, Player.mapLevelIndex[(int)Difficulty.Easy]);
			Assert.Equal(3 * MapScene.LEVEL_SPACING, Map.playerMarker.transform.localPosition.x);
			Assert.Equal("700", Button("Park 1").score.text);
			Assert.Equal(2, Stars(Button("Park 1")));
			Assert.Equal(3, Stars(Button("Park 2")));
			Assert.True(Button("Park 3").gameObject.activeSelf && Button("Park 3").isReady);
			Assert.False(Button("Park Bonus").gameObject.activeSelf);

			EngineHost.Reset();
			Boot();
			// The map index was saved, so it survives the reset.
			Assert.Equal(2, Player.mapLevelIndex[(int)Difficulty.Easy]);
			GlobalReference.global.Level_Map();
			Run(3f);
			float x = Map.container.transform.position.x;
			Commands.Swipe(new Vector3(900f, 360f), new Vector3(500f, 360f), 0.5f);
			Assert.True(Map.container.transform.position.x < x - 300f);

			// A slow drag, then a flick: the map slides on at the flick's speed.
			for (int i = 0; i < 24; i++)
			{
				// For twenty frames the mouse moves one pixel each, then for four frames 60 pixels
				// each. The release comes at flick speed, so the map must keep sliding more than
				// 50 pixels in the following second.
				EngineHost.SetMouse(new Vector3(i < 20 ? 500f + i : 520f + (i - 19) * 60f, 360f), true);
				EngineHost.Step();
			}
			EngineHost.SetMouse(new Vector3(760f, 360f), false);
			EngineHost.Step();
			x = Map.container.transform.position.x;
			Run(1f);
			Assert.True(Map.container.transform.position.x > x + 50f);

			Commands.Press("Map/buttonBack");
			Assert.Equal(Global.LoadType.Menu, GlobalReference.global.loadType);
			Assert.Empty(EngineHost.Errors);
		}
	
		[Fact]
		public void VsShowsTheMatchAndGoesBackToLeaderboardsAndToTheGame()
		{
			// The Parse store file is kept in the test's folder.
			Parse.ParseStore.FilePath = System.IO.Path.Combine(folder, "parse.json");
			Boot();
			Won("Park 1", 700, 2);
			Won("Park 2", 1600, 3);
			GlobalReference.global.Level_Map();
			Run(13f);

			// A tap at the screen centre opens the VS dialog for Level 3.
			Commands.Tap(new Vector3(640f, 360f));
			Run(0.5f);
			Assert.Equal(new[] { "Gigi" }, Characters(VS.slotPlayer));
			Assert.Equal(new[] { "Tristan", "Lola", "Maude" }, Characters(VS.slotAI_2));
			Assert.Equal("Level 3", VS.textLevel.text);
			Commands.Press("VS/buttonBack");
			Run(0.5f);
			Assert.Null(VS);
			// Back is expected only to log a warning that there is no dialog named Level Select.
			Assert.Contains("Warning: DialogManager : no dialog named Level Select", log);

			// One level spacing to the left is the level won with 1600 and three stars, as the
			// checks that follow show.
			Commands.Tap(new Vector3(640f - MapScene.LEVEL_SPACING, 360f));
			Run(0.5f);
			Assert.Equal(new[] { "Lola", "Floyd" }, Characters(VS.slotAI_1));
			Assert.Equal("1600", VS.textScore.text);
			Assert.Equal(3, VS.stars.Count(s => s.activeSelf));
			Commands.Press("VS/buttonLeaderboards");
			Run(1f);
			// Leaderboards also brings up a message, which is closed before the leaderboards
			// themselves.
			Assert.NotNull(MapGlobal.dialogs.GetComponentInChildren<GlobalDialog_Leaderboards>());
			Commands.Press("Message/buttonClose");
			Run(0.5f);
			Commands.Press("Leaderboards/buttonClose");
			Run(0.5f);
			// Okay starts a game load for level index 1.
			Commands.Press("VS/buttonOkay");
			Assert.Equal(Global.LoadType.Game, GlobalReference.global.loadType);
			Assert.Equal(1, GlobalReference.data.levels.levelIndex);
			Assert.Empty(EngineHost.Errors);
		}
	}
}
