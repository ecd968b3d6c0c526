// The start program's scene_menu and the prefabs it needs.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Start
{
	public static class MenuScene
	{
		public const string DIALOGS_TERMS = "Terms";

		/// <summary>The menu's UI layer, away from the global dialogs.</summary>
		private static readonly Vector3 LAYER = new Vector3(5000f, 0f, 0f);

		private static Dialog[] dialogs;

		public static void Register()
		{
			dialogs = new Dialog[]
			{
				GlobalPrefabs.Dialog<MenuDialog_Main>(MenuGlobal.DIALOGS_MAIN, false),
				CharacterSelect(),
				Achievements(),
				LeaderboardsDialog(),
			};
			GameObject icon = EngineHost.Prefab(() => Build.Node("Icon"));
			int count = ((JArray)JObject.Parse(Build.Data("GameData.json"))["achievements"]["achievements"]).Count;
			for (int i = 0; i < count; i++) EngineHost.RegisterPrefab(AchievementManager.ICON_PATH + i, icon);
			EngineHost.RegisterScene("scene_menu", Scene);
		}

		/// <summary>scene_menu: the menu's dialog manager, whose Start closes the loading screen and opens Main, and its audio.</summary>
		private static void Scene()
		{
			MenuDialogs manager = Build.Node<MenuDialogs>("MenuDialogs", null, LAYER);
			GlobalPrefabs.Manager(manager, MenuGlobal.EVENT_DIALOGS_OPEN, MenuGlobal.EVENT_DIALOGS_CLOSE, 5f);
			manager.dialogs = dialogs;
			MenuAudio audio = Build.Node<MenuAudio>("MenuAudio");
			audio.channels = new AudioChannel[] { GlobalPrefabs.Channel(GlobalAudio.CHANNEL_SFX, audio.transform, 2) };
			audio.clips = new AudioPlayerClip[] { GlobalPrefabs.Clip("Click", Build.Sound("Click", 0.2f), false) };
			audio.dropbags = new AudioDropbag[0];
		}

		/// <summary>
		/// Character Select: a touch strip below the buttons turns the wheel, which stands half a turn round so
		/// that the character at its own angle 0 faces the front (180); one character a step round it for each
		/// playable character, each with the clips a snap picks from; the lock is a label.
		/// </summary>
		private static MenuDialog_CharacterSelect CharacterSelect()
		{
			return GlobalPrefabs.Dialog<MenuDialog_CharacterSelect>("Character Select", false, select =>
			{
				select.spinFriction = 5f;
				select.spinThreshold = 10f;
				select.snapEase = TweenHelper.EaseType.QuadraticOut;
				select.touchCollider = Build.Box(Build.Node("touchCollider", select.transform, new Vector3(0f, -200f, 0f)), new Vector3(1200f, 200f, 1f));
				NGUILabel locked = Build.Node<NGUILabel>("locked", select.transform, new Vector3(0f, -60f, -1f));
				locked.text = "LOCKED";
				select.locked = locked.gameObject;
				select.wheel = Build.Node("wheel", select.transform, new Vector3(0f, -200f, 200f));
				select.wheel.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				for (Character c = Character.Gigi; c <= Character.Lhava; c++)
				{
					MenuDialog_CharacterSelect_Character character = Build.Node<MenuDialog_CharacterSelect_Character>(c.ToString(), select.wheel.transform);
					character.transform.localRotation = Quaternion.Euler(0f, (c - Character.Gigi) * 45f, 0f);
					character.transform.localPosition = character.transform.localRotation * new Vector3(0f, 0f, -150f);
					character.character = c;
					character.characterAnimation = Build.Anim(character.gameObject, null,
						Build.Clip("menu_move1", 1f, WrapMode.Once), Build.Clip("menu_move2", 1f, WrapMode.Once), Build.Clip("menu_move3", 1f, WrapMode.Once));
				}
			});
		}

		/// <summary>Achievements, whose items are their own prefab, greyed until earned.</summary>
		private static MenuDialog_Achievements Achievements()
		{
			GameObject item = EngineHost.Prefab(() =>
			{
				MenuDialog_Achievements_Item script = Build.Placeholder<MenuDialog_Achievements_Item>("Achievement");
				script.deactivated = Color.gray;
				return script.gameObject;
			});
			return GlobalPrefabs.Dialog<MenuDialog_Achievements>("Achievements", false, achievements => achievements.itemSource = item);
		}

		/// <summary>
		/// The Leaderboards dialog prefab (the map's dialogs hold it too): rows are their own prefab, whose
		/// highlight for the player's own row carries a label; the dragger scrolls the rows.
		/// </summary>
		public static GlobalDialog_Leaderboards LeaderboardsDialog()
		{
			GameObject item = EngineHost.Prefab(() =>
			{
				GlobalDialog_Leaderboards_Item row = Build.Placeholder<GlobalDialog_Leaderboards_Item>("Row");
				Build.Node<NGUILabel>("you", row.selected.transform).text = "YOU";
				return row.gameObject;
			});
			GlobalDialog_Leaderboards dialog = GlobalPrefabs.Dialog<GlobalDialog_Leaderboards>("Leaderboards", false, leaderboards => leaderboards.itemSource = item);
			dialog.dragger.target = dialog.itemRoot;
			dialog.dragger.findCamera = true;
			dialog.dragger.clampY = true;
			dialog.dragger.rangeY = new Range();
			return dialog;
		}
	}
}
