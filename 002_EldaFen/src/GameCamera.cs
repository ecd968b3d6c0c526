/*
 * Moves the game camera through three phases. First a timed intro tween runs from the preset intro
 * pose to the level's camera pose. Then tracking aims smoothly at a point between the player and
 * the AI. Last, an outro tween returns toward where the intro began. Update advances both tweens,
 * then tracking, then splats; tracking is off while a tween runs and turns on when it ends. Splats
 * are fruit particle systems parented to the camera, played slowly at one shared speed and
 * destroyed once stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCamera : MonoBehaviour {
	
	
	
	const float VIEW_STANDARD_FOV = 45f;
	const float VIEW_INTRO_FOV = 37f;
	const float INTRO_TIME = 2f;
	const float OUTRO_TIME = 2f;
	
	
	
	static readonly Vector3 VIEW_STANDARD_POSITION = new Vector3( 0, 2.5f, -7 );
	static readonly Vector3 VIEW_STANDARD_ROTATION = new Vector3( 15, 0, 0 );
	static readonly Vector3 VIEW_INTRO_POSITION = new Vector3( 0, 2, -8.5f );
	static readonly Vector3 VIEW_INTRO_ROTATION = new Vector3( 0, 0, 0 );
	
	
	
	/// <summary>
	/// Read only by LookAt_Update; set by tween completion and by the state-change handler.
	/// </summary>
	public bool tracking = true;
	
	Transform playerObj;
	Vector3 currentTarget = new Vector3();
	[HideInInspector]
	public bool splatsActive;
	
	float zoomZ = -7;
	float angle = 15;
	
	Transform _transform;
	Vector3 _position;
	Quaternion _rotation;
	Vector3 _eular;
	
	List<ParticleSystem> splats = new List<ParticleSystem>();
	float splatsSpeed = 0.01f;
	
	IntroOutro intro = new IntroOutro();
	IntroOutro outro = new IntroOutro();
	
	
	
	void Awake() {
		GameGlobal.camera = this;
		_transform = transform;
		
		IntroOutro_Init();
		Events_Set();
	}
	
	void OnDestroy() {
		Events_Clear();
	}
	
	void Update() {
		IntroOutro_Update( intro );
		IntroOutro_Update( outro );
		
		LookAt_Update();
		
		Splat_Update();
	}
	
	void IntroOutro_Init() {
		// Puts the camera in the intro pose, so Intro, which tweens from the current pose, starts
		// here and Outro can later return here.
		tracking = false;
		transform.position = VIEW_INTRO_POSITION;
		transform.rotation = Quaternion.Euler( VIEW_INTRO_ROTATION );
		GetComponent<Camera>().fov = VIEW_INTRO_FOV;
		
		intro.timeTotal = INTRO_TIME;
		outro.timeTotal = OUTRO_TIME;
	}
	
	void IntroOutro_Update( IntroOutro pSequence ) {
		if( pSequence.active ) {
			pSequence.time += Time.deltaTime;
			
			// On the last frame the pose is snapped to ratio 1 before the callback, so the tween
			// ends exactly on its target.
			if( pSequence.time >= pSequence.timeTotal ) {
				IntroOutro_Lerp( 1, pSequence );
				
				tracking = true;
				pSequence.active = false;
				
				if( pSequence.__complete != null )
					pSequence.__complete();
			}
			else
				IntroOutro_Lerp( pSequence.time / pSequence.timeTotal, pSequence );
		}
	}
	
	void IntroOutro_Lerp( float pRatio, IntroOutro pSequence ) {
		float ratioEased = TweenHelper.Ease( 0, 1, pRatio, TweenHelper.EaseType.CubicInOut );
		_position = Vector3.Lerp( pSequence.positionFrom, pSequence.positionTo, ratioEased );
		
		_eular = Vector3.Lerp( pSequence.eularFrom, pSequence.eularTo, ratioEased );
		
		_transform.position = _position;
		_rotation.eulerAngles = _eular;
		_transform.rotation = _rotation;
		
		GetComponent<Camera>().fov = Mathf.Lerp( pSequence.fovFrom, pSequence.fovTo, ratioEased );
	}
	
	public void Intro() {
		tracking = false;
		intro.time = 0;
		DataLevelCamera cameraData = GlobalReference.data.game.camera;
		intro.positionFrom = _transform.position;
		intro.eularFrom = _transform.rotation.eulerAngles;
		intro.fovFrom = GetComponent<Camera>().fov;
		
		// The target comes from the level's camera data: position (0, height, distance), pitch
		// only, and the level's field of view.
		intro.positionTo = new Vector3( 0, cameraData.height, cameraData.distance );
		intro.eularTo = new Vector3( cameraData.pitch, 0, 0 );
		intro.fovTo = cameraData.fov;
		
		intro.active = true;
	}
	
	public void Outro( System.Action pCallback ) {
		tracking = false;
		
		outro.__complete = pCallback;
		
		outro.time = 0;
		outro.positionFrom = _transform.position;
		outro.eularFrom = _transform.rotation.eulerAngles;
		outro.fovFrom = GetComponent<Camera>().fov;
		
		// Heads back to the pose the intro started from, but keeps the current yaw and uses the
		// level pitch in place of the intro's pitch.
		outro.positionTo = intro.positionFrom;
		outro.eularTo = intro.eularFrom;
		outro.eularTo.y = outro.eularFrom.y;
		outro.fovTo = intro.fovFrom;
		outro.eularTo.x = GlobalReference.data.game.camera.pitch;
		
		outro.active = true;
	}
	
	void LookAt_Update() {
		if( tracking && GameGlobal.game.player != null ) {
			playerObj = GameGlobal.game.player.transform;
			Vector3 aiPosition = GameGlobal.game.ai.position;
			
			if( !playerObj )
				return;
			
			// Example: player local position (2, 0, 0) and AI at (0, 0, 4) give target (1.5, 0,
			// 2); the player counts 1.5 against 1 for the AI.
			Vector3 target = (playerObj.localPosition * 1.5f + aiPosition) * 0.5f;
			Vector3 diff = target - currentTarget;
			// Closes diff × deltaTime of the gap each frame, about a sixtieth per frame at 60
			// frames a second.
			currentTarget += diff * Time.deltaTime;
			
			_transform.LookAt( currentTarget );
			// Pitch is forced to angle. DeltaAngle maps yaw from 0–360 to -180–180 before the
			// level's yaw range clamps it, and roll is zeroed.
			_transform.localEulerAngles = new Vector3( angle, GlobalReference.data.game.camera.yaw.Clamp( Mathf.DeltaAngle ( 0, _transform.localEulerAngles.y ) ), 0 );
		}
	}
	
	public void Splat( FruitController pFruit ) {
		if( SystemInfo.supportsVibration )
			Handheld.Vibrate();
		
		GameObject splat = Instantiate( pFruit.splat );
		ParticleSystem particleSystem = splat.GetComponent<ParticleSystem>();
		
		particleSystem.gameObject.SetActive( true );
		particleSystem.transform.parent = transform;
		particleSystem.transform.position = pFruit.transform.position;
		particleSystem.playbackSpeed = 0.01f;
		
		// A new splat resets the shared speed to the slowest value for every splat, not just the
		// new one.
		splatsSpeed = 0.01f;
		
		splats.Add( particleSystem );
		
		splatsActive = true;
	}
	
	void Splat_Update() {
		if( splatsActive ) {
			for( int i = 0; i < splats.Count; i++ )
				splats[ i ].playbackSpeed = splatsSpeed;
			
			// Speed only decays while above 0.05, at 0.1 per second, floored at 0.05, so a splat
			// left at 0.01 stays slow until Splat_Clean raises it. Example: cleaning at 0.5 decays
			// back to 0.05 after 4.5 seconds.
			if( splatsSpeed > 0.05f ) {
				splatsSpeed -= Time.deltaTime * 0.1f;
				splatsSpeed = Mathf.Max( 0.05f, splatsSpeed );
			}
			
			for( int i = 0; i < splats.Count; i++ ) {
				if( splats[ i ].isStopped ) {
					ParticleSystem toRemove = splats[ i ];
					// i-- keeps the loop from skipping the element that shifts into this slot.
					splats.RemoveAt( i-- );
					Destroy( toRemove.gameObject );
					toRemove = null;
				}
			}
			
			// Reached once per batch, since splatsActive is cleared here and set again only by
			// Splat.
			if( splats.Count <= 0 ) {
				splatsActive = false;
				
				// Adding here to fix stage clicky floating
				GameGlobal.game.player.Event_Wipe_Complete();
				
				GameGlobal.tutorials.Wipe_Trigger_Complete();
			}
		}
	}
	
	public void Splat_Clean( float pVelocity ) {
		// Never lowers the speed and always lifts it to at least 0.05, where decay stops.
		splatsSpeed = Mathf.Max( new float[]{ pVelocity, splatsSpeed, 0.05f } );
	}
	
	
	
	#region Soccer_EventManager
	public void Events_Set() {
		EventManager.AddListener( GameGlobal.EVENT_GAME_STATECHANGE, Event_Game_StateChange );
	}
	
	public void Events_Clear() {
		EventManager.RemoveListener( GameGlobal.EVENT_GAME_STATECHANGE, Event_Game_StateChange );
	}
	
	public void Event_Game_StateChange( object pState ) {
		// Reads the manager's state, not the event payload; states other than Play and Results
		// leave tracking as it is.
		if( GameGlobal.game.state == GameManager.State.Play ) {
			tracking = true;
		}
		if( GameGlobal.game.state == GameManager.State.Results ) {
			tracking = false;
		}
	}
	#endregion
	
	public class IntroOutro {
		public bool active;
		public float time;
		public float timeTotal;
		
		public Vector3 positionFrom;
		public Vector3 positionTo;
		public Vector3 eularFrom;
		public Vector3 eularTo;
		
		public float fovFrom;
		public float fovTo;
		
		public System.Action __complete;
	}
}
