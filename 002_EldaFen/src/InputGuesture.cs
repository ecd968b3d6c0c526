/*
 * Base for gesture recognisers polled through Process: while active, it sends each call to an idle
 * or started handler that subclasses override, and those handlers call Start, Update and Stop to
 * switch state and raise the matching events.
 */
using UnityEngine;

public class InputGuesture
{
	public delegate void InputGuestureCallback(InputGuesture pGuesture);

	public enum State
	{
		Idle,
		Started
	}
	
	public bool active = false;
	public State state = State.Idle;

	public event InputGuestureCallback __start = null;
	public event InputGuestureCallback __stop = null;
	public event InputGuestureCallback __update = null;

	public InputGuesture()
	{
		this.active = false;
		this.state = State.Idle;
	}

	public virtual bool Process()
	{
		if (this.active) 
		{
			switch (this.state) 
			{
				case State.Idle:
					this.ProcessIdle ();
					break;
				case State.Started:
					this.ProcessStarted ();
					break;
			}

		}

		// Reads the state after dispatch, so a Stop during this call makes the result false; an
		// inactive gesture keeps whatever state it last had.
		return (this.state != State.Idle);
	}

	protected virtual void ProcessIdle ()
	{

	}

	protected virtual void ProcessStarted ()
	{

	}

	protected virtual void Start ()
	{
		this.state = State.Started;

		if (this.__start != null) this.__start (this);
	}

	protected virtual void Update ()
	{
		if (this.__update != null) this.__update (this);
	}

	protected virtual void Stop ()
	{
		this.state = State.Idle;

		if (this.__stop != null) this.__stop (this);
	}

	public virtual void Dispose ()
	{
		this.__start = null;
		this.__update = null;
		this.__stop = null;
	}
}
