/*
 * Moves and animates one character along x for its AI. Move first turns toward the target side,
 * walks for a time set by distance and speed, then turns back to 180°, and the AI's callback runs
 * only after that last turn. Turns and walks advance in Update only while the owning AI is enabled
 * and the game is unpaused. Pickup and throw turn to 180° when needed and play animations whose
 * events (Event_Pickup_Completed, Event_Throw_Released and so on) run the one-shot callbacks
 * stored here. Interrupt drops all pending callbacks.
 */
using UnityEngine;

public class Avatar : MonoBehaviour
{
	public enum State
	{
		Idle				= 0,
		Moving				= 1,
		Turning				= 2
	}

	public const string CHARACTER_PATH			= "Characters/Game/";
	
	private const float SPEED_PICKUP			= 2.0f;

	/// <summary>
	/// The run animation plays at 0.5 times the x speed and the walk at 1.8 times it; the switch
	/// happens at 0.8 units per second.
	/// </summary>
	private const float MOVE_ANIMATION_RUN 		= 0.5f;
	private const float MOVE_ANIMATION_WALK 	= 1.8f;

	// Distances per second
	private const float MOVE_SPEED_WALK_TO_RUN 	= 0.8f;

	public enum MoveState
	{
		Walking				= 0,
		Running				= 1
	}

	public string animationIntro;
	public Transform head;
	public Transform hand;
	public GameObject dizzyAsset;

	[HideInInspector]
	public AI					ai;
	[HideInInspector]
	public bool					active				= true;

	private State				state;
	[HideInInspector]
	public Transform			_transform;
	private Vector3				_position;
	private Quaternion			_rotation;
	private Vector3				_euler;
	private CharacterController	controller; 
	[HideInInspector]
	public AvatarAnimations		animations;
	private Material			material;

	// Move

	private AnimationState		animationWalk;
	private AnimationState		animationRun; 
	private float				moveFrom;
	private float				moveTo;
	private float				moveTime;
	private float				moveTimeTotal;
	private float				moveSpeedCurrent;
	/// <summary>
	/// Set by Move to the closing turn to 180°, which then calls the AI's callback.
	/// </summary>
	private System.Action		__move;
	private MoveState			moveState;
	// Turn
	
	private float				turnFrom;
	private float				turnTo;
	private float				turnTime;
	private float				turnTimeTotal;
	private System.Action		__turn;

	// Pickup
	private System.Action		__pickup;
	
	// Throw
	private System.Action		__throwReleased;
	private System.Action		__throwCompleted;

	private void Awake()
	{
		if (active)
		{
			_transform		= transform;
			controller		= GetComponent<CharacterController>();
			material		= GetComponentInChildren<SkinnedMeshRenderer>().material;
			
			material.SetFloat("_Alpha", 1.0f);
			
			animations		= GetComponentInChildren<AvatarAnimations>();
			animations.Init(this);
			
			dizzyAsset.SetActive(false);
		}
	}
	
	private void Start()
	{
		if (active)
		{
			// This is a global physics setting: it stops collisions between layers 9 and 8 for
			// every object, not just this one.
			Physics.IgnoreLayerCollision(9, 8);

			Events_Set();
		}
	}

	private void Update()
	{
		if (!GlobalReference.global.paused)
		{
			if (active && ai && ai.enabled)
			{
				Move_Update();
				Turn_Update();
			}
		}
	}
	
	private void OnDestroy()
	{
		Events_Clear();
	}
	
	public void Idle()
	{
		state = State.Idle;
		animations.Idle();
	}

	public void Hit(FruitController pFruit)
	{
		// With forward exactly -x the Right hit variant plays; any other facing plays Normal.
		if(controller.transform.forward == Vector3.right)
		{
			animations.Hit(AvatarAnimations.HitType.Normal);
		}
		else if(controller.transform.forward == Vector3.left)
		{
			animations.Hit(AvatarAnimations.HitType.Right);
		}
		else
		{
			animations.Hit(AvatarAnimations.HitType.Normal);
		}
	}

	public void Dizzy()
	{
		state = State.Idle;
		dizzyAsset.SetActive(true);
		dizzyAsset.GetComponent<Animation>().Play();
		animations.Dizzy();
	}

	public void Slip()
	{
		state = State.Idle;
		animations.Slip();
	}
	
