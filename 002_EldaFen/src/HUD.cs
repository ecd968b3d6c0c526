/*
 * Drives the in-game heads-up display: pause button, score counter, multiplier, timer, health bar
 * and score pop-ups. Awake registers it in GameGlobal and poses it closed, and Start hooks up the
 * pause button. Score_Set starts a per-frame count toward a higher score, which Update advances.
 * Pop-ups are spawned at a world point mapped into the UI camera's space and tracked in a list,
 * and they remove themselves from it when destroyed. Open and Close set a transitional state that
 * OnOpened and OnClosed finish, and OnClosed also restores the widgets that Health_Show hid.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD : MonoBehaviour
{
	/// <summary>
	/// Serves both as the fraction of the remaining gap covered each frame and as the distance at
	/// which counting snaps to the target.
	/// </summary>
	private const float SCORE_THRESHOLD = 0.1f;

	private const string ANIMATION_OPEN = "HUD In";
	private const string ANIMATION_CLOSE = "HUD Out";

	public UIButton buttonPause;
	public GameObject assetMultiplier;
	public FontSelector textScore;
	public FontSelector textMultiplier;
	public FontSelector textTime;
	public HUDHealth health;
	public GameObject scoreAddSource;

	[HideInInspector]
	public Camera uiCamera;

	private Dialog.State visualState;
	private UIBounce scoreBounce;
	private float multiplier		= 1.0f;
	private float score				= 0.0f;
	private float scoreTo			= 0.0f;
	private bool scoreCounting		= false;
	private List<HUDScoreAdd> scoreAdds = new List<HUDScoreAdd>();
	
	private UIBounce multiplierBounce;
	
	private float time				= 0.0f;

	void Awake()
	{
		GameGlobal.hud = this;

		scoreBounce = textScore.GetComponent<UIBounce>();
		multiplierBounce = assetMultiplier.GetComponent<UIBounce>();
		
		// start off closed
		GetComponent<Animation>()[ANIMATION_OPEN].speed = 0.001f;
		// Playing at almost zero speed and sampling poses the HUD at the open clip's first frame.
		// Stopping and then restoring the speed keeps that pose, so a later Open plays at normal
		// speed.
		GetComponent<Animation>().Play(ANIMATION_OPEN);
		GetComponent<Animation>().Sample();
		GetComponent<Animation>().Stop();
		GetComponent<Animation>()[ANIMATION_OPEN].speed = 1.0f;
		
	}
	void Start()
	{
		uiCamera = UnityHelper.FindCameraUpTree(gameObject);

		Events_Set();
	}
	void OnDestroy()
	{
		ScoreAdd_Dispose();
		Events_Clear();
	}

	void Update()
	{
		Score_Update();
	}

	// public functions
	public void Open()
	{
		// Calls made while already open or opening do nothing, so the clip is not restarted
		// midway.
		if (visualState != Dialog.State.Open && visualState != Dialog.State.Opening)
		{
			visualState = Dialog.State.Opening;
			GetComponent<Animation>().Play(ANIMATION_OPEN);
            GetComponent<Animation>().Sample();
		}
	}
	public void Close()
	{
		if (visualState != Dialog.State.Closed && visualState != Dialog.State.Closing)
		{
			visualState = Dialog.State.Closing;
			GetComponent<Animation>().Play(ANIMATION_CLOSE);
			GetComponent<Animation>().Sample();
		}
	}
	
	void OnOpened()
	{
		visualState = Dialog.State.Open;
	}
	
	void OnClosed()
	{
		buttonPause.gameObject.SetActive(true);
		assetMultiplier.SetActive(true);
		textScore.gameObject.SetActive(true);
		textTime.gameObject.SetActive(true);

		visualState = Dialog.State.Closed;
	}
	
	public void Score_Set(float pScore)
	{
		// Settles any count in progress first, so the new target is compared against a final score
		// rather than a partial one.
		Score_Complete();
		
		// Only a rise counts up and bounces; an equal or lower value, such as a reset to 0, snaps
		// at once.
		if (pScore > score)
		{
			scoreTo = pScore;
			scoreCounting = true;
			
			scoreBounce.Bounce(0.8f, UIBounce.SCALE_MULTI);
		}
		else
		{
			score = scoreTo = pScore;
		}
		
		Score_Render();
	}
	void Score_Render()
	{
		// The zero placeholder makes a score of 0 show as "0" instead of an empty string.
		textScore.SetText(score.ToString("###,###,##0"));
	}
	void Score_Update()
	{
		if (scoreCounting)
		{
			// Moves a tenth of the remaining gap each frame, so speed depends on frame rate.
			// Counting from 0 to 100 gives 10, 19, 27.1 and so on, until the gap falls under 0.1
			// and Score_Complete snaps to 100.
			score = Mathf.Lerp(score, scoreTo, SCORE_THRESHOLD);
			if (Mathf.Abs(scoreTo - score) < SCORE_THRESHOLD)
			{
				Score_Complete();
			}
			else
			{
				Score_Render();
			}
		}
	}
	void Score_Complete()
	{
		score = scoreTo;
		scoreCounting = false;
		Score_Render();
	}
	
	public void Health_Set(float pHealth, float pFrom)
	{
		health.Set(pHealth, pFrom);
	}
	public void Health_Show()
	{
		buttonPause.gameObject.SetActive(false);
		assetMultiplier.SetActive(false);
		textScore.gameObject.SetActive(false);
		textTime.gameObject.SetActive(false);

		Open();
	}
	
	public void Multiplier_Set(float pValue)
	{
		// Bounces only when the multiplier rises.
		if (pValue > multiplier)
		{
			multiplierBounce.Bounce(0.5f, UIBounce.SCALE_MULTI);
		}
		
		multiplier = pValue;
		
		// Myanmar uses a lowercase x prefix. In both formats the letter is printed as literal
		// text, so 1.5 shows as "X1.5".
		if (Localisation.instance.Language == ELanguage.Myanmar)
		{
			textMultiplier.SetText(multiplier.ToString("x###.##"));
		}
		else
		{
			textMultiplier.SetText(multiplier.ToString("X###.##"));
		}
	}
	
	public void Time_Set(float pValue)
	{
		// Redraws only when time goes backwards or moves forward by at least a full second.
		// Negative values clamp to 0. For example, 125.7 gives m=2 and s=5, shown as "2:05".
		if (pValue < time || pValue - time >= 1.0f)
		{
			time = Mathf.Max(pValue, 0.0f);
			int m = (int)Mathf.Floor(time / 60.0f);
			int s = (int)(time - (m * 60));
			textTime.SetText(string.Format("{0}:{1:00}", m, s));
		}
	}
	
	public void ScoreAdd(float pScore, float pMultiplier, Vector3 pFrom, Color pColor)
	{
		// Projects the world point to the screen through the game camera, then back into the UI
		// camera's world space, so the pop-up appears over the object that scored.
		Vector3 from = GameGlobal.camera.GetComponent<Camera>().WorldToScreenPoint(pFrom);
		from.z = 0.0f;
		from = uiCamera.ScreenToWorldPoint(from);
		from.z = -5.0f;

		Vector3 to = textScore.transform.position;
		to.z = -5.0f;

		HUDScoreAdd scoreAdd = Instantiate(scoreAddSource, from, Quaternion.identity).GetComponent<HUDScoreAdd>();
		// Parents the pop-up to the HUD.
		scoreAdd.transform.parent = transform;
		scoreAdds.Add(scoreAdd);

		scoreAdd.Init(pScore, pMultiplier, to, pColor);
	}
	public void ScoreAdd_Remove(HUDScoreAdd pScoreAdd)
	{
		scoreAdds.Remove(pScoreAdd);
	}
	void ScoreAdd_Dispose()
	{
		// Destroy is deferred to the end of the frame, so each pop-up's OnDestroy call to
		// ScoreAdd_Remove runs after this loop and Clear, not during them.
		for (int a = 0; a < scoreAdds.Count; a++)
		{
			Destroy(scoreAdds[a].gameObject);
		}
		
		scoreAdds.Clear();
	}
	public void ScoreAdd_Complete()
	{
		// Each Complete destroys its pop-up, but removal from the list waits for the deferred
		// OnDestroy, so indices stay valid while looping.
		for (int a = 0; a < scoreAdds.Count; a++)
		{
			scoreAdds[a].Complete();
		}
	}

	//////////////////////////////////////////////////
	// events
	//////////////////////////////////////////////////
	void Events_Set()
	{
		// Subscribed in Start and removed in OnDestroy.
		buttonPause.__released += Event_Button_Pause;
	}
	void Events_Clear()
	{
		buttonPause.__released -= Event_Button_Pause;
	}
	void Event_Button_Pause(GameObject pButton)
	{
        Debug.Log("PAUSEEE");
		GameGlobal.dialogs.Open("Pause");
	}
}
