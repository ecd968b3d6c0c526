/*
 * A Tweener that also calls its inspector eventStart and eventComplete after the plain started and
 * completed callbacks.
 */
using UnityEngine;

public class TweenerEvented : Tweener {

	public EventObjectData eventStart;
	public EventObjectData eventComplete;

	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}

	protected override void Event_Started()
	{
		base.Event_Started();

		eventStart.Call();
	}

	protected override void Event_Completed()
	{
		base.Event_Completed();

		eventComplete.Call();
	}
	
}
