// The start program's boot: registers the scenes and prefabs, then loads the first scene as Unity would.
using UnityEngine;

namespace Start
{
	public static class Boot
	{
		public const int SCREEN_WIDTH = 1280;
		public const int SCREEN_HEIGHT = 720;

		/// <summary>Registers every scene and prefab the game loads by name.</summary>
		public static void Register()
		{
			EngineHost.SetScreen(SCREEN_WIDTH, SCREEN_HEIGHT);
			GlobalPrefabs.Register();
			MenuScene.Register();
			MapScene.Register();
			GameScene.Register();
		}

		/// <summary>Registers everything and loads scene_intro, whose Global starts the rest.</summary>
		public static void Start()
		{
			Register();
			EngineHost.Scene(GlobalPrefabs.Intro);
		}
	}
}
