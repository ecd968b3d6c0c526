// The start program's sceneries: the Environments/<Chapter> prefabs Environment.Load puts into scene_game, with the first part's scripts.
using System;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Registers one Environments/ prefab per chapter. Register wraps a builder that makes the
	/// container, its music and ground, and adds rescale_lightmap_index when the lightmap value is
	/// 0 or more. It then calls the chapter's lambda to add props. Prop gives each scripted prop a
	/// lightmapped renderer, and Sway adds a looping clip on top. The car prefabs are made first
	/// because the playground spawners reference them.
	/// </summary>
	public static class Scenery
	{
		public const string PATH = "Environments/";

		public static void Register()
		{
			GameObject[] cars = new GameObject[4];
			for (int i = 0; i < cars.Length; i++)
			{
				// Names "Car A" to "Car D"; name is declared inside the loop body, so each lambda
				// keeps its own.
				string name = "Car " + (char)('A' + i);
				cars[i] = EngineHost.Prefab(() => Prop<disable_on_start>(null, name, Vector3.zero).gameObject);
			}

			Register("Park", 0, root =>
			{
				root.gameObject.AddComponent<ambient_light>();
				Prop<SimpleRotate>(root, "Carousel", new Vector3(-7f, 0f, 16f)).speed = new Vector3(0f, 30f, 0f);
				Sway<script_park_start_random_anim>(root, "Tree 1", new Vector3(-7f, 0f, 10f), "breeze");
				Sway<script_park_start_random_anim>(root, "Tree 2", new Vector3(7f, 0f, 13f), "breeze");
			});
			Register("Playground", 1, root =>
			{
				root.gameObject.AddComponent<name_and_position>();
				Sway<script_start_random_anim>(root, "Swing", new Vector3(-6f, 0f, 14f), "idle");
				Prop<SimpleRotate>(root, "Roundabout", new Vector3(6f, 0f, 15f)).speed = new Vector3(0f, 45f, 0f);
				for (int side = 1; side <= 2; side++)
				{
					// Side 1 sits at x -12 and side 2 at x 12, both at z 20; each spawner gets all
					// four cars and the scenery root.
					playground_car_spawn spawner = Build.Node<playground_car_spawn>("Car Spawner " + side, root, new Vector3(side == 1 ? -12f : 12f, 0f, 20f));
					spawner.car_type_a = cars[0];
					spawner.car_type_b = cars[1];
					spawner.car_type_c = cars[2];
					spawner.car_type_d = cars[3];
					spawner.render_side = side;
					spawner.main_obj = root;
				}
			});
			Register("Backstreet", 2, root =>
			{
				root.gameObject.AddComponent<ambient_light>();
				Prop<texture_animation>(root, "Neon Sign", new Vector3(-6f, 3f, 18f)).scrollSpeedX = 0.2f;
				// Behind the lanes, where missed throws land: a hit plays the lid as it does at random.
				for (int side = 1; side <= 2; side++)
				{
					script_backstreet_trashcan_random can = Prop<script_backstreet_trashcan_random>(root, "Trash Can " + side, new Vector3(side == 1 ? -3f : 3f, 0f, 15f));
					can.renderSide = side;
					can.main_obj = root;
					can.gameObject.layer = GlobalReference.LAYER_OBSTACLES;
					// A box of 1 by 1.2 by 1 with its centre raised 0.6, so its bottom rests at
					// the can's origin.
					Build.Box(can.gameObject, new Vector3(1f, 1.2f, 1f)).center = new Vector3(0f, 0.6f, 0f);
					// With playAutomatically off, the lid clip does not play on load.
					Build.Anim(can.gameObject, Build.Clip("lid", 1f, WrapMode.Once)).playAutomatically = false;
					can.gameObject.AddComponent<AudioSource>().clip = Build.Sound("Clang", 1f);
				}
			});
			Register("Beach", 3, root =>
			{
				Prop<texture_animation>(root, "Sea", new Vector3(0f, -0.1f, 30f)).scrollSpeed = 0.05f;
				Prop<boat_texture_animation>(root, "Boat", new Vector3(8f, 0f, 28f));
				Sway<script_park_start_random_anim>(root, "Palm", new Vector3(-7f, 0f, 12f), "breeze");
			});
			// Forest and Waterfall pass -1 and so get no rescale_lightmap_index.
			Register("Forest", -1, root =>
			{
				root.gameObject.AddComponent<ambient_light>();
				Sway<script_park_start_random_anim>(root, "Tree 1", new Vector3(-7f, 0f, 11f), "breeze");
				Sway<script_park_start_random_anim>(root, "Tree 2", new Vector3(7f, 0f, 14f), "breeze");
				Sway<script_start_random_anim>(root, "Deer", new Vector3(9f, 0f, 20f), "idle");
			});
			Register("Waterfall", -1, root =>
			{
				root.gameObject.AddComponent<ambient_light>();
				Prop<texture_animation>(root, "Waterfall", new Vector3(0f, 4f, 25f)).scrollSpeed = 0.5f;
				Prop<SimpleRotate>(root, "Water Wheel", new Vector3(-8f, 1f, 18f)).speed = new Vector3(0f, 0f, 40f);
			});
		}

		/// <summary>
		/// A scenery: its container with the music and a flat ground on layer 8 under the player's slots, the AI
		/// lanes and their fruit (x -6..6, z -9..15, top at 0); the lightmap shift where pLightmaps is 0..3.
		/// </summary>
		private static void Register(string pChapter, int pLightmaps, Action<Transform> pProps)
		{
			EngineHost.RegisterPrefab(PATH + pChapter, EngineHost.Prefab(() =>
			{
				EnvironmentContainer container = Build.Node<EnvironmentContainer>(pChapter);
				// A music clip of 120 s named after the chapter.
				container.music = Build.Sound(pChapter, 120f);
				GameObject ground = Build.Node("Ground", container.transform, new Vector3(0f, -0.5f, 3f));
				ground.layer = GlobalReference.LAYER_FLOOR;
				// A 12 by 1 by 24 box at (0, -0.5, 3) puts the top at y 0 and spans x -6 to 6 and
				// z 3 - 12 = -9 to 3 + 12 = 15.
				container.ground = Build.Box(ground, new Vector3(12f, 1f, 24f));
				// The ground uses lightmap index 0, while every prop uses 1.
				ground.AddComponent<MeshRenderer>().lightmapIndex = 0;
				if (pLightmaps >= 0) container.gameObject.AddComponent<rescale_lightmap_index>().environment_index = pLightmaps;
				pProps(container.transform);
				return container.gameObject;
			}));
		}

		/// <summary>A prop with its script and a lightmapped renderer.</summary>
		private static T Prop<T>(Transform pRoot, string pName, Vector3 pAt) where T : Component
		{
			T script = Build.Node<T>(pName, pRoot, pAt);
			MeshRenderer renderer = script.gameObject.AddComponent<MeshRenderer>();
			// Every prop gets its own new Diffuse material.
			renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
			renderer.lightmapIndex = 1;
			return script;
		}

		/// <summary>A prop whose script starts its looping clip at a random time.</summary>
		private static void Sway<T>(Transform pRoot, string pName, Vector3 pAt, string pClip) where T : Component
		{
			// A 4 s looping clip, with null in the default-clip argument.
			Build.Anim(Prop<T>(pRoot, pName, pAt).gameObject, null, Build.Clip(pClip, 4f, WrapMode.Loop));
		}
	}
}
