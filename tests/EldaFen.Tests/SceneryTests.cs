/*
 * Checks each standalone scenery behaviour by building it inside EngineHost.Scene with Build.Node,
 * then stepping frames so that its Start and Update run. Expected values are worked out from
 * Time.time after the run, so the checks hold however many frames Run takes. Random behaviours are
 * checked over long step loops with ranges rather than exact counts, and the failure path of the
 * lightmap script is checked through the captured log.
 */
using System.IO;
using Start;
using UnityEngine;
using Xunit;

namespace EldaFen.Tests
{
	/// <summary>The scenery scripts of the first part, each run from its Unity messages by the frame step.</summary>
	public class SceneryTests : TestHost
	{
		private static T Scenery<T>(string pName = "Prop") where T : Component
		{
			// The script is captured from the closure, so it stays null until Scene has run the
			// builder.
			T script = null;
			EngineHost.Scene(() => script = Build.Node<T>(pName));
			return script;
		}

		[Fact]
		public void SimpleRotateSetsAnglesFromTotalTime()
		{
			SimpleRotate rotate = Scenery<SimpleRotate>();
			Run(1f);
			// The rotation is set from total time rather than added frame by frame, so speed times
			// Time.time must match the final rotation exactly.
			Vector3 expected = rotate.speed * Time.time;
			Assert.Equal(Quaternion.Euler(expected), rotate.transform.localRotation);
		}

		[Fact]
		public void AmbientLightIsSetOnStart()
		{
			Scenery<ambient_light>();
			// A single Step runs Start; the expected colour keeps an alpha of 255, not 1.
			EngineHost.Step();
			Assert.Equal(new Color(0.59f, 0.41f, 0.24f, 255), RenderSettings.ambientLight);
		}

