/*
 * Drives one computer opponent as a loop of actions: Think picks the next one (idle wait, walk to
 * and pick up a ready fruit, throw it, or wander), starts it on the Avatar with a completion
 * callback, and that callback calls Think again. Wait, dizzy and slip are timed here in Update
 * instead, and call Think when their time runs out. Init must run before Begin, which builds the
 * ground range, starts the dispenser and sets enabled. Hits and player throws arrive through the
 * Event_ methods and may cut an action short.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
	public enum State
	{
		idle			= 0,
		thinking		= 1,
		waiting			= 2,
		moving			= 3,
		picking			= 4,
		throwing		= 5,
		slipping		= 6,
		dizzy			= 7
	}

	/// <summary>
	/// A player throw is ignored when it lands farther than DODGE_DISTANCE_MAX from the AI in x,
	/// and a dodge that would end closer than DODGE_DISTANCE_MIN to the target is mirrored across x
	/// = 0.
	/// </summary>
	private const float				DODGE_DISTANCE_MAX	= 4.0f;
	private const float				DODGE_DISTANCE_MIN	= 2.0f;

	public Transform				otherPlayer;

	private	int						index;
	[HideInInspector] public DataLevelAI	data;
	[HideInInspector] public Dispenser dispenser;
	[HideInInspector] public Avatar	avatar;
	/// <summary>
	/// This field hides the inherited Behaviour.enabled, so clearing it does not stop Unity calling
	/// Update; Update and Think check it themselves.
	/// </summary>
	[HideInInspector] public bool	enabled;
	private State					state;

	// Fruit
	private FruitController			fruitPickup;
	/// <summary>
	/// The fruit being carried, set at pickup and cleared at release; fruitPickup above is the
	/// fruit the AI is walking toward.
	/// </summary>
	public FruitController			fruit;

	// Wait/Idle
	private float					waitTime;
	private float					waitTimeTotal;

	// Dizzy
	private static readonly Range	DIZZY_TIME	= new Range(3.0f, 5.0f);
	private float					dizzyTime;
	private float					dizzyTimeTotal;

	//Slip
	private float					slipTime;
	private float					slipTimeTotal;

	// Related
	[HideInInspector]
	public GroundRange ground;
	private static readonly Vector3 PLAYER_CAMERA_OFFSET = new Vector3();
	
	private void Awake()
	{
	
	}
	
	private void Update()
	{
		// Timers advance only while enabled and unpaused, so a pause freezes the wait, dizzy and
		// slip countdowns.
		if (enabled && !GlobalReference.global.paused)
		{
			Wait_Update();
			Dizzy_Update();
			Slip_Update();
		}
	}

	public void Init(int pIndex)
	{
		index		= pIndex;
		data		= GlobalReference.data.levels.level.ai[index];
		
		avatar = GetComponent<Avatar>();
		avatar.ai = this;
		avatar.transform.Rotate(Vector3.up, 90.0f);
		avatar.transform.position = new Vector3(0.0f, 0.0f, data.depth);

		dispenser = Dispenser.Create();
		dispenser.transform.parent = GameGlobal.game.ai.transform;
		dispenser.Init(gameObject, data.dispenser);
	}

	public void Begin()
	{
		ground = new GroundRange(data.movement, data.depth, GlobalReference.data.levels.level.groundHeight, 30, GameGlobal.environment.container.ground);

		dispenser.Begin();
		
		enabled = true;

		// Starts the decision loop; every later Think comes from a finished action or timer.
		Think();
	}

	public void Halt()
	{
		Interrupt();
		avatar.Stop();
		dispenser.Halt();
		avatar.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		enabled = false;
	}

	public void Dispose()
	{
		Halt();
		dispenser.Dispose();
		dispenser = null;
		Destroy(gameObject);
	}

	private void Throw()
	{
		state = State.throwing;

		float difficultyThrowSpeedAdd = GlobalReference.data.game.diffiucltyThrowSpeedAdd[(int)GlobalReference.data.player.difficulty];
		// For example, a throwSpeed roll of 1.5 on a fruit with speed 4 plus a difficulty bonus of
		// 1 gives 7. The same value sets the animation speed and is passed to the fruit on
		// release.
		float speed = data.throwSpeed.Random() * fruit.data.speed + difficultyThrowSpeedAdd;

		avatar.Throw(speed, () =>
			{
				fruit.Throw_AI(speed);
				// Cleared at release so the Think that runs on completion looks for a new fruit.
				fruit = null;
			},
			() => 
			{
				Think();
			});
	}
	
	private void Move(float pLocation, float pSpeedMulti = 1.0f)
	{
		state = State.moving;

		avatar.Move(pLocation, pSpeedMulti,
			() => 
			{
				Think();
			});
	}

	private void PickupFruit(FruitController pFruit)
	{
		state = State.picking;
		this.fruit = pFruit;

		avatar.PickupFruit(() =>
			{
				Think();
			}
		);
	}

	private void Interrupt()
	{
		state = State.idle;
		avatar.Interrupt();
		fruitPickup = null;
	}

	private void Dodge(float pTargetX)
	{
		float distance = data.movement.distance * 0.5f;
		// For example, with movement.distance 4 the step is 2. A target left of the AI (sign -1)
		// sends it from x 1 to x 3. A target at the same x gives sign +1, so the AI steps left.
		float xPosition = (Mathf.Sign(pTargetX - avatar._transform.position.x) <= 0.0f) ? (avatar._transform.position.x + distance) : (avatar._transform.position.x - distance);
		xPosition = data.movement.Clamp(xPosition);
		
		// For example, if clamping pulls 3.5 back to 2 while the target is at 1, the gap is 1, so
		// the AI heads to -2 instead.
		if (Mathf.Abs(xPosition - pTargetX) < DODGE_DISTANCE_MIN) xPosition *= -1;

		Move(xPosition, GlobalReference.data.game.dodgeMultiplier);
	}

	private void Think()
	{
		if (enabled)
		{
			bool decisionMade = false;

			// Idle
			if (state != State.waiting && UnityEngine.Random.value < data.probabilityIdle)
			{
				Wait(data.idle.Random());
				decisionMade = true;
			}
			else if (fruit == null && fruitPickup != null)
			{
				// A pending target within 0.3 units is picked up; otherwise the AI walks on, and
				// that move's callback brings it back here.
				if (Mathf.Abs(fruitPickup.transform.position.x - avatar._transform.position.x) < 0.3f)
				{
					PickupFruit(fruitPickup);
					fruitPickup = null;
				}
				else
				{
					Move(fruitPickup.transform.position.x);
				}
				
				decisionMade = true;
			}
			else
			{
				// Throw
				if (fruit != null)
				{
					// state still holds the action that just ended. After a wait or a move the AI
					// always throws; right after a pickup it throws only on a roll, unless it
					// cannot run with fruit.
					if (!data.canRunWithFruit || state == State.waiting || state == State.moving || UnityEngine.Random.value < data.probabilityThrow)
					{
						Throw();
						decisionMade = true;
					}
				}
				// Fruit Pickup
				else if (fruit == null)
				{
					FruitController closestFruitReady = FindClosestFruit();
	
					if (closestFruitReady && closestFruitReady.IsFruitReadyToPickUp())
					{
						// justPickAndThrow skips the pickup roll.
						if (UnityEngine.Random.value < data.probabilityPickup || data.justPickAndThrow)
						{
							if (Mathf.Abs(closestFruitReady.transform.position.x - avatar._transform.position.x) < 0.3f)
							{
								PickupFruit(closestFruitReady);
								
							}
							else
							{
								fruitPickup = closestFruitReady;
								Move(closestFruitReady.transform.position.x);
							}
							decisionMade = true;
						}
					}
				}
			}

			// Move
			if (!decisionMade)
			{
				// With no decision the AI wanders to a random spot, still holding any fruit; in
				// justPickAndThrow mode it checks again after 0.2 s.
				if (data.justPickAndThrow)
				{
					Wait(0.2f);
				}
				else
				{
					Move(data.movement.Random());
				}
			}				
		}
	}

	private void Wait(float pTime)
	{
		waitTime		= 0.0f;
		waitTimeTotal	= pTime;

		avatar.Idle();
		
		state = State.waiting;
	}

	private void Wait_Update()
	{
		if (state == State.waiting)
		{
			waitTime += Time.deltaTime;

			if (waitTime >= waitTimeTotal)
			{
				Think();
			}
		}
	}

	private void Dizzy()
	{
		// Interrupt sets the state to idle first, so the check below is always true and the dizzy
		// animation replays on each hit. The timer restarts with a fresh 3 to 5 s duration.
		Interrupt();

		if (state != State.dizzy)
			avatar.Dizzy();

		dizzyTime = 0.0f;
		dizzyTimeTotal = DIZZY_TIME.Random();

		state = State.dizzy;
	}
	
	private void Dizzy_Update()
	{
		if (state == State.dizzy)
		{
			dizzyTime += Time.deltaTime;

			if (dizzyTime >= dizzyTimeTotal)
			{
				avatar.Event_Dizzy_Completed();
				avatar.Idle();
				Think();
			}
		}
	}


	public void Slip(float pTime)
	{
		Interrupt();

		state = State.slipping;

		// This second Interrupt resets the state to idle, so avatar.Slip runs on every call.
		Interrupt();

		if (state != State.slipping)
			avatar.Slip();

		slipTime = 0.0f;
		slipTimeTotal = pTime;

		state = State.slipping;
	}
	
	private void Slip_Update()
	{
		if (state == State.slipping)
		{
			slipTime += Time.deltaTime;

			if (slipTime >= slipTimeTotal)
			{
				avatar.Idle();
				Think();
			}

		}
	}

	
	private FruitController FindClosestFruit() 
	{
		float		xDelta;
		FruitController		closestFruit	= null				;
		float 		xMaxDistance	= 100				;
		Vector3		position		= transform.position;
		
		if (dispenser)
		{
			FruitController[] fruit = dispenser.GetReady();
	
			if (fruit.Length > 0) 
			{
				for (int f = 0; f < fruit.Length; f++) 
				{
					xDelta = Mathf.Abs(fruit[f].transform.position.x - position.x);
					
					// The search starts at a limit of 100, so fruit farther than 100 in x is never
					// chosen. Because the test is strict, ties keep the earlier fruit.
					if (xDelta < xMaxDistance) 
					{
						closestFruit	= fruit[f];
						xMaxDistance	= xDelta;
					}
				}
			}
		}
		return (closestFruit);
	}


	//
	//	Events
	//
	public void Event_Fruit_Hit(FruitController pFruit)
	{
		// The score uses the multiplier before the increment, so the first hit scores at the
		// current value.
		GameGlobal.hud.ScoreAdd(pFruit.data.score, GameGlobal.game.multiplier, pFruit.transform.position, pFruit.data.color);
		GameGlobal.game.multiplier++;

		GameGlobal.game.health += pFruit.data.damage;

		GameGlobal.audio.PlayClip("AI Hit", "SFX");

		if(pFruit.fruitType == Fruit.Coconut)
		{
			Dizzy();
		}
		else if (state != State.picking && state != State.throwing && state != State.dizzy && state != State.slipping && state != State.moving)
		{
			Interrupt();
			avatar.Hit(pFruit);
		}
		
		
		GameGlobal.game.statistics.Event_AI_Hit(pFruit.fruitType);
	}
	
	public void Event_Fruit_Hit_Complete()
	{
		// A hit reaction that overlapped a dizzy spell hands back to the dizzy animation, and
		// Dizzy_Update still owns the timer.
		if (state == State.dizzy)
		{
			avatar.Dizzy();
		}
		else
		{
			Think();
		}
	}

	public void Event_Player_Throw(float pTargetX)
	{
		// Only throws aimed within 4 units lead to a dodge.
		if (UnityEngine.Random.value < data.probabilityDodge)
		{
			if (state != State.dizzy && state != State.slipping && state != State.throwing && state != State.picking)
			{
				if (Mathf.Abs(pTargetX - avatar._transform.position.x) < DODGE_DISTANCE_MAX)
				{
					Dodge(pTargetX);
				}
			}
		}
	}
}
