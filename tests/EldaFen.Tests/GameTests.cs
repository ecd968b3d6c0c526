/*
 * Plays levels of scene_game from a real boot and follows the game's state machine. Play fixes the
 * random seed and waits out the loading, intro and countdown. After that, tests act through
 * Commands (presses, taps, swipes), through the Swipe helper, or by setting time and health on
 * GameGlobal.game directly. State reads the current GameManager state, and RunUntil waits for a
 * condition with a time limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Start;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace EldaFen.Tests
{
	/// <summary>A level of scene_game: play, win, time up, pause, the bonus level and the scenery.</summary>
	public class GameTests : TestHost
	{
		/// <summary>Boots as the program does and loads the level: loading, intro clip, walk-in, countdown.</summary>
		private static void Play(int pLevel)
		{
			Random.seed = 3;
			Boot();
			GlobalReference.global.Level_Game(pLevel);
			Run(5f);
		}

		private static GameManager.State State { get { return GameGlobal.game.state; } }

		[Fact]
		public void PlayingALevel()
		{
			List<GameManager.State> states = new List<GameManager.State>();
			// The listener writes down the state after every change, so the list shows the whole
			// run from Intro to Play.
			EventManager.AddListener(GameGlobal.EVENT_GAME_STATECHANGE, o => states.Add(GameGlobal.game.state));
			Play(0);
			Assert.Equal(new[] { GameManager.State.Intro, GameManager.State.CountDown, GameManager.State.Play }, states);

			// A fruit lands in a slot; a swipe up throws it at the AI (which may dodge: another one then).
			for (int i = 0; i < 5 && GameGlobal.game.health <= 0f; i++)
			{
				// The test waits up to three seconds for one of the player's fruit to be ready. A
				// ready fruit sits at z -3.
				RunUntil(() => Fruit(Dispenser.OwnerType.Player, FruitController.FruitState.isReadyToPickUp), 3f);
				FruitController mine = Fruit(Dispenser.OwnerType.Player, FruitController.FruitState.isReadyToPickUp);
				Assert.Equal(-3f, mine.transform.position.z);
				Swipe(mine, Object.FindObjectOfType<AI>().transform.position);
				Assert.Equal(FruitController.FruitState.isThrown, mine.fruitState);
				RunUntil(() => GameGlobal.game.health > 0f, 2f);
			}
			// A hit is expected to raise the multiplier above 1, and the score follows a second
			// later.
			Assert.True(GameGlobal.game.multiplier > 1f);
			Run(1f);
			Assert.True(GameGlobal.game.score > 0f);

			// The AI throws: a tap defends a fruit in flight, one that gets through splats the screen and is wiped
			// by dragging.
			GameStatistics statistics = GameGlobal.game.statistics;
			// This loop runs for at most 1800 frames. Splats take priority and are wiped with a
			// drag. Otherwise the first AI fruit within z 3 is tapped. Otherwise a frame is
			// stepped. The loop stops once there is both a defend and a wipe.
			for (int i = 0; i < 1800 && (statistics.defends == 0 || statistics.wipes == 0); i++)
			{
				FruitController theirs = Fruit(Dispenser.OwnerType.AI, FruitController.FruitState.isThrown);
				if (GameGlobal.camera.splatsActive) Commands.Swipe(new Vector3(300f, 300f, 0f), new Vector3(900f, 400f, 0f), 0.5f);
				else if (statistics.defends == 0 && theirs && theirs.transform.position.z < 3f) Commands.Tap(Camera.main.WorldToScreenPoint(theirs.transform.position));
				else EngineHost.Step();
			}
			// Because of the defends == 0 guard, only one fruit is ever tapped, so exactly one
			// defend is expected.
			Assert.Equal(1, statistics.defends);
			Assert.True(statistics.wipes > 0);
			// The round must still be running, with between 1 second and 10 seconds short of the
			// level's time left.
			Assert.InRange(GameGlobal.game.time, 1f, GlobalReference.data.levels.difficulty.time - 10f);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void AHitOnTheLastFrameOfAThrowIsNoMiss()
		{
			Play(0);
			// The private throw timers are read through reflection, to find the last frame of a
			// throw.
			FieldInfo time = typeof(FruitController).GetField("throwTime", BindingFlags.NonPublic | BindingFlags.Instance);
			FieldInfo total = typeof(FruitController).GetField("throwTimeTotal", BindingFlags.NonPublic | BindingFlags.Instance);
			AI ai = Object.FindObjectOfType<AI>();
			// Three throws past the AI, which steps onto each landing point on the throw's last frame.
			for (int i = 0; i < 3; i++)
			{
				RunUntil(() => Fruit(Dispenser.OwnerType.Player, FruitController.FruitState.isReadyToPickUp), 3f);
				FruitController mine = Fruit(Dispenser.OwnerType.Player, FruitController.FruitState.isReadyToPickUp);
				mine.Throw_Player(new Vector3(8f, 0f, 8f), 0.2f);
				// The test waits until less than 1.5 frames of throw time remain, so the next step
				// is the throw's last frame.
				RunUntil(() => (float)time.GetValue(mine) + 1.5f * EngineHost.FrameTime >= (float)total.GetValue(mine), 3f);
				// Moving the AI onto throwTo at that moment must still count as a hit, not a miss.
				ai.transform.position = mine.throwTo;
				EngineHost.Step();
				Assert.Equal(FruitController.FruitState.isDamaged, mine.fruitState);
			}
			GameStatistics statistics = GameGlobal.game.statistics;
			Assert.Equal(3f, statistics.consecutiveCurrentStrikes);
			// Two fruit kinds in three hits: each kind is listed once.
			Assert.Equal(statistics.aiFruitDamagedWith.Distinct(), statistics.aiFruitDamagedWith);
		}

		[Fact]
		public void FullHealthWinsAndKeepsTheBetterRecord()
		{
			string opened = null;
			EventManager.AddListener(GameGlobal.EVENT_DIALOGS_OPEN, o => opened = (string)o);
			Play(0);
			// The record score is the time left times the time-bonus multiplier, cut down to an
			// int, taken just before the win.
			int total = (int)(GameGlobal.game.time * GlobalReference.data.game.timeBonusMultiplier);
			// Setting health to the level's full amount switches to Victory at once, and the music
			// is expected between 27 and 28 seconds into its track.
			GameGlobal.game.health = GlobalReference.data.levels.difficulty.health;
			Assert.Equal(GameManager.State.Victory, State);
			Assert.InRange(GlobalReference.audio.musicPlayer.GetComponent<AudioSource>().time, 27f, 28f);
			// After 6.1 seconds Results follows, and the success dialog is opened.
			Run(6.1f);
			Assert.Equal(GameManager.State.Results, State);
			Assert.Equal(GameGlobal.DIALOGS_SUCCESS, opened);

			// A later, slower win scores less: the saved record stays.
			GlobalReference.global.Level_Game(0);
			// The replay waits 15 seconds before winning, which leaves less time and so a lower
			// score. After a reset and a new boot, the saved record must still hold the first
			// score and one star.
			Run(15f);
			GameGlobal.game.health = GlobalReference.data.levels.difficulty.health;
			EngineHost.Reset();
			Boot();
			DataPlayerProgression record = GlobalReference.data.player.Progression_FromName("Park 1", Character.Gigi);
			Assert.Equal(total, record.totalScore);
			Assert.Equal(1, record.stars);
		}

		[Fact]
		public void TimeUpFailsThenReplaysOrGoesToTheMap()
		{
			Play(0);
			// With only 0.05 seconds left, the round ends within a second with the time's-up fail
			// dialog.
			GameGlobal.game.time = 0.05f;
			Run(1f);
			Assert.Equal(GameManager.State.Results, State);
			Assert.Equal("TIME'S UP!", Object.FindObjectOfType<GameDialog_Fail>().title.text);
			Commands.Press("buttonReplay");
			Run(1f);
			// Replay restarts the level at Intro and closes the fail dialog. Four seconds later
			// the level is playing, ready for the second time-up.
			Assert.Equal(GameManager.State.Intro, State);
			Assert.Null(Object.FindObjectOfType<GameDialog_Fail>());
			Run(4f);
			GameGlobal.game.time = 0.05f;
			Run(1f);
			Commands.Press("buttonMenu");
			Assert.Equal(Global.LoadType.Map, GlobalReference.global.loadType);
		}

		[Fact]
		public void PauseStopsTheRoundUntilClosed()
		{
			Play(0);
			Commands.Press("buttonPause");
			Run(0.5f);
			float time = GameGlobal.game.time;
			Run(1f);
			Assert.Equal(GameManager.State.Paused, State);
			// The time does not change while paused. After the dialog closes it counts down again.
			Assert.Equal(time, GameGlobal.game.time);
			Commands.Press("buttonClose");
			Run(0.5f);
			Assert.Equal(GameManager.State.Play, State);
			Assert.True(GameGlobal.game.time < time);

			Commands.Press("buttonPause");
			Run(0.5f);
			Commands.Press("buttonRestart");
			Run(5f);
			Assert.Equal(GameManager.State.Play, State);
			// Losing the application's focus is expected to pause the game, just as the pause
			// button does.
			EngineHost.ApplicationFocus(false);
			Run(0.5f);
			Assert.Equal(GameManager.State.Paused, State);
			Commands.Press("buttonSettings");
			Run(0.5f);
			Assert.NotNull(Object.FindObjectOfType<GlobalDialog_Settings>());
			// The press names the Settings dialog as well as its button, since buttonClose is a
			// name the pause dialog also uses.
			Commands.Press("Settings/buttonClose");
			Run(0.5f);
			Commands.Press("buttonHome");
			Assert.Equal(Global.LoadType.Map, GlobalReference.global.loadType);
		}

		[Fact]
		public void BonusLevelShowsItsBannerAndSplatsCostHealth()
		{
			Play(3);
			Assert.NotNull(Object.FindObjectOfType<GameDialog_Bonus>());
			// Both AIs are Lhava: their shared throw clip carries its two events once.
			Assert.Equal(2, Object.FindObjectOfType<AI>().GetComponentInChildren<AvatarAnimations>().GetComponent<Animation>()[AvatarAnimations.ANIMATION_THROW].clip.events.Length);
			// After 1.5 seconds the banner is gone and the level is playing.
			Run(1.5f);
			Assert.Null(Object.FindObjectOfType<GameDialog_Bonus>());
			Assert.Equal(GameManager.State.Play, State);
			float full = GlobalReference.data.levels.difficulty.health;
			// In the bonus level a splat is expected to cost health, while the multiplier stays at
			// 1.
			RunUntil(() => GameGlobal.game.health < full, 20f);
			Assert.Equal(1f, GameGlobal.game.multiplier);
			GameGlobal.game.health = 0f;
			Run(1f);
			Assert.Equal("AWWWWWW!", Object.FindObjectOfType<GameDialog_Fail>().title.text);

			Commands.Press("buttonReplay");
			// After a replay, running out of time in the bonus level counts as Victory, not as a
			// fail.
			Run(7f);
			GameGlobal.game.time = 0.05f;
			Run(0.5f);
			Assert.Equal(GameManager.State.Victory, State);
		}

		[Fact]
		public void PlaygroundSceneryRunsItsScripts()
		{
			// The scenery writes its asset positions to this file in the working directory. The
			// file is deleted first, so only this run's lines are read.
			string file = Path.Combine(Directory.GetCurrentDirectory(), "playground_asset_positions.txt");
			File.Delete(file);
			Play(4);
			string[] lines = File.ReadAllLines(file);
			File.Delete(file);
			Assert.Contains(lines, l => l.Contains("Objektname: Swing"));
			Assert.True(GameObject.Find("Swing").GetComponent<Animation>().IsPlaying("idle"));
			Assert.Equal(2, GameObject.Find("Ground").GetComponent<Renderer>().lightmapIndex);

			// The car is looked up again on each call. It must appear within 16 seconds, disabled
			// and at (12, 0, 20).
			Func<disable_on_start> car = () => (disable_on_start)Object.FindObjectOfType(typeof(disable_on_start));
			RunUntil(() => car() != null, 16f);
			Assert.False(car().enabled);
			Assert.Equal(new Vector3(12f, 0f, 20f), car().transform.position);
		}
	}
}
