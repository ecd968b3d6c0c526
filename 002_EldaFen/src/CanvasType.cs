/// <summary>
/// The canvases SolderixUI_System switches between; the first is the default.
/// </summary>
public enum CanvasType
{
	SolderixStore,
	MainMenu,
	InGameMenu
}