	public void Interrupt()
	{
		// Clearing the callbacks makes later animation events and finished tweens do nothing, so
		// an interrupted action never calls back into the AI.
		__throwReleased		= null;
		__throwCompleted	= null;
		__move				= null;
		__pickup			= null;
		__turn				= null;
		Idle();
	}
	
	public void Alpha(float pValue)
	{
		material.SetFloat("_Alpha", pValue);
	}

	public void Stop()
	{
		animations.Stop();
	}
	
	//
	// Move
	//
	public void Move(float pPosition, float pSpeedMulti, System.Action pCallback)
	{
		float xDelta = pPosition - _transform.position.x;
		// A target at or left of the current x turns to 270, and one to the right turns to 90.
		// Mathf.Sign(0) is +1, so zero distance picks 90.
		float xAngle = (Mathf.Sign(xDelta) <= 0.0f) ? 270 : 90;
		
		Turn(xAngle, pSpeedMulti, () =>
		{
			__move = () =>
			{
				Turn(180.0f, pSpeedMulti, pCallback);
			};

			moveFrom		= _transform.position.x;
			moveTo			= pPosition;

			xDelta			= Mathf.Abs(pPosition - _transform.position.x);

			float difficultyMoveSpeedAdd = GlobalReference.data.game.diffiucltyMoveSpeedAdd[(int)GlobalReference.data.player.difficulty];
			float speed = ai.data.speedMove.Random() * pSpeedMulti + difficultyMoveSpeedAdd;

			moveTime		= 0.0f;
			// For example, 3 units at speed 1.5 takes 2 s. A zero distance gives 0 s and ends on
			// the next update.
			moveTimeTotal	= xDelta / speed;

			animationWalk	= animations.Walk();
			moveState		= MoveState.Walking;
			
			state			= State.Moving;
		}
		);
	}

	private void Move_Update()
	{
		if (state == State.Moving)
		{
			moveTime += Time.deltaTime;

			if (moveTime >= moveTimeTotal)
			{
				Move_Lerp(1.0f);

				// Idle runs before the callback so the callback can start a new turn that sets the
				// state again.
				Idle();

				if (__move != null)
				{
					// Copied and cleared first, so the callback may store a new __move without it
					// being wiped.
					System.Action __callback = __move;
					__move = null;
					__callback();
				}
				
			}
			else
			{
				Move_Lerp(moveTime / moveTimeTotal);
			}
		}
	}

	private void Move_Lerp(float pRatio)
	{
		// X Position
		float ratio = GlobalReference.data.patterns.aiRun.Evaluate(pRatio);
		// The time ratio is reshaped by the aiRun curve before the lerp, so speed varies along the
		// walk.
		_position = _transform.position;
		float previousXPosition = _position.x;
		_position.x = Mathf.Lerp(moveFrom, moveTo, ratio);
		_position.y = ai.ground.GetHeight(_position.x) + 0.04f; // Bump it up a little bit
		_transform.position = _position;

		// Animation
		float speed = (Mathf.Abs(_position.x - previousXPosition) / Time.deltaTime);

		if(speed >= MOVE_SPEED_WALK_TO_RUN)
		{
			if (moveState != MoveState.Running)
			{
				moveState = MoveState.Running;
				animationRun = animations.Run();
			}
			
			animationRun.speed = speed * MOVE_ANIMATION_RUN;
		}
		else
		{
			if (moveState != MoveState.Walking)
			{
				moveState = MoveState.Walking;
				animationWalk = animations.Walk();
			}
			
			animationWalk.speed = (speed * MOVE_ANIMATION_WALK);
		}
	}
	
	//
	// Turn
	//
	private void Turn(float pAngle, float pSpeedMulti, System.Action pCallback)
	{
		__turn			= pCallback;
		
		turnFrom 		= _transform.rotation.eulerAngles.y;
		turnTo 			= pAngle;

		float degrees	= Mathf.Abs(Mathf.DeltaAngle(turnFrom, turnTo));
		float speed		= ai.data.speedTurn.Random() * pSpeedMulti;
		turnTime 		= 0.0f;
		// For example, a 90° turn at 180° per second takes 0.5 s. DeltaAngle takes the short way
		// round.
		turnTimeTotal	= degrees / speed;

		animationWalk	= animations.Walk();
		// The walk pose is almost frozen until Turn_Lerp scales it by angular speed times 0.005.
		animationWalk.speed = 0.001f;

		state			= State.Turning;
	}

