/*
 * Drives an avatar's legacy Animation component. Awake caches the component and attaches timed
 * AnimationEvents from a static table to the clips. Init then supplies the Avatar, and the public
 * play methods pick a clip, choosing the carrying-fruit variant when avatar.ai.fruit is set. While
 * those clips play, the attached events call handlers here by name; the handlers forward them to
 * the Avatar or, for footsteps, to the global audio player. Win subscribes a callback that the win
 * completion handler runs once and then clears. Init must run before any method that reads
 * avatar.ai.fruit.
 */
using UnityEngine;

public class AvatarAnimations : MonoBehaviour
{

    #region Animation Setup

    /// <summary>
    /// Divisor that turns the frame numbers in ANIMATION_SETUP into clip seconds; frame 17 of the
    /// throw becomes 17 / 30 ≈ 0.567 s.
    /// </summary>
    private const float ANIMATION_FPS = 30f;

    /// <summary>
    /// One row of the event table: the handler name, called by name on this GameObject; the time in
    /// clip seconds; and the state whose clip receives the event.
    /// </summary>
    public struct AnimationEventSetup
    {

        public string method;
        public float time;
        public string animation;

        public AnimationEventSetup(string pMethod, float pTime, string pAnimation)
        {
            method = pMethod;
            time = pTime;
            animation = pAnimation;
        }
    }

#endregion

    #region Public Variables

    //Names
    public const string ANIMATION_PICKUP = "pickup";
    public const string ANIMATION_PICKUP_SLOW = "pickup_slow";
    public const string ANIMATION_THROW = "fruit_throw";
    public const string ANIMATION_DRINK = "consume";
    public const string ANIMATION_HIT = "nofruit_get_hit";
    public const string ANIMATION_HIT_LEFT = "nofruit_get_hit_L";
    public const string ANIMATION_HIT_RIGHT = "nofruit_get_hit_R";

    public const string ANIMATION_HIT_FRUIT = "fruit_get_hit";
    public const string ANIMATION_HIT_FRUIT_LEFT = "fruit_get_hit_L";
    public const string ANIMATION_HIT_FRUIT_RIGHT = "fruit_get_hit_R";
    public const string ANIMATION_RUN = "nofruit_run_loop";
    public const string ANIMATION_WALK = "nofruit_walk_loop";

    public const string ANIMATION_RUN_FRUIT = "fruit_run_loop";
    public const string ANIMATION_WALK_FRUIT = "fruit_walk_loop";
    public const string ANIMATION_IDLE = "nofruit_idle_loop";
    public const string ANIMATION_IDLE_FRUIT = "fruit_idle_loop";
    public const string ANIMATION_DIZZY = "dizzy";
    public const string ANIMATION_SLIP = "nofruit_slip";
    public const string ANIMATION_SLIP_FRUIT = "fruit_slip";
    public const string ANIMATION_WIN = "Animation_Win";
    public const string ANIMATION_CHEER = "cheer3";

	#endregion

	#region Private Variables

	//Global References
	private Avatar avatar;
	private Animation _animation;

	/// <summary>
	/// Each row attaches one event. Times are clip time, so they scale with state speed: a throw
	/// played at speed 2 reaches its release at 17 / 30 / 2 ≈ 0.283 s of real time. Each locomotion
	/// loop gets two Event_Audio_Step rows, at frames 3 and 15, so one pass through the loop plays
	/// two step sounds.
	/// </summary>
	private static readonly AnimationEventSetup[] ANIMATION_SETUP = new AnimationEventSetup[]
	{
		new AnimationEventSetup("Event_Pickup_Collect", 0.4f, ANIMATION_PICKUP),
		new AnimationEventSetup("Event_Pickup_Collect", 0.4f, ANIMATION_PICKUP_SLOW),
		new AnimationEventSetup("Event_Pickup_Completed", 1.3f, ANIMATION_PICKUP),
		new AnimationEventSetup("Event_Pickup_Completed", 50f / ANIMATION_FPS, ANIMATION_PICKUP_SLOW),
		new AnimationEventSetup("Event_Throw_Released", 17f / ANIMATION_FPS, ANIMATION_THROW),
		new AnimationEventSetup("Event_Throw_Completed", 30f / ANIMATION_FPS, ANIMATION_THROW),
		new AnimationEventSetup("Event_Drink_Completed", 39f / ANIMATION_FPS, ANIMATION_DRINK),
		new AnimationEventSetup("Event_Hit_Completed", 20f / ANIMATION_FPS, ANIMATION_HIT),
		new AnimationEventSetup("Event_Hit_Completed", 20f / ANIMATION_FPS, ANIMATION_HIT_LEFT),
		new AnimationEventSetup("Event_Hit_Completed", 20f / ANIMATION_FPS, ANIMATION_HIT_RIGHT),
		new AnimationEventSetup("Event_Hit_Completed", 20f / ANIMATION_FPS, ANIMATION_HIT_FRUIT),
		new AnimationEventSetup("Event_Hit_Completed", 20f / ANIMATION_FPS, ANIMATION_HIT_FRUIT_LEFT),
		new AnimationEventSetup("Event_Hit_Completed", 20f / ANIMATION_FPS, ANIMATION_HIT_FRUIT_RIGHT),
		new AnimationEventSetup("Event_Audio_Step", 3f/ANIMATION_FPS, ANIMATION_RUN),
		new AnimationEventSetup("Event_Audio_Step", 3f/ANIMATION_FPS, ANIMATION_WALK),
		new AnimationEventSetup("Event_Audio_Step", 3f/ANIMATION_FPS, ANIMATION_RUN_FRUIT),
		new AnimationEventSetup("Event_Audio_Step", 3f/ANIMATION_FPS, ANIMATION_WALK_FRUIT),
		new AnimationEventSetup("Event_Audio_Step", 15f/ANIMATION_FPS, ANIMATION_RUN),
		new AnimationEventSetup("Event_Audio_Step", 15f/ANIMATION_FPS, ANIMATION_WALK),
		new AnimationEventSetup("Event_Audio_Step", 15f/ANIMATION_FPS, ANIMATION_RUN_FRUIT),
		new AnimationEventSetup("Event_Audio_Step", 15f/ANIMATION_FPS, ANIMATION_WALK_FRUIT),
	};

