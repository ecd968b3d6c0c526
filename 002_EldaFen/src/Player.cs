/*
 * Drives the player's side of a level: it spawns the character avatar with a bottle in its hand,
 * tweens the avatar through intro and outro sequences, and turns pointer input into fruit throws,
 * defends, fast drops and screen wipes. Game state changes arrive through the "STATE CHANGE"
 * listener, which enables input on Play, halts the dispenser on Paused and destroys everything on
 * Results. Input_Update keeps the gesture in shared fields across calls, so a press, the frames
 * held and the release form one gesture, and Input_Tap serves both defends while held and taps on
 * release.
 */
using UnityEngine;
using System.Collections.Generic;


public class Player : MonoBehaviour
{
	//Constants___________________________________________________________________________________________________________
	private const float RAYCAST_DISTANCE = 1000.0f;
	private const int LAYERMASK_ITEMS = 5120;
	private const int LAYERMASK_GROUND = 256;
	private const int LAYERMASK_PLAYER = 512;
	private const float INTRO_TIME = 2.0f;
	private const float OUTRO_TIME = 0.7f;
	/// <summary>
	/// SWIPE_AUDIO_PITCH runs from 2.0 for the shortest swipe to 0.4 for the longest, mapped
	/// through the configured swipe-time range in Input_Update.
	/// </summary>
	private static readonly Range SWIPE_TIME = new Range(0.01f, 3.0f);
	private static readonly float SWIPE_DISTANCE = 15.0f;
	private static readonly Range SWIPE_AUDIO_PITCH = new Range(2.0f, 0.4f);
	private static readonly Range SWIPE_AUDIO_PITCH_VARIANT = new Range(-0.3f, 0.3f);
	/// <summary>
	/// Resting pose of the avatar, turned 180 degrees in yaw; Avatar_Init offsets its height and
	/// Outro returns to it at ground height.
	/// </summary>
	private static readonly Vector3 AVATAR_POSITION = new Vector3(0.0f, 0.0f, -5.0f);
	private static readonly Vector3 AVATAR_EULER = new Vector3(0.0f, 180.0f, 0.0f);
	private static readonly Vector3 AVATAR_SCALE = new Vector3(2.0f, 2.0f, 2.0f);
	private static readonly Vector3 AVATAR_SCALE_OUTRO = new Vector3(1.3f, 1.3f, 1.3f);
	
	
	//Sequence Class______________________________________________________________________________________________________
	public class IntroOutro
	{
		/// <summary>
		/// Tween state: time advances toward timeTotal while IntroOutro_Lerp interpolates the
		/// from/to pairs and the alpha window; active gates updates and __complete fires once when
		/// time reaches timeTotal.
		/// </summary>
		public bool active;
		public float time;
		public float timeTotal;
		public Vector3 positionFrom;
		public Vector3 positionTo;
		public Vector3 eularFrom;
		public Vector3 eularTo;
		public Vector3 scaleFrom;
		public Vector3 scaleTo;
		/// <summary>
		/// Window of overall progress in which the alpha fade happens, for example 0.4 to 0.8 in
		/// the intro.
		/// </summary>
		public Range alphaRatio;
		public Range alphaRange;
		public System.Action __complete;
	}
	
	
	//Private Vars________________________________________________________________________________________________________
	private Vector3 _position;
	private Quaternion _rotation;
	private Vector3 _eular;
	private Vector3 _scale;
	private IntroOutro intro = new IntroOutro();
	private IntroOutro outro = new IntroOutro();
	
	
	
	//Public Vars_________________________________________________________________________________________________________
	public bool active;
	
	
	
