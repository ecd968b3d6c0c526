/*
 * Runs delayed callbacks: Add wraps an action in an item that counts frames or seconds, and
 * OOPManager.Update advances every item and then removes those that have fired. Flush drops all
 * pending items without running them, and count mirrors the list size after each change.
 */
using UnityEngine;
using System.Collections.Generic;

public class OOPItem 
{
	private bool useTicks;
	private float time;
	private float total;

	private System.Action __action;

	public bool disposable;

	public OOPItem(float pTimeOrTicks, System.Action pAction, bool pUseTicks)
	{
		this.time = 0;
		this.total = pTimeOrTicks;
		this.useTicks = pUseTicks;
		this.__action = pAction;
		this.disposable = false;
	}

	public void Update()
	{
		if (this.disposable == false) 
		{
			// Ticks add one per Update call, otherwise seconds elapse; for example, a total of 0.5
			// at 60 fps fires on about the 30th frame.
			this.time += (this.useTicks ? 1 : Time.deltaTime);

			if (this.time >= this.total)
			{
				this.__action();
				this.disposable = true;
			}
		}
	}

	public void Dispose()
	{
		this.__action = null;
	}
}

public class OOPManager
{
	static List<OOPItem> stack = new List<OOPItem>();
	static int count = 0;

	public static void Init()
	{

	}

	public static void Update()
	{
		for (int i = 0; i < OOPManager.count; i++) OOPManager.stack[i].Update();

		for (int i = 0; i < OOPManager.count; i++) 
		{
			if (OOPManager.stack[i].disposable == true) 
			{						
				OOPManager.Remove (OOPManager.stack[i]);
				// Remove shifts later items down, so the index steps back to recheck this slot.
				i--;
			}
		}
	}

	public static void Flush()
	{
		for (int i = 0; i < OOPManager.count; i++) 
		{
			OOPManager.stack[i].Dispose();
			OOPManager.stack[i] = null;							
		}
		
		OOPManager.stack.Clear();
		OOPManager.count = OOPManager.stack.Count;
	}

	public static OOPItem Add(float pTime, System.Action pAction)
	{
		return OOPManager.Add (pTime, pAction, false);
	}

	public static OOPItem Add(float pTime, System.Action pAction, bool pUseTicks)
	{
		OOPItem item = new OOPItem (pTime, pAction, pUseTicks);
		OOPManager.stack.Add (item);
		OOPManager.count = OOPManager.stack.Count;

		return item;
	}

	public static void Remove(OOPItem oItem)
	{
		oItem.Dispose ();
		OOPManager.stack.Remove (oItem);
		OOPManager.count = OOPManager.stack.Count;
	}
}