	/// <summary>
	/// Selects the plain, left or right variant of the hit clip in Hit.
	/// </summary>
	public enum HitType
	{
		Normal,
		Left,
		Right
	}

	#endregion

	#region Events

	/// <summary>
	/// Raised and then set to null by Event_Intro_Completed; Events_Set attaches no event with that
	/// name.
	/// </summary>
	public event System.Action __intro;
	/// <summary>
	/// Collects the callbacks passed to Win; Event_Win_Complete runs them all and clears the list,
	/// so each runs once.
	/// </summary>
	public event System.Action __win;

	#endregion

	#region Global Events

	private void Awake()
	{
		_animation = GetComponent<Animation>();
		// Runs in Awake, before Init, because it only needs the clips. Every animation name in the
		// table must be a state on this Animation, or reading its clip fails.
		Events_Set();
	}

	private void OnDestroy()
	{
		
	}

	#endregion

	/// <summary>
	/// Must be called before Idle, Walk, Run, Hit or Slip, which read avatar.ai.fruit.
	/// </summary>
	public void Init(Avatar pAvatar)
	{
		avatar = pAvatar;
	}

	/// <summary>
	/// The new speed persists on the state until something resets it, which is why Idle and
	/// Win_Idle force speed back to 1.
	/// </summary>
	public void SetSpeed(string pAnimation, float pSpeed)
	{
		_animation[pAnimation].speed = pSpeed;
	}

	public void Idle()
	{
		if(avatar.ai.fruit)
		{
			_animation[ANIMATION_IDLE_FRUIT].speed = 1f;
			_animation.CrossFade(ANIMATION_IDLE_FRUIT);
		}
		else
		{
			_animation[ANIMATION_IDLE].speed = 1f;
			_animation.CrossFade(ANIMATION_IDLE);
		}
	}

	/// <summary>
	/// Returns the chosen state so the caller can adjust its speed while it loops.
	/// </summary>
	public AnimationState Walk()
	{
		string wAnimation = avatar.ai.fruit ? ANIMATION_WALK_FRUIT : ANIMATION_WALK;
		_animation.CrossFade(wAnimation);

		return _animation[wAnimation];
	}

	public AnimationState Run()
	{
		string rAnimation = avatar.ai.fruit ? ANIMATION_RUN_FRUIT : ANIMATION_RUN;
		_animation.CrossFade(rAnimation);

		return _animation[rAnimation];
	}


	public void Drink()
	{
		_animation.CrossFade(ANIMATION_DRINK);
	}

	public void Throw(float xSpeed)
	{
		// Stops every state so the throw restarts from its first frame instead of blending in.
		// xSpeed also changes how soon the release and completion events fire in real time.
		_animation.Stop();
		_animation[ANIMATION_THROW].speed = xSpeed;
		_animation.Play(ANIMATION_THROW);
	}

