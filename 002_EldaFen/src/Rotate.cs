/*
 * Turns the object about the world z axis in ticks of angle degrees, StepsPerSecond times a
 * second, on scaled or unscaled time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour 
{
	public float angle = 12.5f;
	
	public float StepsPerSecond = 1.0f;
	
	private float t;
	
	public bool UseScaleableTime = true;

	private void Step()
	{
		// Degrees become radians, and the minus sign turns the other way.
		transform.RotateAround( Vector3.forward, -angle/180 * Mathf.PI );
	}

	void Update () 
	{
		if( StepsPerSecond != 0 )
		{
			float OptStep = 1/StepsPerSecond; 	// Sec/per Step
			
			if( UseScaleableTime )	t += Time.deltaTime;
			else					t += Time.unscaledDeltaTime;
						
			// A long frame catches up: at 2 steps per second, 1.2 s gives two steps and leaves
			// 0.2.
			while( t > OptStep )	{ Step(); t -= OptStep; }
		}
		else Step();
	}

}
