/*
 * Animates a health bar from the health value and its previous value. Set turns health into a
 * ratio of the difficulty's maximum health. That ratio sets the bubble particles' rate, height and
 * scale, and the target for an elastic tween of the fill sprite's vertical scale. Update advances
 * the tween. A hit particle emitter follows the top of the bar and plays for the duration of the
 * tween when health rises by more than 1.
 */
using UnityEngine;

public class HUDHealth : MonoBehaviour
{
	private static readonly Range BUBBLES_SCALE		= new Range(0.0f, 1.0f);
	private static readonly Range BUBBLES_HEIGHT	= new Range(0.0f, 550.0f);
	private static readonly Range BUBBLES_RATE		= new Range(0.0f, 100.0f);
	private static readonly Range DAMAGE_RATIO		= new Range(0.3f, 2.5f);
	/// <summary>
	/// Runs from 3 down to 1, so a larger health difference gives a shorter tween.
	/// </summary>
	private static readonly Range DAMAGE_TIME		= new Range(3.0f, 1.0f);
	
	public NGUIWidget spriteBackground;
	public NGUISprite spriteFill;
	public ParticleSystem particleBubbles;
	public ParticleSystem particleHit;
	
	private float fill				= 0.0f;
	
	private Range height			= new Range();
	private Transform _bubblesTransform;
	private Vector3 _bubblesScale	= new Vector3();
	private Vector3 _bubblesPosition = new Vector3();

	private Transform _hitTransform;
	private Vector3 _hitPosition	= new Vector3();

	private Transform _barTransform;
	private Vector3 _barScale;
	private float barFrom			= 0.0f;
	private float barTo				= 0.0f;
	private bool barActive			= false;
	private float barTime			= 0.0f;
	private float barTimeTotal		= 1.0f;

	void Awake()
	{
		// A ratio of 0 maps to a scale of 1, and a ratio of 1 maps to the fill sprite's scale as
		// set up in the scene.
		height.from = 1.0f;
		height.to = spriteFill.transform.localScale.y;
		
		_bubblesTransform = particleBubbles.transform;
		_bubblesScale = _bubblesTransform.localScale;
		_bubblesPosition = _bubblesTransform.localPosition;

		_barTransform = spriteFill.transform;

		_hitTransform = particleHit.transform;
		_hitPosition = _hitTransform.localPosition;
		
		// Hit particles stay off until Set starts them.
		particleHit.enableEmission = false;
	}
	
	void Update()
	{
		Bar_Update();
	}
	
	//////////////////////////////////////////////////
	// efffects
	//////////////////////////////////////////////////
	public void Set(float pHealth, float pFrom)
	{
		// The ratio is not clamped here; Bar_Lerp clamps the bar scale.
		float ratio = pHealth / GlobalReference.data.levels.difficulty.health;
		
		particleBubbles.emissionRate = BUBBLES_RATE.Lerp(ratio);
		_bubblesScale.y = BUBBLES_SCALE.Lerp(ratio);
		_bubblesTransform.localScale = _bubblesScale;
		_bubblesPosition.y = BUBBLES_HEIGHT.Lerp(ratio);
		_bubblesTransform.localPosition = _bubblesPosition;
		
		// Starts from the bar's current scale, so a Set during a running tween continues from
		// where the bar is.
		barFrom = _barTransform.localScale.y;
		barTo = height.Lerp(ratio);
		// Where the health difference falls within DAMAGE_RATIO chooses the tween length from
		// DAMAGE_TIME.
		float damageRatio = DAMAGE_RATIO.Ratio(pHealth - pFrom);
		barTime = 0.0f;
		barTimeTotal = DAMAGE_TIME.Lerp(damageRatio);
		// Applies the first frame at once so the hit position and scale are current before Update
		// runs.
		Bar_Lerp(0.0f);
		barActive = true;

		if (pHealth - pFrom > 1.0f)
		{
			_hitPosition = _hitTransform.localPosition;
			_hitPosition.y = barFrom;
			_hitTransform.localPosition = _hitPosition;
			
			particleHit.enableEmission = true;
			particleHit.Play();
		}
		else
		{
			particleHit.Stop();
			particleHit.enableEmission = false;
		}
	}
	void Bar_Update()
	{
		if (barActive)
		{
			barTime += Time.deltaTime;
			// Snaps to the end pose and turns off the hit particles when the tween ends.
			if (barTime >= barTimeTotal)
			{
				Bar_Lerp(1.0f);
				barActive = false;
				particleHit.Stop();
				particleHit.enableEmission = false;
			}
			else
			{
				Bar_Lerp(barTime / barTimeTotal);
			}
		}
	}
	void Bar_Lerp(float pRatio)
	{
		// ElasticOut overshoots past 1, so the result is clamped to the height range.
		float value = TweenHelper.Ease(0.0f, 1.0f, pRatio, TweenHelper.EaseType.ElasticOut);
		_barScale = _barTransform.localScale;
		_barScale.y = height.Clamp(barFrom + ((barTo - barFrom) * value));
		_barTransform.localScale = _barScale;

		// The emitter's local y is set to the bar's y scale, so it tracks the top of the bar.
		_hitPosition.y = _barScale.y;
		_hitTransform.localPosition = _hitPosition;
	}
}