	//Game Vars___________________________________________________________________________________________________________
	DataLevelPlayer data;
	private int layerMask;
	private RaycastHit inputHit = new RaycastHit();
	private Ray inputRay = new Ray();
	private Camera inputCamera;
	private Vector3 inputBegin;
	private Vector3 inputCurrent;
	private Vector3 inputEnd;
	private List<Vector3> inputPositions = new List<Vector3>();
	private float inputTime;
	private bool inputSwipe;
	private bool inputDefending;
	private Vector3 inputSplat;
	private Vector3 inputSplatPrevious;
	private bool inputDown;
	private float inputDownTime;
	/// <summary>
	/// Fruit captured by the current gesture; kept from the first raycast hit until release, or
	/// until Input_Tap clears it.
	/// </summary>
	private FruitController inputFruit;
	private PowerupController inputPowerUp;
	/// <summary>
	/// The trail lives at the scene root, not under this object, so Dispose destroys it separately.
	/// </summary>
	private GameObject trail;
	public Dispenser dispenser;
	private Avatar avatar;
	private GameObject fanta;
	private AudioPlayer audioWipe;
	
	
	//Awake-Start_________________________________________________________________________________________________________
	private void Awake()
	{	
		//Copy data
		this.data = GlobalReference.data.levels.level.player;
		
		// Avatar and trail are built in Awake, before Start registers the state listener.
		Avatar_Init();
		Trail_Init();
	}
	private void Start()
	{
		//Get input camera
		this.inputCamera = Camera.main;
		
		
		//Reverse layer
		this.layerMask = Player.LAYERMASK_PLAYER;
		// layerMask holds every bit except those of the player mask.
		this.layerMask = ~this.layerMask;
		
		
		//Init dispenser
		if (GlobalReference.data.levels.level.type == DataLevel.LevelType.Normal)
		{
			// Only Normal levels get a dispenser, so it stays null in other level types; Paused
			// checks for it, Dispose checks for null and Play starts it only on Normal levels.
			this.dispenser = Dispenser.Create();
			this.dispenser.transform.parent = this.transform;
			this.dispenser.Init(this.gameObject, this.data.dispenser);
		}
		
		//Events
		Events_Set();
	}
	
	
	//Unity_______________________________________________________________________________________________________________
	private void Update()
	{
		// Both sequences are stepped every frame; each does nothing unless its active flag is set.
		IntroOutro_Update(this.intro);
		IntroOutro_Update(this.outro);
	}
	private void OnGUI()
	{
		// OnGUI can run several times per frame, once per GUI event, so Input_Update may run more
		// than once in a frame.
		Input_Update();
	}
	private void LastUpdate()
	{
		Input_Update();
	}
	private void OnDisable()
	{
		// Restores the cursor whenever this component is disabled, including on destroy.
		UnityEngine.Cursor.visible = true;
	}
	private void OnDestroy()
	{
		Events_Clear();
	}
	
	
	//Clean_______________________________________________________________________________________________________________
	private void Dispose()
	{
		// The dispenser is disposed first, then the trail at the scene root and this object;
		// OnDestroy then removes the state listener.
		if (this.dispenser != null)
		{
			this.dispenser.Dispose();
			this.dispenser = null;
		}
		
		Destroy(this.trail);
		Destroy(this.gameObject);
	}
	
	
	
	
	
	
	
