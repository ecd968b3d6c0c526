// The start program's scene_game and the prefabs it needs: characters, fruit and their effects, the bottle, the input trail.
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Registers the prefabs the game scene uses and the builder of scene_game. Register runs once.
	/// It builds the shared splat and seed, one prefab per Fruit value, the effect particles and
	/// quads, the score popup and every game dialog, and keeps the dialogs and the popup in static
	/// fields. It then registers the sceneries and finally hands Game to EngineHost as the builder
	/// of scene_game. Game runs on every load of that scene and reads those fields, so Register has
	/// to come first; Game also registers the character prefabs again on each load. MakeAvatar,
	/// MakeFruit, Particles and Quad are the makers that the prefab lambdas call.
	/// </summary>
	public static class GameScene
	{
		/// <summary>
		/// Used both as Avatar.animationIntro and as the name of the intro clip in MakeAvatar, so
		/// the two names always agree.
		/// </summary>
		public const string INTRO = "intro";
		public const string MENU_IDLE = "menu_idle_loop";

		/// <summary>
		/// Built once in Register and given to the GameDialogs of every scene_game load, so all
		/// loads share the same dialog prefabs; it is null until Register has run.
		/// </summary>
		private static Dialog[] dialogs;
		/// <summary>
		/// The ScoreAdd prefab, which is not registered under a path; Game hands it to the HUD as
		/// scoreAddSource.
		/// </summary>
		private static GameObject scoreAdd;

		public static void Register()
		{
			// One non-looping splat of 2 seconds, shared by every fruit; it is only referenced and
			// never registered by name.
			GameObject splat = EngineHost.Prefab(() => Particles("Splat", false, 2f));
			// The seed prefab that every pomegranate fires. GetComponent turns the returned prefab
			// object back into its projectile component for MakeFruit.
			FruitController_Spread_Projectile seed = EngineHost.Prefab(() =>
			{
				FruitController_Spread_Projectile projectile = Build.Node<FruitController_Spread_Projectile>("Seed");
				projectile.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
				return projectile.gameObject;
			}).GetComponent<FruitController_Spread_Projectile>();
			// One prefab per Fruit value except none, under "Fruit/" plus the value's name, for
			// example "Fruit/Orange". Each lambda keeps its own fruit, since a foreach variable is
			// new on every pass.
			foreach (Fruit fruit in System.Enum.GetValues(typeof(Fruit)))
			{
				if (fruit != Fruit.none) EngineHost.RegisterPrefab("Fruit/" + fruit, EngineHost.Prefab(() => MakeFruit(fruit, splat, seed)));
			}
			EngineHost.RegisterPrefab("FruitFXTrail", EngineHost.Prefab(() => Particles("FruitFXTrail", true, 1f)));
			EngineHost.RegisterPrefab("FruitFXExplode", EngineHost.Prefab(() => Particles("FruitFXExplode", false, 1f)));
			// The quad of size 1 sits on a child named Ring, not on the FruitFXRing root itself.
			EngineHost.RegisterPrefab("FruitFXRing", EngineHost.Prefab(() =>
			{
				GameObject ring = Build.Node("FruitFXRing");
				Quad(Build.Node("Ring", ring.transform), 1f);
				return ring;
			}));
			EngineHost.RegisterPrefab("Fanta", EngineHost.Prefab(() => Quad(Build.Node("Fanta"), 0.2f)));
			EngineHost.RegisterPrefab("Input/InputTrail_1", EngineHost.Prefab(() => Particles("InputTrail_1", true, 1f)));
			scoreAdd = EngineHost.Prefab(() => Build.Placeholder<HUDScoreAdd>("ScoreAdd").gameObject);

			// The tutorials do not pause, and their blocker flag is cleared afterwards. Dialog
			// returns the prefab's own component, so this edit changes the prefab.
			Dialog[] tutorials = new Dialog[3];
			string[] names = { "Tutorial Swipe", "Tutorial Wipe", "Tutorial Defend" };
			for (int i = 0; i < names.Length; i++)
			{
				tutorials[i] = GlobalPrefabs.Dialog<GameDialog_Tutorial>(names[i], false);
				tutorials[i].blocker = false;
			}
			// Pause is the only game dialog made with pPause true.
			dialogs = new Dialog[]
			{
				GlobalPrefabs.Dialog<GameDialog_Pause>(GameGlobal.DIALOGS_PAUSE, true),
				GlobalPrefabs.Dialog<GameDialog_Fail>(GameGlobal.DIALOGS_FAIL, false),
				GlobalPrefabs.Dialog<GameDialog_Bonus>(GameGlobal.DIALOGS_BONUS, false),
				tutorials[0], tutorials[1], tutorials[2],
				GlobalPrefabs.Dialog<GameDialog_Success>(GameGlobal.DIALOGS_SUCCESS, false, success =>
				{
					success.stars = new GameObject[3];
					// Three stars named star1 to star3 in a row at y 250, z -1: i = 0, 1, 2 gives
					// x = -120, 0, 120. They are made in pSet, so they already exist when Fill
					// runs.
					for (int i = 0; i < 3; i++) success.stars[i] = Build.Node("star" + (i + 1), success.transform, new Vector3(-120f + i * 120f, 250f, -1f));
				}),
				Achievements(),
			};
			// The sceneries register their Environments/ prefabs here, before scene_game itself is
			// registered.
			Scenery.Register();
			EngineHost.RegisterScene("scene_game", Game);
		}

		/// <summary>
		/// The new trophies: a row of cards, their own prefab, in the list's content, which the dragger
		/// below them scrolls.
		/// </summary>
		private static GameDialog_Achievements Achievements()
		{
			// The trophy card prefab is made once, when Achievements is called, and every
			// achievements dialog uses it as the list's item source.
			GameObject trophy = EngineHost.Prefab(() => Build.Placeholder<GameDialog_Achievements_Item>("Trophy").gameObject);
			return GlobalPrefabs.Dialog<GameDialog_Achievements>(GameGlobal.DIALOGS_ACHIEVEMENTS, false, achievements =>
			{
				achievements.listItemSource = trophy;
				// The content node and the dragger are siblings under the dialog; the dragger, at
				// y -250, moves the content rather than itself.
				achievements.listContent = Build.Node("listContent", achievements.transform).transform;
				achievements.list = Build.Node<InputColliderTouchDragger>("list", achievements.transform, new Vector3(0f, -250f, 0f));
				achievements.list.target = achievements.listContent.gameObject;
				achievements.list.findCamera = true;
				achievements.list.clampX = true;
				// x is clamped to a Range made with its default constructor.
				achievements.list.rangeX = new Range();
			});
		}

		/// <summary>
		/// scene_game: the HUD under its camera first (the tutorial shows it from its Awake), the dialogs, the
		/// game camera, the managers (the kept resources too, for a game scene entered first), the player and the
		/// AI. The characters are made anew for each load, as Unity reloads unused assets after a scene change: the
		/// clip events AvatarAnimations adds stay per load.
		/// </summary>
		public static void Game()
		{
			foreach (Character character in System.Enum.GetValues(typeof(Character)))
			{
				// Each character goes under Avatar.CHARACTER_PATH plus the value's name, skipping
				// none; the same paths are registered again on every load.
				if (character != Character.none) EngineHost.RegisterPrefab(Avatar.CHARACTER_PATH + character, EngineHost.Prefab(() => MakeAvatar(character.ToString())));
			}

			// The HUD camera sits at x 10000 and UI_DISTANCE back along z; the HUD node is placed
			// UI_DISTANCE in front of it along local z.
			GameObject view = Build.Node("HUD Camera", null, new Vector3(10000f, 0f, -Build.UI_DISTANCE));
			// The second argument is the one Manager passes as pDepth: 2 here, 5 for the game
			// dialogs below and 10 for the global dialogs.
			Build.UICamera(view, 2f);
			HUD hud = Build.Node<HUD>("HUD", view.transform, new Vector3(0f, 0f, Build.UI_DISTANCE));
			hud.scoreAddSource = scoreAdd;
			hud.health = Build.Placeholder<HUDHealth>("Health", hud.transform, new Vector3(560f, 0f, 0f));
			// The fill sprite is stretched 300 times, on y only.
			hud.health.spriteFill.transform.localScale = new Vector3(1f, 300f, 1f);
			// Fill runs after the fields set by hand above, just as Dialog runs it after pSet.
			Build.Fill(hud);
			// These are added after Fill, since nothing earlier in this method sets textScore or
			// assetMultiplier.
			hud.textScore.gameObject.AddComponent<UIBounce>();
			hud.assetMultiplier.AddComponent<UIBounce>();
			// No default clip is given. Each 0.3 s clip fires its event at 0.3 s, its end:
			// OnOpened after "HUD In" and OnClosed after "HUD Out".
			Build.Anim(hud.gameObject, null,
				Build.Clip("HUD In", 0.3f, WrapMode.Once, 0.3f, "OnOpened"),
				Build.Clip("HUD Out", 0.3f, WrapMode.Once, 0.3f, "OnClosed"));

			// The game's dialog manager sits at x 5000 and listens to the game's own open and
			// close events, with its UI camera at depth 5.
			GameDialogs manager = Build.Node<GameDialogs>("Dialogs", null, new Vector3(5000f, 0f, 0f));
			GlobalPrefabs.Manager(manager, GameGlobal.EVENT_DIALOGS_OPEN, GameGlobal.EVENT_DIALOGS_CLOSE, 5f);
			manager.dialogs = dialogs;

			GameObject eye = Build.Node("Game Camera");
			// The tag lets Camera.main find this camera; Commands.Press falls back to Camera.main
			// when no camera is above the pressed collider.
			eye.tag = "MainCamera";
			eye.AddComponent<Camera>();
			eye.AddComponent<GameCamera>();

			Build.Node<ResourcesManager>("Resources").ManageResources = GlobalPrefabs.managedResources;
			Build.Node<FruitManager>("Fruit");
			Build.Node<TutorialManager>("Tutorials");
			Build.Node<Environment>("Environment");

			GameAudio audio = Build.Node<GameAudio>("Audio");
			// Four players for sound effects, one for the alternate effects channel and one for
			// music.
			audio.channels = new AudioChannel[]
			{
				GlobalPrefabs.Channel(GameAudio.CHANNEL_SFX, audio.transform, 4),
				GlobalPrefabs.Channel(GameAudio.CHANNEL_SFX_ALT, audio.transform, 1),
				GlobalPrefabs.Channel(GameAudio.CHANNEL_MUSIC, audio.transform, 1),
			};
			// "Wipe 1" is the only looping clip of the game audio.
			audio.clips = new AudioPlayerClip[]
			{
				GlobalPrefabs.Clip("Win", Build.Sound("Win", 2f), false),
				GlobalPrefabs.Clip("AI Hit", Build.Sound("AI Hit", 0.5f), false),
				GlobalPrefabs.Clip("Defend", Build.Sound("Defend", 0.5f), false),
				GlobalPrefabs.Clip("Swoosh", Build.Sound("Swoosh", 0.5f), false),
				GlobalPrefabs.Clip("Wipe 1", Build.Sound("Wipe 1", 1f), true),
				GlobalPrefabs.Clip("Player Splat", Build.Sound("Player Splat", 0.5f), false),
				GlobalPrefabs.Clip("Fruit Fall", Build.Sound("Fruit Fall", 0.3f), false),
				GlobalPrefabs.Clip("Step", Build.Sound("Step", 0.2f), false),
			};
			// An empty array, not null.
			audio.dropbags = new AudioDropbag[0];

			// The game manager is made last; the player and the AI are separate root nodes that it
			// holds by field.
			GameManager game = Build.Node<GameManager>("Game");
			game.player = Build.Node<Player>("Player");
			game.ai = Build.Node<AIManager>("AI");
		}

		//////////////////////////////////////////////
		//	Prefabs
		//////////////////////////////////////////////

		/// <summary>
		/// A game character: the Avatar on a character controller (layer 9) with its head, hand and dizzy stars;
		/// its model holds the skinned mesh and the AvatarAnimations with every clip the code plays. The intro
		/// clip ends in Event_Intro_Completed; the win clip carries no Event_Win_Complete, which the player's
		/// avatar, the only one that wins, has no handler for.
		/// </summary>
		private static GameObject MakeAvatar(string pName)
		{
			Avatar avatar = Build.Node<Avatar>(pName);
			// LAYER_PLAYER is set on every character, the AI ones included.
			avatar.gameObject.layer = GlobalReference.LAYER_PLAYER;
			CharacterController body = avatar.gameObject.AddComponent<CharacterController>();
			// With Unity's default controller height of 2, a centre lifted by 1 makes the capsule
			// span y 0 to 2 above the avatar's origin.
			body.center = new Vector3(0f, 1f, 0f);
			body.radius = 0.4f;
			avatar.animationIntro = INTRO;
			// The head is 1.7 up. The dizzy stars hang 0.3 above the head, so 2.0 above the
			// origin.
			avatar.head = Build.Node("Head", avatar.transform, new Vector3(0f, 1.7f, 0f)).transform;
			avatar.hand = Build.Node("Hand", avatar.transform, new Vector3(0.35f, 1f, 0.2f)).transform;
			avatar.dizzyAsset = Build.Node("Dizzy", avatar.head, new Vector3(0f, 0.3f, 0f));
			// The stars' looping clip goes in the argument where the other Anim calls pass null.
			Build.Anim(avatar.dizzyAsset, Build.Clip("dizzy_stars", 1f, WrapMode.Loop));

			GameObject model = Build.Node("Model", avatar.transform);
			model.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Character"));
			model.AddComponent<AvatarAnimations>();
			// Only the intro clip carries an event, at its 2 s end; the idle, walk, run, menu idle
			// and dizzy clips loop, and the rest play once.
			Build.Anim(model, null,
				Build.Clip(INTRO, 2f, WrapMode.Once, 2f, "Event_Intro_Completed"),
				Build.Clip(MENU_IDLE, 2f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_IDLE, 2f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_IDLE_FRUIT, 2f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_WALK, 1f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_WALK_FRUIT, 1f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_RUN, 0.6f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_RUN_FRUIT, 0.6f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_PICKUP, 1.5f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_PICKUP_SLOW, 1.8f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_THROW, 1.2f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_DRINK, 1.5f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_HIT, 0.8f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_HIT_LEFT, 0.8f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_HIT_RIGHT, 0.8f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_HIT_FRUIT, 0.8f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_HIT_FRUIT_LEFT, 0.8f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_HIT_FRUIT_RIGHT, 0.8f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_DIZZY, 1f, WrapMode.Loop),
				Build.Clip(AvatarAnimations.ANIMATION_SLIP, 1f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_SLIP_FRUIT, 1f, WrapMode.Once),
				Build.Clip(AvatarAnimations.ANIMATION_WIN, 2f, WrapMode.Once));
			return avatar.gameObject;
		}

		/// <summary>
		/// A fruit on layer 10: its trigger sphere, body, sound, whole and mashed meshes, burst, shadow and the
		/// splat it leaves on the camera. Pomegranates burst into seeds, oranges bounce.
		/// </summary>
		private static GameObject MakeFruit(Fruit pFruit, GameObject pSplat, FruitController_Spread_Projectile pSeed)
		{
			GameObject root = Build.Node(pFruit.ToString());
			root.layer = GlobalReference.LAYER_FRUIT;
			FruitController fruit;
			// Pomegranates get the spread controller, which fires 3 copies of the shared seed.
			// Oranges get the bounce controller, and every other fruit gets the plain controller.
			if (pFruit == Fruit.Pomgranate)
			{
				FruitController_Spread spread = root.AddComponent<FruitController_Spread>();
				spread.projectile = pSeed.gameObject;
				spread.projectileCount = 3;
				fruit = spread;
			}
			else if (pFruit == Fruit.Orange) fruit = root.AddComponent<FruitController_Bounce>();
			else fruit = root.AddComponent<FruitController>();
			SphereCollider sphere = root.AddComponent<SphereCollider>();
			// The trigger radius is the same 0.25 that is set as bottom below.
			sphere.radius = 0.25f;
			sphere.isTrigger = true;
			// A Rigidbody with Unity's defaults, so gravity applies.
			root.AddComponent<Rigidbody>();
			root.AddComponent<AudioSource>();
			fruit.fruitType = pFruit;
			fruit.bottom = 0.25f;
			fruit.fruitObj = Build.Node<MeshRenderer>("Fruit", root.transform);
			fruit.mashedObj = Build.Node<MeshRenderer>("Mashed", root.transform);
			// The burst is a fresh particle object in each fruit prefab, not a shared prefab.
			// SetParent with false keeps its local origin, so it sits at the fruit's centre, and
			// with playOnAwake off it waits until it is played.
			fruit.particlesExplode = Particles("Explode", false, 0.5f).GetComponent<ParticleSystem>();
			fruit.particlesExplode.transform.SetParent(root.transform, false);
			fruit.particlesExplode.playOnAwake = false;
			fruit.splat = pSplat;
			// The shadow is a 0.5 quad lying flat in the fruit's local x-z plane.
			fruit.shadow = Quad(Build.Node("Shadow", root.transform), 0.5f).AddComponent<FruitShadow>();
			return root;
		}

		private static GameObject Particles(string pName, bool pLoop, float pDuration)
		{
			// Every system made here gets a start lifetime of 0.5 s, whatever its duration.
			ParticleSystem particles = Build.Node<ParticleSystem>(pName);
			particles.loop = pLoop;
			particles.duration = pDuration;
			particles.startLifetime = 0.5f;
			return particles.gameObject;
		}

		/// <summary>A flat four-vertex mesh with its renderer on the object.</summary>
		private static GameObject Quad(GameObject pObject, float pSize)
		{
			// h is half the side: pSize 0.5 gives corners at ±0.25 in x and z with y 0, so the
			// quad lies flat.
			float h = pSize * 0.5f;
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] { new Vector3(-h, 0f, -h), new Vector3(h, 0f, -h), new Vector3(-h, 0f, h), new Vector3(h, 0f, h) };
			mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
			// Both triangles run clockwise as seen from +y, which is Unity's front-face winding,
			// so the face points up.
			mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
			pObject.AddComponent<MeshFilter>().sharedMesh = mesh;
			// Each quad gets its own new material.
			pObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			return pObject;
		}
	}
}
