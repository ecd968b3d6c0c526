/*
 * Drives one fruit through its life. On Start it falls onto the ground under its dispenser and
 * waits to be picked up. Later it is thrown, and it ends by hitting a target, landing mashed or
 * splatting the camera before destroying itself. Update advances the fall, throw, shrink and ring
 * tweens, but only while the dispenser is active and the game is in Play, so every timer pauses
 * with the game. Player throws start in Throw_Player and are swept for hits against AI and
 * obstacles; AI throws start in Throw_AI, aim at the camera and splat it on arrival. fruitState
 * records the phase, and many steps branch on whether the dispenser belongs to the player or to an
 * AI.
 */
using UnityEngine;

public class FruitController : MonoBehaviour {
	/// <summary>
	/// Layer mask for the sweeps in Throw_CheckCollision and the Spread override; only layers in it
	/// can end a player throw early.
	/// </summary>
	protected const int LAYERMASK_COLLIDEABLE = 2560;

	/// <summary>
	/// A banana peel stays slippery and shrinks for SLIP_TIME seconds, but trips AI only while more
	/// than SLIP_TIME_MIN of that time is left (see OnTriggerEnter).
	/// </summary>
	private const float SLIP_TIME = 7f;
	private const float SLIP_TIME_MIN = 2f;
	private const float DAMAGE_TIME = 3f;

	//--------------------
	// Public
	//--------------------

	public enum FruitState {
		/// <summary>
		/// Idle is only the initial value, since Start moves straight to Falling; landing gives
		/// isReadyToPickUp, holding gives isPickedUp, flight gives isThrown, and the end is
		/// isSlippery for a banana peel or isDamaged otherwise.
		/// </summary>
		Idle = -1,
		Falling = 0,
		isReadyToPickUp=1,
		isPickedUp = 2,
		isThrown = 3,
		isSlippery=4,
		isDamaged = 5
	}

	public MeshRenderer fruitObj;
	public MeshRenderer mashedObj;
	public ParticleSystem particlesExplode;
	public Fruit fruitType;
	/// <summary>
	/// Resting height above the ground after the fall; doubled for player-owned fruit in Fall.
	/// </summary>
	public float bottom;
	public GameObject splat;
	public FruitShadow shadow;

	[HideInInspector]
	public Dispenser	dispencer;

	[HideInInspector]
	public FruitState State {
		get {
			return fruitState;
		}
		set {
			fruitState = value;
		}
	}

	private Transform _transform;
	private Vector3 _position;
	/// <summary>
	/// Multiplies deltaTime in Fall_Update: 1 normally, 3 after Fall_SpeedUp.
	/// </summary>
	private float fallSpeed = 1f;
	/// <summary>
	/// Dispenser slot this fruit occupies, or -1 once UnSlot has released it.
	/// </summary>
	[HideInInspector]
	public int slotIndex;
	protected SphereCollider colliderSphere;

	//use this to normalize data field references
	[HideInInspector]
	public DataFruit data;

	/// <summary>
	/// Backing field for State; it is public too, so both names read and write the same value.
	/// </summary>
	public FruitState fruitState = FruitState.Idle;

	protected bool throwing;
	protected float throwTime;
	protected float throwTimeTotal;
	private float throwHeight;

	protected Vector3 throwFrom;
	[HideInInspector]
	public Vector3 throwTo;

	/// <summary>
	/// Current and previous throw positions; the collision sweep runs from the previous one to the
	/// current one each frame.
	/// </summary>
	protected Vector3 throwPosition;
	protected Vector3 throwPositionPrevious;

	protected float throwRatioPrevious;
	
	protected Quaternion throwRotation;
	protected Vector3 throwEular;
	protected Vector3 throwAngularVelocity;

	private Vector3[] throwOffsets;
	private DataPatternXY throwPattern;

	private bool falling;
	private float fallTime;
	private float fallTimeTotal;
	private Vector3 fallFrom;
	private Vector3 fallTo;

	private float fallRatio;
	private float fallRatioPrevious;
	
	private bool shrinking;
	[HideInInspector]
	public float shrinkTime;
	[HideInInspector]
	public float shrinkTimeTotal;
	private Vector3 shrinkFrom;
	private Vector3 shrinkTo;
	private System.Action __shrink;