	//Init________________________________________________________________________________________________________________
	private void Avatar_Init()
	{
		// The character prefab is loaded by the player's chosen character; if none is found, res
		// is null and the next line throws.
		GameObject res = Resources.Load("Characters/Game/" + GlobalReference.data.player.character) as GameObject;
		
		float height = res.GetComponent<Avatar>().head.position.y;
		// The avatar's height is shifted by 1.2 minus the head height measured on the unscaled
		// prefab; for example, a head at 1.0 puts the avatar at y 0.2.
		Vector3 pos = AVATAR_POSITION + new Vector3(0.0f, 1.2f - height, 0.0f);
		
		GameObject go = Instantiate(res, pos, Quaternion.Euler(AVATAR_EULER));		
		go.transform.localScale = AVATAR_SCALE;
		go.transform.parent = this.transform;
		
		this.avatar = go.GetComponent<Avatar>();
		this.avatar.active = false;
		
		res = Resources.Load("Fanta") as GameObject;
		// The bottle is spawned at the hand, turned 52 degrees about z and parented to the hand so
		// it follows the animation; the -1 scale mirrors it on all three axes, and its texture is
		// chosen at random.
		this.fanta = Instantiate(res, this.avatar.hand.position, this.avatar.hand.rotation);
		this.fanta.transform.Rotate(new Vector3(0, 0, 52));
		this.fanta.transform.parent = this.avatar.hand;
		this.fanta.transform.localScale = new Vector3(-1, -1, -1);
		this.fanta.GetComponent<Renderer>().material.mainTexture = MyResources.instance.GetRandomBottleTexture();
		
		Debug.Log("Intro Started.");
		// Playing the intro clip at near-zero speed and sampling it poses the avatar on the clip's
		// first frame without running it; the speed is then restored so the later Play in
		// Event_Game_StateChange runs normally.
		this.avatar.animations.GetComponent<Animation>()[this.avatar.animationIntro].speed = 0.0001f;
		this.avatar.animations.GetComponent<Animation>().Play(this.avatar.animationIntro);
		this.avatar.animations.GetComponent<Animation>().Sample();
		this.avatar.animations.GetComponent<Animation>().Stop();
		this.avatar.animations.GetComponent<Animation>()[this.avatar.animationIntro].speed = 1.0f;
	}
	private void Intro()
	{
		// Over 2 seconds the avatar moves to (0,0,-7), offset +0.2 on x and y for three
		// characters, turns to zero rotation and keeps its scale, while alpha fades from 1 to 0
		// between 40 and 80 percent of the time.
		IntroOutro sequence = this.intro;
		sequence.time = 0.0f;
		sequence.timeTotal = INTRO_TIME;
		sequence.__complete = () =>
		{
			// When the intro ends the avatar is hidden and the countdown starts; Bonus levels
			// first wait for the Bonus dialog to close, and the HUD opens only when the level's
			// tutorial is not Basic.
			this.avatar.gameObject.SetActive(false);
			
			if (GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus)
			{
				Dialog d = GameGlobal.dialogs.Open("Bonus");
				d.__closed += () =>
				{
					if (GameGlobal.tutorials.Check_HUD_Intro()) GameGlobal.hud.Open();
					GameGlobal.game.State_CountDown();
				};
			}
			else
			{
				if (GameGlobal.tutorials.Check_HUD_Intro()) GameGlobal.hud.Open();
				GameGlobal.game.State_CountDown();
			}
		};
		
		sequence.positionFrom = this.avatar.transform.position;
		sequence.positionTo = new Vector3(0.0f, 0.0f, -7.0f);
		if (GlobalReference.data.player.character == Character.Lola || GlobalReference.data.player.character == Character.Maude || GlobalReference.data.player.character == Character.Todd)
		{
			sequence.positionTo.x += 0.2f;
			sequence.positionTo.y += 0.2f;
		}
		sequence.eularFrom = this.avatar.transform.rotation.eulerAngles;
		sequence.eularTo = new Vector3(0.0f, 0.0f, 0.0f);
		sequence.scaleFrom = this.avatar.transform.localScale;
		sequence.scaleTo = sequence.scaleFrom;
		sequence.alphaRange = new Range(1.0f, 0.0f);
		sequence.alphaRatio = new Range(0.4f, 0.8f);
		sequence.active = true;
	}
	public void Outro()
	{
		// Does nothing when there is no avatar.
		if (this.avatar != null)
		{
			// The avatar was hidden at the end of the intro, so it is shown again before fading
			// back in.
			this.avatar.gameObject.SetActive(true);
			
			IntroOutro sequence = this.outro;
			sequence.time = 0.0f;
			sequence.timeTotal = OUTRO_TIME;
			sequence.__complete = () =>
			{
				this.avatar.animations.Win(null);
				// Victory completes 4 seconds after the win animation starts.
				GlobalReference.global.Wait(4.0f, () =>
				{
					GameGlobal.game.State_Victory_Complete();
				});
			};
			sequence.positionFrom = this.avatar.transform.position;
			sequence.positionTo = Player.AVATAR_POSITION;
			// The target height is sampled from the ground at the resting x and z, plus 0.01 to
			// sit just above it.
			sequence.positionTo.y = GroundRange.SampleHeight(sequence.positionTo.x, sequence.positionTo.z, GameGlobal.environment.container.ground) + 0.01f;
			sequence.eularFrom = this.avatar.transform.rotation.eulerAngles;
			sequence.eularTo = Player.AVATAR_EULER;
			sequence.scaleFrom = this.avatar.transform.localScale;
			sequence.scaleTo = AVATAR_SCALE_OUTRO;
			// Alpha fades in between 30 and 80 percent of the 0.7-second outro while the avatar
			// shrinks from its current scale to 1.3.
			sequence.alphaRange = new Range(0.0f, 1.0f);
			sequence.alphaRatio = new Range(0.3f, 0.8f);
			Destroy(this.fanta);
			this.avatar.animations.Win_Idle();
			sequence.active = true;
		}
	}
	private void IntroOutro_Update(IntroOutro pSequence)
	{
		if (pSequence.active)
		{
			pSequence.time += Time.deltaTime;
			
			// On the last step time is clamped so the final lerp lands exactly on the targets, and
			// active is cleared before __complete runs, so the callback sees a finished sequence
			// and may restart one.
			if (pSequence.time >= pSequence.timeTotal)
			{
				pSequence.time = pSequence.timeTotal;
				IntroOutro_Lerp(pSequence);
				pSequence.active = false;
				
				if (pSequence.__complete != null)
					pSequence.__complete();
			}
			else
				IntroOutro_Lerp(pSequence);
		}
	}
	private void IntroOutro_Lerp(IntroOutro pSequence)
	{
		// timeTotal must be non-zero; the intro sets it to INTRO_TIME and the outro to OUTRO_TIME.
		float ratio = pSequence.time / pSequence.timeTotal;
		
		//Lerp position
		float lerpAmount = TweenHelper.Ease(0.0f, 1.0f, ratio, TweenHelper.EaseType.CubicInOut);
		// Position, rotation and scale share one CubicInOut-eased amount; Euler angles are lerped
		// per component, so a yaw of 180 going to 0 passes 90 when the eased amount is 0.5.
		this._position = Vector3.Lerp(pSequence.positionFrom, pSequence.positionTo, lerpAmount);
		this._eular = Vector3.Lerp(pSequence.eularFrom, pSequence.eularTo, lerpAmount);
		this._scale = Vector3.Lerp(pSequence.scaleFrom, pSequence.scaleTo, lerpAmount);
		this.avatar.transform.localScale = this._scale;
		this.avatar.transform.position = this._position;
		this._rotation.eulerAngles = this._eular;
		this.avatar.transform.rotation = this._rotation;
		
		//Lerp alpha
		float alphaRatio = pSequence.alphaRatio.Ratio(ratio);
		// Alpha uses the raw, uneased progress, remapped through alphaRatio and then into
		// alphaRange.
		this.avatar.Alpha(pSequence.alphaRange.Lerp(alphaRatio));
	}

