/*
 * Drives a map screen that, a moment after Start, hides every level button and dot path and
 * re-shows the ones the player's saved progression has reached. It then pans the container from
 * far left to the saved level and steps the marker through each newly reached level in turn.
 * Update feeds two state machines: Pan_Update acts only while state is Panning, and Step_Update
 * acts only while state is Stepping. Step_Update walks stepState from Moving through Score to Done
 * for each entry of progressionDelta. After the last entry, Step_Complete saves the reached level,
 * turns on dragging and leaves the map Free.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map_Old : MonoBehaviour
{
	/// <summary>
	/// The pan always starts with the container at x -PAN_FROM, and PAN_SPEED is in units per
	/// second.
	/// </summary>
	private const float PAN_FROM = 12000f;
	private const float PAN_SPEED = 5000f;

	/// <summary>
	/// Idle covers the wait between the pan's end and the stars callback. Free follows
	/// Step_Complete, once dragging is on.
	/// </summary>
	private enum State
	{
		Idle,
		Panning,
		Stepping,
		Free
	}
	/// <summary>
	/// Step_Update advances by adding 1 to the enum and indexes STEP_TIME by its value, so these
	/// members must stay in the same order as STEP_TIME.
	/// </summary>
	private enum StepState
	{
		Moving,
		Dots,
		Reveal,
		Marker,
		Score,
		Done
	}
	
	public UIButton buttonBack;
	public NGUILabel textEnvironment;

	public MapPlayer playerMarker;
	public MapRays rays;
	
	public GameObject container;
	public InputColliderTouchDragger dragger;

	public GameObject[] dotContainers;
	/// <summary>
	/// Holds one list of dot widgets per dotContainers entry, indexed by level, so level n's path
	/// dots are dots[n].
	/// </summary>
	private List<List<NGUIWidget>> dots = new List<List<NGUIWidget>>();

	/// <summary>
	/// Seconds spent in each StepState, in enum order. Score's 10 seconds is cut short when its
	/// stars callback sets stepTime to the full length.
	/// </summary>
	static readonly float[] STEP_TIME = { 1.0f, 0.7f, 0.5f, 1.0f, 10.0f, 1.0f };
	/// <summary>
	/// Added to a button's position so the marker sits 50 units above it.
	/// </summary>
	static readonly Vector3 PLAYER_MARKER_OFFSET = new Vector3(0, 50, 0);
	
	private State state;
	private MapButton[] buttonLevels;
	
	private int levelIndex;
	private Vector3 _position;

	/// <summary>
	/// Level indices to step through on this visit, built in Init. The next playable level is
	/// always the last entry.
	/// </summary>
	private List<int> progressionDelta = new List<int>();
	
	private float panTime;
	private float panTimeTotal;
	private float panFrom;
	private float panTo;
	
	/// <summary>
	/// Position in progressionDelta of the level currently being stepped to.
	/// </summary>
	private int stepIndex;
	private StepState stepState = StepState.Dots;
	
	private float stepTime;
	
	private float stepMoveFrom;
	private float stepMoveTo;
	
	private Vector3 stepMarkerFrom = new Vector3();
	private Vector3 stepMarkerTo = new Vector3();
	
	private MapButton stepButton = null;
	
	private void Awake()
	{
	}
	
	private void Start()
	{
		// Events_Set is timed to run after Init because it subscribes to buttonLevels, which
		// MapButtons_Init fills.
		Invoke("Init", 0.2f);
		Invoke("Events_Set", 0.3f);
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

	private void Init()
	{
		// Dragging stays off until Step_Complete, so the map can't be moved during the pan or the
		// steps.
		dragger.active = false;
		
		Dots_Init();
		
		MapButtons_Init();

		// The saved map position is kept per difficulty and is where the pan ends.
		levelIndex = GlobalReference.data.player.mapLevelIndex[(int)GlobalReference.data.player.difficulty];
		string currentLevel = GlobalReference.data.levels.NameFromIndex(levelIndex);
		
		List<DataPlayerProgression> pDeltas = GlobalReference.data.player.Progression_GetMapDelta(GlobalReference.data.player.character);
		
		progressionDelta = new List<int>();
		// Keeps reached levels other than the current one and drops names IndexFromName can't find
		// (negative) and Bonus levels. The next playable level is appended afterwards. E.g.
		// current level 3, deltas for 3 and 4, next playable 5 gives [4, 5].
		for (int j = 0; j < pDeltas.Count; j++)
		{
			int pLevel = GlobalReference.data.levels.IndexFromName(pDeltas[j].levelName);
			if (currentLevel != pDeltas[j].levelName && pLevel >= 0 && GlobalReference.data.levels.levels[pLevel].type != DataLevel.LevelType.Bonus)
			{
				progressionDelta.Add(pLevel);
			}
		}
		progressionDelta.Add(GlobalReference.data.player.Progression_GetNextPlayable(GlobalReference.data.player.character));
		
		playerMarker.Init(GlobalReference.data.player.character);
		
		List<DataPlayerProgression> pProgression = GlobalReference.data.player.Progression_GetMap(GlobalReference.data.player.character);
		for (int i = 0; i < pProgression.Count; i++)
		{
			int pLevel = GlobalReference.data.levels.IndexFromName(pProgression[i].levelName);
			if (pLevel < GlobalReference.data.levels.levelCount)
			{
				// Showing a level also shows its dot path. A level at position 2 of its group of
				// four, e.g. 6, also shows button 7.
				MapButtons_Show(pLevel);
				// Forward ghost dot
				if (pLevel % 4 == 2)
				{
					MapButtons_Show(pLevel + 1);
				}
			}
		}
		// The button whose levelIndex is -1 is shown without dots, because MapButtons_Show skips
		// dots for negative indices.
		MapButtons_Show(-1);
		
		GlobalReference.data.player.map = GlobalReference.data.player.progression.ToArray();
		
		Pan();
		
		// Loading is reported complete only after buttons, dots and the pan are set up.
		GlobalReference.@global.Load_Complete();
	}
	
	private void Pan()
	{
		MapButton pButton = MapButtons_FromIndex(levelIndex);
		if (pButton == null)
		{
			Debug.Log("Map button doesn't exist");
			return;
		}
		
		panFrom = -PAN_FROM;
		// Negating the button's local x plus its parent's local x gives the container x that puts
		// the button at zero. E.g. a button at total x 2000 gives panTo -2000, and the pan takes
		// abs(-2000 + 12000) / 5000 = 2 seconds.
		panTo = -(pButton.transform.localPosition.x + pButton.transform.parent.localPosition.x);
		
		panTime = 0.0f;
		panTimeTotal = Mathf.Abs(panTo - panFrom) / PAN_SPEED;
		
		// The marker jumps straight to the saved level, with the marker's current world z used as
		// the local z offset.
		playerMarker.transform.localPosition = pButton.transform.localPosition + pButton.transform.parent.localPosition + new Vector3(0, 0, playerMarker.transform.position.z) + PLAYER_MARKER_OFFSET;

		if (!pButton.gameObject.activeSelf) pButton.Reveal();

		// Dots exist only for non-negative level indices.
		if (levelIndex >= 0)
			Dots_Show(levelIndex);
		
		rays.transform.position = pButton.transform.position;
		rays.Reveal();
		
		state = State.Panning;
	}
	
	private void Pan_Update()
	{
		if (state == State.Panning)
		{
			panTime += Time.deltaTime;
			// When time is up, the pan is pinned to its end and the score and stars play. The map
			// waits in Idle until Stars invokes the callback.
			if (panTime >= panTimeTotal)
			{
				Pan_Lerp(1.0f);

				state = State.Idle;

				MapButton pLevelButton = MapButtons_FromIndex(levelIndex);
				pLevelButton.RevealScore();
				pLevelButton.Stars(delegate {
					pLevelButton.HideScore();
					
					// If the only new entry is the level already shown, there is nothing to step
					// through and the map finishes at once. Otherwise stepping starts from
					// stepIndex 0.
					if (progressionDelta.Count == 1 && levelIndex == progressionDelta[0])
						Step_Complete();
					else
						Step();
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
		// Eases the 0 to 1 ratio quadratically in and out, and moves only the container's x while
		// keeping y and z.
		float fRatio = TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.QuadraticInOut);
		_position = container.transform.position;
		_position.x = Mathf.Lerp(panFrom, panTo, fRatio);
		container.transform.position = _position;
		
	}

	// Transition group
	private void Step()
	{
		// Each step starts in Moving with its timer reset and targets the level at stepIndex.
		levelIndex = progressionDelta[stepIndex];
		stepButton = MapButtons_FromIndex(levelIndex);
		stepState = StepState.Moving;
		stepTime = 0.0f;
		
		if (stepButton == null) return;
		
		// Both tweens start from where the container and marker are now, so each step continues
		// from the previous one.
		stepMoveFrom = container.transform.position.x;
		stepMoveTo = -(stepButton.transform.localPosition.x + stepButton.transform.parent.localPosition.x);
		
		stepMarkerFrom = playerMarker.transform.localPosition;
		stepMarkerTo = stepButton.transform.localPosition + stepButton.transform.parent.localPosition + new Vector3(0, 0, playerMarker.transform.position.z) + PLAYER_MARKER_OFFSET;
		
		state = State.Stepping;
	}
	
	private void Step_Update()
	{
		if (state == State.Stepping)
		{
			stepTime += Time.deltaTime;
			// Each sub-state lasts STEP_TIME for its enum value. At the end it is driven to ratio
			// 1 so its tween lands exactly before the next sub-state begins.
			if (stepTime >= STEP_TIME[(int)stepState])
			{
				stepTime = 0.0f;
				
				Step_Lerp(1.0f);
				
				// Reveal and Score run their one-off actions on entry here. Moving, Dots and
				// Marker are animated through Step_Lerp.
				stepState = stepState + 1;
				if (stepState >= StepState.Done)
				{
					// After Done comes the next progressionDelta entry, or completion once all are
					// used. E.g. [4, 5] steps to 4, then to 5, then completes.
					stepIndex++;
					if (stepIndex >= progressionDelta.Count)
					{
						Step_Complete();
					}
					else
					{
						stepButton.HideScore();
						Step();
					}
				}
				else if (stepState == StepState.Reveal)
				{
					stepButton.Reveal();
					
					rays.transform.position = stepButton.transform.position;
					rays.Reveal();
					
					// Play ghost first
					if (levelIndex % 4 == 0 && levelIndex > 0)
					{
						// For a level that starts a group of four, e.g. 8, button 7 is revealed
						// here if it is still hidden.
						MapButton ghostButton = MapButtons_FromIndex(levelIndex - 1);
						if (!ghostButton.gameObject.activeSelf)
						{
							ghostButton.Reveal();
						}
					}
				}
				else if (stepState == StepState.Score)
				{
					stepButton.RevealScore();
					stepButton.Stars(delegate {
						// Setting stepTime to Score's full length makes the next Update end Score
						// as soon as the stars finish, instead of waiting 10 seconds.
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
	
	// Transition group
	private void Step_Lerp(float pRatio)
	{
		// Only Dots, Moving and Marker animate. Reveal, Score and Done just wait out their time.
		switch (stepState)
		{
		case StepState.Dots: Step_Lerp_Dots(pRatio); break;
		case StepState.Moving: Step_Lerp_Moving(pRatio); break;
		case StepState.Marker: Step_Lerp_Marker(pRatio); break;
		}
	}
	
	private void Step_Lerp_Moving(float pRatio)
	{
		float fRatio = TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.QuadraticInOut);
		_position = container.transform.position;
		_position.x = Mathf.Lerp(stepMoveFrom, stepMoveTo, fRatio);
		container.transform.position = _position;
	}
	
	private void Step_Lerp_Marker(float pRatio)
	{
		float fRatio = TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.QuadraticInOut);
		_position = Vector3.Lerp(stepMarkerFrom, stepMarkerTo, fRatio);
		playerMarker.transform.localPosition = _position;
	}
	
	private void Step_Lerp_Dots(float pRatio)
	{
		Step_Lerp_Dots_Show(pRatio, levelIndex);
		
		// Play ghost first
		if (levelIndex % 4 == 0 && levelIndex > 0)
		{
			// As in Reveal, level 8's dots also fill in hidden level 7's path.
			MapButton ghostButton = MapButtons_FromIndex(levelIndex - 1);
			if (!ghostButton.gameObject.activeSelf)
			{
				Step_Lerp_Dots_Show(pRatio, levelIndex - 1);
			}
		}
	}
	
	private void Step_Lerp_Dots_Show(float pRatio, int pLevelIndex)
	{
		// Shows the dots whose index is at most floor(ratio × count), so they appear in order.
		// E.g. 10 dots at ratio 0.35 gives 3 and shows dots 0 to 3. Dots that are already active
		// are left as they are.
		int pCount = (int)Mathf.Floor(pRatio * dots[pLevelIndex].Count);
		for (int i = 0; i < dots[pLevelIndex].Count; i++)
		{
			if (pCount >= i && !dots[pLevelIndex][i].gameObject.activeSelf)
			{
				dots[pLevelIndex][i].gameObject.SetActive(true);
			}
		}
	}
	
	private void Step_Complete()
	{
		state = State.Free;
		// Stores the final step's level as this difficulty's map position, so the next visit pans
		// there.
		GlobalReference.data.player.mapLevelIndex[(int)GlobalReference.data.player.difficulty] = levelIndex;
		
		dragger.active = true;
		GlobalReference.data.Save();
	}
	
	private void MapButtons_Init()
	{
		// Collects the MapButtons under this object and hides them. Init then shows the reached
		// ones.
		buttonLevels = GetComponentsInChildren<MapButton>();
		for (int i = 0; i < buttonLevels.Length; i++)
		{
			buttonLevels[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Linear search by levelIndex that returns the first match, or null if none matches.
	/// </summary>
	private MapButton MapButtons_FromIndex(int pIndex)
	{
		MapButton pButton = null;
		for (int i = 0; i < buttonLevels.Length; i++)
		{
			if (buttonLevels[i].levelIndex == pIndex)
			{
				pButton = buttonLevels[i];
				break;
			}
		}
		
		return pButton;
	}

	private void MapButtons_Show(int pIndex)
	{
		MapButton pLevelButton = MapButtons_FromIndex(pIndex);

		Debug.Log("Map button showing : " + pIndex);
		
		pLevelButton.gameObject.SetActive(true);
		if (pIndex >= 0)
			Dots_Show(pIndex);
	}

	private void Dots_Init()
	{
		dots = new List<List<NGUIWidget>>();
		for (int i = 0; i < dotContainers.Length; i++)
		{
			// Position i in dots comes from dotContainers[i], so the containers must be ordered by
			// level index.
			NGUIWidget[] pDots = dotContainers[i].GetComponentsInChildren<NGUIWidget>();
			dots.Add(new List<NGUIWidget>(pDots));
		}
		
		Dots_Hide();
	}
	
	private void Dots_Hide()
	{
		for (int i = 0; i < dots.Count; i++)
		{
			for (int j = 0; j < dots[i].Count; j++)
			{
				dots[i][j].gameObject.SetActive(false);
			}
		}
	}
	
	private void Dots_Show(int pIndex)
	{
		for (int i = 0; i < dots[pIndex].Count; i++)
		{
			dots[pIndex][i].gameObject.SetActive(true);
		}
	}
	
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
		GlobalReference.@global.Level_Menu();
	}
	
	// Level Buttons
	private void Event_Button_Level(GameObject pCaller)
	{
		MapButton mapButton = pCaller.GetComponent<MapButton>();
		
		// The released button's levelName becomes the current level before the VS dialog opens.
		GlobalReference.data.levels.Set(mapButton.levelName);
		
		MapDialog_VS dVS = MapGlobal.dialogs.Open("VS") as MapDialog_VS;
		dVS.__closed += delegate {
		};
	}
}
