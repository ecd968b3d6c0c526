/*
 * Tracks a rotation gesture made with a given set of finger indexes. It starts once every listed
 * finger is down, updates while all stay down and stops as soon as any lifts. Each Start and
 * Update first measures the angle, in radians, of the first finger around the centroid of all the
 * fingers, plus the signed change since the last measurement, and then hands on to the base
 * InputGuesture.
 */
using UnityEngine;

public class InputGuestureRotate : InputGuesture {

	private int[] fingers;
	private Vector3[] positionsPrevious;
	private Vector3[] positionsCurrent;

	public Vector3 center = new Vector3();
	public float angleCurrent;
	public float anglePrevious;
	public float angleDelta;

	public InputGuestureRotate(int[] pFingers)
	{
		fingers = pFingers;
		positionsPrevious = new Vector3[fingers.Length];
		positionsCurrent = new Vector3[fingers.Length];
		// The check only logs an error; an instance with fewer than two fingers is still built.
		if (pFingers.Length < 2) Debug.LogError(">>> InputGuestureRotate: Not enought finger indexes. Needs 2 or more.");
	}
	
	protected override void ProcessIdle ()
	{
		base.ProcessIdle();
		bool processed = true;
		int i;
		for (i = 0; i < fingers.Length; ++i)
		{
			if (InputHelper.Tap_Down(fingers[i]))
			{
				InputHelper.Tap_Position(ref positionsCurrent[i], fingers[i]);
			}
			else
			{
				processed = false;
				break;
			}
		}
		if (processed) Start();
	}

	protected override void ProcessStarted ()
	{
		base.ProcessStarted();
		bool processed = true;
		int i;
		for (i = 0; i < fingers.Length; ++i)
		{
			positionsPrevious[i] = positionsCurrent[i];
		}
		for (i = 0; i < fingers.Length; ++i)
		{
			if (InputHelper.Tap_Down(fingers[i]))
			{
				InputHelper.Tap_Position(ref positionsCurrent[i], fingers[i]);
			}
			else
			{
				processed = false;
				break;
			}
		}
		if (processed) Update();
		else Stop();
	}

	protected override void Start ()
	{
		ProcessAngle();
		base.Start();
	}
	
	protected override void Update ()
	{
		ProcessAngle();
		base.Update();
	}

	protected void ProcessAngle ()
	{
		center = Vector3.zero;
		for (int i = 0; i < fingers.Length; ++i)
		{
			center += positionsCurrent[i];
		}
		center /= fingers.Length;
		
		anglePrevious = angleCurrent;
		// Atan2 returns radians between -π and π, so the angle jumps at ±π. The wrapped delta
		// below turns a step from 179° to -179° into 2° rather than -358°.
		angleCurrent = Mathf.Atan2(positionsCurrent[0].y - center.y, positionsCurrent[0].x - center.x);
		// DeltaAngle wraps in degrees: the radians are converted there and back.
		angleDelta = Mathf.DeltaAngle(anglePrevious * Mathf.Rad2Deg, angleCurrent * Mathf.Rad2Deg) * Mathf.Deg2Rad;
	}
}
