/*
 * Lets the player drag a target object by touching this object's collider, optionally clamped to
 * ranges around the target's start point, then after release lets it coast with friction and
 * spring back into range. Input_Pressed records the offset between finger and target. Update moves
 * the target each frame while the touch is down and logs each frame's movement. Input_Released
 * turns that log into a velocity and sets resetting, so ResetUpdate runs on each following frame.
 * With cascadeToButtons, the press is also passed to the nearest other collider under the finger,
 * which gets Released for a short tap and Canceled otherwise.
 */
using UnityEngine;

public class InputColliderTouchDragger : MonoBehaviour
{
	/// <summary>
	/// One movement sample: the world-space distance the target moved in one frame and that frame's
	/// duration in seconds.
	/// </summary>
	public struct DragVelocity
	{
		public Vector3 delta;
		public float time;

		public DragVelocity (Vector3 pDelta, float pTime)
		{
			delta = pDelta;
			time = pTime;
		}
	}

	private const float MOVE_THRESHOLD = 0.1f;
	private const float TIME_THRESHOLD = 0.1f;
	private const float VELOCITY_THRESHOLD = 0.1f;
	private const float ELASTICITY_THRESHOLD = 0.05f;
	/// <summary>
	/// Only the 20 newest samples are kept, and Velocities_Process stops summing once the samples
	/// it has added cover 0.5 seconds.
	/// </summary>
	private const int VELOCITY_MAX_COUNT = 20;
	private const float VELOCITY_MAX_TIME = 0.5f;

	public bool cascadeToButtons = true;
	public bool active = true;
	
	public Camera camera;
	public bool findCamera;
	
	public GameObject target;
	public Range rangeX;
	public Range rangeY;
	public bool clampX;
	public bool clampY;
	public bool slideX;
	public bool slideY;
	public bool elasticX;
	public bool elasticY;
	public float moveThreshold = MOVE_THRESHOLD;
	public float timeThreshold = TIME_THRESHOLD;
	public float friction;
	public float elasticity;
	public float velocityThreshold = VELOCITY_THRESHOLD;
	public float elasticityThreshold = ELASTICITY_THRESHOLD;
	
	private InputColliderTouch touch;
	private InputColliderTouch touchCascade;
	private Vector3 _touchPosition = new Vector3();
	private Vector3 _touchPositionStart = new Vector3();
	private float touchTime;

	private Vector3 _positionStart;
	private Vector3 _position;
	private Vector3 _offset;

	/// <summary>
	/// _origin is the world-space anchor that ranges are measured from. It is rebuilt from
	/// _originLocal on each press, so it follows a parent that has moved.
	/// </summary>
	private Vector3 _origin;
	private Vector3 _originLocal;
	private Transform _transform;

	private bool resetting;
	private Vector3 velocity;
	private DragVelocity _velocity = new DragVelocity(new Vector3(), -1);
	
	private System.Collections.Generic.List<DragVelocity> velocities = new System.Collections.Generic.List<DragVelocity>();
	
	protected void Awake ()
	{
		// target must be assigned before Awake, because every later method moves _transform.
		_transform = target.transform;
	}

	protected void Start ()
	{
		_originLocal = _transform.localPosition;
		_origin = _transform.position;

		if (findCamera)
		{
			camera = UnityHelper.FindCameraUpTree(gameObject);
			// Falls back to Camera.main when no camera is found up the hierarchy.
			camera = camera == null ? Camera.main : camera;
		}

		Input_Set();
	}

	protected void OnDestroy ()
	{
		Input_Clear();
	}
	
