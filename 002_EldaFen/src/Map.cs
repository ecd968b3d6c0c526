using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level-select map. It pans to the last level, steps through each level progressed this session
/// (move, dots, reveal, marker, score), then enables dragging.
/// </summary>
public class Map : MonoBehaviour
{
    #region Constants
    private const float PAN_FROM = 12000f;
    private const float PAN_SPEED = 5000f;
    /// <summary>
    /// Seconds per StepState, indexed by its int value: Moving 1, Dots 0.7, Reveal 0.5, Marker 1,
    /// Score 10, Done 1. The order must match the enum. Score's 10 s is an upper bound that the
    /// stars callback cuts short.
    /// </summary>
    private static readonly float[] STEP_TIME = new float[] { 1f, 0.7f, 0.5f, 1f, 10f, 1f };
    private static readonly Vector3 PLAYER_MARKER_OFFSET = new Vector3(0f, 50f, 0f);
    #endregion
    #region Properties (Public)
    public UIButton buttonBack;
    public NGUILabel textEnvironment;
    public MapPlayer playerMarker;
    public MapRays rays;
    public GameObject container;
    public InputColliderTouchDragger dragger;
    public GameObject[] dotContainers;
    #endregion
    #region Properties (Private)
    private enum State { Idle, Panning, Stepping, Free }
    private State state = State.Idle;

    private enum StepState { Moving, Dots, Reveal, Marker, Score, Done }
    private StepState stepState = StepState.Dots;

    private List<int> progressionDelta = new List<int>();

    /// <summary>
    /// One list of dot widgets per level index, in dotContainers order.
    /// </summary>
    private List<List<NGUIWidget>> dots = new List<List<NGUIWidget>>();
    #endregion
    #region Properties (Buttons)
    public MapButton[] buttonLevels;
    #endregion
    #region Properties (Panning)
    private int levelIndex;
    private Vector3 _position;
    private float panTime;
    private float panTimeTotal;
    private float panFrom;
    private float panTo;
    #endregion
    #region Properties (Stepping)
    private int stepIndex;
    private float stepTime;
    private float stepMoveFrom;
    private float stepMoveTo;
    private Vector3 stepMarkerFrom = new Vector3();
    private Vector3 stepMarkerTo = new Vector3();
    private MapButton stepButton;
    #endregion

    #region Unity Functions
    private void Awake()
    {

    }

    private void Start()
    {
        // Delayed so Init runs after the first-frame Start calls, where MapMarker creates the
        // MapButton clones. Events_Set comes later because it walks buttonLevels, which Init
        // fills.
        Invoke("Init", 0.2f);
        Invoke("Events_Set", 0.25f);
    }

    private void OnDestroy()
    {
        Events_Clear();
    }

    private void Update()
    {
        Pan_Update();
        Step_Update();
    }
    #endregion

    #region Initialisation (Private)
    private void Init()
    {
        // Turn off map dragging. It will be turned on once the player has moved.
        dragger.active = false;

        // Find all dots on the map, and hide them.
        Dots_Init();

        // Grab the map buttons that exist, turn them all off, and add them to the list.
        MapButtons_Init();

        // Collect the progression made in this session since the player entered the level
        // select menu.
        levelIndex = GlobalReference.data.player.mapLevelIndex[(int)GlobalReference.data.player.difficulty];

        // The level the map starts on. It is left out of the delta because the pan already lands
        // there.
        string name = GlobalReference.data.levels.NameFromIndex(levelIndex);
        List<DataPlayerProgression> delta = GlobalReference.data.player.Progression_GetMapDelta(GlobalReference.data.player.character);
        progressionDelta = new List<int>();
        for (int i = 0; i < delta.Count; i++)
        {
            int deltaIndex = GlobalReference.data.levels.IndexFromName(delta[i].levelName);
            // Skips the starting level, names not found in level data, and bonus levels, so
            // stepping never visits them.
            if (name != delta[i].levelName && 
                deltaIndex >= 0 && 
                GlobalReference.data.levels.levels[deltaIndex].type != DataLevel.LevelType.Bonus)
            {
                progressionDelta.Add(deltaIndex);
            }
        }
        // The next playable level is always added last, so the list is never empty and stepping
        // ends there.
        progressionDelta.Add(GlobalReference.data.player.Progression_GetNextPlayable(GlobalReference.data.player.character));

        // Intialise the playerMarker with the character that is currently selected.
        playerMarker.Init(GlobalReference.data.player.character);

        // Check the player's progression for any level that has been marked as played.
        // Display the map button associated with this level, including the next level
        // if it hasn't been played but is unlocked.
        List<DataPlayerProgression> completed = GlobalReference.data.player.Progression_GetMap(GlobalReference.data.player.character);
        for (int i = 0; i < completed.Count; i++)
        {
            int completedIndex = GlobalReference.data.levels.IndexFromName(completed[i].levelName);
            if (completedIndex < GlobalReference.data.levels.levelCount)
            {
                MapButtons_Show(completedIndex);

                // If this was the last level of the environment, show the button for the first level
                // of the next environment.
                if (completedIndex % 4 == 2)
                {
                    // For example, completing index 2 also shows index 3, and completing 6 shows
                    // 7.
                    MapButtons_Show(completedIndex + 1);
                }
            }
        }
        // The button with index -1 is always shown; its dots are skipped because dot lists start
        // at 0. The VS dialog labels level index -1 as the tutorial.
        MapButtons_Show(-1);
        // ToArray copies the list, so later progression changes do not alter this snapshot.
        GlobalReference.data.player.map = GlobalReference.data.player.progression.ToArray();
        Pan();

        GlobalReference.global.Load_Complete();
    }