	private void Turn_Update()
	{
		if (state == State.Turning)
		{
			turnTime += Time.deltaTime;

			if (turnTime >= turnTimeTotal)
			{
				Turn_Lerp(1.0f);

				Idle();

				if (__turn != null)
				{
					System.Action __callback = __turn;
					__turn = null;
					__callback();
				}
				
			}
			else
			{
				Turn_Lerp(turnTime / turnTimeTotal);
			}
		}
	}
	
	private void Turn_Lerp(float pRatio)
	{
		float previousAngle			= _transform.rotation.eulerAngles.y;
		float ratio					= TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.QuadraticInOut);

		_rotation					= _transform.rotation;
		_euler						= _rotation.eulerAngles;
		_euler.y					= Mathf.LerpAngle(turnFrom, turnTo, ratio);
		_rotation.eulerAngles		= _euler;
		_transform.rotation			= _rotation;

		float speed 				= (Mathf.Abs(Mathf.DeltaAngle(previousAngle, _euler.y)) / Time.deltaTime);

		animationWalk.speed			= (speed * 0.005f);
	}



	//
	// Pickup
	//
	
	public void PickupFruit(System.Action pCallback)
	{
		__pickup = pCallback;

		// Face the leader
		if (Mathf.Abs(Mathf.DeltaAngle(_transform.rotation.eulerAngles.y, 180.0f)) > 5.0f)
		{
			Turn(180.0f, 1.0f, () =>
			{
				// Fruit of weight 4 or more uses the heavy pickup. The speed is 2 / weight ×
				// speedPickup, so weight 2 with speedPickup 1 plays at 1.0.
				animations.Pickup(ai.fruit.data.weight >= 4.0f, 1.0f / ai.fruit.data.weight * 2.0f * ai.data.speedPickup);
			});
		}
		else
		{
			animations.Pickup(ai.fruit.data.weight >= 4.0f, 1.0f / ai.fruit.data.weight * 2.0f * ai.data.speedPickup);
		}
	}

	//
	// Throw
	//
	public void Throw(float pSpeed, System.Action pReleased, System.Action pCompleted)
	{
		__throwReleased		= pReleased;
		__throwCompleted	= pCompleted;

		// Face the opponents
		if (Mathf.Abs(Mathf.DeltaAngle(_transform.rotation.eulerAngles.y, 180.0f)) > 5.0f)
		{
			Turn(180f, 1.0f, () =>
			{
				// The throw animation runs at a fifth of the throw speed; its release event hands
				// the fruit over.
				animations.Throw(pSpeed * 0.2f);
			});
		}
		else
		{
			animations.Throw(pSpeed * 0.2f);
		}
	}
	
	//
	//	Events
	//
	private void Events_Set()
	{

	}
	
	private void Events_Clear()
	{

	}
	
	public void Event_Dizzy_Completed()
	{
		dizzyAsset.SetActive(false);
	}

	public void Event_Pickup_Completed()
	{
		// Copied and cleared before the call, so a callback that starts a new pickup keeps its own
		// handler.
		System.Action __callback = __pickup;
		__pickup = null;
		
		if (__callback != null)
			__callback();
	}

	public void Event_Pickup_Collected()
	{
		if (ai.fruit)
		{
			ai.fruit.Event_Pickup(hand);
		}
	}

	public void Event_Drink_Completed()
	{
		
	}

	public void Event_Throw_Released()
	{
		System.Action __callback = __throwReleased;
		__throwReleased = null;
		
		if (__callback != null)
			__callback();
	}
	
	public void Event_Throw_Completed()
	{
		System.Action __callback = __throwCompleted;
		__throwCompleted = null;
		
		if (__callback != null)
			__callback();
	}

	public void Event_Hit_Completed()
	{
		ai.Event_Fruit_Hit_Complete();
	}
	
	
	
	public static Avatar Create(Character pCharacter)
	{
		// The prefab is loaded from Resources by the character enum's name under CHARACTER_PATH.
		GameObject assetPrefab	= Resources.Load(CHARACTER_PATH + pCharacter.ToString()) as GameObject;
		GameObject assetObj		= Instantiate(assetPrefab);
		
		return assetObj.GetComponent<Avatar>();
	}
}