	protected void Update ()
	{
		if (active)
		{
			if (touch.down)
			{
				touchTime += Time.deltaTime;
				InputHelper.Tap_Position(ref _touchPosition);
				_touchPosition = camera.ScreenToWorldPoint(_touchPosition);
				_position = _touchPosition - _offset;
				
				Clamp(ref _position);
				// Taking the offset again after clamping makes the target follow the finger back
				// at once after it hits a limit. Example: origin x 0, rangeX clamping x to at most
				// 2, offset 0; a finger at 3 gives position 2 and offset 1, and the finger moving
				// back to 2.5 gives 1.5.
				_offset = _touchPosition - _position;
				
				// The sample is captured before the transform moves, so its delta is this frame's
				// movement.
				Velocities_Capture();
				_transform.position = _position;
			}

			if (resetting)
			{
				ResetUpdate();
			}
		}
	}

	/// <summary>
	/// Limits apply to the offset from _origin, not to absolute coordinates, and each axis is
	/// limited only when its clamp flag is set.
	/// </summary>
	private void Clamp (ref Vector3 pPosition)
	{
		if (clampX)
		{
			pPosition.x = _origin.x + rangeX.Clamp(pPosition.x - _origin.x);
		}
		if (clampY)
		{
			pPosition.y = _origin.y + rangeY.Clamp(pPosition.y - _origin.y);
		}
	}
	
	/// <summary>
	/// Works from the target's current position each frame, and resetting ends only when both axes
	/// report finished.
	/// </summary>
	private void ResetUpdate ()
	{
		bool resetFinishedX = false;
		bool resetFinishedY = false;
		_position = _transform.position;
		
		resetFinishedX = Reset(slideX, elasticX, rangeX, 0);
		resetFinishedY = Reset(slideY, elasticY, rangeY, 1);
		
		Clamp(ref _position);

		_transform.position = _position;
		
		if (resetFinishedX && resetFinishedY)
		{
			resetting = false;
		}
	}
	
	private bool Reset (bool pSlide, bool pElastic, Range pElasticRange, int pVectorIndex)
	{
		float a;
		bool slideFinished = false;
		bool elasticFinished = false;
		
		if (pSlide)
		{
			// Per-frame damping: with friction 10 and a frame of 0.02 s, a = 1/1.2 ≈ 0.83, so a
			// speed of 5 drops to about 4.17 and the axis moves about 0.083.
			a = 1 / (1 + Time.deltaTime * friction);
			velocity[pVectorIndex] *= a;
			_position[pVectorIndex] += velocity[pVectorIndex] * Time.deltaTime;
			if (Mathf.Abs(velocity[pVectorIndex]) < velocityThreshold)
			{
				slideFinished = true;
			}
		}
		
		if (pElastic)
		{
			if (_position[pVectorIndex] - _origin[pVectorIndex] < pElasticRange.min)
			{
				// a equals -deltaTime*elasticity, so each frame removes that fraction of the
				// overshoot. Example: elasticity 5, a frame of 0.02 s and an overshoot of 1 give a
				// move of 0.1 back toward the bound.
				a = 1 - (1 + Time.deltaTime * elasticity);
				_position[pVectorIndex] += (_position[pVectorIndex] - (_origin[pVectorIndex] + pElasticRange.min)) * a;
				
				// Once the remaining overshoot is under elasticityThreshold, the axis snaps onto
				// the bound. It is marked finished on a later frame, when it tests as inside the
				// range.
				if (pElasticRange.min - (_position[pVectorIndex] - _origin[pVectorIndex]) < elasticityThreshold)
				{
					_position[pVectorIndex] = _origin[pVectorIndex] + pElasticRange.min;
				}
			}
			else if (_position[pVectorIndex] - _origin[pVectorIndex] > pElasticRange.max)
			{
				a = 1 - (1 + Time.deltaTime * elasticity);
				_position[pVectorIndex] += (_position[pVectorIndex] - (_origin[pVectorIndex] + pElasticRange.max)) * a;
				
				if (_position[pVectorIndex] - _origin[pVectorIndex] - pElasticRange.max < elasticityThreshold)
				{
					_position[pVectorIndex] = _origin[pVectorIndex] + pElasticRange.max;
				}
			}
			else
			{
				elasticFinished = true;
			}
		}
		
		// With neither slide nor elastic on, the axis counts as finished at once. Otherwise the
		// result needs both flags, and each flag is set only inside its own branch.
		if (!pSlide && !pElastic)
		{
			elasticFinished = slideFinished = true;
		}
		
		return (elasticFinished && slideFinished);
	}
	
