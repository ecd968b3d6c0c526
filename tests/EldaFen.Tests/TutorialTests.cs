using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Parse;
using Start;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace EldaFen.Tests
{
	/// <summary>The tutorial, the Success dialog at the end of a won round, and the achievements it shows.</summary>
	public class TutorialTests : TestHost
	{
		private static T Find<T>() where T : Object
		{
			return (T)Object.FindObjectOfType(typeof(T));
		}

		private static GameDialog_Tutorial Prompt(string pName)
		{
			return Object.FindObjectsOfType(typeof(GameDialog_Tutorial)).Cast<GameDialog_Tutorial>().FirstOrDefault(d => d.name == pName);
		}

		/// <summary>Loads the level and wins it once play has begun: the outro runs, then Success opens, and any new trophies on it.</summary>
		private static void Win(int pLevel, Action pRound = null)
		{
			GlobalReference.global.Level_Game(pLevel);
			Run(6f);
			if (pRound != null) pRound();
			GameGlobal.game.health = GlobalReference.data.levels.difficulty.health;
			Run(8f);
		}

		[Fact]
		public void WinningShowsTheRoundThenLeadsOn()
		{
			ParseStore.FilePath = Path.Combine(folder, "parse.json");
			FB.Logout();
			Boot();
			ParseLoginManager.instance.LoginWithFacebook(null);
			Win(0);

			// The round's numbers; a first win is a new best and goes to the board. Its trophies show first.
			GameDialog_Success success = Find<GameDialog_Success>();
			DataPlayerProgression round = GameGlobal.game.progressionCurrent;
			Assert.Equal(new[] { round.score, round.scoreBonus, round.totalScore }.Select(n => n.ToString()), new[] { success.textScore.text, success.textBonus.text, success.textTotal.text });
			Assert.Equal(round.stars, success.stars.Count(s => s.activeSelf));
			Assert.True(success.newBest.activeSelf);
			ParseObject posted = null;
			SpinWait.SpinUntil(() => (posted = ParseObject.GetQuery(ParseLeaderboardManager.CLASS_NAME).WhereEqualTo("Level", 0).FindAsync().Result.FirstOrDefault()) != null, 2000);
			Assert.Equal(round.totalScore, posted.Get<int>("Score"));
			Assert.NotNull(Find<GameDialog_Achievements>());
			Commands.Press("Achievements/buttonClose");
			Run(0.5f);
			Assert.Null(Find<GameDialog_Achievements>());

			Commands.Press("Success/buttonReplay");
			Assert.Equal(0, GlobalReference.data.levels.levelIndex);
			Run(1f);
			Assert.Null(Find<GameDialog_Success>());

			// A slower win is no new best; Next plays the next level, or goes to the map before a bonus level or after the last.
			Win(0, () => Run(5f));
			Assert.False(Find<GameDialog_Success>().newBest.activeSelf);
			Commands.Press("Success/buttonNext");
			Assert.Equal(Global.LoadType.Game, GlobalReference.global.loadType);
			Assert.Equal(1, GlobalReference.data.levels.levelIndex);
			Run(1f);
			Win(2);
			Commands.Press("Success/buttonNext");
			Assert.Equal(Global.LoadType.Map, GlobalReference.global.loadType);
			Assert.Empty(EngineHost.Errors);
			EngineHost.Reset();
			Boot();
			Win(23, () => GameGlobal.game.time = 0.05f);
			Commands.Press("Success/buttonNext");
			Assert.Equal(Global.LoadType.Map, GlobalReference.global.loadType);
			EngineHost.Reset();
			Boot();
			Win(1);
			Commands.Press("Success/buttonMap");
			Assert.Equal(Global.LoadType.Map, GlobalReference.global.loadType);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public async Task WonRoundsEarnTrophiesShownSharedAndListed()
		{
			ParseStore.FilePath = Path.Combine(folder, "taken.json");
			FB.Logout();
			await new ParseUser { Username = "100000000000001", Password = "another" }.SignUpAsync();
			await ParseUser.LogOutAsync();
			PlayerProfile.TermsAndConditionsAccepted = true;
			Boot();

			// Every other level, bonus ones too, starred three times by Gigi; this round: three strawberry
			// hits in a row, no splat, five blocks, three wipes, 30 s left, one star.
			DataPlayer player = GlobalReference.data.player;
			foreach (DataLevel level in GlobalReference.data.levels.levels.Skip(1))
			{
				player.progression.Add(new DataPlayerProgression { levelName = level.name, character = Character.Gigi, score = 3000, stars = 3 });
			}
			Win(0, () =>
			{
				GameStatistics round = GameGlobal.game.statistics;
				for (int i = 0; i < 3; i++) round.Event_AI_Hit(global::Fruit.Strawberry);
				round.defends = 5;
				round.wipes = 3;
				GameGlobal.game.score = 600f;
				GameGlobal.game.time = 30f;
			});
			Run(14f);
			DataAchievement.Type[] earned =
			{
				DataAchievement.Type.StrawberrySwami, DataAchievement.Type.Apprentice, DataAchievement.Type.Flawless, DataAchievement.Type.Ninja,
				DataAchievement.Type.WaxOnWaxOff, DataAchievement.Type.Strike, DataAchievement.Type.Already, DataAchievement.Type.Speedy,
				DataAchievement.Type.Gigi, DataAchievement.Type.Todd, DataAchievement.Type.Lola, DataAchievement.Type.LhavaTwin,
				DataAchievement.Type.UnlockedAndy, DataAchievement.Type.UnlockedMaude,
			};
			Assert.Equal(earned, player.achievements.Select(a => a.type));

			// The new trophies, one card each, all marked shown.
			Assert.Equal("New trophies!", Find<GameDialog_Achievements>().textTitle.text);
			Assert.Equal(earned.Length, Object.FindObjectsOfType(typeof(GameDialog_Achievements_Item)).Length);
			Assert.All(player.achievements, a => Assert.True(a.awarded));

			// Share: the log-in fails while another holds the player's name, then succeeds.
			Commands.Press("buttonFacebook");
			Run(0.5f);
			Assert.Equal("SOMETHING WENT WRONG. PLEASE TRY AGAIN LATER.", Find<GlobalDialog_Message>().message.text);
			Commands.Press("Message/buttonClose");
			Run(0.5f);
			ParseStore.FilePath = Path.Combine(folder, "parse.json");
			Commands.Press("buttonFacebook");
			Run(0.5f);
			Assert.Contains("Shared https://www.facebook.com/ExampleDrinks", log);
			Commands.Press("Achievements/buttonClose");
			Run(0.5f);

			// No per-round trophy on a bonus level.
			Win(3, () => { GameGlobal.game.statistics.defends = 10; GameGlobal.game.time = 0.05f; });
			Assert.DoesNotContain(player.achievements, a => a.type == DataAchievement.Type.Sensi);
			Assert.Empty(EngineHost.Errors);

			// The menu lists them earned.
			EngineHost.Reset();
			Boot();
			GlobalReference.global.Level_Menu();
			Run(1f);
			Commands.Press("Main/buttonAchievements");
			Run(1f);
			MenuDialog_Achievements_Item[] items = Object.FindObjectsOfType(typeof(MenuDialog_Achievements_Item)).Cast<MenuDialog_Achievements_Item>().ToArray();
			Assert.Equal(GlobalReference.data.achievements.achievements.Select(a => earned.Contains(a.type)), items.Select(i => i.background.color.Equals(Color.white)));
		}

		[Fact]
		public void FirstPlayRunsTheTutorialThenGoesToTheMap()
		{
			PlayerProfile.TermsAndConditionsAccepted = true;
			Random.seed = 3;
			Boot();
			GlobalReference.global.Level_Menu();
			Run(1f);
			Commands.Press("Main/buttonPlay");
			Run(1f);
			Commands.Press("Character Select/buttonOkay");
			Run(8f);
			Assert.Equal(DataLevels.LEVEL_TUTORIAL_NAME, GlobalReference.data.levels.level.name);
			AI ai = GameGlobal.game.ai.stack[0];

			// Swipe: a fruit that lands opens the prompt, a hit on the AI closes it.
			for (int i = 1; i <= 2; i++)
			{
				RunUntil(() => Prompt("Tutorial Swipe"), 5f);
				Assert.Equal(i.ToString(), Prompt("Tutorial Swipe").step.text);
				Assert.False(ai.enabled);
				Swipe(Fruit(Dispenser.OwnerType.Player, FruitController.FruitState.isReadyToPickUp), ai.transform.position);
				RunUntil(() => !Prompt("Tutorial Swipe"), 3f);
			}
			Assert.Equal(TutorialManager.Type.Wipe, GameGlobal.tutorials.type);

			// Wipe: a fruit that splats opens the prompt, wiping every splat closes it.
			for (int i = 1; i <= 2; i++)
			{
				RunUntil(() => Prompt("Tutorial Wipe"), 20f);
				Assert.Equal(i.ToString(), Prompt("Tutorial Wipe").step.text);
				Assert.False(ai.enabled);
				while (GameGlobal.camera.splatsActive) Commands.Swipe(new Vector3(300f, 300f, 0f), new Vector3(900f, 400f, 0f), 0.5f);
				Run(0.5f);
			}
			Assert.Equal(TutorialManager.Type.Defend, GameGlobal.tutorials.type);

			// Defend: a fruit half way opens the prompt, a tap on it (at once, while the prompt still opens) closes it.
			for (int i = 1; i <= 2; i++)
			{
				RunUntil(() => Prompt("Tutorial Defend"), 20f);
				Assert.Equal(i.ToString(), Prompt("Tutorial Defend").step.text);
				Assert.False(ai.enabled);
				Commands.Tap(Camera.main.WorldToScreenPoint(Fruit(Dispenser.OwnerType.AI, FruitController.FruitState.isThrown).transform.position));
				Run(0.5f);
			}
			Assert.Null(Find<GameDialog_Tutorial>());
			Assert.False(GameGlobal.tutorials.active);
			Assert.True(ai.enabled);
			Assert.Equal(GameManager.State.Play, GameGlobal.game.state);
			RunUntil(() => Fruit(Dispenser.OwnerType.Player, FruitController.FruitState.isReadyToPickUp), 5f);
			Assert.NotNull(Fruit(Dispenser.OwnerType.Player, FruitController.FruitState.isReadyToPickUp));
			Assert.Empty(EngineHost.Errors);

			// Seen and saved: the next OK goes to the map.
			EngineHost.Reset();
			Boot();
			Assert.True(GlobalReference.data.player.hasSeenTutorial);
			GlobalReference.global.Level_Menu();
			Run(1f);
			Commands.Press("Main/buttonPlay");
			Run(1f);
			Commands.Press("Character Select/buttonOkay");
			Assert.Equal(Global.LoadType.Map, GlobalReference.global.loadType);
		}
	}
}