	private float slipStartTime;

	private float playerDistance;

	private ParticleSystem fxTrail;
	private ParticleSystem fxSplat;

	private GameObject ring;
	private Mesh ringMesh;
	private Color[] ringColors;
	
	private static readonly Range RING_ALPHA = new Range(0f, 1f);
	private static readonly Range RING_ALPHA_RANGE = new Range(0f, 3f);

	//--------------------
	// Update
	//--------------------

	protected Vector3 _collisionDirection;
	/// <summary>
	/// Reused by every sweep, so no new Ray or RaycastHit is built per frame.
	/// </summary>
	protected Ray _collisionRay = new Ray();
	protected RaycastHit _collisionHit = new RaycastHit();

	//--------------------
	// Initialization
	//--------------------

	private void Awake() {
		_transform = transform;

		colliderSphere = GetComponent<Collider>() as SphereCollider;

		// Removing the Rigidbody keeps physics from moving the fruit; its position is set directly
		// by the fall and throw tweens.
		Destroy(GetComponent<Rigidbody>());
	}

	public void Start() {
		gameObject.SetActive(true);
		mashedObj.enabled = false;
		fruitObj.enabled = true;

		playerDistance = 4f;
		Fall();

		if (dispencer.ownerType == Dispenser.OwnerType.Player) {
			// Player-owned fruit are drawn 1.7 times larger.
			transform.localScale = new Vector3(1.7f, 1.7f, 1.7f );
		}
	}

	//--------------------
	// Frame
	//--------------------

	public void Update() {
		if (dispencer.active) {
			if (GameGlobal.game.state == GameManager.State.Play) {
				// Each step checks its own flag (falling, throwing, shrinking, or an existing
				// ring) and otherwise does nothing.
				Fall_Update();

				Throw_Update();

				Shrink_Update();

				Ring_Update();
			}
		}
	}

	//--------------------
	// Collision
	//--------------------
	void OnTriggerEnter(Collider other) {
		if (fruitState == FruitState.isSlippery && fruitType == Fruit.Banana && GameGlobal.game.state == GameManager.State.Play) {
			if (other.gameObject.layer == GlobalReference.LAYER_PLAYER) {
				// Slip time left is SLIP_TIME minus time since landing minus SLIP_TIME_MIN: one
				// second after landing gives 7 - 1 - 2 = 4 seconds of slip, while after more than
				// 5 seconds the result is negative and nothing happens, though the peel lasts 7.
				float _time = SLIP_TIME - (Time.time - slipStartTime) - SLIP_TIME_MIN;
				if (_time >= 0) {
					AI ai = other.GetComponent<AI>();
					ai.Slip(_time);
				}
			}
		}
		
	}

	//--------------------
	// Dispose
	//--------------------

	void OnDestroy() {
		// Unity's bool check skips this when no dispenser was set or it is already destroyed.
		if (dispencer) {
			dispencer.Remove(this);
		}
	}

	//--------------------
	// Actions
	//--------------------

	public void Init(Dispenser pDispenser) {
		dispencer = pDispenser;
		// Data is looked up by enum value minus one, so an enum value of 1 maps to entry 0. Init
		// must run before the first frame, because Start and Update read dispencer.
		data = GlobalReference.data.fruit.fruit[(int)fruitType - 1];
	}
	
	//--------------------
	//	Explode
	//--------------------	

	public void Explode() {
		// Throw_Complete calls this for AI fruit after Splat: it hides the mesh, plays the burst,
		// removes the warning ring and destroys the fruit one second later through Smash.
		fruitState = FruitState.isDamaged;
		fruitObj.enabled = false;

		particlesExplode.Play();

		Smash(1f);

		Ring_Destroy();
	}

	//--------------------
	//	Collectable Fruit
	//--------------------	

	public bool IsFruitReadyToPickUp() {
		return fruitState == FruitState.isReadyToPickUp;
	}

	//--------------------
	//	Picking up
	//--------------------

	private void JumpToSide() {

	}

	//--------------------
	//	Throw Controller
	//--------------------


	/* Slots */



	private void UnSlot() {
		// The -1 guard means only the first call releases the slot; later calls from Throw or
		// Event_Pickup do nothing.
		if (slotIndex >= 0) {
			dispencer.Slots_Remove(slotIndex);
			slotIndex = -1;
		}
	}

