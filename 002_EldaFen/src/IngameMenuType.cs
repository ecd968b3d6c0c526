/// <summary>
/// The boxes IngameMenuManager can show; only the top bar is named in the code.
/// </summary>
public enum IngameMenuType
{
	HUD_TopBar
}