    private void Pan()
    {
        MapButton levelButton = MapButtons_FromIndex(levelIndex);

        // Set up panning.
        panFrom = PAN_FROM * -1;
        // Negated button offset: the container moves the opposite way to bring the button into
        // view.
        panTo = -(levelButton.transform.localPosition.x + levelButton.transform.parent.localPosition.x);
        panTime = 0f;
        // Duration scales with distance. Panning from -12000 to -2000 covers 10000 units, which
        // takes 2 s at 5000 per second. A zero distance finishes on the first frame.
        panTimeTotal = Mathf.Abs(panTo - panFrom) / PAN_SPEED;

        // Move the marker to the last played level (and consequently hide the other levels).
        playerMarker.transform.localPosition = levelButton.transform.localPosition + levelButton.transform.parent.localPosition + new Vector3(0f, 0f, playerMarker.transform.position.z) + PLAYER_MARKER_OFFSET;
        // The marker is placed on the button at once. The button is revealed here if the
        // progression loop did not already show it.
        if (!levelButton.gameObject.activeSelf)
        {
            levelButton.Reveal();
        }

        // Adjust dots to progression.
        if (levelIndex >= 0)
        {
            Dots_Show(levelIndex);
        }

        // Setup rays.
        rays.transform.position = levelButton.transform.position;
        rays.Reveal();

        // Start panning.
        state = State.Panning;
    }

    private void Pan_Update()
    {
        if (state == State.Panning)
        {
            panTime += Time.deltaTime;
            // Snaps to the exact end and goes Idle, so this block runs once per pan.
            if (panTime >= panTimeTotal)
            {
                Pan_Lerp(1f);
                state = State.Idle;

                // Reveal the player's score and stars.
                MapButton oButton = MapButtons_FromIndex(levelIndex);
                oButton.RevealScore();
                oButton.Stars(() =>
                {
                    // Hide the player's score.
                    oButton.HideScore();

                    // If the player has no delta's in progression, the player has probably just
                    // returned from the player settings menu, so no stepping is required.
                    if (progressionDelta.Count == 1 && levelIndex == progressionDelta[0])
                    {
                        // A delta holding only the level the map already stands on means there is
                        // nothing new to step through.
                        Step_Complete();
                    }
                    else
                    {
                        Step();
                    }
                });
            }
            else
            {
                Pan_Lerp(panTime / panTimeTotal);
            }
        }
    }

