// The start program's scene_map and the prefabs it needs.
namespace Start
{
	public static class MapScene
	{
		public static void Register()
		{
		}
	}
}
