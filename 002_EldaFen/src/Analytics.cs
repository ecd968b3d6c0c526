/*
 * Sends game events to Flurry through FlurryAndroid and to a Google analytics component. Awake
 * fixes the platform to Android and starts a session: it picks the matching AnalyticsPlatfrom
 * settings, opens a Flurry session with their key and instantiates the Google prefab. Each Track
 * method then logs to both services, passing platformSettings.name as the first Google argument.
 * The current section is kept, so entering a new one ends the previous section's Flurry timed
 * event, and OnDestroy closes the open one before ending the session.
 */
using UnityEngine;



public class Analytics : MonoBehaviour
{
    public  enum Platform
    {
        Web,
		iOS,
		Android
	}
	
	public enum FlurryEventType
	{
	    Normal,
		TimedStart,
		TimedEnd
	}
	
	private const string    EVENT_SECTION           = "SECTION";
	private const string    EVENT_ACHIEVEMENT       = "ACHIEVEMENT";
	private const string    EVENT_LEVEL_START       = "LEVEL_START";
	private const string    EVENT_LEVEL_END         = "LEVEL_END";
	private const string    EVENT_LEVEL_SUCCESS     = "LEVEL_SUCCESS";
	
	/// <summary>
	/// One entry per platform; Session_Start takes the first entry whose platfrom equals the
	/// current platform.
	/// </summary>
	public  AnalyticsPlatfrom[]     settings;
	public  Google                  googleAnalyticsPrefab;
	
	private Platform            platform;
	private AnalyticsPlatfrom   platformSettings;
	private Google              googleAnalytics;
	/// <summary>
	/// Starts as None, the enum's first value, so the first Track_Section call has no timed event
	/// to end.
	/// </summary>
	private Section             section;
	
	
	
	void Awake()
	{
	    // Must be set before Session_Start, which selects the settings by this value.
	    platform    = Platform.Android;
	    Session_Start();
	}
	
	void OnEnable()
	{
	    Events_Set();
	}
	
	void OnDisable()
	{
	    Events_Clear();
	}
	
	void OnDestroy()
	{
	    Session_End();
	    Events_Clear();
	}
    
    
    
    //
    // PUBLIC METHODS
    //
    public void Track_Section(Section pSection)
    {
        string  sectionName;
        
        // The Section value indexes SECTION_NAMES directly, so that array must list the names in
        // the same order as the enum.
        sectionName = SECTION_NAMES[(int)pSection];
        // Going from MainMenu to Settings, for example, ends "SECTION_Main Menu" and then starts
        // "SECTION_Settings" as timed events.
        if (section != Section.None)
        {
            Flurry("SECTION_" + SECTION_NAMES[(int)section], null, FlurryEventType.TimedEnd);
        }
        Flurry("SECTION_" + sectionName, null, FlurryEventType.TimedStart);
        // Logged before section is updated, so the last text argument is the previous section's
        // name ("None" on the first call).
        googleAnalytics.logEvent(platformSettings.name, EVENT_SECTION, sectionName, SECTION_NAMES[(int)section], 1);
        section = pSection; 
    }
    
    public void Track_Achievement(DataAchievement.Type pAchievement)
    {
        DataAchievement achievement = GlobalReference.data.achievements.FromType(pAchievement);
        
        // The Flurry event is named after the definition's display name, while the Google event
        // uses the enum name.
        Flurry("ACHIEVEMENT_" + achievement.name, new string[,] {
            { "Level", GlobalReference.data.player.analyticsLevel }
        }, FlurryEventType.Normal);
        googleAnalytics.logEvent(platformSettings.name, EVENT_ACHIEVEMENT, pAchievement.ToString(), GlobalReference.data.player.analyticsLevel, 1);
    }

    public void Track_LevelStart()
    {
        Flurry("LEVEL_START_" + GlobalReference.data.player.analyticsLevel, null, FlurryEventType.Normal);
        // Flurry gets the long level text in its event name; Google gets the short form with the
        // difficulty as label.
        googleAnalytics.logEvent(platformSettings.name, EVENT_LEVEL_START, GlobalReference.data.player.analyticsLevelShort, GlobalReference.data.player.difficulty.ToString(), 1);
    }
    
    public void Track_LevelEnd(LevelEndType pType)
    {
        Flurry("LEVEL_END_" + GlobalReference.data.player.analyticsLevel, new string[,] {
            { "Type", pType.ToString() }
        }, FlurryEventType.Normal);
        googleAnalytics.logEvent(platformSettings.name, EVENT_LEVEL_END, GlobalReference.data.player.analyticsLevel, pType.ToString(), 1);
    }
    
