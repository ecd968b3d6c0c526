/*
 * Static registry through which scenes reach shared services. Each service assigns its own field
 * when it starts; dialogs and leaderboards do so in Awake, and Init stores the Global instance. A
 * field stays null until its owner has run, so callers must not read it earlier.
 */
using UnityEngine; 

public class GlobalReference
{
    /// <summary>
    /// Physics layer indices; they must match the layer numbers configured for the project.
    /// </summary>
    public const int LAYER_IGNORE_RAYCAST   = 2;
    public const int LAYER_FLOOR            = 8;
    public const int LAYER_POWERUPS         = 12;
    public const int LAYER_FRUIT            = 10;
    public const int LAYER_OBSTACLES        = 11;
    public const int LAYER_PLAYER           = 9;

    /// <summary>
    /// Event names shared by code that shows or hides the loading dialog.
    /// </summary>
    public const string EVENT_LOADING_OPENED    = "Loading Opened";
    public const string EVENT_LOADING_CLOSED    = "Loading Closed";


    public static Global                        global                  = null;
    public static GlobalAudio                   audio                   = null;
    public static GlobalDialogs                 dialogs                 = null;
    public static DataManager                   data                    = null;
    public static GlobalDialog_Loading           loading			        = null;
    public static AchievementManager            achievements            = null;
    public static Leaderboards                  leaderboards            = null;


    public static void Init(Global pGlobal)
    {
        global  = pGlobal;
    }
    
    public static void Dispose()
    {
    }
    
}
