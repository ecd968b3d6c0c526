/*
 * A score pop-up. Init labels it with the rounded score and tints it. It then scales up
 * elastically over 0.1 s, then shrinks to half size while easing toward the target over 0.3 s. At
 * the end, or when HUD calls Complete early, it adds score × multiplier to the game score and
 * destroys itself. OnDestroy removes it from the HUD's list.
 */
using UnityEngine;

public class HUDScoreAdd : MonoBehaviour
{
	/// <summary>
	/// Update animates only in Show and Move. Idle waits for Init, and Complete stops further
	/// updates.
	/// </summary>
	private enum State { Idle, Show, Move, Complete }
	
	private const TweenHelper.EaseType SHOW_EASE = TweenHelper.EaseType.ElasticOut;
	private const float SHOW_TIME = 0.1f;

	private static readonly Vector3 MOVE_SCALE = new Vector3(0.5f, 0.5f, 1.0f);
	private const TweenHelper.EaseType MOVE_EASE = TweenHelper.EaseType.TrigonometricIn;
	private const float MOVE_TIME = 0.3f;

	public FontSelector text;
	public NGUISprite background;
	
	private State state				= State.Idle;
	
	[HideInInspector]
	public float score				= 0.0f;
	
	[HideInInspector]
	public float multiplier			= 0.0f;

	private float time				= 0.0f;
	private float timeTotal			= 0.0f;

	private Vector3 moveFrom;
	private Vector3 moveTo;

	private Transform _transform;
	private Vector3 _position;
	private Vector3 _scale;

	//////////////////////////////////////////////////
	// monobehaviours
	//////////////////////////////////////////////////
	void Awake()
	{
		_transform = transform;
	}
	
	void Start()
	{	
	}
	
	void OnDestroy()
	{
		if (GameGlobal.hud)
		{
			GameGlobal.hud.ScoreAdd_Remove(this);
		}
	}
	
	void Update()
	{
		switch (state)
		{
			case State.Show:
				Show_Update();
			break;
			
			case State.Move:
				Move_Update();
			break;
		}
	}
	
	//////////////////////////////////////////////////
	// interface
	//////////////////////////////////////////////////
	public void Init(float pValue, float pMultiplier, Vector3 pTo, Color pColor)
	{
		moveTo = pTo;
		moveFrom = _transform.localPosition;

		// Rounds before display and before crediting. For example, 12.6 shows as "+13" and credits
		// 13 × multiplier.
		score = Mathf.Round(pValue);
		multiplier = pMultiplier;
		background.color = pColor;
		text.SetText("+" + score.ToString());
		
		Show();
	}
	public void Complete()
	{
		state = State.Complete;
		
		// Credits the rounded score times the multiplier at the moment it completes, whether the
		// move finished or HUD cut it short.
		GameGlobal.game.score += (score * multiplier);
		
		Destroy(gameObject);
	}
	
	void Show()
	{
		time = 0.0f;
		timeTotal = SHOW_TIME;
		Show_Lerp(0.0f);
		state = State.Show;
	}
	void Show_Update()
	{
		time += Time.deltaTime;
		if (time >= timeTotal)
		{
			Show_Lerp(1.0f);
			
			Move();
		}
		else
		{
			Show_Lerp(time / timeTotal);
		}
	}
	void Show_Lerp(float pRatio)
	{
		// The ease starts at 0.001, so the first frame's scale is 0.001 rather than exactly zero.
		float value = TweenHelper.Ease(0.001f, 1.0f, pRatio, SHOW_EASE);
		_scale = Vector3.Lerp(Vector3.zero, Vector3.one, value);
		_transform.localScale = _scale;
	}
	
	void Move()
	{
		time = 0.0f;
		timeTotal = MOVE_TIME;
		Move_Lerp(0.0f);
		state = State.Move;
	}
	void Move_Update()
	{
		time += Time.deltaTime;
		if (time >= timeTotal)
		{
			Move_Lerp(1.0f);
			
			Complete();
		}
		else
		{
			Move_Lerp(time / timeTotal);
		}
	}
	void Move_Lerp(float pRatio)
	{
		float value = TweenHelper.Ease(0.0f, 1.0f, pRatio, MOVE_EASE);
		// Shrinks from full size to MOVE_SCALE (half in x and y) while the same eased value moves
		// it toward moveTo.
		_scale = Vector3.Lerp(Vector3.one, MOVE_SCALE, value);
		_transform.localScale = _scale;
		
		_position = Vector3.Lerp(moveFrom, moveTo, value);
		_transform.localPosition = _position;
	}
}
