using UnityEngine;

public static class CurveHelper
{
	/// <summary>
	/// Length of the polyline through the points.
	/// </summary>
	public static float Path_GetDistance(Vector3[] pPath)
	{
		float distance = 0f;
		for (int i = 1; i < pPath.Length; i++)
		{
			distance += Vector3.Distance(pPath[i - 1], pPath[i]);
		}
		return distance;
	}
}