	private void Trail_Init()
	{
		GameObject res = Resources.Load("Input/InputTrail_1", typeof(GameObject)) as GameObject;
		
		// The trail is created inactive and unparented.
		this.trail = Instantiate(res);
		this.trail.SetActive(false);
	}
	private void Trail_Show()
	{
		this.trail.SetActive(true);
		
		ParticleSystem part = this.trail.GetComponent<ParticleSystem>();
		if (part)
		{
			// Stopping, clearing and rewinding before Play makes each gesture start a fresh trail
			// with no particles left from the previous one.
			part.Stop(true);
			part.Clear();
			part.time = 0.0f;
			part.enableEmission = true;
			part.Play();
		}
	}
	private void Trail_Hide()
	{
		ParticleSystem part = this.trail.GetComponent<ParticleSystem>();
		if (part)
		{
			// With a particle system only emission stops, so particles already emitted can finish;
			// an object without one is just deactivated.
			part.enableEmission = false;
		}
		else
		{
			this.trail.SetActive(false);
		}
	}

	private Vector3 Calc_GetTargetFromUnit(float pUnitX, float pUnitZ, Vector3 pFrom, float pEnemyDepth)
	{
		float targetZ = pFrom.z - pEnemyDepth;
		float zTimes = pUnitX / pUnitZ;
		float targetX = pFrom.x - (zTimes * targetZ);
		return new Vector3(targetX, 0.0f, pEnemyDepth);
	}
	