		[Fact]
		public void TexturesScrollWithTime()
		{
			texture_animation river = null;
			boat_texture_animation boat = null;
			EngineHost.Scene(() =>
			{
				river = Build.Node<texture_animation>("River");
				// Each scroller needs a renderer with a material; reading .material afterwards
				// returns the per-renderer instance whose offset was set.
				river.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
				river.scrollSpeedX = 0.5f;
				boat = Build.Node<boat_texture_animation>("Boat");
				boat.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			});
			Run(2f);
			// The river's X rate is set to 0.5 and its Y is expected at 0.1, while the boat uses
			// 0.01 and 0.1; each offset is a rate times total time.
			Assert.Equal(new Vector2(Time.time * 0.5f, Time.time * 0.1f), river.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
			Assert.Equal(new Vector2(Time.time * 0.01f, Time.time * 0.1f), boat.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
		}

		[Fact]
		public void IdleAndBreezeStartAtARandomTime()
		{
			Animation idle = null, breeze = null;
			EngineHost.Scene(() =>
			{
				// Two looping 4-second clips; after one Step each must be playing from a random
				// point, so each time lies in 0 to 4 and the two differ.
				idle = Build.Anim(Build.Node<script_start_random_anim>("Idle").gameObject, null, Build.Clip("idle", 4f, WrapMode.Loop));
				breeze = Build.Anim(Build.Node<script_park_start_random_anim>("Breeze").gameObject, null, Build.Clip("breeze", 4f, WrapMode.Loop));
			});
			EngineHost.Step();
			Assert.True(idle.IsPlaying("idle") && breeze.IsPlaying("breeze"));
			Assert.InRange(idle["idle"].time, 0f, 4f);
			Assert.NotEqual(idle["idle"].time, breeze["breeze"].time);
		}

		[Fact]
		public void TrashCanPlaysOnlyOnItsSideAndRepeats()
		{
			Animation shown = null, hidden = null;
			EngineHost.Scene(() =>
			{
				Transform turned = Build.Node("Main").transform;
				// Main is turned 180 degrees about Y; the can on side 1 is expected to animate
				// with this facing, and the can on side 2 never.
				turned.localEulerAngles = new Vector3(0f, 180f, 0f);
				foreach (int side in new[] { 1, 2 })
				{
					script_backstreet_trashcan_random can = Build.Node<script_backstreet_trashcan_random>("Can " + side);
					can.renderSide = side;
					can.main_obj = turned;
					Animation anim = Build.Anim(can.gameObject, Build.Clip("lid", 1f, WrapMode.Once));
					anim.playAutomatically = false;
					can.gameObject.AddComponent<AudioSource>().clip = Build.Sound("clang", 1f);
					if (side == 1) shown = anim; else hidden = anim;
				}
			});
			int plays = 0;
			bool was = false;
			// Plays are counted on rising edges of isPlaying over 2100 steps, so one long play
			// counts once, and the hidden can is checked on every step.
			for (int i = 0; i < 70 * 30; i++)
			{
				EngineHost.Step();
				if (shown.isPlaying && !was) plays++;
				was = shown.isPlaying;
				Assert.False(hidden.isPlaying);
			}
			Assert.InRange(plays, 2, 7);
		}

		[Fact]
		public void CarSpawnerRunsOneRandomCarAtATime()
		{
			playground_car_spawn spawner = null;
			GameObject[] cars = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				// Each car template carries disable_on_start, so live copies can be found by that
				// component type.
				cars[i] = EngineHost.Prefab(() => Build.Node<disable_on_start>("Car").gameObject);
			}
			EngineHost.Scene(() =>
			{
				spawner = Build.Node<playground_car_spawn>("Spawner", null, new Vector3(5f, 0f, 2f));
				spawner.car_type_a = cars[0];
				spawner.car_type_b = cars[1];
				spawner.car_type_c = cars[2];
				spawner.car_type_d = cars[3];
				spawner.render_side = 2;
				spawner.main_obj = Build.Node("Main").transform;
			});
			int seen = 0;
			GameObject last = null;
			for (int i = 0; i < 60 * 30; i++)
			{
				EngineHost.Step();
				// At most one car may exist at a time; a new GameObject means a fresh spawn, which
				// must sit at the spawner's position with disable_on_start already switched off.
				Object[] live = Object.FindObjectsOfType(typeof(disable_on_start));
				Assert.True(live.Length <= 1);
				if (live.Length == 1 && ((Component)live[0]).gameObject != last)
				{
					last = ((Component)live[0]).gameObject;
					Assert.Equal(new Vector3(5f, 0f, 2f), last.transform.position);
					Assert.False(((disable_on_start)live[0]).enabled);
					seen++;
				}
			}
			Assert.InRange(seen, 2, 6);
		}

		[Fact]
		public void DisableOnStartHidesItsObject()
		{
			// Start deactivates the whole GameObject, not just the component.
			disable_on_start template = Scenery<disable_on_start>();
			EngineHost.Step();
			Assert.False(template.gameObject.activeSelf);
		}

		[Fact]
		public void PositionDumpWritesEachChild()
		{
			// The component writes a fixed file name into the working directory, which the test
			// reads and then deletes.
			string file = Path.Combine(Directory.GetCurrentDirectory(), "playground_asset_positions.txt");
			EngineHost.Scene(() =>
			{
				name_and_position dump = Build.Node<name_and_position>("Playground");
				GameObject swing = Build.Node("Swing", dump.transform, new Vector3(0.5f, 1f, -0.25f));
				swing.transform.localScale = new Vector3(2f, 1f, 1f);
			});
			EngineHost.Step();
			string[] lines = File.ReadAllLines(file);
			File.Delete(file);
			// The child at local (0.5, 1, -0.25) with x scale 2 is written as (-50,25,100) with
			// rotation (90,0,0), so the dump converts values rather than copying them; one child
			// gives four lines.
			Assert.Equal("Objekt-ID: 0, Objektname: Swing, Objekt-Position (x,y,z): (-50,25,100), Objekt-Rotation (x,y,z): (90,0,0), Objekt-Skalierung (x,y,z): (2.0, 1.0, 1.0)", lines[0]);
			Assert.Equal(4, lines.Length);
		}

		[Fact]
		public void LightmapIndicesShiftByTheEnvironment()
		{
			rescale_lightmap_index good = null;
			Renderer lit = null, unlit = null;
			EngineHost.Scene(() =>
			{
				good = Build.Node<rescale_lightmap_index>("Beach");
				// An environment index of 3 is valid: the renderer at 1 shifts to 7, and the child
				// at 254 becomes -1, while an index of 4 only logs a message naming the object.
				good.environment_index = 3;
				lit = good.gameObject.AddComponent<MeshRenderer>();
				lit.lightmapIndex = 1;
				unlit = Build.Node<MeshRenderer>("Rock", good.transform);
				unlit.lightmapIndex = 254;
				Build.Node<rescale_lightmap_index>("Broken").environment_index = 4;
			});
			EngineHost.Step();
			Assert.Equal(7, lit.lightmapIndex);
			Assert.Equal(-1, unlit.lightmapIndex);
			Assert.Contains("Ungültiger Environment-Wert für Broken! Muss zwischen 0 und 3 liegen!", log);
		}
	}
}
