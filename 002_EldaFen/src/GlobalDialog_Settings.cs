/*
 * Settings dialog. On Open it shows a version label in the current language and attaches its
 * button and slider handlers. It then seeds both sliders from the saved player volumes, and hides
 * reset and version when hideBuildNumberAndReset is set. Close detaches the same handlers, so each
 * Open must be paired with a Close or every press would run twice after the next Open. Dragging a
 * slider does three things: it broadcasts the ratio through a globally scoped event, shows it as a
 * 0–100 label, and stores it on the player data. That data is only saved by the close button or a
 * confirmed reset.
 */
using UnityEngine;

public class GlobalDialog_Settings : Dialog
{
    /// <summary>
    /// Event names that other code can look up by string to receive volume ratios; the slider
    /// handlers call them with the ratio exactly as the slider reports it.
    /// </summary>
    public const string EVENT_VOLUME_FX = "VOLUME FX";
    public const string EVENT_VOLUME_MUSIC = "VOLUME MUSIC";

	public FontSelector				version			= null;
	public FontSelector				textSliderFX	= null;
	public FontSelector				textSliderMusic	= null;
	
	public UIButton					buttonClose	    = null;
    public UIButton                 buttonReset     = null;
    public UIButton                 buttonCredits   = null;
    public UIButton                 buttonEULA      = null;
    public UIButton                 buttonPrivacyPolicy = null;

    public UIButton btnEnglish                  = null;
    public UIButton btnMyanmar                  = null;
	
	public InputColliderTouchSlider	sliderFX		= null;
	public InputColliderTouchSlider	sliderMusic		= null;

    /// <summary>
    /// When true, Open hides both the reset button and the version label.
    /// </summary>
    public bool hideBuildNumberAndReset;
	
	/// <summary>
	/// Handles assigned in Events_Set; the slider handlers call them, so no slider callback may
	/// arrive before Events_Set has run.
	/// </summary>
	private EventObject				eventVolumeFX	= null;
	private EventObject				eventVolumeMusic= null;

	
	public override void Open()
	{
		base.Open();

        // The label language is chosen once per Open; the language button handlers below do not
        // touch it.
        if (Localisation.instance.Language == ELanguage.English) {
            version.SetText("V 1.0.0", false, ELanguage.None);
        } else {
            version.SetText("ဗားရွင္း 1.0.0", false, ELanguage.None);
        }
        
        // Must run before any slider callback can fire, because those callbacks use the event
        // handles assigned here.
        Events_Set();

        // Sliders start at the stored ratios, the same 0–1 values the slider handlers write back.
        sliderFX.Set(GlobalReference.data.player.volumeFX);
        sliderMusic.Set(GlobalReference.data.player.volumeMusic);
        
        buttonReset.gameObject.SetActive(!hideBuildNumberAndReset);
        version.gameObject.SetActive(!hideBuildNumberAndReset);
	}

    public override void Close() {
        base.Close();

        // Removes every handler Events_Set added; without it a reopened dialog would hold two
        // subscriptions per button.
        Events_Clear();
    }
	#region Helpers

    /// <summary>
    /// Opens the link only when the argument is neither null nor empty.
    /// </summary>
    void OpenURL (string pURL)
    {
        if (pURL != string.Empty && pURL != null)
        {
            Application.OpenURL(pURL);
        }
    }
    #endregion

    #region Events
    public void Events_Set()
    {
        // RegisterEvent runs on every Open, and the scope is set to Global each time.
        eventVolumeFX = EventManager.RegisterEvent(EVENT_VOLUME_FX);
        eventVolumeFX.scope = EventManager.EventScope.Global;
        
        eventVolumeMusic = EventManager.RegisterEvent(EVENT_VOLUME_MUSIC);
        eventVolumeMusic.scope = EventManager.EventScope.Global;
        
        // Each += here has a matching -= in Events_Clear; add and remove handlers in pairs.
        buttonClose.__released		+= Event_Button_Close;
        buttonReset.__released		+= Event_Button_Reset;
        buttonCredits.__released      += Event_Button_Credits;
        buttonEULA.__released         += Event_Button_EULA;
        buttonPrivacyPolicy.__released        += Event_Button_PrivacyPolicy;
        btnEnglish.__released         += Event_Button_English;
        btnMyanmar.__released         += Event_Button_Myanmar;

        sliderFX.__dragging			+= Event_Slider_FX;
        sliderMusic.__dragging		+= Event_Slider_Music;
    }


