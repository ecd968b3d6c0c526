/// <summary>
/// Shared event names, dialog key and self-registered map audio and dialog managers.
/// </summary>
public class MapGlobal
{
    public const string EVENT_DIALOGS_OPEN = "DIALOGS OPEN";
    public const string EVENT_DIALOGS_CLOSE = "DIALOGS CLOSE";

    public const string DIALOGS_VS = "VS";

    public static MapAudio audio;
    public static MapDialogs dialogs;
}
