// The start program's scene_map and the prefabs it needs.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public static class MapScene
	{
		/// <summary>Map units from one level to the next along the path; the tutorial stands at 0.</summary>
		public const float LEVEL_SPACING = 480f;
		public const float BONUS_HEIGHT = 150f;
		public const int DOTS = 3;

		private static MapButton buttonSource;
		private static Dialog[] dialogs;

		public static void Register()
		{
			MenuCharacters.Register();
			buttonSource = EngineHost.Prefab(MakeButton).GetComponent<MapButton>();
			dialogs = new Dialog[] { MakeVS(), MenuScene.LeaderboardsDialog() };
			EngineHost.RegisterScene("scene_map", Map);
		}

		/// <summary>
		/// scene_map: the map under its camera; its markers, dots, player marker and rays in the panned
		/// container, the dragger in front of them, the parallax layers behind; the dialogs and the audio.
		/// </summary>
		public static void Map()
		{
			DataLevels levels = GlobalReference.data.levels;
			// As an NGUI camera: on the map's plane, seeing both sides of it. The dragger and the marker work
			// in world space and stay on that plane only when the camera and the container stand at z = 0.
			GameObject view = Build.Node("Map Camera");
			Build.UICamera(view, 0f).nearClipPlane = -Build.UI_DISTANCE;
			Map map = Build.Node<Map>("Map", view.transform);
			map.container = Build.Node("Container", map.transform);
			Transform path = Build.Node("Path", map.container.transform).transform;

			Marker(path, levels.tutorial.name, At(levels, DataLevels.LEVEL_TUTORIAL_INDEX));
			map.dotContainers = new GameObject[levels.levelCount];
			for (int i = 0; i < levels.levelCount; i++)
			{
				Marker(path, levels.levels[i].name, At(levels, i));
				map.dotContainers[i] = Build.Node("Dots " + levels.levels[i].name, path);
				for (int j = 1; j <= DOTS; j++)
				{
					Build.Node<NGUISprite>("Dot", map.dotContainers[i].transform, Vector3.Lerp(At(levels, i - 1), At(levels, i), j / (DOTS + 1f)));
				}
			}

			map.playerMarker = Build.Node<MapPlayer>("Player", map.container.transform, new Vector3(0f, 0f, -2f));
			List<GameObject> characters = new List<GameObject>();
			foreach (Character character in System.Enum.GetValues(typeof(Character)))
			{
				if (character != Character.none) characters.Add(Build.Node(character.ToString(), map.playerMarker.transform));
			}
			map.playerMarker.characters = characters.ToArray();

			map.rays = Build.Node<MapRays>("Rays", map.container.transform);
			map.rays.particles = Build.Node<ParticleSystem>("Particles", map.rays.transform);
			map.rays.rays = Build.Node("Rays", map.rays.transform);
			map.rays.shockwave = Build.Node("Shockwave", map.rays.transform);
			Build.Anim(map.rays.gameObject, Build.Clip("Map Rays", 2f, WrapMode.Loop)).playAutomatically = false;
			Build.Anim(map.rays.shockwave, Build.Clip("Map Shockwave", 0.5f, WrapMode.Once)).playAutomatically = false;

			// In front of the buttons, over the whole screen; a short tap passes through to the button beneath.
			map.dragger = Build.Node<InputColliderTouchDragger>("Dragger", map.transform, new Vector3(0f, 0f, -5f));
			map.dragger.GetComponent<BoxCollider>().size = new Vector3(Boot.SCREEN_WIDTH, Boot.SCREEN_HEIGHT, 1f);
			map.dragger.target = map.container;
			map.dragger.findCamera = true;
			map.dragger.rangeX = new Range(-levels.levelCount * LEVEL_SPACING, 0f);
			map.dragger.rangeY = new Range(0f, 0f);
			map.dragger.clampX = map.dragger.clampY = map.dragger.slideX = true;
			map.dragger.friction = 5f;

			Build.Fill(map);
			map.buttonBack.transform.localPosition = new Vector3(-560f, 310f, -10f);

			foreach (float speed in new float[] { 0.25f, 0.5f })
			{
				MapParallax layer = Build.Node<MapParallax>("Parallax " + speed, map.transform, new Vector3(0f, 0f, 100f * (1f - speed)));
				layer.target = map.container.transform;
				layer.speed = speed;
				layer.scaleRange = new Range(1f, 1.1f);
				layer.scaleDelta = new Range(0f, levels.levelCount * LEVEL_SPACING);
			}

			MapDialogs manager = Build.Node<MapDialogs>("Dialogs", null, new Vector3(5000f, 0f, 0f));
			GlobalPrefabs.Manager(manager, MapGlobal.EVENT_DIALOGS_OPEN, MapGlobal.EVENT_DIALOGS_CLOSE, 5f);
			manager.dialogs = dialogs;

			// Nothing plays through MapGlobal.audio: no channels or clips.
			Build.Node<MapAudio>("Audio");
		}

		/// <summary>A level's place on the path: one step a level from the tutorial, bonus levels raised above it.</summary>
		private static Vector3 At(DataLevels pLevels, int pIndex)
		{
			bool bonus = pIndex >= 0 && pLevels.levels[pIndex].type == DataLevel.LevelType.Bonus;
			return new Vector3((pIndex + 1) * LEVEL_SPACING, bonus ? BONUS_HEIGHT : 0f, 0f);
		}

		private static void Marker(Transform pPath, string pLevelName, Vector3 pAt)
		{
			MapMarker marker = Build.Node<MapMarker>("Marker " + pLevelName, pPath, pAt);
			marker.source = buttonSource;
			marker.levelName = pLevelName;
		}

		//////////////////////////////////////////////
		//	Prefabs
		//////////////////////////////////////////////

		/// <summary>A map button: score, three stars over their shadows, both backgrounds and its clips.</summary>
		private static GameObject MakeButton()
		{
			MapButton button = Build.Placeholder<MapButton>("MapButton");
			button.score.transform.localPosition = new Vector3(0f, -45f, -1f);
			button.backgroundNormal.transform.localPosition = button.backgroundBonus.transform.localPosition = new Vector3(0f, 0f, 1f);
			button.stars = new NGUISprite[3];
			button.starShadows = new NGUISprite[3];
			for (int i = 0; i < 3; i++)
			{
				Vector3 at = new Vector3((i - 1) * 30f, 40f, -1f);
				button.starShadows[i] = Build.Node<NGUISprite>("Star Shadow " + (i + 1), button.transform, at);
				button.stars[i] = Build.Node<NGUISprite>("Star " + (i + 1), button.transform, at + new Vector3(0f, 0f, -0.5f));
			}
			Build.Anim(button.gameObject, null,
				Build.Clip("Map Button Reveal", 0.5f, WrapMode.Once, 0.5f, "Event_Reveal_Complete"),
				Build.Clip("Map Button Reveal Score", 0.3f, WrapMode.Once),
				Build.Clip("Map Button Hide Score", 0.3f, WrapMode.Once));
			return button.gameObject;
		}

		/// <summary>VS: the player's slot on the left, one row of AI slots for each number of AI on the right, three stars.</summary>
		private static Dialog MakeVS()
		{
			return EngineHost.Prefab(() =>
			{
				MapDialog_VS vs = GlobalPrefabs.Dialog<MapDialog_VS>(MapGlobal.DIALOGS_VS, false);
				vs.slotPlayer.localPosition = new Vector3(-300f, -150f, 0f);
				vs.slotAI_0 = Slots(vs.transform, 1);
				vs.slotAI_1 = Slots(vs.transform, 2);
				vs.slotAI_2 = Slots(vs.transform, 3);
				vs.stars = new GameObject[3];
				for (int i = 0; i < 3; i++) vs.stars[i] = Build.Node("Star " + (i + 1), vs.transform, new Vector3((i - 1) * 40f, -60f, -1f));
				return vs.gameObject;
			}).GetComponent<Dialog>();
		}

		private static Transform[] Slots(Transform pDialog, int pCount)
		{
			Transform[] slots = new Transform[pCount];
			for (int i = 0; i < pCount; i++)
			{
				slots[i] = Build.Node("slotAI_" + (pCount - 1) + " " + i, pDialog, new Vector3(150f + i * 120f, -150f, 0f)).transform;
			}
			return slots;
		}
	}
}
