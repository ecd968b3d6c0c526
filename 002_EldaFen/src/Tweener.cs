/*
 * Advances a 0-to-1 ratio over timeTotal seconds in Update and passes it to the virtual Lerp that
 * subclasses override, firing the optional started and completed callbacks.
 */
using UnityEngine;

public class Tweener : MonoBehaviour {

	public string name;
	public bool playOnStart;
	[HideInInspector]
	public bool active;
	public float timeTotal = 1;
	[HideInInspector]
	public float time;
	[HideInInspector]
	public float ratio;

	[HideInInspector]
	public System.Action __started;
	[HideInInspector]
	public System.Action __completed;

	public virtual void Awake()
	{
	}
	

	public virtual void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}
	
	public virtual void Update()
	{
		if (active)
		{
			time+=Time.deltaTime;
			// active is cleared before the completion callback, so the callback can start a new
			// Play. With timeTotal 0, the first Update finishes at once.
			if (time>=timeTotal)
			{
				Lerp(1);
				active = false;
				Event_Completed();
			}
			else
			{
				Lerp(time/timeTotal);
			}
		}
	}

	public virtual void Play()
	{
		Play(0, timeTotal);
	}

	public virtual void Play(float pStartRatio, float pTime)
	{
		timeTotal = pTime;

		// For example, Play(0.5, 2) starts at time 1, halfway through.
		time = pStartRatio*timeTotal;
		Lerp(pStartRatio);
		active = true;

		Event_Started();
	}

	public virtual void Lerp(float pRatio)
	{
		ratio = pRatio;
	}

	protected virtual void Event_Started()
	{
		if (__started!=null)
		{
			__started();
		}
	}

	protected virtual void Event_Completed()
	{
		if (__completed!=null)
		{
			__completed();
		}
	}
	
}
