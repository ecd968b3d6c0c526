/*
 * Checks components one by one, each either placed where the running program puts it or built
 * alone from its Unity messages. Some tests call Boot first so Global, its data and its managers
 * exist. Others build a bare scene through EngineHost.Scene and the Build helpers and step frames
 * by hand. Expected values come from what the component does in the engine host, such as positions
 * after a number of seconds, logged calls and raised events.
 */
using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EldaFen.Tests
{
	/// <summary>The components that run by themselves: each where the code places it, or alone from its Unity messages.</summary>
	public class ComponentTests : TestHost
	{
		/// <summary>
		/// Builds a scene that holds only one placeholder of T. The scene callback assigns script
		/// before Scene returns, which is why callers can use the result at once, even before any
		/// frame has run.
		/// </summary>
		private static T Alone<T>(string pName = "Component") where T : Component
		{
			T script = null;
			EngineHost.Scene(() => script = Build.Placeholder<T>(pName));
			return script;
		}

		//////////////////////////////////////////////
		//	The uGUI menu framework
		//////////////////////////////////////////////

		[Fact]
		public void UISystemShowsOneCanvasWithItsMenuBox()
		{
			SolderixUI_System ui = null;
			EngineHost.Scene(() =>
			{
				ui = Build.Node<SolderixUI_System>("UI");
				ui.curCanvasType = CanvasType.MainMenu;
				ui.objCanvasEldaFens = Build.Placeholder<JM_DashboardManager>("Store", ui.transform).gameObject;
				ui.objCanvasMenu = Build.Placeholder<MainMenuManager>("Menu", ui.transform).gameObject;
				ui.objCanvasInGame = Build.Node("InGame", ui.transform);
			});
			// One frame runs the UI system's startup, which sets each canvas active from
			// curCanvasType, so only the main menu is expected to be on.
			EngineHost.Step();
			MainMenuManager menu = MainMenuManager.instance;
			Assert.Equal(new[] { false, true, false }, new[] { ui.objCanvasEldaFens.activeSelf, ui.objCanvasMenu.activeSelf, ui.objCanvasInGame.activeSelf });
			Assert.Same(menu.transform, menu.objMainMenu.transform.parent);
			// After startup the news details menu is expected to have no parent, while the main
			// menu stays under the menu manager.
			Assert.Null(menu.objNewsDetailsMenu.transform.parent);

			// The current canvas is switched off before the store is switched on. Activating the
			// store with false is expected to leave its QuadTopLayer disabled.
			ui.DeactivateCanvas(CanvasType.MainMenu);
			ui.ActivateCanvas(CanvasType.SolderixStore, false);
			Assert.Equal(new[] { true, false }, new[] { ui.objCanvasEldaFens.activeSelf, ui.objCanvasMenu.activeSelf });
			Assert.False(JM_DashboardManager.instance.QuadTopLayer.enabled);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void IngameMenuShowsTheTopBarAndPutsTheRestAway()
		{
			IngameMenuManager menu = Alone<IngameMenuManager>();
			menu.objHUDTopBar.SetActive(false);
			EngineHost.Step();
			// ActivateCanvas is expected to switch the top bar back on, even though the test hid
			// it, and to switch off the bottom bar, the pause menu and the summary menu.
			IngameMenuManager.instance.ActivateCanvas();
			Assert.True(menu.objHUDTopBar.activeSelf);
			Assert.False(menu.objHUDBottomBar.activeSelf || menu.objPauseMenu.activeSelf || menu.objSummaryMenu.activeSelf);
		}

		[Fact]
		public void ButtonClickOpensTheLinkOnce()
		{
			UI_Button button = null;
			OpenURL link = null;
			EngineHost.Scene(() =>
			{
				button = Build.Node<UI_Button>("Button");
				link = Build.Node<OpenURL>("Link");
				link.URL = "example.org/manual";
			});
			EngineHost.Step();
			// The listener is added only after a frame has run, so both components have started.
			// Invoking the uGUI Button's onClick must then reach OpenURL's OpenUrl exactly once.
			button.AddEventListener(link.gameObject, "OpenUrl");
			button.GetComponent<Button>().onClick.Invoke();
			Assert.Single(log, "Application.OpenURL: http://example.org/manual");
		}

		//////////////////////////////////////////////
		//	Global and scene helpers
		//////////////////////////////////////////////

		[Fact]
		public void LabelsTakeTheFontOfTheirLanguage()
		{
			Boot();
			FontSelector label = new GameObject("Label").AddComponent<FontSelector>();
			// The same label changes its font with the language and the flag: the Myanmar ID gets
			// the Myanmar font, while the version string with false and English gets the Unicode
			// font.
			label.SetText("ID_PLAY", true, ELanguage.Myanmar);
			Assert.Equal("Myanmar", label.font.name);
			label.SetText("1.0", false, ELanguage.English);
			Assert.Equal("Unicode", label.font.name);
		}

		[Fact]
		public void TimerQueueRunsFromGlobalUpdate()
		{
			Boot();
			List<string> fired = new List<string>();
			// The test hooks OOPManager.Update onto Global's __update itself, so the queue
			// advances with every Global update.
			GlobalReference.global.__update += OOPManager.Update;
			OOPManager.Add(0.5f, () => fired.Add("half a second"));
			// With true, the 3 is expected to count frames: the entry fires within the first 0.1
			// seconds, which a three-second delay could not do.
			OOPManager.Add(3, () => fired.Add("third frame"), true);
			// Remove takes the handle that Add returns, so the 0.2-second entry has not fired even
			// at 0.6 seconds.
			OOPManager.Remove(OOPManager.Add(0.2f, () => fired.Add("removed")));
			Run(0.1f);
			Assert.Equal(new[] { "third frame" }, fired);
			Run(0.5f);
			Assert.Equal(new[] { "third frame", "half a second" }, fired);
		}

		[Fact]
		public void TwoFingersTurningGiveTheRotation()
		{
			Boot();
			InputGuestureRotate rotate = new InputGuestureRotate(new[] { 0, 1 });
			rotate.active = true;
			float turned = 0f;
			rotate.__update += g => turned += rotate.angleDelta;
			Vector3 centre = Vector3.zero;
			rotate.__start += g => centre = rotate.center;
			InputManager.Guestures_Add(rotate);
			// Two touches 100 pixels apart start the gesture on the first frame, and its centre is
			// their midpoint, (150, 100).
			EngineHost.SetTouches(new Vector3(100f, 100f, 0f), new Vector3(200f, 100f, 0f));
			EngineHost.Step();
			Assert.Equal(InputGuesture.State.Started, rotate.state);
			Assert.Equal(new Vector3(150f, 100f, 0f), centre);

			// Finger 0, left of the centre, turns 30 degrees anticlockwise (its angle goes from pi to -5pi/6).
			Vector3 arm = new Vector3(50f * Mathf.Cos(30f * Mathf.Deg2Rad), 50f * Mathf.Sin(30f * Mathf.Deg2Rad), 0f);
			EngineHost.SetTouches(new Vector3(150f, 100f, 0f) - arm, new Vector3(150f, 100f, 0f) + arm);
			EngineHost.Step();
			// Lifting every touch ends the gesture and puts it back to Idle. By then the
			// angleDelta values summed in __update must come to 30 degrees in radians, about
			// 0.524, to three places.
			EngineHost.SetTouches();
			EngineHost.Step();
			InputManager.Guestures_Remove(rotate);
			Assert.Equal(30f * Mathf.Deg2Rad, turned, 3);
			Assert.Equal(InputGuesture.State.Idle, rotate.state);
		}

		[Fact]
		public void AlertScalesInAndClosesOnItsButton()
		{
			// A half-second scale tween, found by its name, raising pEvent when it ends.
			static void Scale(DialogAlert pAlert, string pName, Vector3 pFrom, Vector3 pTo, string pEvent)
			{
				TweenerEventedTransform tween = pAlert.gameObject.AddComponent<TweenerEventedTransform>();
				Build.Init(tween, 0);
				tween.name = pName;
				tween.timeTotal = 0.5f;
				tween.subject = pAlert.gameObject;
				tween.scaleFrom = pFrom;
				tween.scaleTo = pTo;
				// The event named here is raised when the tween ends, so the test's Alert In
				// listener counts the opening tweens that have finished.
				tween.eventComplete.name = pEvent;
			}

			Boot();
			DialogAlert prefab = EngineHost.Prefab(() =>
			{
				DialogAlert alert = Build.Placeholder<DialogAlert>("Alert");
				alert.name = "Alert";
				alert.depth = new Range(Build.UI_DISTANCE, Build.UI_DISTANCE - 10f);
				Build.Box(alert.buttonClose, new Vector3(100f, 50f, 1f));
				Scale(alert, alert.animations.open, Vector3.zero, Vector3.one, "Alert In");
				Scale(alert, alert.animations.close, Vector3.one, Vector3.zero, "Alert Out");
				return alert.gameObject;
			}).GetComponent<DialogAlert>();
			// The dialog manager is given only this prefab, so Open("Alert") finds it by the name
			// set above.
			GlobalReference.dialogs.dialogs = new Dialog[] { prefab };
			int shown = 0;
			EventManager.AddListener("Alert In", o => shown++);

			DialogAlert open = GlobalReference.dialogs.Open("Alert") as DialogAlert;
			// Halfway through the 0.5-second opening tween the scale is expected between 0.3 and
			// 0.7. After 0.55 seconds it is exactly one, and Alert In has fired once.
			Run(0.25f);
			Assert.InRange(open.transform.localScale.x, 0.3f, 0.7f);
			Run(0.3f);
			Assert.Equal(Vector3.one, open.transform.localScale);
			Assert.Equal(1, shown);
			int closed = 0;
			open.__closed += () => closed++;
			// The close button runs the closing tween from one to zero. When the tween ends the
			// dialog is destroyed and __closed is raised once.
			Commands.Press("buttonClose");
			Run(0.25f);
			Assert.InRange(open.transform.localScale.x, 0.3f, 0.7f);
			Run(0.3f);
			Assert.True(open == null);
			Assert.Equal(1, closed);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void MusicFadesInOverItsTime()
		{
			Boot();
			// The first player of channel 1 plays the music. Its volume field is the target that
			// the AudioSource volume rises toward.
			AudioPlayer music = Object.FindObjectOfType<GlobalAudio>().channels[1].players[0];
			Run(4f);
			// Four seconds after the boot the source is expected at half the target, within 0.02.
			// By 8.5 seconds it must equal the target exactly.
			Assert.Equal(0.5f * music.volume, music.GetComponent<AudioSource>().volume, 0.02f);
			Run(4.5f);
			Assert.True(music.volume > 0f);
			Assert.Equal(music.volume, music.GetComponent<AudioSource>().volume);
		}

		[Fact]
		public void EventedButtonRaisesItsEventOnRelease()
		{
			Boot();
			EngineHost.Scene(() =>
			{
				// The layer sits at x 20000 with its own UI camera, apart from the booted scene,
				// and the button is placed at the UI distance in front of that camera.
				GameObject layer = Build.Node("Layer", null, new Vector3(20000f, 0f, 0f));
				Build.UICamera(layer, 3f);
				InputColliderTouchEventedButton button = Build.Node<InputColliderTouchEventedButton>("Credits Button", layer.transform, new Vector3(0f, 0f, Build.UI_DISTANCE));
				// On release the button raises the dialogs-open event with the credits dialog as
				// its data, so the press is expected to open GlobalDialog_Credits.
				button.eventReleased = new EventObjectData { name = Global.DIALOGS_OPEN, data = Global.DIALOGS_CREDITS };
			});
			Commands.Press("Credits Button");
			Assert.NotNull(Object.FindObjectOfType<GlobalDialog_Credits>());
		}

		[Fact]
		public void CompleteClosesTheLoadingScreenAndOkayLoadsTheMenu()
		{
			Boot();
			// Nothing loads the scene that holds Complete: here it stands in the map's place.
			EngineHost.RegisterScene("scene_map", () =>
			{
				Complete complete = Build.Placeholder<Complete>("Complete", null, new Vector3(5000f, 0f, 0f));
				Build.UICamera(complete.gameObject, 3f);
				complete.buttonOkay.transform.localPosition = new Vector3(0f, 0f, Build.UI_DISTANCE);
			});
			// Level_Map loads the scene registered above, which holds Complete. One second later
			// the loading screen must be gone, which means Complete has closed it.
			GlobalReference.global.Level_Map();
			Run(1f);
			Assert.True(GlobalReference.loading == null);
			// Pressing Okay asks for the menu, and that puts a loading screen up again.
			Commands.Press("buttonOkay");
			Assert.Equal(Global.LoadType.Menu, GlobalReference.global.loadType);
			Assert.True(GlobalReference.loading != null);
		}

		[Fact]
		public void LayoutSceneGoesToItsLevelThroughTheLoadingScreen()
		{
			Start.Boot.Register();
			EngineHost.Scene(() =>
			{
				LayoutScene layout = Build.Node<LayoutScene>("Layout");
				Build.Node("Scenery", layout.transform);
				layout.sceneToLoad = "scene_game";
				layout.levelToLoad = "Park 2";
				layout.useLoading = true;
			});
			// At 0.9 seconds the layout has been removed, but the game load has not begun. It
			// begins by 1.1 seconds, with Park 2 turned into level index 1.
			Run(0.9f);
			Assert.True(GameObject.Find("Layout") == null);
			Assert.NotEqual(Global.LoadType.Game, GlobalReference.global.loadType);
			Run(0.2f);
			Assert.Equal(Global.LoadType.Game, GlobalReference.global.loadType);
			Assert.Equal(1, GlobalReference.data.levels.levelIndex);
			Assert.True(GlobalReference.loading != null);
			// Three more seconds reach the intro of the game scene, which logs "Intro Started.".
			Run(3f);
			Assert.Contains("Intro Started.", log);
		}

		[Fact]
		public void LayoutSceneGoesStraightToItsSceneWithItsLevel()
		{
			Start.Boot.Register();
			EngineHost.Scene(() =>
			{
				LayoutScene layout = Build.Node<LayoutScene>("Layout");
				layout.sceneToLoad = "scene_intro";
				layout.levelToLoad = "Park 2";
			});
			// Without useLoading, a single frame switches straight to scene_intro, and no loading
			// screen is made.
			EngineHost.Step();
			Assert.Equal("scene_intro", Application.loadedLevelName);
			Assert.Equal(1, GlobalReference.data.levels.levelIndex);
			Assert.Single(Object.FindObjectsOfType(typeof(Global)));
			Assert.True(GlobalReference.loading == null);
		}

		/// <summary>The level played until one of the player's fruit of that kind lies ready in its slot.</summary>
		private static T Ready<T>(int pLevel) where T : FruitController
		{
			// The fixed seed makes Random give the same sequence on each run, so the dispensers
			// hand out the same fruit every time.
			Random.seed = 3;
			Boot();
			GlobalReference.global.Level_Game(pLevel);
			Run(5f);
			T fruit = null;
			for (int i = 0; i < 600 && fruit == null; i++)
			{
				EngineHost.Step();
				// Only fruit from the player's dispensers count, and the fruit must be ready to
				// pick up. If none turns up within 600 frames, null is returned.
				fruit = Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(f => f.dispencer.ownerType == Dispenser.OwnerType.Player && f.IsFruitReadyToPickUp());
			}
			return fruit;
		}

		[Fact]
		public void PomegranateBurstsIntoSeedsThatHitOnTheirOwn()
		{
			FruitController_Spread fruit = Ready<FruitController_Spread>(2);
			fruit.Throw_Player(Object.FindObjectOfType<AI>().transform.position, 0.2f);
			// The loop steps at most 30 frames, stopping once the fruit body is hidden, which is
			// when the fruit bursts.
			for (int i = 0; i < 30 && fruit.fruitObj.gameObject.activeSelf; i++) EngineHost.Step();
			// The burst leaves three seed projectiles under the fruit. One frame later they have
			// all hit and are gone. Each seed counts as a strike, so there are three in a row, yet
			// Pomgranate is listed only once.
			Assert.Equal(3, fruit.GetComponentsInChildren<FruitController_Spread_Projectile>().Length);
			EngineHost.Step();
			Assert.Empty(fruit.GetComponentsInChildren<FruitController_Spread_Projectile>());
			Assert.Equal(3f, GameGlobal.game.statistics.consecutiveCurrentStrikes);
			Assert.Equal(new[] { global::Fruit.Pomgranate }, GameGlobal.game.statistics.aiFruitDamagedWith);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void OrangeHopsAsideWhereItLands()
		{
			FruitController_Bounce fruit = Ready<FruitController_Bounce>(1);
			fruit.Throw_Player(Object.FindObjectOfType<AI>().transform.position + new Vector3(5f, 0f, 0f), 0.2f);
			List<Vector3> path = new List<Vector3>();
			// The position is recorded every frame while the fruit is thrown, for at most 60
			// frames.
			for (int i = 0; i < 60 && fruit.fruitState == FruitController.FruitState.isThrown; i++)
			{
				EngineHost.Step();
				path.Add(fruit.transform.position);
			}
			// The arc ends early; from there the hop goes sideways only, up and down again.
			Vector3 landed = path.Last(), arcEnd = path.First(p => p.z == landed.z);
			Assert.InRange(Mathf.Abs(landed.x - arcEnd.x), 1f, 3f);
			Assert.Contains(path, p => p.z == landed.z && p.y > arcEnd.y + 0.5f);
			Assert.Equal(FruitController.FruitState.isDamaged, fruit.fruitState);
			Assert.Empty(EngineHost.Errors);
		}

		//////////////////////////////////////////////
		//	Components alone
		//////////////////////////////////////////////

		[Fact]
		public void CameraBacksOffFromThePlayerAndClosesInAgain()
		{
			CamZoom zoom = null;
			GameObject player = null;
			EngineHost.Scene(() =>
			{
				player = Build.Node("Player", null, new Vector3(8f, 0f, -8f));
				zoom = Build.Node<CamZoom>("Camera", null, new Vector3(0f, 0f, -10f));
			});
			// Init finds the target by the name Player.
			zoom.Init("Player");
			EngineHost.Step();
			// With the player at (8, 0, -8), far to the side and close to the camera, one frame is
			// expected to pull the camera back beyond z -14.
			Assert.True(zoom.transform.localPosition.z < -14f);

			player.transform.localPosition = new Vector3(0f, 0f, -5f);
			Run(7f);
			// Once the player is at z -5 and centred again, seven seconds bring the camera back to
			// its starting depth of about -10.
			Assert.InRange(zoom.transform.localPosition.z, -10.5f, -9.9f);

			// Behind the camera the player stays out of the angle: it backs off no further than farestCamDistance.
			player.transform.localPosition = new Vector3(1f, 0f, -100f);
			EngineHost.Step();
			// The camera stops at z -20, however far the player is.
			Assert.InRange(zoom.transform.localPosition.z, -20.01f, -19.99f);
		}

		[Fact]
		public void PowerUpFallsAndIsPickedUpOrRemoved()
		{
			PowerupController carried = null, left = null;
			Transform hand = null;
			EngineHost.Scene(() =>
			{
				GameObject ground = Build.Node("Ground", null, new Vector3(0f, -0.5f, 0f));
				Build.Box(ground, new Vector3(20f, 1f, 20f));
				ground.layer = 8;
				carried = PowerUp("Carried", -2f);
				left = PowerUp("Left", 2f);
				hand = Build.Node("Hand", null, new Vector3(0f, 1f, 5f)).transform;
			});
			Run(1f);
			// After one second both power-ups have fallen from y 2 onto the top of the ground at y
			// 0, and both are ready to pick up.
			Assert.True(carried.IsPowerupReadyToPickUp() && left.IsPowerupReadyToPickUp());
			Assert.InRange(carried.transform.position.y, 0f, 0.3f);
			// The carried one then sits exactly at the hand's world position.
			carried.IsPickedUp(hand, "Player", null);
			Assert.Equal(hand.position, carried.transform.position);

			// By 20.5 seconds the power-up that was left lying has removed itself, while the
			// carried one is still there.
			Run(19.5f);
			Assert.True(left == null);
			// Once drunk, the carried one loses its parent and falls below the ground within half
			// a second.
			carried.IsDrunk();
			Run(0.5f);
			Assert.True(carried.transform.position.y < 0f && carried.transform.parent == null);
		}

		/// <summary>
		/// Puts a power-up at height 2 with a sphere collider of radius 0.3 and a rigidbody, so it
		/// falls onto the ground under gravity.
		/// </summary>
		private static PowerupController PowerUp(string pName, float pX)
		{
			GameObject go = Build.Node(pName, null, new Vector3(pX, 2f, 0f));
			go.AddComponent<SphereCollider>().radius = 0.3f;
			go.AddComponent<Rigidbody>();
			return go.AddComponent<PowerupController>();
		}

		[Fact]
		public void PooledObjectDespawnsAfterItsTime()
		{
			PoolObject pooled = Alone<PoolObject>("Pooled");
			EngineHost.Step();
			// Spawned for one second: the object is still active at 0.9 seconds and inactive by
			// 1.1.
			pooled.Spawn(1f);
			Run(0.9f);
			Assert.True(pooled.gameObject.activeSelf);
			Run(0.2f);
			Assert.False(pooled.gameObject.activeSelf);
		}

		[Fact]
		public void PathRunsThroughItsPoints()
		{
			PathObject path = Alone<PathObject>("Path");
			// The legs are 3 (A to B) and 4 (B to C), so Distance is 7. Lerp(0.75) gives (3, 2,
			// 0), halfway along the second leg, not 5.25 units along the path. This shows that t
			// is spread evenly over the segments, not over their length.
			path.points = new[] { Build.Node("A").transform, Build.Node("B", null, new Vector3(3f, 0f, 0f)).transform, Build.Node("C", null, new Vector3(3f, 4f, 0f)).transform };
			path.Make();
			Assert.Equal(new Vector3(3f, 2f, 0f), path.Lerp(0.75f));
			Assert.Equal(7f, path.Distance());
		}

		[Fact]
		public void QuadBuildsItsTexturedPlane()
		{
			Quad quad = Alone<Quad>("Quad");
			quad.texture = new Texture2D(4, 4);
			EngineHost.Step();
			Mesh mesh = quad.GetComponent<MeshFilter>().sharedMesh;
			// One frame builds a unit square centred on the origin in the XY plane. Its first two
			// triangles are (0, 1, 2) and (1, 3, 2).
			Assert.Equal(new[] { new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) }, mesh.vertices);
			Assert.Equal(new[] { 0, 1, 2, 1, 3, 2 }, mesh.triangles[0..6]);
			Assert.Same(quad.texture, quad.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
		}

		[Fact]
		public void SpinnerTurnsAStepAtItsRate()
		{
			Rotate spinner = Alone<Rotate>("Spinner");
			spinner.StepsPerSecond = 2f;
			Run(1.1f);
			Assert.Equal(335f, spinner.transform.eulerAngles.z, 2);
		}

		[Fact]
		public void AnchorSitsAtItsViewportPoint()
		{
			EngineHost.SetScreen(Start.Boot.SCREEN_WIDTH, Start.Boot.SCREEN_HEIGHT);
			UIScreenAnchor anchor = null;
			EngineHost.Scene(() =>
			{
				Camera camera = Build.UICamera(Build.Node("UI"), 2f);
				anchor = Build.Node<UIScreenAnchor>("TopRight", camera.transform, new Vector3(0f, 0f, Build.UI_DISTANCE));
				anchor.point = new Vector2(1f, 1f);
			});
			EngineHost.Step();
			// With the screen at the boot size, viewport point (1, 1) is the top-right corner. For
			// this camera it lands at world (640, 360), at the anchor's own depth.
			Assert.Equal(new Vector3(640f, 360f, Build.UI_DISTANCE), anchor.transform.position);
		}

		[Fact]
		public void ParallaxLayerFollowsTheMapAndScales()
		{
			MapParallax layer = null;
			Transform map = null;
			EngineHost.Scene(() =>
			{
				map = Build.Node("Container").transform;
				layer = Build.Node<MapParallax>("Hills", null, new Vector3(100f, 0f, 10f));
				layer.target = map;
				layer.speed = 0.5f;
				layer.scaleRange = new Range(1f, 2f);
				layer.scaleDelta = new Range(0f, 1000f);
			});
			map.position = new Vector3(-500f, 0f, 0f);
			EngineHost.Step();
			Assert.Equal(new Vector3(-200f, 0f, 10f), layer.transform.position);
			// The scale of 1.2 lies a fifth of the way through scaleRange, from 1 to 2.
			Assert.Equal(1.2f, layer.transform.localScale.x, 3);
		}
	}
}