	public void Hit(HitType pType)
	{
		// Each case uses the fruit variant when carrying fruit; a value outside the three cases
		// plays nothing.
		switch(pType)
		{
		case HitType.Normal :
			if(avatar.ai.fruit)
			{
				_animation.CrossFade(ANIMATION_HIT_FRUIT);
			}
			else
			{
				_animation.CrossFade(ANIMATION_HIT);
			}
			break;
		case HitType.Left :
			if(avatar.ai.fruit)
			{
				_animation.CrossFade(ANIMATION_HIT_FRUIT_LEFT);
			}
			else
			{
				_animation.CrossFade(ANIMATION_HIT_LEFT);
			}
			break;
		case HitType.Right :
			if(avatar.ai.fruit)
			{
				_animation.CrossFade(ANIMATION_HIT_FRUIT_RIGHT);
			}
			else
			{
				_animation.CrossFade(ANIMATION_HIT_RIGHT);
			}
			break;
		}
	}

	public void Pickup(bool pHeavy, float pSpeed)
	{
		// Restarts from frame 0 like Throw. pHeavy selects the slow clip, which collects at 0.4 s
		// and completes at about 1.667 s, against 0.4 s and 1.3 s for the normal clip.
		_animation.Stop();
		string pickupAnimation = pHeavy ? ANIMATION_PICKUP_SLOW : ANIMATION_PICKUP;
		_animation[pickupAnimation].speed = pSpeed;
		_animation.Play(pickupAnimation);
	}

	public void Dizzy()
	{
		_animation.CrossFade(ANIMATION_DIZZY);
	}

	public void Slip()
	{
		// Slip also cuts into its clip rather than cross-fading.
		_animation.Stop();
		if(avatar.ai.fruit)
		{
			_animation.Play(ANIMATION_SLIP_FRUIT);
		}
		else
		{
			_animation.Play(ANIMATION_SLIP);
		}
	}

	public void Win_Sample()
	{
		// A near-zero speed holds Play at time 0, Sample applies that first-frame pose at once,
		// and Stop leaves the pose on the model. The speed is then restored so a later Win plays
		// at normal rate.
		_animation[ANIMATION_WIN].speed = 0.0001f;
		_animation.Play(ANIMATION_WIN);
		_animation.Sample();
		_animation.Stop();
		_animation[ANIMATION_WIN].speed = 1f;
	}

	public void Win(System.Action pCallback)
	{
		// The callback waits on __win until Event_Win_Complete runs it.
		__win += pCallback;
		_animation.CrossFade(ANIMATION_WIN);
	}
	public void Win_Idle()
	{
		// Always uses the no-fruit idle, whatever avatar.ai.fruit holds.
		_animation[ANIMATION_IDLE].speed = 1f;
		_animation.CrossFade(ANIMATION_IDLE);
	}

	public void Stop()
	{
		_animation.Stop();
	}

	#region Animation Events

	private void Events_Set()
	{
		AnimationEvent callback;
		for(int i = 0; i < ANIMATION_SETUP.Length; i++)
		{
			callback = new AnimationEvent();
			callback.functionName = ANIMATION_SETUP[i].method;
			callback.time = ANIMATION_SETUP[i].time;
			// Clips are shared assets: another character of the same prefab may have added the
			// event already.
			AnimationClip clip = GetComponent<Animation>()[ANIMATION_SETUP[i].animation].clip;
			// Matching on both name and time lets the same handler appear at several times in one
			// clip, as the two step events do.
			if(!System.Array.Exists(clip.events, e => e.functionName == callback.functionName && e.time == callback.time))
				clip.AddEvent(callback);
		}
	}

	/// <summary>
	/// Handlers are found through the event's function name, so they must keep the names used in
	/// ANIMATION_SETUP; each one forwards to the matching Avatar method.
	/// </summary>
	private void Event_Pickup_Collect(AnimationEvent animEvent)
	{
		avatar.Event_Pickup_Collected();
	}

	private void Event_Pickup_Completed(AnimationEvent animEvent)
	{
		avatar.Event_Pickup_Completed();
	}

	private void Event_Throw_Released(AnimationEvent animEvent)
	{
		avatar.Event_Throw_Released();
	}

	private void Event_Throw_Completed(AnimationEvent animEvent)
	{
		avatar.Event_Throw_Completed();
	}

	private void Event_Hit_Completed(AnimationEvent animEvent)
	{
		avatar.Event_Hit_Completed();
	}

	private void Event_Drink_Completed(AnimationEvent animEvent)
	{
		avatar.Event_Drink_Completed();
	}

	private void Event_Intro_Completed()
	{
		__intro();
		__intro = null;
	}

	private void Event_Win_Complete()
	{
		__win();
		__win = null;
	}

	private void Event_Audio_Step(AnimationEvent animEvent)
	{
		// Every step event plays the same sound, whichever loop fired it.
		global::GameGlobal.audio.PlayClip("Step", "SFX");
	}
	#endregion
}
