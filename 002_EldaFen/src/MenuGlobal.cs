/// <summary>
/// The menu scene's counterpart of GameGlobal and MapGlobal: its managers register here in Awake.
/// </summary>
public class MenuGlobal
{
	public const string EVENT_DIALOGS_OPEN = "DIALOGS OPEN";
	public const string EVENT_DIALOGS_CLOSE = "DIALOGS CLOSE";

	public const string DIALOGS_MAIN = "Main";

	public static MenuAudio audio;
	public static MenuDialogs dialogs;
}
