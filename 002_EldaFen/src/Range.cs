using UnityEngine;

/// <summary>
/// A float interval. from may be greater than to; min and max give the ordered bounds.
/// </summary>
[System.Serializable]
public class Range
{
	public float from;
	public float to;

	public Range()
	{
	}

	public Range(float pFrom, float pTo)
	{
		from = pFrom;
		to = pTo;
	}

	public float min { get { return Mathf.Min(from, to); } }

	public float max { get { return Mathf.Max(from, to); } }

	public float distance { get { return Mathf.Abs(to - from); } }

	public float Lerp(float pRatio)
	{
		return from + (to - from)*pRatio;
	}

	/// <summary>
	/// The inverse of Lerp, clamped to 0..1.
	/// </summary>
	public float Ratio(float pValue)
	{
		return Mathf.Clamp(RatioFree(pValue), 0f, 1f);
	}

	public float RatioFree(float pValue)
	{
		return (pValue - from)/(to - from);
	}

	public float Random()
	{
		return UnityEngine.Random.Range(from, to);
	}

	public float Clamp(float pValue)
	{
		return Mathf.Clamp(pValue, min, max);
	}

	public bool In(float pValue)
	{
		return pValue >= min && pValue <= max;
	}
}
