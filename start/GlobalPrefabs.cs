// The start program's Global prefab, its startUp prefabs and the intro scene.
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Builds the Global prefab, the kept resources and the scene_intro builder, plus helpers that
	/// the game scene reuses. Register makes Global through MakeGlobal, whose startUp array holds
	/// one prefab per service, each made once here. It then registers Global under
	/// Global.RESOURCE_PREFAB and registers Intro. Channel, Clip, Manager and Dialog are public
	/// because GameScene builds its own audio, dialog manager and dialogs with them; Dialog returns
	/// the component on the prefab itself, so a caller's later edits change the prefab.
	/// </summary>
	public static class GlobalPrefabs
	{
		public static GameObject global;
		/// <summary>
		/// Handed to a ResourcesManager in both scene_intro and scene_game.
		/// </summary>
		public static GameObject managedResources;

		public static void Register()
		{
			global = EngineHost.Prefab(MakeGlobal);
			managedResources = EngineHost.Prefab(() =>
			{
				MyResources resources = Build.Node<MyResources>("ManagedResources");
				// Two blank textures of 64 by 128.
				resources.bottleTextures = new Texture[] { new Texture2D(64, 128), new Texture2D(64, 128) };
				return resources.gameObject;
			});
			EngineHost.RegisterPrefab(Global.RESOURCE_PREFAB, global);
			EngineHost.RegisterScene("scene_intro", Intro);
		}

		/// <summary>scene_intro: the Global prefab, the kept resources, and the splash, which plays by itself.</summary>
		public static void Intro()
		{
			// Instantiate appends "(Clone)" to the copy's name, so the name is reset to
			// Global.NAME.
			GameObject placed = Object.Instantiate(global);
			placed.name = Global.NAME;
			Build.Node<ResourcesManager>("Resources").ManageResources = managedResources;
			GameObject intro = Build.Node("Intro");
			intro.AddComponent<Intro>();
			// The splash clip fires Event_Animation_Complete at 2 s, its end.
			Build.Anim(intro, Build.Clip("Intro", 2f, WrapMode.Once, 2f, "Event_Animation_Complete"));
		}

		private static GameObject MakeGlobal()
		{
			Global script = Build.Node<Global>("Global");
			// Each entry is a prefab built once, here, when Global itself is made.
			script.startUp = new GameObject[]
			{
				EngineHost.Prefab(MakeData),
				EngineHost.Prefab(MakeAudio),
				EngineHost.Prefab(MakeFonts),
				EngineHost.Prefab(MakeDialogs),
				EngineHost.Prefab(() => Build.Node<AchievementManager>("Achievements").gameObject),
				EngineHost.Prefab(() => Build.Node<Leaderboards>("Leaderboards").gameObject),
				EngineHost.Prefab(MakeAnalytics),
				EngineHost.Prefab(MakeQuality),
				EngineHost.Prefab(() => Build.Node<EldaFen.JM_Config>("Config").gameObject),
				EngineHost.Prefab(() => Build.Node<EldaFen.JM_StoreKitManager>("StoreKit").gameObject),
				EngineHost.Prefab(() => Build.Node<JM_IAPManager>("IAP").gameObject),
				EngineHost.Prefab(() => Build.Node<JM_ParseConnector>("Parse").gameObject),
				EngineHost.Prefab(() => Build.Node<EldaFen.JM_SocialManager>("Social").gameObject),
			};
			return script.gameObject;
		}

		private static GameObject MakeData()
		{
			DataManager data = Build.Node<DataManager>("Data");
			// Populate fills the DataManager from GameData.json.
			Build.Populate("GameData.json", data);
			return data.gameObject;
		}

		private static GameObject MakeAudio()
		{
			GlobalAudio audio = Build.Node<GlobalAudio>("Audio");
			audio.channels = new AudioChannel[]
			{
				Channel(GlobalAudio.CHANNEL_SFX, audio.transform, 3),
				Channel(GlobalAudio.CHANNEL_MUSIC, audio.transform, 1),
			};
			// A single looping clip, 60 s long, named Music.
			audio.clips = new AudioPlayerClip[] { Clip("Music", Build.Sound("Music", 60f), true) };
			audio.dropbags = new AudioDropbag[0];
			return audio.gameObject;
		}

		/// <summary>A named channel with its players, each an AudioPlayer with its TweenerVolume and AudioSource.</summary>
		public static AudioChannel Channel(string pName, Transform pParent, int pPlayers)
		{
			AudioChannel channel = new AudioChannel();
			channel.name = pName;
			channel.players = new AudioPlayer[pPlayers];
			for (int i = 0; i < pPlayers; i++)
			{
				// Players are named after the channel plus a space and the index: with three
				// players the names end in " 0", " 1" and " 2".
				channel.players[i] = Build.Node<AudioPlayer>(pName + " " + i, pParent);
				// GetComponent relies on the AudioPlayer node already having a TweenerVolume,
				// since this method adds none; each tweener is linked back to its own player.
				channel.players[i].GetComponent<TweenerVolume>().player = channel.players[i];
			}
			return channel;
		}

		public static AudioPlayerClip Clip(string pName, AudioClip pClip, bool pLoop)
		{
			AudioPlayerClip clip = new AudioPlayerClip();
			clip.name = pName;
			clip.clip = pClip;
			clip.loop = pLoop;
			return clip;
		}

		private static GameObject MakeAnalytics()
		{
			Analytics analytics = Build.Node<Analytics>("Analytics");
			AnalyticsPlatfrom android = new AnalyticsPlatfrom();
			android.name = "EldaFen";
			android.platfrom = Analytics.Platform.Android;
			android.flurryKey = "FLURRY_ANDROID_KEY";
			// Only one settings entry, for Android.
			analytics.settings = new AnalyticsPlatfrom[] { android };
			// The analytics prefab refers to the component of a second prefab, which is made once
			// here.
			analytics.googleAnalyticsPrefab = EngineHost.Prefab(() => Build.Node<Google>("GoogleAnalytics").gameObject).GetComponent<Google>();
			return analytics.gameObject;
		}

		/// <summary>Quality by the screen's pixel count: small screens the fast level, large ones the best.</summary>
		private static GameObject MakeQuality()
		{
			QualityManager quality = Build.Node<QualityManager>("Quality");
			// The default quality index is 3; the Android rows split at one million pixels.
			quality.defaultQuality = new QualityType { index = 3 };
			quality.android = new System.Collections.Generic.List<QualityAndroid>
			{
				new QualityAndroid { pixels = new Range(0f, 1000000f), quality = new QualityType { index = 1 } },
				new QualityAndroid { pixels = new Range(1000000f, 100000000f), quality = new QualityType { index = 5 } },
			};
			return quality.gameObject;
		}

		private static GameObject MakeFonts()
		{
			JM_FontManager fonts = Build.Node<JM_FontManager>("Fonts");
			// Two new, empty fonts with only their names set.
			fonts.unityFontUnicode = new Font();
			fonts.unityFontUnicode.name = "Unicode";
			fonts.unityFontMyanmar = new Font();
			fonts.unityFontMyanmar.name = "Myanmar";
			return fonts.gameObject;
		}

		//////////////////////////////////////////////
		//	Dialogs
		//////////////////////////////////////////////

		private static GameObject MakeDialogs()
		{
			GlobalDialogs dialogs = Build.Node<GlobalDialogs>("Dialogs");
			// The global dialogs use a UI camera at depth 10, above the game dialogs' 5 and the
			// HUD's 2.
			Manager(dialogs, Global.DIALOGS_OPEN, Global.DIALOGS_CLOSE, 10f);
			GlobalDialog_Loading loading = Dialog<GlobalDialog_Loading>(Global.DIALOGS_LOADING, false);
			loading.maskRange = new Range(0f, 720f);
			// The loading dialog's opened and closed events are named by GlobalReference
			// constants.
			loading.events.opened.name = GlobalReference.EVENT_LOADING_OPENED;
			loading.events.closed.name = GlobalReference.EVENT_LOADING_CLOSED;
			GlobalDialog_Settings settings = Dialog<GlobalDialog_Settings>(Global.DIALOGS_SETTINGS, true);
			settings.sliderFX.offset = new Vector2(200f, 0f);
			settings.sliderMusic.offset = new Vector2(200f, 0f);
			GlobalDialog_TermsAndContition terms = Dialog<GlobalDialog_TermsAndContition>(MenuScene.DIALOGS_TERMS, false);
			terms.dragger.target = terms.background;
			terms.dragger.findCamera = true;
			// Of these, only settings and credits pause.
			dialogs.dialogs = new Dialog[]
			{
				loading,
				settings,
				Dialog<GlobalDialog_Credits>(Global.DIALOGS_CREDITS, true),
				Dialog<GlobalDialog_Connecting>(Global.DIALOGS_CONNECTING, false),
				Dialog<GlobalDialog_Message>(Global.DIALOGS_MESSAGE, false),
				Dialog<GlobalDialog_Confirm>(Global.DIALOGS_CONFIRM, false),
				terms,
			};
			return dialogs.gameObject;
		}

		/// <summary>
		/// A dialog manager: its own UI camera and a full-screen blocker behind its dialogs. The open and close
		/// events it listens to are its settings.
		/// </summary>
		public static void Manager(DialogManager pManager, string pOpen, string pClose, float pDepth)
		{
			pManager.eventOpen = pOpen;
			pManager.eventClose = pClose;
			pManager.camera = Build.UICamera(pManager.gameObject, pDepth);
			// Dialogs span UI_DISTANCE to UI_DISTANCE - 10 (set in Dialog), so a blocker at
			// UI_DISTANCE + 50 lies 50 to 60 units further along z than any of them.
			DialogBlocker blocker = Build.Node<DialogBlocker>("Blocker", pManager.transform, new Vector3(0f, 0f, Build.UI_DISTANCE + 50f));
			Build.Box(blocker.gameObject, new Vector3(Boot.SCREEN_WIDTH, Boot.SCREEN_HEIGHT, 1f));
			blocker.manager = pManager;
			// The blocker covers the whole screen, 1 deep, and starts inactive; each manager gets
			// its own.
			blocker.gameObject.SetActive(false);
			pManager.blocker = blocker;
		}

		/// <summary>
		/// A dialog prefab named after its dialog name, with its "In" and "Out" clips, stacked from
		/// UI_DISTANCE in front of its manager's camera; pSet makes what the placeholder must not fill.
		/// </summary>
		public static T Dialog<T>(string pName, bool pPause, System.Action<T> pSet = null) where T : Dialog
		{
			return EngineHost.Prefab(() =>
			{
				T dialog = Build.Node<T>(pName);
				// pSet runs before Fill, so whatever it builds is already there when Fill runs.
				if (pSet != null) pSet(dialog);
				Build.Fill(dialog);
				dialog.name = pName;
				dialog.pause = pPause;
				dialog.depth = new Range(Build.UI_DISTANCE, Build.UI_DISTANCE - 10f);
				Build.DialogClips(dialog.gameObject);
				return dialog.gameObject;
			}).GetComponent<T>();
		}
	}
}