	private void Input_Update()
	{
		bool release = false;
		bool click = false;
		
		// Input is ignored outside Play or while active is false, which the tutorial toggles to
		// lock the player out.
		if (GameGlobal.game.state == GameManager.State.Play && active)
		{
			//Check if splats activemode
			if (GameGlobal.camera.splatsActive)
			{
				//Just pressed
				if (InputHelper.Tap_Pressed())
				{
					// Splat positions are kept in viewport coordinates, 0 to 1 across the screen,
					// so cleaning does not depend on resolution.
					InputHelper.Tap_Position(ref this.inputSplat);
					this.inputSplat = this.inputCamera.ScreenToViewportPoint(this.inputSplat);
					this.inputSplatPrevious = this.inputSplat;
					
					// The wipe sound starts only if none is playing; it is stopped on release or
					// by Event_Wipe_Complete.
					if (this.audioWipe == null)
						this.audioWipe = GameGlobal.audio.PlayClip("Wipe 1", "SFX");
				}
				
				//Down
				if (InputHelper.Tap_Down(0))				
				{
					this.inputSplatPrevious = this.inputSplat;
					
					//Position
					InputHelper.Tap_Position(ref this.inputSplat);
					this.inputSplat = this.inputCamera.ScreenToViewportPoint(this.inputSplat);
					
					// The clean amount is viewport distance moved times frame time times 1000;
					// moving 0.1 of the screen in a 0.02 s frame gives 2.
					GameGlobal.camera.Splat_Clean(Vector3.Distance(this.inputSplat, this.inputSplatPrevious) * Time.deltaTime * RAYCAST_DISTANCE);
				}
				
				//Released
				if (InputHelper.Tap_Released())
				{
					if (this.audioWipe != null)
					{
						this.audioWipe.Stop();
						this.audioWipe = null;
					}
				}
			}
			else
			{
				//Just pressed
				if (InputHelper.Tap_Pressed())
				{
					// A new press resets the gesture, stops camera tracking until release and
					// places the trail 2 units in front of the camera under the pointer.
					this.inputSwipe = false;
					this.inputDefending = false;
					InputHelper.Tap_Position(ref this.inputBegin);
					GameGlobal.camera.tracking = false;
					this.inputDown = true;
					this.inputDownTime = Time.time;
					this.inputFruit = null;
					this.inputRay = this.inputCamera.ScreenPointToRay(this.inputBegin);
					
					this.trail.SetActive(false);
					this.inputBegin.z = 2.0f;
					this.trail.transform.position = this.inputCamera.ScreenToWorldPoint(inputBegin);
					Trail_Show();
				}
				
				//Down
				if (this.inputDown)
				{
					//Position
					InputHelper.Tap_Position(ref this.inputCurrent);
					this.inputRay = this.inputCamera.ScreenPointToRay(this.inputCurrent);
					
					// z is set to 2 only to place the trail in front of the camera, then set back
					// to 0.
					this.inputCurrent.z = 2.0f;
					this.trail.transform.position = this.inputCamera.ScreenToWorldPoint(inputCurrent);
					this.inputCurrent.z = 0.0f;
					
					//Track the first fruit collider hit until released
					if (this.inputFruit == null && this.inputPowerUp == null && Physics.Raycast(this.inputRay, out this.inputHit, Player.RAYCAST_DISTANCE, Player.LAYERMASK_ITEMS))
					{
						// GetComponent returns null for a hit that is not a fruit; the powerup is
						// looked for among the hit's children.
						this.inputFruit = this.inputHit.transform.GetComponent<FruitController>();
						this.inputPowerUp = this.inputHit.transform.GetComponentInChildren<PowerupController>();
					}
					
					//Defend thrown enemy fruit, otherwise keep only own fruit that can be grabbed
					if (this.inputFruit != null && this.inputFruit.dispencer.ownerType == Dispenser.OwnerType.AI && this.inputFruit.fruitState == FruitController.FruitState.isThrown)
					{
						// While the pointer is held over an AI fruit in flight, Input_Tap runs on
						// every update, so a defend does not wait for release.
						this.inputDefending = true;
						Input_Tap();
					}
					else
					{
						if (!(this.inputFruit != null && this.inputFruit.dispencer.ownerType == Dispenser.OwnerType.Player && this.inputFruit.fruitState != FruitController.FruitState.Falling && this.inputFruit.fruitState != FruitController.FruitState.isSlippery))
						{
							// Dropping the reference means a release with no fruit kept falls
							// through to a tap.
							this.inputFruit = null;
						}
					}
				}
				
				//Released
				if (InputHelper.Tap_Released() && this.inputDown == true)
				{
					// A release counts only if a press was seen first.
					release = true;
				}
				
				//Action
				if (release)
				{
					this.inputDown = false;
					Trail_Hide();
					GameGlobal.camera.tracking = true;
					InputHelper.Tap_Position(ref this.inputEnd);
					
					//Distance
					float swipeTime = Time.time - this.inputDownTime;
					this.inputBegin.z = this.inputEnd.z = 0.0f;
					Vector3 beginCached = this.inputCamera.ScreenToViewportPoint(this.inputBegin);
					Vector3 endCached = this.inputCamera.ScreenToViewportPoint(this.inputEnd);
					// A throw needs a player fruit ready to pick up, a swipe longer than 0.03
					// viewport units and an end higher on screen than its start, since screen y
					// grows upward; anything else becomes a tap.
					float dist = Vector3.Distance(beginCached, endCached);
					
					//If there is a fruit
					if (this.inputDefending == false && this.inputFruit != null && this.inputFruit.dispencer.ownerType == Dispenser.OwnerType.Player && this.inputFruit.fruitState == FruitController.FruitState.isReadyToPickUp && dist > 0.03f && this.inputBegin.y < this.inputEnd.y)
					{
						//Pan
						Ray rayBegin = inputCamera.ScreenPointToRay(this.inputBegin);
						Ray rayEnd = inputCamera.ScreenPointToRay(this.inputEnd);
						
						//ray analysis...
						float rayBeginDirX = rayBegin.direction.x / rayBegin.direction.y;
						// Each ray's x and z change per unit of height comes from dividing by its
						// y component, which requires rays that are not horizontal.
						float rayBeginDirZ = rayBegin.direction.z / rayBegin.direction.y;
						float rayEndDirX = rayEnd.direction.x / rayEnd.direction.y;
						float rayEndDirZ = rayEnd.direction.z / rayEnd.direction.y;

						// When a ray's z slope is negative, both of its slopes are negated
						// together, so the z slope used below is never negative.
						rayBeginDirX = Mathf.Sign(rayBeginDirZ) == Mathf.Sign(-1.0f) ? -rayBeginDirX : rayBeginDirX;
						rayEndDirX = Mathf.Sign(rayEndDirZ) == Mathf.Sign(-1.0f) ? -rayEndDirX : rayEndDirX;
						rayBeginDirZ = Mathf.Sign(rayBeginDirZ) == Mathf.Sign(-1.0f) ? -rayBeginDirZ : rayBeginDirZ;
						rayEndDirZ = Mathf.Sign(rayEndDirZ) == Mathf.Sign(-1.0f) ? -rayEndDirZ : rayEndDirZ;
						
						// The slopes are stepped by the negated camera height from each ray's
						// origin to get a press point and a release point at y 0; their normalised
						// difference is the swipe direction on the ground, with z carried in
						// dir.y.
						float yPos = this.inputCamera.transform.position.y * -1.0f;
						Vector3 beginTarget = new Vector3(rayBegin.origin.x + rayBeginDirX * yPos, 0.0f, rayBegin.origin.z + rayBeginDirZ * yPos);
						Vector3 endTarget = new Vector3(rayEnd.origin.x + rayEndDirX * yPos, 0.0f, rayEnd.origin.z + rayEndDirZ * yPos);
						
						Vector2 dir = new Vector2(endTarget.x - beginTarget.x, endTarget.z - beginTarget.z);
						dir.Normalize();
						
						// The AI code turns the unit direction into a world target from the
						// fruit's position, and the swipe time is passed on to the throw.
						Vector3 w = GameGlobal.game.ai.TargetFromUnit(dir.x, dir.y, this.inputFruit.transform.position);
						this.inputFruit.Throw_Player(w, swipeTime);
						
						//Sound
						float pitch = Player.SWIPE_AUDIO_PITCH.Lerp(GlobalReference.data.game.player.swipeTime.Ratio(swipeTime));
						// Longer swipes within the configured swipe-time range lower the pitch
						// from 2.0 toward 0.4; up to 0.3 of random variation either way is then
						// added.
						pitch += Player.SWIPE_AUDIO_PITCH_VARIANT.Random();
						GameGlobal.audio.PlayClip("Swoosh", "SFX", 1.0f, pitch);
					}
					else //Else do a tap
					{
						Input_Tap();
					}
				}
			}
		}		
	}
	
