/*
 * Tweens a subject's position, rotation and scale from the inspector from-values to the to-values,
 * each with its own easing, in local or world space. Play marks which axes differ and resets the
 * working values to the from-values. Each Lerp then eases the ratio per group, moves the changing
 * axes, and writes a group back to the transform only when at least one of its axes moves. Scale
 * is always written as localScale.
 */
using UnityEngine;

public class TweenerEventedTransform : TweenerEvented {

	public GameObject subject;
	public bool local;

	public Vector3 positionFrom;
	public Vector3 positionTo;
	public TweenHelper.EaseType positionEase;

	public Vector3 rotationFrom;
	public Vector3 rotationTo;
	public TweenHelper.EaseType rotationEase;

	public Vector3 scaleFrom;
	public Vector3 scaleTo;
	public TweenHelper.EaseType scaleEase;

	private Transform _transform;
	private Vector3 _position;
	private Quaternion _rotation;
	private Vector3 _eular;
	private Vector3 _scale;

	private bool _positionX;
	private bool _positionY;
	private bool _positionZ;

	private bool _rotationX;
	private bool _rotationY;
	private bool _rotationZ;

	private bool _scaleX;
	private bool _scaleY;
	private bool _scaleZ;

	private float _positionRatio;
	private float _rotationRatio;
	private float _scaleRatio;

	private TweenHelper.EaseMethod _positionMethod;
	private TweenHelper.EaseMethod _rotationMethod;
	private TweenHelper.EaseMethod _scaleMethod;

	public override void Awake()
	{
		base.Awake();

		_transform = subject.transform;

		SetFromTransform();

		// Ease methods are indexed by the enum's integer value, so each enum value picks the array
		// entry at that index.
		_positionMethod = TweenHelper.EaseMethods[(int)positionEase];
		_rotationMethod = TweenHelper.EaseMethods[(int)rotationEase];
		_scaleMethod = TweenHelper.EaseMethods[(int)scaleEase];
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}

	private void SetFromTransform()
	{
		if (local)
		{
			_position = _transform.localPosition;
			_rotation = _transform.localRotation;
			_eular = _rotation.eulerAngles;
		}
		else
		{
			_position = _transform.position;
			_rotation = _transform.rotation;
			_eular = _rotation.eulerAngles;
		}

		_scale = _transform.localScale;
	}

	/// <summary>
	/// Writes the given values to the subject at once and keeps them as the working values;
	/// rotation goes through the Quaternion's eulerAngles.
	/// </summary>
	public void SetTransfrom(Vector3 pPosition, Vector3 pEular, Vector3 pScale)
	{
		_position = pPosition;
		_eular = pEular;
		_scale = pScale;

		_rotation.eulerAngles = _eular;

		if(local)
		{
			subject.transform.localPosition = _position;
			subject.transform.localRotation = _rotation;
		}
		else
		{
			subject.transform.position = _position;
			subject.transform.rotation = _rotation;
		}

		subject.transform.localScale = _scale;
	}

	public override void Play(float pStartRatio, float pTime)
	{
		// An axis is animated only where from and to differ. An unchanged axis keeps its
		// from-value: e.g. from (0,2,0) to (5,2,0) moves only x and holds y at 2.
		_positionX = !(positionFrom.x==positionTo.x);
		_positionY = !(positionFrom.y==positionTo.y);
		_positionZ = !(positionFrom.z==positionTo.z);
		_rotationX = !(rotationFrom.x==rotationTo.x);
		_rotationY = !(rotationFrom.y==rotationTo.y);
		_rotationZ = !(rotationFrom.z==rotationTo.z);
		_scaleX = !(scaleFrom.x==scaleTo.x);
		_scaleY = !(scaleFrom.y==scaleTo.y);
		_scaleZ = !(scaleFrom.z==scaleTo.z);

		_position = positionFrom;
		_eular = rotationFrom;
		_scale = scaleFrom;

		// The flags and start values must be ready before base.Play, because it calls Lerp with
		// the start ratio straight away.
		base.Play(pStartRatio, pTime);
	}

	public override void Lerp(float pRatio)
	{
		base.Lerp(pRatio);

		if (_positionX || _positionY || _positionZ)
		{
			// Each group eases the same raw ratio with its own method between 0 and 1.
			_positionRatio=_positionMethod(0, 1, pRatio);
		}

		if (_rotationX || _rotationY || _rotationZ)
		{
			_rotationRatio=_rotationMethod(0, 1, pRatio);
		}

		if (_scaleX || _scaleY || _scaleZ)
		{
			_scaleRatio=_scaleMethod(0, 1, pRatio);
		}

		if (_positionX)
		{
			// Interpolates from the from-value by the eased ratio: e.g. from 0 to 10 with an eased
			// ratio of 0.3 gives 3.
			_position.x = positionFrom.x + (positionTo.x - positionFrom.x)*_positionRatio;
		}

		if (_positionY)
		{
			_position.y = positionFrom.y + (positionTo.y - positionFrom.y)*_positionRatio;
		}

		if (_positionZ)
		{
			_position.z = positionFrom.z + (positionTo.z - positionFrom.z)*_positionRatio;
		}

		if (_rotationX)
		{
			// Rotation axes go through MathHelper.EulerWrap with the from and to angles and the
			// eased ratio, instead of a straight line.
			_eular.x = MathHelper.EulerWrap(rotationFrom.x, rotationTo.x, _rotationRatio);
		}

		if (_rotationY)
		{
			_eular.y = MathHelper.EulerWrap(rotationFrom.y, rotationTo.y, _rotationRatio);
		}

		if (_rotationZ)
		{
			_eular.z = MathHelper.EulerWrap(rotationFrom.z, rotationTo.z, _rotationRatio);
		}

		if (_scaleX)
		{
			_scale.x = scaleFrom.x + (scaleTo.x - scaleFrom.x)*_scaleRatio;
		}

		if (_scaleY)
		{
			_scale.y = scaleFrom.y + (scaleTo.y - scaleFrom.y)*_scaleRatio;
		}

		if (_scaleZ)
		{
			_scale.z = scaleFrom.z + (scaleTo.z - scaleFrom.z)*_scaleRatio;
		}

		// A group with no moving axis is never written, so other code can move it freely during
		// this tween.
		if (_positionX || _positionY || _positionZ)
		{
			if (local)
			{
				_transform.localPosition = _position;
			}
			else
			{
				_transform.position = _position;
			}
		}

		if (_rotationX || _rotationY || _rotationZ)
		{
			_rotation.eulerAngles = _eular;

			if (local)
			{
				_transform.localRotation = _rotation;
			}
			else
			{
				_transform.rotation = _rotation;
			}
		}

		if (_scaleX || _scaleY || _scaleZ)
		{
			_transform.localScale = _scale;
		}
	}
	
}
