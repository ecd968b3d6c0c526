/*
 * Moves a handle along a line in its parent's local space, from its start position to start plus
 * offset, and reports where it sits on that line as a ratio from 0 to 1. Set places the handle
 * directly from a ratio. Update projects the finger onto the line while the collider is held. Both
 * raise __dragging with the new ratio. eventStart fires on press, and eventEnd fires on either
 * release or cancel.
 */
using System;
using UnityEngine;

public class InputColliderTouchSlider : MonoBehaviour
{
	public Camera camera;
	public Vector2 offset;

	[HideInInspector]
	public float ratio;
	
	public EventObjectData eventStart;		// Event that happens when the slider has started dragging.
	public EventObjectData eventEnd;		// Event that happens when the slider has ended dragging.

	private Vector3 _temp_position = new Vector3();
	private Vector3 _temp_offset = new Vector3();
	private Vector3 _position = new Vector3();
	
	private InputColliderTouch touch;
	private Vector3 origin;
	private Transform _transform;

	public event Action<float> __dragging;
	
	protected void Awake ()
	{
		_transform = transform;
		// origin is in parent-local space, which is the same space Update converts the finger
		// position into.
		origin = _transform.localPosition;
	}
	
	protected void Start ()
	{
		if (camera == null)
		{
			camera = UnityHelper.FindCameraUpTree(gameObject);
			camera = camera == null ? Camera.main : camera;
		}
		Input_Set();
	}
	
	protected void OnDestroy ()
	{
		Input_Clear();
	}

	public void Set (float pRatio)
	{
		ratio = pRatio;
		_position.x = origin.x + (ratio * offset.x);
		_position.y = origin.y + (ratio * offset.y);
		_position.z = origin.z;
		_transform.localPosition = _position;
		
		if (__dragging != null)
		{
			__dragging(ratio);
		}
	}

	protected void Update ()
	{
		if (touch.down)
		{
			InputHelper.Tap_Position(ref _position);
			_position.z = 0;
			_position = camera.ScreenToWorldPoint(_position);
			_position.z = 0;
			
			_position = _transform.parent.InverseTransformPoint(_position);
			
			_position.z = origin.z;
			
			_temp_position.x = _position.x - origin.x;
			_temp_position.y = _position.y - origin.y;
			_temp_position.z = 0;
			_temp_position.Normalize();
			
			_temp_offset.x = offset.x;
			_temp_offset.y = offset.y;
			_temp_offset.z = 0;
			_temp_offset.Normalize();
			
			// d*m is the finger's projection onto the line, capped at the line's length. Example:
			// offset (4,0) and a finger at (3,2) from origin give d ≈ 0.832 and m ≈ 3.606, so
			// result is (3,0) and ratio is 0.75.
			float d = Vector3.Dot(_temp_offset, _temp_position);
			float m = Mathf.Clamp(Vector3.Distance(_position, origin), 0, offset.magnitude);
			
			Range xR = new Range (0, offset.x);
			Range yR = new Range (0, offset.y);
			Vector2 result = new Vector2(xR.Clamp(_temp_offset.x * d * m), yR.Clamp(_temp_offset.y * d * m));
			
			_position.x = origin.x + result.x;
			_position.y = origin.y + result.y;
			
			ratio = result.magnitude / offset.magnitude;
			_transform.localPosition = _position;
			
			if (__dragging != null)
			{
				__dragging(ratio);
			}
		}
	}
	
	protected virtual void Input_Set ()
	{
		touch = InputManager.Collider_Add(GetComponent<Collider>(), camera, Input_Pressed, Input_Released, Input_Released);
	}
	
	protected virtual void Input_Clear ()
	{
		InputManager.Collider_Remove(touch);
	}
	
	protected virtual void Input_Pressed ()
	{
		if (eventStart != null)
		{
			eventStart.Call();
		}
	}
	
	protected virtual void Input_Released ()
	{
		if (eventEnd != null)
		{
			eventEnd.Call();
		}
	}
}
