/// <summary>
/// Small maths used by the tweeners and the player profile.
/// </summary>
public static class MathHelper
{
	/// <summary>
	/// Blends two angles in degrees the short way round: 350 to 10 passes through 0, not 180.
	/// </summary>
	public static float EulerWrap(float pFrom, float pTo, float pRatio)
	{
		float delta = (pTo - pFrom)%360f;
		if (delta > 180f) delta -= 360f;
		else if (delta < -180f) delta += 360f;
		return pFrom + delta*pRatio;
	}

	/// <summary>
	/// A new id on every call.
	/// </summary>
	public static string UniqueID()
	{
		return System.Guid.NewGuid().ToString("N");
	}
}
