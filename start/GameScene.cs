// The start program's scene_game and the prefabs it needs.
namespace Start
{
	public static class GameScene
	{
		public static void Register()
		{
		}
	}
}