	public void Splat() {
		// Bonus levels cost health directly. Normal levels splat the camera and record the hit.
		if (GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus) {
			GameGlobal.game.health -= data.damage;
			GameGlobal.game.multiplier = 1f;
		} else if (GlobalReference.data.levels.level.type == DataLevel.LevelType.Normal) {
			GameGlobal.audio.PlayClip("Player Splat", "SFX");
			GameGlobal.game.multiplier = 1f;
			GameGlobal.camera.Splat(this);
			GameGlobal.game.statistics.Event_Player_Hit(data.damage);
		}

		GameGlobal.tutorials.Wipe_Trigger(this);
	}

	/* Fall */



	private void Fall() {
		fruitState = FruitState.Falling;
		
		// AI fruit fall on the ignore-raycast layer. Player fruit double their collider radius
		// here, while AI fruit double theirs on landing in Fall_Complete, so each path doubles it
		// once.
		if (dispencer.ownerType == Dispenser.OwnerType.AI) {
			gameObject.layer = GlobalReference.LAYER_IGNORE_RAYCAST;
		} else {
			(GetComponent<Collider>() as SphereCollider).radius *= 2f;
		}
		

		fallTime = 0;
		fallTimeTotal = dispencer.data.fallTime;

		fallSpeed = 1f;

		fallFrom = _transform.position;
		fallTo = _transform.position;
		// The target is the ground height under the fruit's x plus the resting height; x and z
		// stay at the spawn point, so the fall is straight down.
		fallTo.y = dispencer.ground.GetHeight(_transform.position.x) + (dispencer.ownerType == Dispenser.OwnerType.Player ? bottom * 2f : bottom);


		falling = true;
	}

	private void Fall_Update() {
		if (falling) {
			// fallSpeed scales progress, so after Fall_SpeedUp the rest of the fall runs three
			// times as fast.
			fallTime += Time.deltaTime * fallSpeed;

			if (fallTime >= fallTimeTotal) {
				Fall_Complete();
			} else {
				Fall_Lerp(fallTime / fallTimeTotal);
			}
		}
	}

	private void Fall_Lerp(float pRatio) {
		// The BounceOut ease rises to 1 and dips back below it, so the fruit rebounds off the
		// ground before settling.
		float _ratio = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.BounceOut);
		_position = Vector3.Lerp(fallFrom, fallTo, _ratio);

		// The fall sound plays when the eased value stops rising (this step did not increase it
		// while the last one did), which marks a ground contact, or when it is exactly 1 on the
		// final snap.
		if (dispencer.ownerType == Dispenser.OwnerType.Player) {
			//did we just pass the bottom bounce?
			if ((Mathf.Sign(_ratio - fallRatio) <= 0 && Mathf.Sign(fallRatio - fallRatioPrevious) >= 0) || _ratio == 1) {
				GameGlobal.audio.PlayClip("Fruit Fall", "SFX");
			}
		}

		// Keeps the last two eased values for the peak test above.
		fallRatioPrevious = fallRatio;
		fallRatio = _ratio;

