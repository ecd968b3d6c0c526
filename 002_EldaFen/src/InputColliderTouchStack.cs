/*
 * Holds the touch-collider entries registered for one camera, with a priority taken from that
 * camera's depth. InputManager keeps one stack per camera, sorts the stacks with Compare and scans
 * them in that order for hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputColliderTouchStack
{
	public bool active;
	public float priority;
	public Camera camera;
	public List<InputColliderTouch> colliders = new List<InputColliderTouch>();
	/// <summary>
	/// count is set to colliders.Count after each change, and InputManager uses it as the loop
	/// bound when raycasting.
	/// </summary>
	public int count;
	
	public InputColliderTouchStack (Camera pCamera)
	{
		colliders = new List<InputColliderTouch>();
		camera = pCamera;
		priority = pCamera.depth;
		active = true;
	}
	
	public InputColliderTouch Add (Collider pCollider, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased, InputColliderTouch.InputColliderTouchCallback pCanceled)
	{
		InputColliderTouch item = Find(pCollider);
		if (item == null)
		{
			item = new InputColliderTouch(pCollider);
			colliders.Add(item);
			count = colliders.Count;
		}
		
		// Removing a handler before adding it keeps it from being subscribed twice when the same
		// collider is added again.
		if (pPressed != null)
		{
			item.__pressed -= pPressed;
			item.__pressed += pPressed;
		}
		if (pReleased != null)
		{
			item.__released -= pReleased;
			item.__released += pReleased;
		}
		if (pCanceled != null)
		{
			item.__canceled -= pCanceled;
			item.__canceled += pCanceled;
		}
		
		return item;
	}
	
	public void Remove (InputColliderTouch oItem)
	{
		if (colliders.Contains(oItem))
		{
			colliders.Remove(oItem);
		}
		count = colliders.Count;
	}
	
	public void Remove (Collider pCollider)
	{
		InputColliderTouch item = Find(pCollider);
		if (item != null)
		{
			colliders.Remove(item);
		}
		count = colliders.Count;
	}
	
	public InputColliderTouch Find (Collider pCollider)
	{
		int i;
		InputColliderTouch result = null;
		for (i = 0; i < colliders.Count; ++i)
		{
			if (colliders[i].collider == pCollider)
			{
				result = colliders[i];
				break;
			}
		}
		return result;
	}
	
	public void Flush ()
	{
		int i;
		for (i = 0; i < colliders.Count; ++i)
		{
			colliders[i].Dispose();
			colliders[i] = null;
		}
		colliders.Clear();
		count = colliders.Count;
	}
	
	/// <summary>
	/// After Dispose the list is null, so the stack must not be used again.
	/// </summary>
	public void Dispose ()
	{
		Flush();
		camera = null;
		colliders = null;
	}

	/// <summary>
	/// Sorts higher depth first, so a depth-1 camera's stack comes before a depth-0 one.
	/// </summary>
	public static int Compare (InputColliderTouchStack pA, InputColliderTouchStack pB)
	{
		if (pA.priority > pB.priority) return -1;
		if (pA.priority < pB.priority) return 1;
		return 0;
	}
}