	private void Velocities_Capture ()
	{
		_velocity.delta = _position - _transform.position;
		_velocity.time = Time.deltaTime;
		
		velocities.Insert(0, _velocity);
		if (velocities.Count > VELOCITY_MAX_COUNT)
		{
			velocities.RemoveRange(VELOCITY_MAX_COUNT, velocities.Count - VELOCITY_MAX_COUNT);
		}
	}
	
	private void Velocities_Process ()
	{
		int i;
		float t = 0;
		
		velocity = Vector3.zero;
		
		_velocity.delta = _position - _transform.position;
		_velocity.time = Time.deltaTime;

		velocities.Insert(0, _velocity);
		for (i = 0; i < velocities.Count; i++)
		{
			// Zero-movement samples are skipped, so they add no time and a pause just before
			// release does not lower the speed.
			if (velocities[i].delta.x == 0 && velocities[i].delta.y == 0 && velocities[i].delta.z == 0) continue;
			
			t += velocities[i].time;
			velocity += velocities[i].delta;
			// Samples are summed, newest first, until they cover VELOCITY_MAX_TIME seconds. Example: 10 samples
			// of 0.02 s moving 0.1 each give 1.0/0.2 = 5 units per second.
			if (t >= VELOCITY_MAX_TIME)
			{
				break;
			}
		}

		if (t > 0)
		{
			velocity = velocity / t;
		}
	}
	
	protected virtual void Input_Set ()
	{
		// Input_Released is registered for both release and cancel, so a canceled touch also
		// starts the coast.
		touch = InputManager.Collider_Add(GetComponent<Collider>(), camera, Input_Pressed, Input_Released, Input_Released);
	}
	
	protected virtual void Input_Clear ()
	{
		InputManager.Collider_Remove(touch);
	}
	
	protected virtual void Input_Pressed ()
	{
		resetting = false;
		
		_origin = _transform.parent.TransformPoint(_originLocal);
		
		InputHelper.Tap_Position(ref _touchPosition);
		_touchPosition = camera.ScreenToWorldPoint(_touchPosition);
		_touchPositionStart = _touchPosition;
		_offset = _touchPosition - _transform.position;
		touchTime = 0;
		velocities.Clear();
		
		if (cascadeToButtons)
		{
			// Switching off this object's own touch makes Collider_GetClosest skip this dragger
			// and find the collider beneath it. The cascaded press always uses finger index 0.
			touch.active = false;
			InputHelper.Tap_Position(ref _touchPosition);
			touchCascade = InputManager.Collider_GetClosest(ref _touchPosition);
			if (touchCascade != null)
			{
				touchCascade.Pressed(0);
			}
			touch.active = true;
		}
	}
	
	protected virtual void Input_Released ()
	{
		InputHelper.Tap_Position(ref _touchPosition);
		_touchPosition = camera.ScreenToWorldPoint(_touchPosition);
		_position = _touchPosition - _offset;
		Velocities_Process();
		resetting = true;
		
		if (cascadeToButtons && touchCascade != null)
		{
			// A tap counts when the finger moved less than moveThreshold world units and was held
			// for less than timeThreshold seconds. With the defaults, 0.05 units in 0.08 s
			// releases the cascaded collider, and a longer drag cancels it.
			if (Vector3.Distance(_touchPosition, _touchPositionStart) < moveThreshold && touchTime < timeThreshold)
			{
				touchCascade.Released();
			}
			else
			{
				touchCascade.Canceled();
			}
		}
	}
}