    private void Pan_Lerp(float pRatio)
    {
        float alpha = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.QuadraticInOut);
        _position = container.transform.position;
        _position.x = Mathf.Lerp(panFrom, panTo, alpha);
        container.transform.position = _position;
    }

    /// <summary>
    /// stepIndex starts at 0 and only increases, so each call moves to the next delta entry.
    /// </summary>
    private void Step()
    {
        // Get the next level, and following button.
        levelIndex = progressionDelta[stepIndex];
        stepButton = MapButtons_FromIndex(levelIndex);

        // Start stepping.
        stepState = StepState.Moving;
        stepTime = 0f;
        // The move starts from wherever the container is now.
        stepMoveFrom = container.transform.position.x;
        stepMoveTo = -(stepButton.transform.localPosition.x + stepButton.transform.parent.localPosition.x);
        stepMarkerFrom = playerMarker.transform.localPosition;
        stepMarkerTo = stepButton.transform.localPosition + stepButton.transform.parent.localPosition + new Vector3(0f, 0f, playerMarker.transform.position.z) + PLAYER_MARKER_OFFSET;
        state = State.Stepping;
    }

    private void Step_Update()
    {
        if (state == State.Stepping)
        {
            stepTime += Time.deltaTime;
            // A finished phase is snapped to its end value before advancing, so a slow frame never
            // leaves a tween short of its target.
            if (stepTime >= STEP_TIME[(int)stepState])
            {
                stepTime = 0f;
                Step_Lerp(1f);
                stepState++;
                // Reaching StepState.Done finishes this level and moves on to the next delta
                // entry.
                if (stepState >= StepState.Done)
                {
                    stepIndex++;
                    if (stepIndex >= progressionDelta.Count)
                    {
                        Step_Complete();
                    }
                    else
                    {
                        // The finished level's score is hidden before moving on; the last level
                        // keeps its score showing.
                        stepButton.HideScore();
                        Step();
                    }
                }
                else if (stepState == StepState.Reveal)
                {
                    stepButton.Reveal();
                    rays.transform.position = stepButton.transform.position;
                    rays.Reveal();

                    // If this was the last level of the environment, show the first
                    // level of the next environment.
                    if (levelIndex % 4 == 0 && levelIndex > 0)
                    {
                        // For example, reaching index 4 also reveals index 3 if it is still
                        // hidden.
                        MapButton revealButton = MapButtons_FromIndex(levelIndex - 1);
                        if (!revealButton.gameObject.activeSelf)
                        {
                            revealButton.Reveal();
                        }
                    }
                }
                else if (stepState == StepState.Score)
                {
                    stepButton.RevealScore();
                    // The callback sets the timer to the phase length, so the next Update ends the
                    // Score phase.
                    stepButton.Stars(() =>
                    {
                        // Over-step the timer so it will complete when we return on Update.
                        stepTime = STEP_TIME[(int)stepState];
                    });
                }
            }
            else
            {
                Step_Lerp(stepTime / STEP_TIME[(int)stepState]);
            }
        }
    }

    private void Step_Lerp(float pRatio)
    {
        // Reveal, Score and Done have no tween; they act only on the phase change.
        switch (stepState)
        {
            case StepState.Dots:
                Step_Lerp_Dots(pRatio);
                break;
            case StepState.Moving:
                Step_Lerp_Moving(pRatio);
                break;
            case StepState.Marker:
                Step_Lerp_Marker(pRatio);
                break;
        }
    }

    private void Step_Lerp_Moving(float pRatio)
    {
        float alpha = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.QuadraticInOut);
        _position = container.transform.position;
        _position.x = Mathf.Lerp(stepMoveFrom, stepMoveTo, alpha);
        container.transform.position = _position;
    }

    private void Step_Lerp_Marker(float pRatio)
    {
        float alpha = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.QuadraticInOut);
        _position = Vector3.Lerp(stepMarkerFrom, stepMarkerTo, alpha);
        playerMarker.transform.localPosition = _position;
    }

    private void Step_Lerp_Dots(float pRatio)
    {
        // Update this button's dots.
        Step_Lerp_Dots_Show(pRatio, levelIndex);

        // If this is the first id of the final environment, show the dots of the first
        // in the previous id as we'll be moving backwards through the level select when
        // going to the first id.
        if (levelIndex % 4 == 0 && levelIndex > 0)
        {
            // Index 4 also fills the dots of index 3 while that button is still hidden.
            MapButton previousButton = MapButtons_FromIndex(levelIndex - 1);
            if (!previousButton.gameObject.activeSelf)
            {
                Step_Lerp_Dots_Show(pRatio, levelIndex - 1);
            }
        }
    }

    private void Step_Lerp_Dots_Show(float pRatio, int pLevelIndex)
    {
        // Dot i shows once i <= floor(ratio × count). With 5 dots, ratio 0.5 shows dots 0 to 2,
        // and ratio 0 already shows dot 0. Dots are only turned on here, never off.
        int visibleAmount = (int)Mathf.Floor(pRatio * dots[pLevelIndex].Count);
        for (int i = 0; i < dots[pLevelIndex].Count; i++)
        {
            if (visibleAmount >= i && !dots[pLevelIndex][i].gameObject.activeSelf)
            {
                dots[pLevelIndex][i].gameObject.SetActive(true);
            }
        }
    }

    private void Step_Complete()
    {
        state = State.Free;

        // Save the index here so that when we leave the game and return to level select, the
        // actual players "progression" data is used instead of the cache of
        // level progression in this class.
        GlobalReference.data.player.mapLevelIndex[(int)GlobalReference.data.player.difficulty] = levelIndex;
        dragger.active = true;
        // Saved after the index is stored, so the next visit starts from this level.
        GlobalReference.data.Save();
    }
    #endregion
    #region Map Buttons (Private)
    private void MapButtons_Init()
    {
        // Only active MapButtons are found, so this must run after the clones exist and before
        // they are hidden.
        buttonLevels = GetComponentsInChildren<MapButton>();
        for (int i = 0; i < buttonLevels.Length; i++)
        {
            buttonLevels[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Linear search by levelIndex that returns null when no button matches. Every index this class
    /// passes in must have a button.
    /// </summary>
    private MapButton MapButtons_FromIndex(int pIndex)
    {
        MapButton button = null;
        for (int j = 0; j < buttonLevels.Length; j++)
        {
            if (buttonLevels[j].levelIndex == pIndex)
            {
                button = buttonLevels[j];
                break;
            }
        }
        return button;
    }

    private void MapButtons_Show(int pIndex)
    {
        MapButton levelButton = MapButtons_FromIndex(pIndex);
        levelButton.gameObject.SetActive(true);

        // Reveal dots too.
        if (pIndex >= 0)
        {
            Dots_Show(pIndex);
        }
    }
    #endregion

    #region Dots (Private)
    private void Dots_Init()
    {
        // Collect/initialise widgets.
        dots = new List<List<NGUIWidget>>();
        for (int i = 0; i < dotContainers.Length; i++)
        {
            NGUIWidget[] widgets = dotContainers[i].GetComponentsInChildren<NGUIWidget>();
            dots.Add(new List<NGUIWidget>(widgets));
        }
        Dots_Hide();
    }

    private void Dots_Hide()
    {
        for (int i = 0; i < dots.Count; i++)
        {
            for (int j = 0; j < dots[i].Count; j++)
            {
                dots[i][j].gameObject.SetActive(false); // Disable by default.
            }
        }
    }

    /// <summary>
    /// pIndex must be a valid dot list index, from 0 to dotContainers.Length - 1.
    /// </summary>
    private void Dots_Show(int pIndex)
    {
        for (int i = 0; i < dots[pIndex].Count; i++)
        {
            dots[pIndex][i].gameObject.SetActive(true);
        }
    }
    #endregion
    #region Events (Private)
    private void Events_Set()
    {
        buttonBack.__released += Event_Button_Back;
        for (int i = 0; i < buttonLevels.Length; i++)
        {
            buttonLevels[i].__released += Event_Button_Level;
        }
    }

    private void Events_Clear()
    {
        buttonBack.__released -= Event_Button_Back;
        for (int i = 0; i < buttonLevels.Length; i++)
        {
            buttonLevels[i].__released -= Event_Button_Level;
        }
    }

    private void Event_Button_Back(GameObject pCaller)
    {
        GlobalReference.global.Level_Menu();
    }

    private void Event_Button_Level(GameObject pCaller)
    {
        Debug.Log("Event button clicked.");
        MapButton button = pCaller.GetComponent<MapButton>();
        // The level is selected before the dialog opens, because the dialog's Open reads
        // GlobalReference.data.levels.level.
        GlobalReference.data.levels.Set(button.levelName);

        MapDialog_VS dialog = MapGlobal.dialogs.Open("VS") as MapDialog_VS;
        dialog.__closed += () =>
        {
        };
    }
    #endregion
}
