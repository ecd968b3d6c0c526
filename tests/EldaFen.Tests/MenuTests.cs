/*
 * Drives the menu scene end to end through simulated button presses, key presses and swipes, then
 * checks which dialogs are open and what the game data holds. Each test first calls Menu, which
 * sets the stored terms flag before Boot so the loaded menu reads it. Simulated time is advanced
 * with Run after each input so that dialog transitions finish before the next check. Buttons are
 * addressed as a dialog name and a button name joined by a slash. Two tests call EngineHost.Reset
 * and Menu again to show that choices survive a fresh boot.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using Start;
using UnityEngine;
using Xunit;

namespace EldaFen.Tests
{
	/// <summary>The menu scene's jobs, from the boot as the program does it, driven by the typed commands' input.</summary>
	public class MenuTests : TestHost
	{
		/// <summary>Boots and loads the menu; pTerms stands for an earlier visit that accepted the terms.</summary>
		private static void Menu(bool pTerms = true)
		{
			// Set before Boot so the menu sees the flag when it loads; with false,
			// TermsShowUntilAccepted expects the Terms dialog after leaving character select.
			PlayerProfile.TermsAndConditionsAccepted = pTerms;
			Boot();
			GlobalReference.global.Level_Menu();
			// One second of simulated time lets the menu's opening settle, so every test starts
			// with only Main open.
			Run(1f);
		}

		private static string[] Open()
		{
			// Gives the names of all live Dialog objects in the order FindObjectsOfType returns
			// them; the tests compare exact arrays, so both order and any dialog not yet gone
			// matter.
			return UnityEngine.Object.FindObjectsOfType(typeof(Dialog)).Select(d => ((Dialog)d).name).ToArray();
		}

		private static T[] All<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		private static void Press(string pName, float pSeconds)
		{
			// Commands.Press does not advance time; the Run after it lets transitions and scene
			// loads finish before the caller asserts.
			Commands.Press(pName);
			Run(pSeconds);
		}

		[Fact]
		public void MainMenuOpensCharacterSelectAndSettings()
		{
			Menu();
			Assert.Equal(new[] { "Main" }, Open());
			Press("Main/buttonSettings", 0.5f);
			Assert.Equal(new[] { "Main", "Settings" }, Open());
			Press("Settings/buttonClose", 0.5f);
			// Settings is closed first so that Play acts on Main alone; afterwards Main is no
			// longer listed, so character select replaces it rather than stacking on top.
			Press("Main/buttonPlay", 1f);
			Assert.Equal(new[] { "Character Select" }, Open());
			Press("Character Select/buttonBack", 1f);
			Assert.Equal(new[] { "Main" }, Open());
			// The flow must finish without any errors being collected in EngineHost.Errors.
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void EscapeAsksThenQuits()
		{
			Menu();
			// Escape on the main menu opens a confirm dialog titled QUIT instead of quitting at
			// once; only the Okay press sets Quitting, and no Run is needed for it.
			Commands.Key(KeyCode.Escape);
			Run(0.5f);
			Assert.Equal("QUIT", All<GlobalDialog_Confirm>()[0].title.text);
			Commands.Press("Confirm/buttonOkay");
			Assert.True(EngineHost.Quitting);
		}

		[Fact]
		public void CharacterSelectSpinsLocksAndSavesTheChoice()
		{
			Menu();
			Press("Main/buttonPlay", 1f);
			MenuDialog_CharacterSelect select = All<MenuDialog_CharacterSelect>()[0];
			Assert.Equal("GIGI", select.title.text);

			// A 45-pixel leftward swipe turns the wheel to Lhava, who then faces 180 degrees
			// (compared to one decimal place) and is shown as locked and HARD, with Okay hidden.
			Commands.Swipe(new Vector3(640f, 160f, 0f), new Vector3(595f, 160f, 0f), 0.5f);
			Run(2f);
			MenuDialog_CharacterSelect_Character lhava = select.wheel.transform.Find("Lhava").GetComponent<MenuDialog_CharacterSelect_Character>();
			Assert.Equal(0f, Mathf.DeltaAngle(180f, lhava.transform.rotation.eulerAngles.y), 1);
			Assert.Equal(new[] { "LHAVA", "HARD" }, new[] { select.title.text, select.difficulty.text });
			Assert.True(select.locked.activeSelf);
			Assert.False(select.buttonOkay.gameObject.activeSelf);

			// A longer swipe to the right lands on LOLA, whose Okay can be pressed.
			Commands.Swipe(new Vector3(595f, 160f, 0f), new Vector3(730f, 160f, 0f), 0.5f);
			Run(2f);
			Assert.Equal("LOLA", select.title.text);
			Press("Character Select/buttonOkay", 1f);
			Assert.Equal(Global.LoadType.Game, GlobalReference.global.loadType);
			// Without hasSeenTutorial, confirming gives LoadType.Game at level index -1; the
			// second half sets the flag and gets LoadType.Map instead.
			Assert.Equal(-1, GlobalReference.data.levels.levelIndex);

			// The reset and reboot show that the Lola choice was saved and read back.
			EngineHost.Reset();
			Menu();
			Assert.Equal(Character.Lola, GlobalReference.data.player.character);
			GlobalReference.data.player.hasSeenTutorial = true;
			Press("Main/buttonPlay", 1f);
			// Zero seconds: loadType is checked straight after the press, before any loading
			// frames run.
			Press("Character Select/buttonOkay", 0f);
			Assert.Equal(Global.LoadType.Map, GlobalReference.global.loadType);
		}

		[Fact]
		public void AchievementsListGreysWhatIsNotEarned()
		{
			Menu();
			// Flawless is granted before the list opens, so exactly one item should be white and
			// every other item gray.
			GlobalReference.achievements.Achieve(DataAchievement.Type.Flawless);
			Press("Main/buttonAchievements", 1f);
			DataAchievement[] data = GlobalReference.data.achievements.achievements;
			MenuDialog_Achievements_Item[] items = All<MenuDialog_Achievements_Item>();
			Assert.Equal(data.Length, items.Length);
			// Items are matched to data by index, so the test relies on FindObjectsOfType giving
			// items in the same order as the data array.
			int flawless = Array.FindIndex(data, a => a.type == DataAchievement.Type.Flawless);
			Assert.Equal(Color.white, items[flawless].background.color);
			Assert.Equal(data.Length - 1, items.Count(i => i.background.color.Equals(Color.gray)));
			Press("Achievements/buttonClose", 1f);
			Assert.Equal(new[] { "Main" }, Open());
		}

		[Fact]
		public void SettingsChangeVolumeLanguageAndReset()
		{
			Menu();
			Press("Main/buttonSettings", 0.5f);
			// The swipe points lie on the settings sliders; the asserts fix the results at 0.2 for
			// music, read from the global audio, and 0.3 for effects, read from the menu audio.
			Commands.Swipe(new Vector3(500f, 320f, 0f), new Vector3(440f, 320f, 0f), 0.3f);
			Assert.Equal(0.2f, GlobalReference.audio.GetChannel(GlobalAudio.CHANNEL_MUSIC).volume, 3);
			Commands.Swipe(new Vector3(320f, 320f, 0f), new Vector3(220f, 320f, 0f), 0.3f);
			Assert.Equal(0.3f, MenuGlobal.audio.GetChannel(MenuAudio.CHANNEL_SFX).volume, 3);
			Commands.Press("btnMyanmar");
			Assert.Equal(ELanguage.Myanmar, Localisation.instance.Language);
			Assert.Equal("Myanmar", PlayerProfile.Language);
			Commands.Press("btnEnglish");
			Assert.Equal(ELanguage.English, Localisation.instance.Language);
			Commands.Press("buttonEULA");
			Commands.Press("buttonPrivacyPolicy");
			// Each of the two link buttons must log one OpenURL call with an http address to the
			// captured log.
			Assert.Equal(2, log.Count(l => l.StartsWith("Application.OpenURL: http")));
			Press("buttonCredits", 0.5f);
			Assert.Equal(new[] { "Main", "Settings", "Credits" }, Open());
			Press("Credits/buttonClose", 0.5f);
			Press("Settings/buttonClose", 0.5f);

			// After the reboot, music volume comes from saved player data and effects volume from
			// the menu channel, which shows that both were stored.
			EngineHost.Reset();
			Menu();
			Assert.Equal(0.2f, GlobalReference.data.player.volumeMusic, 3);
			Assert.Equal(0.3f, MenuGlobal.audio.GetChannel(MenuAudio.CHANNEL_SFX).volume, 3);
			string uid = GlobalReference.data.player.uid;
			Press("Main/buttonSettings", 0.5f);
			Press("buttonReset", 0.5f);
			Press("Confirm/buttonOkay", 0.5f);
			// The reset confirmation gives the profile a new uid and puts music volume back to its
			// default.
			Assert.NotEqual(uid, GlobalReference.data.player.uid);
			Assert.Equal(DataPlayer.DEFAULT_VOLUME_MUSIC, GlobalReference.data.player.volumeMusic);
		}

		[Fact]
		public void TermsShowUntilAccepted()
		{
			// Before acceptance the player can still reach character select; Terms appear only on
			// the way back, which is why the longer waits are used.
			Menu(false);
			Press("Main/buttonPlay", 3f);
			Assert.Equal(new[] { "Character Select" }, Open());
			Press("Character Select/buttonBack", 2f);
			Assert.Equal(new[] { "Terms" }, Open());
			// Closing Terms without accepting shows a message and leaves Terms open, so Accept can
			// still be pressed once the message is closed.
			Press("Terms/buttonClose", 0.5f);
			Assert.Equal("YOU MUST ACCEPT THE TERMS AND CONDITIONS TO PLAY.", All<GlobalDialog_Message>()[0].message.text);
			Press("Message/buttonClose", 0.5f);
			Press("Terms/buttonAccept", 2.5f);
			Assert.True(PlayerProfile.TermsAndConditionsAccepted);
			Assert.Equal(new[] { "Main" }, Open());
		}

		[Fact]
		public async Task LeaderboardsLogInShowRowsSwitchAndLogOut()
		{
			// ParseStore is pointed at a file in the test folder, so the rows saved below are the
			// ones the leaderboard dialog reads.
			ParseStore.FilePath = Path.Combine(folder, "parse.json");
			// Starting logged out, opening the leaderboards goes through the Connecting dialog and
			// logs in, but the dialog then reports an error, which is closed before any rows are
			// added.
			FB.Logout();
			Menu();
			Press("Main/buttonLeaderboards", 1f);
			Assert.Contains("Opening Dialog : Connecting(Clone)", log);
			Assert.True(ParseLoginManager.instance.IsLoggedIn());
			Assert.Equal("SOMETHING WENT WRONG. PLEASE TRY AGAIN LATER.", All<GlobalDialog_Message>()[0].message.text);
			Press("Message/buttonClose", 0.5f);

			DataPlayer player = GlobalReference.data.player;
			// Two rows at the player's current level and difficulty, one under the player's own
			// fbid and one under another id.
			foreach (var (id, name, score) in new[] { (player.fbid, "Me", 700), ("200", "Somebody", 900) })
			{
				ParseObject entry = new ParseObject(ParseLeaderboardManager.CLASS_NAME);
				entry["Level"] = player.mapLevelIndex[(int)player.difficulty];
				entry["Difficulty"] = player.difficulty.ToString();
				entry["facebookID"] = id;
				entry["Name"] = name;
				entry["Score"] = score;
				await entry.SaveAsync();
			}
			Press("buttonGlobal", 1f);
			GlobalDialog_Leaderboards_Item[] rows = All<GlobalDialog_Leaderboards_Item>();
			// The Global board is ordered by score, highest first, with ranks from 1 and names
			// upper-cased, and only the player's own row is marked selected.
			Assert.Equal(new[] { "1 SOMEBODY 900", "2 ME 700" }, rows.Select(r => r.rank.text + " " + r.player.text + " " + r.score.text));
			Assert.Equal(new[] { false, true }, rows.Select(r => r.selected.gameObject.activeSelf));
			Press("buttonFriends", 1f);
			// The Friends board keeps only the player's own row.
			Assert.Equal(new[] { "ME" }, All<GlobalDialog_Leaderboards_Item>().Select(r => r.player.text));

			Press("btnLogout", 0.5f);
			// Logout asks for confirmation; once confirmed, the player is logged out and the menu
			// returns to Main alone.
			Press("Confirm/buttonOkay", 1f);
			Assert.False(ParseLoginManager.instance.IsLoggedIn(false));
			Assert.Equal(new[] { "Main" }, Open());
			Assert.Empty(EngineHost.Errors);
		}
	}
}
