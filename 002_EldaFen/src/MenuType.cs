/// <summary>
/// The boxes MainMenuManager can show.
/// </summary>
public enum MenuType
{
	MainMenu,
	NewsDetailsMenu,
	FavouritesMenu
}
