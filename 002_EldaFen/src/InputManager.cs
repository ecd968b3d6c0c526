/*
 * Static hub that turns Unity key and touch input into callbacks on registered objects. Once Init
 * has run, Process updates keys, then colliders, then gestures, and then raises __process. Key
 * handling and the colliderWasHit reset act only on the first Process call of a frame. Colliders
 * are grouped into one InputColliderTouchStack per camera, sorted by camera depth, and
 * Collider_GetClosest raycasts them to decide which collider a finger touches. Gestures run only
 * in frames where no collider was pressed, released or canceled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InputManager
{
	public enum InputScope
	{
		Global,
		Scene
	}

	public static event Action __process;
	
	/// <summary>
	/// Once any collider event fires, colliderWasHit stays true for the rest of that frame and
	/// blocks gestures. colliderIsDown remembers whether any finger was down at the last update.
	/// </summary>
	public static bool colliderWasHit = false;
	public static bool colliderIsDown = false;
	/// <summary>
	/// The number of finger indexes polled for touches; Collider_Update only ever raises it, up to
	/// Input.touchCount.
	/// </summary>
	public static int fingersSupported = 2;

	private static bool initialized = false;
	private static int frame = 0;
	private static List<InputKey> keys = new List<InputKey>();
	private static int keysCount = 0;
	private static List<InputColliderTouchStack> colliders = new List<InputColliderTouchStack>();
	private static int collidersCount = 0;
	private static Vector3 _collider_screen_position = new Vector3();
	private static List<InputGuesture> guestures = new List<InputGuesture>();
	private static int guesturesCount = 0;

	public InputManager () { }
	
	/// <summary>
	/// Only sets the flag. Process does nothing until Init or one of the add, remove or flush
	/// methods has run.
	/// </summary>
	public static void Init ()
	{
		if (!initialized)
		{
			initialized = true;
		}
	}

	public static void Update ()
	{
	}

	public static void Process ()
	{
		if (initialized)
		{
			Keys_Update();
			Collider_Update();
			Guestures_Update();
			if (__process != null)
			{
				__process();
			}
			frame = Time.frameCount;
		}
	}

	/// <summary>
	/// Keys are removed only for the given scope, and Global removes all of them. Every collider
	/// stack is flushed and all __process subscribers are dropped whatever the scope; gestures are
	/// kept.
	/// </summary>
	public static void Flush (InputScope pScope)
	{
		Init();
		Keys_Flush(pScope);
		Collider_Flush();
		__process = null;
	}

	public static InputKey Keys_Add (KeyCode pKey, InputKey.InputKeyCallback pPressed, InputKey.InputKeyCallback pReleased)
	{
		Init();
		InputKey item = Keys_Find(pKey);
		if (item == null)
		{
			item = new InputKey(pKey);
			keys.Add(item);
		}
		
		if (pPressed != null)
		{
			// Unlike InputColliderTouchStack.Add, this does not remove a handler first, so adding
			// the same one twice subscribes it twice.
			item.__pressed += pPressed;
		}
		if (pReleased != null)
		{
			item.__released += pReleased;
		}
		keysCount = keys.Count;
		return item;
	}

	/// <summary>
	/// Only unsubscribes the handlers; the InputKey stays in the list even when none are left.
	/// </summary>
	public static void Keys_Remove (KeyCode pKey, InputKey.InputKeyCallback pPressed, InputKey.InputKeyCallback pReleased)
	{
		Init();
		InputKey item = Keys_Find(pKey);
		if (item != null)
		{
			if (pPressed != null)
			{
				item.__pressed -= pPressed;
			}
			if (pReleased != null)
			{
				item.__released -= pReleased;
			}
		}
		keysCount = keys.Count;
	}

	public static void Keys_Remove (KeyCode pKey)
	{
		Init();
		InputKey item = Keys_Find(pKey);
		if (item != null)
		{
			keys.Remove(item);
			item.Dispose();
			item = null;
		}
		keysCount = keys.Count;
	}

	public static void Keys_Remove (InputKey pKey)
	{
		Init();
		if (pKey != null)
		{
			keys.Remove(pKey);
			pKey.Dispose();
			pKey = null;
		}
		keysCount = keys.Count;
	}
	
	private static InputKey Keys_Find (KeyCode pKey)
	{
		int i;
		
		InputKey result = null;
		for (i = 0; i < keys.Count; ++i)
		{
			if (keys[i].key == pKey)
			{
				result = keys[i];
				break;
			}
		}
		return result;
	}
	
	private static void Keys_Update ()
	{
		int i;
		if (frame != Time.frameCount)
		{
			for (i = 0; i < keysCount; ++i)
			{
				if (Input.GetKeyDown(keys[i].key))
				{
					keys[i].Pressed();
				}
				if (Input.GetKeyUp(keys[i].key))
				{
					keys[i].Released();
				}
			}
		}
	}

	private static void Keys_Flush (InputScope pScope)
	{
		Init();
		for (int i = 0; i < keys.Count; ++i)
		{
			if (keys[i].scope == pScope || pScope == InputScope.Global)
			{
				Keys_Remove(keys[i]);
				// Steps back because the removal shifts the next key into slot i.
				--i;
			}
		}
	}
	
	private static void Collider_SetStack (Camera pCamera)
	{
		Init();
		InputColliderTouchStack item = Collider_FindStack(pCamera);
		if (item == null)
		{
			item = new InputColliderTouchStack(pCamera);
			colliders.Add(item);
		}
		
		colliders.Sort(InputColliderTouchStack.Compare);
		
		collidersCount = colliders.Count;
	}
	
	public static InputColliderTouch Collider_Add (Collider pCollider, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pReleased)
	{
		return Collider_Add(pCollider, pCamera, null, pReleased, null);
	}

	public static InputColliderTouch Collider_Add (Collider pCollider, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased)
	{
		return Collider_Add(pCollider, pCamera, pPressed, pReleased, null);
	}
	
	public static InputColliderTouch Collider_Add (Collider pCollider, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased, InputColliderTouch.InputColliderTouchCallback pCanceled)
	{
		Init();
		InputColliderTouchStack item = Collider_FindStack(pCamera);
		// A new camera's stack is sorted into place by depth at once, so lookups always see
		// priority order.
		if (item == null)
		{
			item = new InputColliderTouchStack(pCamera);
			colliders.Add(item);
			colliders.Sort(InputColliderTouchStack.Compare);
		}
		collidersCount = colliders.Count;

		return item.Add(pCollider, pPressed, pReleased, pCanceled);
	}
	
	private static InputColliderTouchStack Collider_FindStack (Camera pCamera)
	{
		int i;
		InputColliderTouchStack result = null;
		for (i = 0; i < collidersCount; ++i)
		{
			if (colliders[i].camera == pCamera)
			{
				result = colliders[i];
				break;
			}
		}
		return result;
	}
	
	private static void Collider_Update ()
	{
		int s, i, f;
		InputColliderTouch c = null;
		bool anyFingerDown = false;
		
		if (frame != Time.frameCount)
		{
			colliderWasHit = false;
		}
		// ==============================================================================
		
		for (f = 0; f < fingersSupported; ++f)
		{
			if (InputHelper.Tap_Pressed(f))
			{
				fingersSupported = Mathf.Max(fingersSupported, Input.touchCount);
				InputHelper.Tap_Position(ref _collider_screen_position, f);
				c = Collider_GetClosest(ref _collider_screen_position);
				
				// A collider already held by a finger is not pressed again.
				if (c != null && !c.down)
				{
					c.Pressed(f);
					colliderWasHit = true;
				}
			}
		}
		
		// ==============================================================================
		
		for (f = 0; f < fingersSupported; ++f)
		{
			if (InputHelper.Tap_Released(f))
			{
				InputHelper.Tap_Position(ref _collider_screen_position, f);
				c = Collider_GetClosest(ref _collider_screen_position);
				
				// The collider under the lifted finger is released only if that same finger
				// pressed it.
				if (c != null && c.down && c.index == f)
				{
					c.Released();
					colliderWasHit = true;
				}
				
				// Every collider still reporting down with this finger's index is then canceled,
				// which covers a finger lifted away from the collider it pressed.
				for (s = 0; s < collidersCount; ++s)
				{
					for (i = 0; i < colliders[s].colliders.Count; ++i)
					{
						if (colliders[s].colliders[i].down && colliders[s].colliders[i].index == f)
						{
							colliders[s].colliders[i].Canceled();
							colliderWasHit = true;
						}
					}
				}
			}
			
			// anyFingerDown ends true when any supported finger is still down.
			anyFingerDown = anyFingerDown || InputHelper.Tap_Down(f);
		}
		
		// ==============================================================================
		
		if (!anyFingerDown && colliderIsDown)
		{
			for (s = 0; s < collidersCount; ++s)
			{
				for (i = 0; i < colliders[s].colliders.Count; ++i)
				{
					if (colliders[s].colliders[i].down)
					{
						colliders[s].colliders[i].Canceled();
						colliderWasHit = true;
					}
				}
			}
		}
		
		// ==============================================================================
		
		colliderIsDown = anyFingerDown;
	}
	
	public static InputColliderTouch Collider_GetClosest (ref Vector3 pScreenPosition)
	{
		int j, i;
		InputColliderTouch collider = null;
		float distance = float.MaxValue;
		Ray r = new Ray();
		Camera cam = null;
		bool hit = false;
		RaycastHit hitInfo = new RaycastHit();
		
		for (j = 0; j < collidersCount; ++j)
		{
			if (colliders[j].active)
			{
				// Check for camera has been destroyed.
				if (colliders[j].camera == null)
				{
					colliders[j].Dispose();
					colliders.RemoveAt(j);
					--j;
					collidersCount = colliders.Count;
				}
				else
				{
					cam = colliders[j].camera;
					r = cam.ScreenPointToRay(pScreenPosition);
					for (i = 0; i < colliders[j].count; ++i)
					{
						if (colliders[j].colliders[i].active)
						{
							// The nearest distance found so far is used as the ray length, so only
							// closer hits replace the result and the nearest collider in the stack
							// wins.
							hit = colliders[j].colliders[i].collider.Raycast(r, out hitInfo, distance);
							if (hit)
							{
								distance = hitInfo.distance;
								collider = colliders[j].colliders[i];
							}
						}
					}
				}
			}
			// Stacks are scanned highest camera depth first, and the first stack with any hit
			// decides the result, even when a collider in a lower stack is nearer.
			if (collider != null) break;
		}
		return collider;
	}
	
	private static void Collider_Flush ()
	{
		Init();
		for (int i = 0; i < colliders.Count; ++i)
		{
			colliders[i].Flush();
			colliders[i] = null;
		}
		colliders.Clear();
		collidersCount = colliders.Count;
	}

	public static void Collider_Remove (InputColliderTouch pCollider)
	{
		Init();
		for (int i = 0; i < colliders.Count; ++i)
		{
			// Removes the entry from every stack, and disposes and drops any stack left empty.
			colliders[i].Remove(pCollider);
			if (colliders[i].colliders.Count == 0)
			{
				colliders[i].Dispose();
				colliders.RemoveAt(i);
				i--;
			}
		}
		collidersCount = colliders.Count;
	}

	public static void Guestures_Add (InputGuesture pGuesture)
	{
		Init();
		guestures.Add(pGuesture);
		guesturesCount = guestures.Count;
	}

	public static void Guestures_Remove (InputGuesture pGuesture)
	{
		Init();
		guestures.Remove(pGuesture);
		guesturesCount = guestures.Count;
	}

	private static void Guestures_Update ()
	{
		int i;
		bool processed = false;
		// Gestures run in the order they were added, and the first whose Process returns true ends
		// the loop, so at most one gesture handles a frame.
		if (!colliderWasHit)
		{
			if (guesturesCount > 0)
			{
				for (i = 0; i < guesturesCount; ++i)
				{
					processed = guestures[i].Process();
					if (processed)
					{
						break;
					}
				}
			}
		}
	}
}
