using UnityEngine;

/// <summary>
/// Taps by finger: the touches when there are any (finger i is touch i), else the mouse as finger
/// 0.
/// </summary>
public static class InputHelper
{
	public static bool Tap_Pressed (int pFinger = 0)
	{
		if (Input.touchCount > 0)
		{
			return pFinger < Input.touchCount && Input.GetTouch(pFinger).phase == TouchPhase.Began;
		}
		return pFinger == 0 && Input.GetMouseButtonDown(0);
	}

	public static bool Tap_Released (int pFinger = 0)
	{
		if (Input.touchCount > 0)
		{
			return pFinger < Input.touchCount && Touch_Ended(pFinger);
		}
		return pFinger == 0 && Input.GetMouseButtonUp(0);
	}

	public static bool Tap_Down (int pFinger)
	{
		if (Input.touchCount > 0)
		{
			return pFinger < Input.touchCount && !Touch_Ended(pFinger);
		}
		return pFinger == 0 && Input.GetMouseButton(0);
	}

	/// <summary>
	/// Sets x and y to the screen position of the finger; z is left as it was.
	/// </summary>
	public static void Tap_Position (ref Vector3 pPosition, int pFinger = 0)
	{
		Vector3 position = Input.mousePosition;
		if (Input.touchCount > 0 && pFinger < Input.touchCount)
		{
			position = Input.GetTouch(pFinger).position;
		}
		pPosition.x = position.x;
		pPosition.y = position.y;
	}

	public static Vector3 Tap_Position ()
	{
		Vector3 position = new Vector3();
		Tap_Position(ref position);
		return position;
	}

	private static bool Touch_Ended (int pFinger)
	{
		TouchPhase phase = Input.GetTouch(pFinger).phase;
		return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
	}
}