	private void Input_Tap()
	{
		bool hitSomething = false;
	
		// The raycast uses the current pointer position, not the press position.
		InputHelper.Tap_Position(ref this.inputEnd);
						
		this.inputEnd.z = 0.0f;
		this.inputRay = this.inputCamera.ScreenPointToRay(this.inputEnd);
		hitSomething = Physics.Raycast(this.inputRay, out this.inputHit, Player.RAYCAST_DISTANCE, Player.LAYERMASK_ITEMS);
		// A miss leaves inputFruit as captured during the drag, so a tap on release can still act
		// on it; a hit replaces it, possibly with null.
		if (hitSomething)
		{
			this.inputFruit = this.inputHit.transform.GetComponent<FruitController>();	
			this.inputPowerUp = this.inputHit.transform.GetComponentInChildren<PowerupController>();
		}
		if (this.inputFruit != null)
		{
			//Defend (if any)
			if (this.inputFruit.State == FruitController.FruitState.isThrown && this.inputFruit.dispencer.ownerType == Dispenser.OwnerType.AI)
			{
				// A defend destroys the AI fruit, counts it and reports success to the defend
				// tutorial; Bonus levels also score it and then raise the multiplier.
				GameGlobal.audio.PlayClip("Defend", "SFX");
				this.inputFruit.Particles_Explode();
				this.inputFruit.Explode();
				GameGlobal.game.statistics.defends ++;
				
				//Check for tutorials
				GameGlobal.tutorials.Defend_Trigger_Complete(true);
				
				
				if (GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus)
				{
					GameGlobal.hud.ScoreAdd(GlobalReference.data.game.scoreDefend.Random(), GameGlobal.game.multiplier, this.inputFruit.transform.position, new Color(0.0f, 0.0f, 0.0f, 0.0f));
					GameGlobal.game.multiplier ++;
				}
			}
			
			//Fast drop (if any)
			if (this.inputDefending == false && this.inputFruit.State == FruitController.FruitState.Falling && this.inputFruit.dispencer.ownerType == Dispenser.OwnerType.Player)
			{
				// Tapping the player's own falling fruit scores a fast drop and speeds up its
				// fall, unless this gesture began as a defend.
				GameGlobal.hud.ScoreAdd(GlobalReference.data.game.scoreFastDrop.Random(), GameGlobal.game.multiplier, this.inputFruit.transform.position, new Color(0.0f, 0.0f, 0.0f, 0.0f));
				this.inputFruit.Fall_SpeedUp();
			}
			
			//Clear first value
			this.inputFruit = null;
		}
	}
	
