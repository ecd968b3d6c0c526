using UnityEngine;

/// <summary>
/// A scale punch: Bounce sets the transform to pScale times its own scale, which springs back over
/// pTime seconds.
/// </summary>
public class UIBounce : MonoBehaviour
{
	public const float SCALE_MULTI = 1.3f;

	private Vector3 scale;
	private float scaleFrom = 1f;
	private float time;
	private float timeTotal;

	void Awake()
	{
		scale = transform.localScale;
	}

	void Update()
	{
		if (time < timeTotal)
		{
			time = Mathf.Min(time + Time.deltaTime, timeTotal);
			transform.localScale = scale * TweenHelper.Ease(scaleFrom, 1f, time / timeTotal, TweenHelper.EaseType.ElasticOut);
		}
	}

	public void Bounce(float pTime, float pScale)
	{
		scaleFrom = pScale;
		time = 0f;
		timeTotal = pTime;
		transform.localScale = scale * pScale;
	}
}
