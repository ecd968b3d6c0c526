/*
 * Fills the "VS" dialog from the level chosen through levels.Set. On Open, Set creates the player
 * and AI character models from Resources and shows the level title, best score and stars. Open
 * then wires the three buttons and asks ParseLeaderboardManager to load a leaderboard; Close
 * unwires them. Okay starts the level by name, Back reopens level select once the dialog has
 * closed, and Leaderboards opens a second dialog.
 */
using UnityEngine;

public class MapDialog_VS : Dialog
{
    public const string CHARACTER_PATH = "Characters/Menu/";

    #region Buttons
    public UIButton buttonOkay;
    public UIButton buttonBack;
    public UIButton buttonLeaderboards;
    #endregion
	
    #region Containers/Slots
    public Transform slotPlayer;
    public Transform[] slotAI_0; // 1 player
    public Transform[] slotAI_1; // 2 players
    public Transform[] slotAI_2; // 3 players
    #endregion

    #region Other Stuff
    public GameObject[] stars;
    public FontSelector textLevel;
    public FontSelector textScore;
    #endregion

    #region Private Members
    /// <summary>
    /// Indexed first by AI count minus one, then by AI position. For example, two AIs go into
    /// slotAI_1[0] and slotAI_1[1].
    /// </summary>
    private Transform[][] slots;
    private GameObject player;
    private GameObject[] ai;
    #endregion
	
    public override void Open()
    {
        base.Open();

        // Set runs before the events are wired, and every Open creates a fresh set of character
        // models.
        Set();
        Events_Set();

        // Load the global leaderboard, id = 0.
        ParseLeaderboardManager.instance.LoadGlobalLeaderboard(gameObject, 0, "Easy");
    }

    public override void Close()
    {
        base.Close();

        Events_Clear();
    }

    private void Set()
    {
        slots = new Transform[][] { slotAI_0, slotAI_1, slotAI_2 };

        // Instantiate the player's character.
        GameObject character = Resources.Load(CHARACTER_PATH + GlobalReference.data.player.character.ToString()) as GameObject;
        // The scale is saved before parenting. Assigning transform.parent keeps the world
        // transform and adjusts localScale to match, so restoring the saved value keeps the
        // prefab's own scale inside the slot.
        GameObject container = Instantiate(character, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 180f, 0f));
        Vector3 scale = container.transform.localScale;

        // Parent and set position/rotation/scale.
        container.transform.parent = slotPlayer;
        container.transform.localPosition = Vector3.zero;
        container.transform.localScale = scale;

        // Instantiate the AI's characters.
        int aiCount = GlobalReference.data.levels.level.ai.Length;
        // An AI count of 0 leaves ai empty and never reads slots. Any other count must be from 1
        // to 3, because slots has only three rows.
        ai = new GameObject[aiCount];
        Character[] aiCharacters = GlobalReference.data.levels.level.aiCharacters;
        // aiCharacters must still hold at least aiCount entries after Substitute, since it is read
        // by the same index.
        aiCharacters = GlobalReference.data.characters.Substitute(aiCharacters, GlobalReference.data.player.character);
        for (int i = 0; i < aiCount; i++)
        {
            character = Resources.Load(CHARACTER_PATH + aiCharacters[i].ToString()) as GameObject;
            container = Instantiate(character, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 180f, 0f));
            scale = container.transform.localScale;

            // Parent and set position/rotation/scale.
            container.transform.parent = slots[aiCount - 1][i];
            container.transform.localPosition = Vector3.zero;
            container.transform.localScale = scale;
            ai[i] = container;
        }

        // Level name setup.
        if (GlobalReference.data.levels.levelIndex == -1)
        {
            // A levelIndex of -1 shows the tutorial title. The two fixed text IDs are passed with
            // the flag true, while the numbered title below is built here and passed with false.
            textLevel.SetText("ID_VS_LEVEL_TUTORIAL", true, ELanguage.None);
        }
        else if (GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus)
        {
            textLevel.SetText("ID_VS_LEVEL_BONUS", true, ELanguage.None);
        }
        else
        {
            string text = Localisation.instance.GetText("ID_VS_LEVEL_PREFIX");
            // The shown number is one above the index; for example, levelIndex 4 shows the prefix
            // followed by "5".
            textLevel.SetText(text + " " + (GlobalReference.data.levels.levelIndex + 1), false, ELanguage.None);
        }

        // Score setup.
        DataPlayerProgression scoreObject = GlobalReference.data.player.Progression_BestFromName(GlobalReference.data.levels.level.name, GlobalReference.data.player.character);
        // With no best result for this level and character, the score is left blank.
        textScore.SetText((scoreObject != null ? scoreObject.totalScore.ToString() : string.Empty), false, ELanguage.None);

        // Stars setup.
        for (int i = 0; i < stars.Length; i++)
        {
            // Star i shows only while i is below the best star count; for example, 2 stars shows
            // stars[0] and stars[1].
            stars[i].SetActive(scoreObject != null && i < scoreObject.stars);
        }
    }

    /// <summary>
    /// Each Open adds the handlers once and Close removes them, so opening twice without closing
    /// would subscribe them twice.
    /// </summary>
    public void Events_Set()
    {
        buttonOkay.__released += Event_Button_Okay;
        buttonBack.__released += Event_Button_Back;
        buttonLeaderboards.__released += Event_Button_Leaderboards;
    }

    private void Events_Clear()
    {
        buttonOkay.__released -= Event_Button_Okay;
        buttonBack.__released -= Event_Button_Back;
        buttonLeaderboards.__released -= Event_Button_Leaderboards;
    }

    #region Events (Private)
    private void Event_Button_Okay(GameObject pCaller)
    {
        GlobalReference.global.Level_Game(GlobalReference.data.levels.level.name);
    }

    private void Event_Button_Back(GameObject pCaller)
    {
        // The handler is attached before Close so that it runs when closing finishes. It raises
        // the "DIALOGS OPEN" event, the same string as MapGlobal.EVENT_DIALOGS_OPEN, asking for
        // "Level Select".
        __closed += () =>
        {
            EventManager.Get("DIALOGS OPEN").Call("Level Select");
        };
        Close();
    }

    private void Event_Button_Leaderboards(GameObject pCaller)
    {
        // The dialog registered as "Leaderboards" must be a GlobalDialog_Leaderboards; otherwise
        // the as-cast gives null before Set is called.
        GlobalDialog_Leaderboards dialog = MapGlobal.dialogs.Open("Leaderboards") as GlobalDialog_Leaderboards;
        dialog.Set(GlobalReference.data.player.leaderboard);
        dialog.__closed += () =>
        {
        };
    }
    #endregion
}