    /// <summary>
    /// Flurry gets one event carrying all three values as parameters; Google gets a separate event
    /// for each, with the value as its number.
    /// </summary>
    public void Track_LevelSucces(int pScore, int pStars, int pTime)
    {
        Flurry("LEVEL_SUCCESS_" + GlobalReference.data.player.analyticsLevel, new string[,] {
            { "Score",  pScore.ToString() },
            { "Stars",  pStars.ToString() },
            { "Time",   pTime.ToString() }
        }, FlurryEventType.Normal);
        googleAnalytics.logEvent(platformSettings.name, EVENT_LEVEL_SUCCESS + "_SCORE", GlobalReference.data.player.analyticsLevelShort, GlobalReference.data.player.difficulty.ToString(), pScore);
        googleAnalytics.logEvent(platformSettings.name, EVENT_LEVEL_SUCCESS + "_STARS", GlobalReference.data.player.analyticsLevelShort, GlobalReference.data.player.difficulty.ToString(), pStars);
        googleAnalytics.logEvent(platformSettings.name, EVENT_LEVEL_SUCCESS + "_TIME",  GlobalReference.data.player.analyticsLevelShort, GlobalReference.data.player.difficulty.ToString(), pTime);
    }
    
    
    
    
    
    //
    // INTERNAL METHODS
    //
    private void Session_Start()
    {
	    // Takes the first match and stops, so later entries for the same platform are never used.
	    for (int i = 0; i < settings.Length; i++)
		{
			if (platform == settings[i].platfrom)
			{
			    platformSettings = settings[i];
				break;
			}
		}
		FlurryAndroid.onStartSession(platformSettings.flurryKey, false, false, false);
		// Clones the prefab's GameObject and keeps the Google component of the clone.
		googleAnalytics = Object.Instantiate<GameObject>(googleAnalyticsPrefab.gameObject).GetComponent<Google>();
    }

    private void Session_End()
    {
        // Closes the open section's timed event, then the session Session_Start opened.
        if (section != Section.None)
        {
            Flurry("SECTION_" + SECTION_NAMES[(int)section], null, FlurryEventType.TimedEnd);
        }
        FlurryAndroid.onEndSession();
    }

    /// <summary>
    /// Normal and TimedStart both log the event, with timed true only for TimedStart; TimedEnd ends
    /// the named timed event. Each row of pParams is a key and a value, and Dictionary.Add throws
    /// on a repeated key.
    /// </summary>
    public void Flurry(string pEvent, string[,] pParams, FlurryEventType pType)
    {
        bool    timed;
        int     i;

        timed       = pType == FlurryEventType.TimedStart;
        if (pParams == null)
        {
            if (pType == FlurryEventType.Normal || pType == FlurryEventType.TimedStart)
            {
                FlurryAndroid.logEvent(pEvent, timed);
            }
            else 
            {
                FlurryAndroid.endTimedEvent(pEvent);
            }
        }
        else
        {
            System.Collections.Generic.Dictionary<string, string>    _params;

            _params = new System.Collections.Generic.Dictionary<string, string>();
            // GetLength(0) counts rows, so { { "Type", "Fail" } } yields one entry.
            for (i = 0; i < pParams.GetLength(0); i++)
            {
                _params.Add(pParams[i, 0], pParams[i, 1]);
            }
            
            if (pType == FlurryEventType.Normal || pType == FlurryEventType.TimedStart)
            {
                FlurryAndroid.logEvent(pEvent, _params, timed);
            }
            else 
            {
                FlurryAndroid.endTimedEvent(pEvent);
                Debug.LogError("NEED TO GET PARAMS TO THIS!!!! " + _params);
            }
        }
    }
    
    private void Events_Set()
    {
    }
    
    private void Events_Clear()
    {
    }
    
    
    
    
    
    //
    // HOLDER
    //
    public enum Section
    {
		None,
		Splash,
		MainMenu,
		Intro,
		Settings,
		Credits,
		EULA,
		PrivacyPolicy,
		Leaderboards,
		Achievements,
		Map,
		VS,
		Game,
		CharacterSelect,
		Pause,
		Facebook
	};
	/// <summary>
	/// Display names indexed by the Section value, in enum order, used in event names and labels.
	/// </summary>
	private static readonly string[] SECTION_NAMES = new string[] { "None", "Splash", "Main Menu", "Intro", "Settings", "Credits", "EULA", "Privacy Policy", "Leaderboards" , "Achievements", "Map", "VS", "Game", "Character Select", "Pause", "Facebook" };
	
	public enum LevelEndType
	{
		Success,
		Fail,
		Quit,
		Restart
	}
}
