/// <summary>
/// Holds string keys for game events and dialog names, plus static references to the scene's main
/// components. GameManager, GameCamera, GameAudio and GameDialogs each fill in their own reference
/// from Awake, so readers must run after those. Facebook opens the "Connecting" global dialog.
/// </summary>
public class GameGlobal {
	
	
	
	public const string EVENT_DIALOGS_OPEN = "DIALOGS OPEN";
	public const string EVENT_DIALOGS_CLOSE = "DIALOGS CLOSE";
	public const string EVENT_GAME_STATECHANGE = "STATE CHANGE";
	
	public const string DIALOGS_PAUSE = "Pause";
	public const string DIALOGS_FAIL = "Fail";
	public const string DIALOGS_BONUS = "Bonus";
	public const string DIALOGS_SUCCESS = "Success";
	public const string DIALOGS_SETTINGS = "Settings";
	public const string DIALOGS_ACHIEVEMENTS = "Achievements";
	
	
	
	public static GameManager game;
	public static GameCamera camera;
	public static GameAudio audio;
	public static HUD hud;
	public static Environment environment;
	public static FruitManager fruit;
	public static TutorialManager tutorials;
	public static GameDialogs dialogs;
	
	
	
	public static void Facebook( string pMessage, UIButton pButton ) {
		GlobalDialog_Connecting dialog = GlobalReference.dialogs.Open( "Connecting" ) as GlobalDialog_Connecting;
	}
}