		_transform.position = _position;
	}

	private void Fall_Stop() {
		// Snapping to ratio 1 puts the fruit exactly on fallTo instead of leaving the last partial
		// step.
		Fall_Lerp(1f);
		falling = false;
	}

	public void Fall_Complete() {
		Fall_Stop();

		// A landed fruit becomes collidable, moves to the fruit layer and can be picked up.
		GetComponent<Collider>().enabled = true;

		fruitState = FruitState.isReadyToPickUp;
		if (dispencer.ownerType == Dispenser.OwnerType.AI) {
			(GetComponent<Collider>() as SphereCollider).radius *= 2f;
		}
		gameObject.layer = GlobalReference.LAYER_FRUIT;

		GameGlobal.tutorials.Swipe_Trigger(this);
	}

	public void Fall_SpeedUp() {
		fallSpeed = 3f;
	}

	/* Shrink */

	void Shrink(float pTime, System.Action pCallback = null) {
		shrinkTimeTotal = pTime;
		__shrink = pCallback;
		shrinkTime	= 0;
		shrinkFrom	= _transform.localScale;
		// Scales down to a tiny non-zero size; the callback then disposes the object.
		shrinkTo	= new Vector3(0.0001f, 0.0001f, 0.0001f);
		shrinking	= true;
	}

	void Shrink_Update() {
		if (shrinking) {
			shrinkTime += Time.deltaTime;

			if (shrinkTime >= shrinkTimeTotal) {
				// The last step is forced to ratio 1, so the final scale is exact before the
				// callback runs.
				Shrink_Lerp(1f);
				Shrink_Complete();
			} else {
				Shrink_Lerp(shrinkTime / shrinkTimeTotal);
			}
		}
	}

	void Shrink_Lerp(float pRatio) {
		// QuadraticIn changes little at first and shrinks fastest at the end.
		float _ratio = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.QuadraticIn);
		_transform.localScale = Vector3.Lerp(shrinkFrom, shrinkTo, _ratio);
	}

	void Shrink_Stop() {
		shrinking = false;
	}

	void Shrink_Complete() {
		Shrink_Stop();
		if (__shrink != null) {
			__shrink();
		}
	}

	/* Throw Player Controlled */

	public void Throw_Player(Vector3 pTarget, float pTime) {
		GameGlobal.game.ai.Event_Player_Throw(pTarget.x);

		(GetComponent<Collider>() as SphereCollider).radius *= 1f;

		Particles_Trail();

		DataGamePlayer _player = GlobalReference.data.game.player;

		// pTime is the swipe duration. swipeTime.Ratio turns it into one ratio that selects the
		// flight time, arc height and extra distance from the player data ranges.
		float _timeClamp = _player.swipeTime.Ratio(pTime);
		float _distanceAdd = _player.distanceAdd.Lerp(_player.distanceAddRatio.Ratio(_timeClamp));

		// Fruit data can override this: the ratio is clamped to playerRatio, the extra distance is
		// fixed, and playerTimeAdd lengthens the flight.
		if (data.playerOverride) {
			_timeClamp = data.playerRatio.Clamp(_timeClamp);
			_distanceAdd = data.playerDistanceAdd;
		}

		// y is zeroed before normalising, so the extra distance is added horizontally.
		Vector3 _target = pTarget - transform.position;
		_target.y = 0f;
		_target.Normalize();

		throwTime		= 0;
		throwTimeTotal	= _player.time.Lerp(_timeClamp) + (data.playerOverride ? data.playerTimeAdd : 0f);
		throwHeight		= _player.height.Lerp(_timeClamp);

		throwFrom		= transform.position;
		// Example: a fruit at (0,1,0), a target at (0,0,10) and an extra distance of 2 give the
		// direction (0,0,1) and throwTo (0,0,12), beyond the point swiped at.
		throwTo			= pTarget + (_target * _distanceAdd);

		Throw();
	}

	/* Throw AI Controlled */

	public void Throw_AI(float pSpeed) {
		if (this) {
			DataLevelAI _ai = dispencer.owner.GetComponent<AI>().data;

			// The aim point is 0.8 units in front of the camera, shifted by a random x and y in
			// camera space.
			Vector3 forward = GameGlobal.camera.transform.TransformDirection(Vector3.forward);
			float randomX = _ai.throwAreaX.Random();
			float randomY = _ai.throwAreaY.Random();

			Vector3 _pos = GameGlobal.camera.transform.position + forward * 0.8f + GameGlobal.camera.transform.TransformDirection(new Vector3(randomX, randomY, 0));
			// The arc gets lower the higher randomY sits in throwAreaY.
			throwHeight = _ai.throwHeight.Random() * (1f - _ai.throwAreaY.Ratio(randomY));

			if (_ai.throwPatterns.Length > 0) {
				// Picks one named XY pattern at random, whose curves add wobble in Throw_Lerp;
				// there is none when the AI lists no patterns.
				throwPattern = GlobalReference.data.patterns.PatternsXY_FromName(_ai.throwPatterns[(int)Mathf.Floor(Random.value * _ai.throwPatterns.Length)]);
			} else {
				throwPattern = null;
			}

			// Flight time is path length over speed, with the arc counted as 1.1 times its height:
			// a distance of 10, a height of 2 and a speed of 4 give (10 + 2.2) / 4 = 3.05 seconds.
			float _distance = Vector3.Distance(transform.position, _pos) + throwHeight * 1.1f;

			throwTime		= 0;
			throwTimeTotal	= _distance / pSpeed;

			throwFrom		= transform.position;
			throwTo			= _pos;

			Ring();

			Throw();
		}
	}

	/* General */

	private void Throw() {
		// Shared start for both throw kinds. It frees the slot, detaches the fruit from its parent
		// so the world positions it is given apply, and sets a random spin of up to 300 degrees
		// per second on each axis.
		UnSlot();

		gameObject.layer	= GlobalReference.LAYER_FRUIT;

		transform.parent	= null;

		fruitState		= FruitState.isThrown;

		throwAngularVelocity = new Vector3(Random.Range(0f, 300f), Random.Range(0f, 300f), Random.Range(0f, 300f));

		throwRatioPrevious	= 0;
		// Starting throwPosition at throwFrom makes the first sweep begin at the launch point.
		throwPosition	= throwFrom;
		throwing	= true;
	}

	private void Throw_Update() {
		if (throwing) {
			throwTime += Time.deltaTime;

			if (throwTime >= throwTimeTotal) {
				Throw_Lerp(1f);
				// A hit in this last sweep has already stopped the throw.
				if (throwing) {
					Throw_Complete();
				}
			} else {
				Throw_Lerp(throwTime / throwTimeTotal);
			}
		}
	}

	protected virtual void Throw_Lerp(float pRatio) {
		throwPositionPrevious = throwPosition;

		float _ratio = pRatio;
		// The vertical offset is sin(pi * ratio) times throwHeight. It is 0 at both ends and the
		// full height at ratio 0.5, so the flight starts at throwFrom and ends at throwTo plus any
		// pattern offset.
		float _vertRatio = Mathf.Sin(Mathf.PI*pRatio);
		throwPosition = Vector3.Lerp(throwFrom, throwTo, _ratio);
		throwPosition.y += _vertRatio * throwHeight;
		
		if (throwPattern != null) {
			// Pattern curves are evaluated at the same ratio and added as offsets in x and y.
			throwPosition.x += throwPattern.x.Evaluate(_ratio);
			throwPosition.y += throwPattern.y.Evaluate(_ratio);
		}

		// Spin is applied to the mesh child only, so the root's rotation is not changed.
		fruitObj.transform.Rotate(throwAngularVelocity * Time.deltaTime);

		//apply
		_transform.position = throwPosition;

		// The collider stays off for the first 30% of an AI flight and the first 50% of a player
		// flight.
		if (dispencer.ownerType == Dispenser.OwnerType.AI) {
			GetComponent<Collider>().enabled = (pRatio > 0.3f);
		} else {
			GetComponent<Collider>().enabled = (pRatio > 0.5f);
		}

		// Only player throws are swept for hits; AI fruit end through Throw_Complete.
		if (dispencer.ownerType == Dispenser.OwnerType.Player) {
			Throw_CheckCollision();
		}

		if (pRatio > 0.5f) {
			GameGlobal.tutorials.Defend_Trigger(this);
		}

		throwRatioPrevious = pRatio;
	}

	private void Throw_Stop() {
		throwing = false;
	}

	protected virtual void Throw_Complete() {
		// An AI fruit that reaches the end hits the camera, and a player fruit that gets there
		// without a sweep hit lands on the ground.
		Throw_Stop();

		if (dispencer.ownerType == Dispenser.OwnerType.AI) {
			Splat();
			Explode();
		} else if (dispencer.ownerType == Dispenser.OwnerType.Player) {
			Event_Collide_Ground();
		}
	}

	protected virtual void Throw_CheckCollision() {
		// Sweeps the collider sphere along this frame's movement, so a fast fruit still hits
		// targets it would otherwise pass between frames.
		_collisionDirection = throwPosition - throwPositionPrevious;
		float _distance = _collisionDirection.magnitude;
		_collisionDirection.Normalize();

		_collisionRay.origin = throwPositionPrevious;
		_collisionRay.direction = _collisionDirection;

		bool _isHit = Physics.SphereCast(_collisionRay, colliderSphere.radius, out _collisionHit, _distance, LAYERMASK_COLLIDEABLE);
		if (_isHit) {
			//make sure we stop
			Throw_Stop();

			//what did we hit?
			switch (_collisionHit.transform.gameObject.layer) {
			// Player-layer hits are AI targets, handled by Event_Collide_AI; a hit on any other
			// layer in the mask stops the flight with no event.
			case GlobalReference.LAYER_PLAYER:
				Event_Collide_AI(_collisionHit.transform.gameObject);
				break;
			case GlobalReference.LAYER_OBSTACLES:
				Event_Collide_Obstacle(_collisionHit.transform.gameObject);
				break;
			}
		}
	}

	/* Smash */

	public void Smash() {
		Smash(0);
	}

	public void Smash(float delay) {
		// Ends the flight, trail and shadow at once and marks the fruit damaged, but Dispose runs
		// only after delay seconds.
		Throw_Stop();

		Particles_Trail_Destroy();

		if (shadow != null) {
			shadow.Dispose();
			shadow = null;
		}

		fruitState = FruitState.isDamaged;

		GlobalReference.global.Wait(delay, () => {
			Dispose();
		});
	}

	private void RandomSound() {
		GetComponent<AudioSource>().volume = Random.Range(0.9f, 1f);
		GetComponent<AudioSource>().pitch = Random.Range(0.85f, 1.15f);
	}

	/* Reset */
	protected virtual void Dispose() {
		// The Unity bool check skips Destroy if the object is already gone.
		Throw_Stop();

		if (this) {
			Destroy(gameObject);
		}
	}

	//--------------------
	//	Particles
	//--------------------	

	protected void Particles_Trail() {
		// Loads the trail prefab and attaches a copy at the fruit's origin, so it follows the
		// flight.
		GameObject _oPrefab = Resources.Load("FruitFXTrail", typeof(GameObject)) as GameObject;
		GameObject _oFX = Instantiate(_oPrefab);
		_oFX.transform.parent = transform;
		_oFX.transform.localPosition = Vector3.zero;
		fxTrail = _oFX.GetComponent<ParticleSystem>();
	}
	
	protected void Particles_Trail_Destroy() {
		if (fxTrail != null) {
			// Only emission stops; the trail object is a child of the fruit and is destroyed with
			// it.
			fxTrail.Stop();
			fxTrail.enableEmission = false;
		}
	}

	public void Particles_Explode() {
		// Only player fruit spawn this world-space burst, which is destroyed after 2 seconds.
		if (dispencer.ownerType == Dispenser.OwnerType.Player) {
			GameObject _oPrefab = Resources.Load("FruitFXExplode", typeof(GameObject)) as GameObject;
			GameObject _oObject = Instantiate(_oPrefab);
			_oObject.SetActive(true);
			_oObject.transform.position = transform.position;

			GlobalReference.global.Wait(2f, () => {
				if (this != null && _oObject != null) {
					Destroy(_oObject);
				}
			});
		}
	}

	//--------------------
	// Ring
	//--------------------

	private void Ring() {
		// Warning ring for AI throws, parented at the mesh's local position so it travels with the
		// fruit.
		GameObject _oPrefab = Resources.Load("FruitFXRing", typeof(GameObject)) as GameObject;				
		ring = Instantiate(_oPrefab, transform.position, Quaternion.identity);
		ring.transform.parent = transform;
		ring.transform.localPosition = fruitObj.transform.localPosition;

		ringMesh = ring.GetComponentInChildren<MeshFilter>().mesh;
		// It is hidden during the Wipe tutorial but still created, so Ring_Update keeps writing
		// its colours.
		if (GameGlobal.tutorials.active && GameGlobal.tutorials.type == TutorialManager.Type.Wipe) {
			ring.SetActive(false);
		} 
		
		// Four vertex colours in the fruit's ring colour, starting fully transparent.
		ringColors = new Color[4];
		for (int i = 0; i < ringColors.Length; i++) {
			ringColors[i] = data.colorRing;
			ringColors[i].a = 0;
		}

		ringMesh.colors = ringColors;
	}

	private void Ring_Update() {
		if (dispencer.ownerType == Dispenser.OwnerType.AI) {
			if (ring) {
				// Alpha follows how far the fruit has moved in z from throwFrom: the distance is
				// mapped through RING_ALPHA_RANGE (0 to 3) to a ratio, then to an alpha in
				// RING_ALPHA.
				float _distance = Mathf.Abs(_transform.position.z - throwFrom.z);

				float ratio = RING_ALPHA_RANGE.Ratio(_distance); 
				float alpha = RING_ALPHA.Lerp(ratio);
				for (int i = 0; i < ringColors.Length; i++) {
					ringColors[i].a = alpha;
				}

				// Mesh.colors returns a copy, so the edited array must be assigned again for the
				// change to show.
				ringMesh.colors = ringColors;
			}
		}
	}

	private void Ring_Destroy() {
		if (ring != null) {
			Destroy(ring);
			ring = null;
		}
	}

	//--------------------
	// Event Triggers
	//--------------------	

	protected virtual void Event_Collide_Ground() {
		fruitObj.enabled = false;

		Particles_Trail_Destroy();

		if (shadow) {
			shadow.Dispose();
		}
		shadow = null;

		// A banana peel keeps its collider at half radius so OnTriggerEnter can trip AI. It lies
		// flat with a random yaw at local height 0 and stays slippery while shrinking over
		// SLIP_TIME, then disposes.
		if (fruitType == Fruit.Banana) {
			colliderSphere.radius *= 0.5f;

			transform.localEulerAngles = new Vector3(0f, Random.Range(0f, 360f), 0f);
			transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
			
			mashedObj.enabled = true;
			
			if (particlesExplode) {
				particlesExplode.Play();
			}

			slipStartTime = Time.time;

			fruitState = FruitState.isSlippery;
			Shrink(SLIP_TIME, () => {
				Dispose();
			});
		} else if (fruitType == Fruit.Grape || fruitType == Fruit.Pomgranate) {
			GetComponent<Collider>().enabled = false;

			Dispose();
		} else {
			// Other fruit lose their collider, show the mashed mesh and shrink away over
			// DAMAGE_TIME.
			GetComponent<Collider>().enabled = false;
			
			transform.localEulerAngles = new Vector3(0f, Random.Range(0f, 360f), 0f);
			transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
			
			mashedObj.enabled = true;
			
			if (particlesExplode) {
				particlesExplode.Play();
			}

			fruitState = FruitState.isDamaged;
			Shrink(DAMAGE_TIME, () => {
				Dispose();
			});
		}

		// Every ground landing counts as a player miss.
		GameGlobal.game.statistics.Event_Player_Miss();

		GameGlobal.tutorials.Swipe_Trigger_Complete(false);
	}

	protected virtual void Event_Collide_AI(GameObject pAI) {
		fruitObj.gameObject.SetActive(false);
		GetComponent<Collider>().enabled = false;

		// The AI's handler receives this fruit before it is smashed one second later.
		AI _aTarget = pAI.GetComponent<AI>();
		_aTarget.Event_Fruit_Hit(this);

		particlesExplode.Play();

		Smash(1f);
		
		GameGlobal.tutorials.Swipe_Trigger_Complete(true);
	}

	protected virtual void Event_Collide_Obstacle(GameObject pObstacle) {
		fruitObj.enabled = false;
		GetComponent<Collider>().enabled = false;
		
		// Plays the obstacle's own animation if it has one.
		if (pObstacle.GetComponent<Animation>()) {
			pObstacle.GetComponent<Animation>().Play();
		}
		
		fruitObj.enabled = false;

		particlesExplode.Play();

		Smash(1f);

		GameGlobal.game.statistics.Event_Player_Miss();

		GameGlobal.tutorials.Swipe_Trigger_Complete(false);
	}

	public void Event_Pickup(Transform fruitJoint) {
		UnSlot();

		GameGlobal.tutorials.Defend_Trigger_Collected(this);
		GameGlobal.tutorials.Wipe_Trigger_Collected(this);

		// Attached to the joint at its origin; isPickedUp keeps IsFruitReadyToPickUp false.
		transform.parent = fruitJoint;
		transform.localPosition = Vector3.zero;	
		fruitState = FruitState.isPickedUp;

		gameObject.layer = GlobalReference.LAYER_IGNORE_RAYCAST;	//<--- prevents it from hitting our woman after its been picked up
	}
}