	public void Input_Reset()
	{
		// Called when play starts and by the tutorial; with inputDown false, a gesture begun
		// earlier cannot finish as a throw or a tap.
		this.inputSwipe = false;
		this.inputDefending = false;
		this.inputDown = false;
	}
	
	
	
	
	//Events______________________________________________________________________________________________________________
	public void Events_Set()
	{
		// The listener is added in Start and removed in OnDestroy.
		EventManager.AddListener("STATE CHANGE", Event_Game_StateChange);
	}
	public void Events_Clear()
	{
		EventManager.RemoveListener("STATE CHANGE", Event_Game_StateChange);
	}
	
	public void Event_Game_StateChange(object pState)
	{
		// On entering Intro the intro clip plays; its completion handler switches to the idle loop
		// and starts the camera and avatar intro tweens.
		if (GameGlobal.game.state == GameManager.State.Intro)
		{
			this.avatar.animations.GetComponent<Animation>().Play(this.avatar.animationIntro);
			this.avatar.animations.__intro += delegate()
			{
				this.avatar.animations.GetComponent<Animation>().Play("menu_idle_loop");
				GameGlobal.camera.Intro();
				Intro();
			};
		}
		
		if (GameGlobal.game.state == GameManager.State.Play)
		{
			// Play enables input and clears any half-finished gesture; only Normal levels start
			// the dispenser here, matching where Start created it.
			this.active = true;
			Input_Reset();
			
			//Start the spawn? (normal = yes, bonus handles this itself)
			if (GlobalReference.data.levels.level.type == DataLevel.LevelType.Normal)
				dispenser.Begin();
		}
		
		if (GameGlobal.game.state == GameManager.State.Paused)
		{
			this.active = false;
			
            if (dispenser)
                dispenser.Halt();
		}
		
		if (GameGlobal.game.state == GameManager.State.Results)
		{
			this.active = false;
			// Results disposes of the dispenser, the trail and this object.
			Dispose();
		}
	}
	public void Event_Wipe_Complete()
	{
		//Stop sfx
		if (this.audioWipe != null)
		{
			// Called when a wipe finishes: stops the wipe sound and counts the wipe.
			this.audioWipe.Stop();
			this.audioWipe = null;
		}
		GameGlobal.game.statistics.wipes ++;
	}
}