    void Events_Clear()
    {
        buttonClose.__released		-= Event_Button_Close;
        buttonReset.__released        -= Event_Button_Reset;
        buttonCredits.__released      -= Event_Button_Credits;
        buttonEULA.__released         -= Event_Button_EULA;
        buttonPrivacyPolicy.__released        -= Event_Button_PrivacyPolicy;
        btnEnglish.__released         -= Event_Button_English;
        btnMyanmar.__released         -= Event_Button_Myanmar;

        sliderFX.__dragging			-= Event_Slider_FX;
        sliderMusic.__dragging        -= Event_Slider_Music;
    }
    
    /// <summary>
    /// Saves player data, including any volume changed by dragging, before the manager closes this
    /// dialog.
    /// </summary>
    void Event_Button_Close(GameObject pButton) {
        GlobalReference.data.Save();

        manager.Close(this);
    }
    
    void Event_Button_Reset(GameObject pButton) 
    {
        // The reset happens only inside the confirm callback: SetDefaults, then Save. The sliders
        // here are not re-seeded, so they keep showing the old values until the next Open.
        GlobalDialog_Confirm xDialog = GlobalReference.dialogs.Open("Confirm") as GlobalDialog_Confirm;
        string xTitle    = Localisation.instance.GetText(Strings.RESET_TITLE);
        string xMessage  = Localisation.instance.GetText(Strings.RESET_MESSAGE);
        xDialog.Set(xTitle, xMessage, delegate ()
        {
            GlobalReference.data.player.SetDefaults();
            GlobalReference.data.Save();
        });
    }

    void Event_Button_Credits(GameObject pButton)
    {
        GlobalDialog_Credits xDialog = GlobalReference.dialogs.Open("Credits") as GlobalDialog_Credits;
        xDialog.__closed += delegate ()
        {

        };
    }

    void Event_Button_EULA(GameObject pButton)
    {
        // Both legal buttons open fixed links directly, without the null or empty check used by
        // OpenURL.
        Application.OpenURL("https://www.facebook.com/ExampleBrandPage");
    }

    void Event_Button_PrivacyPolicy(GameObject pButton)
    {
        Application.OpenURL("http://www.brand.example/termsofservice.html");
    }

    void Event_Button_English(GameObject pButton)
    {
        // Stores the choice on PlayerProfile as a string, sets the live localisation, then
        // broadcasts OnLanguageChanged with true so listeners can refresh their text.
        PlayerProfile.Language = "English";
        Localisation.instance.Language = ELanguage.English;
        Messenger<bool>.Invoke("OnLanguageChanged", true);
    }

    void Event_Button_Myanmar(GameObject pButton)
    {
        PlayerProfile.Language = "Myanmar";
        Localisation.instance.Language = ELanguage.Myanmar;
        Messenger<bool>.Invoke("OnLanguageChanged", true);
    }
    
    /// <summary>
    /// Broadcasts first, then shows a rounded percentage, then keeps the ratio for the next save.
    /// For example, 0.456 becomes 45.6, which Mathf.Round turns into 46.
    /// </summary>
    void Event_Slider_FX(float pRatio) {
		eventVolumeFX.Call(pRatio);

        textSliderFX.SetText( Mathf.Round(pRatio * 100).ToString(), false);

		GlobalReference.data.player.volumeFX = pRatio;
	}

    /// <summary>
    /// Same order as the effects handler, applied to music.
    /// </summary>
    void Event_Slider_Music(float pRatio)
    {
		eventVolumeMusic.Call(pRatio);

        textSliderMusic.SetText(Mathf.Round(pRatio * 100).ToString(), false);

        GlobalReference.data.player.volumeMusic = pRatio;
	}
	#endregion
}
