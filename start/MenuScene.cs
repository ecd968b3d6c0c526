// The start program's scene_menu and the prefabs it needs.
namespace Start
{
	public static class MenuScene
	{
		public const string DIALOGS_TERMS = "Terms";

		public static void Register()
		{
		}
	}
}
