/*
 * Runs one level from load to results. Awake registers the manager and subscribes to events, and
 * Start sets the round's starting values. "Loading Closed" moves the round to Intro, and
 * State_CountDown starts play, during which Update counts the timer down. Score, multiplier,
 * health and time push each change to the HUD, and health also ends the round when it fills on a
 * normal level or empties on a bonus one. Success scores the round, keeps the best progression,
 * checks achievements, saves and plays the outro; failure opens the fail dialog. State_Set
 * broadcasts every change on EVENT_GAME_STATECHANGE.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	
	
	
	public Player player;
	public AIManager ai;
	int minutes;
	
	
	
	/// <summary>
	/// Changes made through State_Set are heard by listeners; Pause writes this field directly,
	/// with no event.
	/// </summary>
	[HideInInspector]
	public State state;
	
	// MANAGER VARS
	float _score;
	float _multiplier = 1;
	float _health;
	float _time;
	[HideInInspector]
	public DataPlayerProgression progressionPrevious = new DataPlayerProgression();
	[HideInInspector]
	public DataPlayerProgression progressionCurrent = new DataPlayerProgression();
	public GameStatistics statistics = new GameStatistics();
	
	// MANAGER EVENTS
	EventObject eventStateChange;
	
	
	
	public float score { get { return _score; } set { GameGlobal.hud.Score_Set( value ); _score = value; } }
	public float multiplier { get { return _multiplier; } set {
		// Caps at the bonus or normal maximum for this level type, e.g. setting 6 with a cap of 4
		// stores 4.
		value = Mathf.Min( value, GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus ? GlobalReference.data.game.multiplierBonusMax : GlobalReference.data.game.multiplierMax );
		GameGlobal.hud.Multiplier_Set( value ); _multiplier = value;
	} }
	public float health { get { return _health; } set {
		// The HUD gets the new and the previous value, and the environment gets the fraction of
		// full health, e.g. 50 of 100 gives 0.5.
		value = Mathf.Min( value, GlobalReference.data.levels.difficulty.health ); GameGlobal.hud.Health_Set( value, _health ); GameGlobal.environment.Set( value / GlobalReference.data.levels.difficulty.health );
		
		_health = value;
		
		// Win and loss are checked only here, after the value is stored: a normal level is won
		// when health fills to the difficulty's maximum, and a bonus level is lost at 0.
		if( GlobalReference.data.levels.level.type == DataLevel.LevelType.Normal && _health == GlobalReference.data.levels.difficulty.health )
			State_Success();
		
		if( GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus && _health <= 0 )
			State_Fail( "AWWWWWW!" );
	} }
	public float time { get { return _time; } set { 
		GameGlobal.hud.Time_Set( value );
		
		_time = value;
	} }
	
	
	
	void Awake() {
		GameGlobal.game = this;
		
		GlobalReference.global.Resume();
		
		Events_Set();
	}
	
	void Start() {
		Init();
	}
	
	void OnDestroy() {
		Events_Clear();
	}
	
	void Update() {
		Time_Update();
	}
	
	void OnApplicationPause( bool pPaused ) {
		// NOTE:
		//if game is paused from os, pause game, not dialog.
		//This will also handle pausing dialogs as the main pause will happen first and all other events will have been removed.
		
		if( pPaused && state == GameManager.State.Play && !GlobalReference.global.paused ) {
			// Opens the pause dialog when the level has no tutorial or its tutorial is not
			// showing.
			if( GlobalReference.data.levels.level.tutorial == DataLevel.LevelTutorial.None ||
				( GlobalReference.data.levels.level.tutorial != DataLevel.LevelTutorial.None && !GameGlobal.tutorials.active ) ) {
				GameGlobal.dialogs.Open( GameGlobal.DIALOGS_PAUSE );
			}
			
		}
	}
	
	void OnApplicationFocus( bool pPaused ) {
		// Losing focus (false) is handled as an OS pause.
		OnApplicationPause( !pPaused );
	}
	
	void Init() {
		GameGlobal.environment.Load();
		
		GlobalReference.global.Load_Complete();
		
		// Bonus levels start full and drain, and normal levels start empty and fill. Neither start
		// value trips the setter's win or loss check unless the difficulty's health is 0.
		health = ( GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus ) ? GlobalReference.data.levels.difficulty.health : 0;
		multiplier = 1;
		score = 0;
		time = GlobalReference.data.levels.difficulty.time;
		
		DataPlayerProgression current = GlobalReference.data.player.Progression_FromName( GlobalReference.data.levels.level.name, GlobalReference.data.player.character );
		// The stored record is cloned before State_Success can copy a better result into it; this
		// stays null when this level and character have no record yet.
		progressionPrevious = current != null ? current.Clone() : null;
		
		ai.Init();
		
		state = State.Idle;
	}
	
	void Events_Set() {
		// The event object must exist before the first State_Set, and registering it in Awake puts
		// it ahead of Start.
		eventStateChange = EventManager.RegisterEvent( GameGlobal.EVENT_GAME_STATECHANGE );
		
		EventManager.AddListener( "Loading Closed", Event_Loading_Closed );
		
		GlobalReference.global.__pause += Event_Pause;
		GlobalReference.global.__resume += Event_Resume;
	}
	
	void Events_Clear() {
		EventManager.Remove( GameGlobal.EVENT_GAME_STATECHANGE );
		
		EventManager.RemoveListener( "Loading Closed", Event_Loading_Closed );
		
		GlobalReference.global.__pause -= Event_Pause;
		GlobalReference.global.__resume -= Event_Resume;
	}
	
	void Event_Pause() {
		State_Set( State.Paused );
		GameGlobal.hud.Close();			
	}
	
	void Event_Resume() {
		State_Set( State.Play );
		GameGlobal.hud.Open();
	}
	
	void Event_Loading_Closed( object pData ) {
		State_Intro();
	}
	
	void Time_Update() {
		if( state == State.Play ) {
			time -= Time.deltaTime;
			// Clamping makes the equality test reachable: 0.01 left with a 0.016 frame becomes
			// -0.006, is clamped to 0, and times out. State_TimeOut leaves Play, so this fires
			// once.
			time = Mathf.Max( time, 0 );
			
			if( time == 0 ) {
				State_TimeOut();
			}
		}
	}
	
	void State_Set( State pState ) {
		state = pState;
		eventStateChange.Call( state );
	}
	
	void State_Success() {
		// Guards against scoring twice once results are showing.
		if( state != State.Results ) {
			
			GameGlobal.audio.Music_FadeOut();
			GlobalReference.audio.Music_FadeIn( 0.1f );
			// After the game music fades out, the global music player starts and seeks to 27
			// seconds.
			GlobalReference.audio.musicPlayer.GetComponent<AudioSource>().time = 27;
			
			ai.ClearFruit();
			ai.Halt();
			
			GameGlobal.hud.ScoreAdd_Complete();
			
			if( player && player.dispenser ) {
				player.dispenser.Dispose();
			}
			
			GameGlobal.audio.PlayClip( "Win", GameAudio.CHANNEL_SFX );		
			
			DataPlayerProgression current = GlobalReference.data.player.Progression_FromName( GlobalReference.data.levels.level.name, GlobalReference.data.player.character );
			
			// The first clear of this level with this character creates and stores a new empty
			// record.
			if( current == null ) {
				current = new DataPlayerProgression();
				current.levelName = GlobalReference.data.levels.level.name;
				current.character = GlobalReference.data.player.character;
				
				GlobalReference.data.player.progression.Add( current );
			}
			
			int scoreFinal = (int)score;
			float timeF = time;
			float healthF = health;
			
			float timeBonus = timeF * GlobalReference.data.game.timeBonusMultiplier;
			
			float healthBonus = 0;
			
			if( GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus )
				healthBonus = healthF * GlobalReference.data.game.healthBonusMultiplier;
			else
				healthBonus = timeBonus;
			
			// Bonus levels add health × healthBonusMultiplier and normal levels add the time
			// bonus. Example: score 1200 with 30 seconds left and a multiplier of 10 gives a bonus
			// of 300 and a total of 1500.
			int scoreTotal = scoreFinal + (int)healthBonus;
			
			int stars = 0;
			
			// Each threshold met adds a star, whatever their order; thresholds 500, 1000 and 2000
			// give a total of 1500 two stars.
			for( int i = 0; i < GlobalReference.data.levels.difficulty.starScores.Length; i++ ) {
				if( scoreTotal >= GlobalReference.data.levels.difficulty.starScores[ i ] )
					stars++;
			}
			
			progressionCurrent = new DataPlayerProgression();
			progressionCurrent.character = GlobalReference.data.player.character;
			progressionCurrent.levelName = GlobalReference.data.levels.level.name;
			progressionCurrent.score = scoreFinal;
			progressionCurrent.scoreBonus = (int)healthBonus;
			progressionCurrent.time = timeF;
			progressionCurrent.health = healthF;
			progressionCurrent.stars = stars;
			
			// The stored record is overwritten only by a strictly higher total, so a tie keeps the
			// earlier result.
			if( current.totalScore < scoreTotal ) {
				current.Copy( progressionCurrent );
			}
			
			// The round's last streak counts towards the best before the checks read it.
			statistics.Complete();
			
			Achievements_Check();
			
			// Saving after Achievements_Check keeps any characters it unlocked.
			GlobalReference.data.Save();
			
			GameGlobal.hud.Close();
			
			State_Victory();
		}
	}
	
	public void State_TimeOut() {
		// Running out of time ends a bonus level as a success and a normal level as a failure.
		if( GlobalReference.data.levels.level.type == DataLevel.LevelType.Bonus ) {
			State_Success();
		}
		else {
			State_Fail( "TIME'S UP!" );
		}
	}
	
	void State_Intro() {
		State_Set( State.Intro );
	}
	
	public void State_CountDown() {
		// Play follows at once, so listeners receive both changes within this one call.
		State_Set( State.CountDown );
		
		State_Play();
	}
	
	void State_Play() {
		State_Set( State.Play );
	}
	
	void State_Fail( string pTitle ) {
		State_Set( State.Results );
		
		GameDialog_Fail dialogFail = GameGlobal.dialogs.Open( GameGlobal.DIALOGS_FAIL ) as GameDialog_Fail;
		dialogFail.title.text = pTitle;
	}
	
	void State_Victory() {
		State_Set( State.Victory );
		// Stops the player and dispenser and starts the camera outro with no callback; only the
		// public State_Victory_Complete moves on to Results.
		player.active = false;
		
		if( player.dispenser ) {
			player.dispenser.Halt();
		}
		
		GameGlobal.camera.Outro( null );
		player.Outro();
	}
	
	public void State_Victory_Complete() {
		State_Set( State.Results );
		
		// The success dialog is requested by name through the dialogs-open event rather than
		// opened directly.
		EventManager.Get( GameGlobal.EVENT_DIALOGS_OPEN ).Call( GameGlobal.DIALOGS_SUCCESS );
	}
	
	//! Achievements Evaluation
	void Achievements_Check() {
		// The tutorial level never awards achievements.
		if( GlobalReference.data.levels.levelIndex != DataLevels.LEVEL_TUTORIAL_INDEX ) {
			for( int i = 0; i < GlobalReference.data.achievements.achievements.Length; i++ ) {
				bool unlocked = false;
				
				DataAchievement achievementData = GlobalReference.data.achievements.achievements[ i ];
				DataPlayerAchievement player = GlobalReference.data.player.Achievements_FromType( achievementData.type );
				unlocked = false;
		
				// Only achievements the player does not hold yet are checked. The per-round ones
				// below are skipped on bonus levels, while the progress ones after them run on
				// every level.
				if( player == null ) {
					if( GlobalReference.data.levels.level.type != DataLevel.LevelType.Bonus ) {
						switch( achievementData.evaluationType ) {
						case DataAchievement.EvaluationType.FruitOnlyVictory:
							unlocked = Achievements_FruitOnlyVictory_Check( achievementData );
							break;
						
						case DataAchievement.EvaluationType.MinimumDamage:
							unlocked = Achievements_MinimumDamage_Check( achievementData );
							break;
						
						case DataAchievement.EvaluationType.MinimumSwipes:
							unlocked = Achievements_MinimumSwipes_Check( achievementData );
							break;
							
						case DataAchievement.EvaluationType.MinimumWipes:
							unlocked = Achievements_MinimumWipes_Check( achievementData );
							break;
						
						case DataAchievement.EvaluationType.MinimumConsecutiveHits:
							unlocked = Achievements_MinimumConsecutiveHits_Check( achievementData );
							break;
						
						case DataAchievement.EvaluationType.MaximumTime:
							unlocked = Achievements_MaximumTime_Check( achievementData );
							break;
						}
					}
					
					switch( achievementData.evaluationType ) {
					case DataAchievement.EvaluationType.AllLevelStarCount:
						unlocked = Achievements_AllLevelStarCount_Check( achievementData );
						break;
					case DataAchievement.EvaluationType.AllLevelsStarCountCharacter:
						unlocked = Achievements_AllLevelsStarCountCharacter_Check( achievementData );
						break;
						
					case DataAchievement.EvaluationType.AllBonusLevels:
						unlocked = Achievements_AllBonusLevels_Check( achievementData );
						break;
					case DataAchievement.EvaluationType.CharacterUnlocked:
						unlocked = Achievements_CharacterUnlock_Check( achievementData );
						break;
					}
				}
				
				if( unlocked ) {
					GlobalReference.achievements.Achieve( achievementData.type );
				
					// These two achievements also unlock a character.
					if( achievementData.type == DataAchievement.Type.UnlockedAndy )
						GlobalReference.data.player.unlockedCharacters.Add( Character.Andy );
					if( achievementData.type == DataAchievement.Type.UnlockedMaude )
						GlobalReference.data.player.unlockedCharacters.Add( Character.Maude );
				}
			}
		}
	}
	
	bool Achievements_FruitOnlyVictory_Check( DataAchievement pAchievement ) {
		// Passes only when the AI was damaged at least once and every distinct fruit that hit it
		// is the achievement's fruit.
		bool pass = true;
		
		if( statistics.aiFruitDamagedWith.Count > 0 ) {
			
			for( int i = 0; i < statistics.aiFruitDamagedWith.Count; i++ ) {
				if( statistics.aiFruitDamagedWith[ i ] != pAchievement.evaluationFruit ) {
					pass = false;
					break;
				}
			}
		}
		else {
			Debug.Log( ">>> NO FRUIT DAMAGE CHECK" );
			pass = false;
		}
		
		return pass;
	}
	
	bool Achievements_AllLevelStarCount_Check( DataAchievement pAchievement ) {
		int minStars = GlobalReference.data.player.Progression_MinimumStars( Character.none, GlobalReference.data.player.difficulty, new string[]{ "TUTORIAL" } );
		return pAchievement.evaluationCount <= minStars;
	}
	
	bool Achievements_MinimumDamage_Check( DataAchievement pAchievement ) {
		// Passes when total damage taken is at most evaluationCount, e.g. 8 damage against a count
		// of 10.
		return pAchievement.evaluationCount >= GameGlobal.game.statistics.playerDamage;
	}
	
	bool Achievements_MinimumSwipes_Check( DataAchievement pAchievement ) {
		return pAchievement.evaluationCount <= GameGlobal.game.statistics.defends;
	}
	
	bool Achievements_MinimumWipes_Check( DataAchievement pAchievement ) {
		return pAchievement.evaluationCount <= GameGlobal.game.statistics.wipes;
	}
	
	bool Achievements_AllLevelsStarCountCharacter_Check( DataAchievement pAchievement ) {
		// Passes when Progression_MinimumStars for this character on Easy, skipping "TUTORIAL", is
		// at least 1; evaluationCount is not used.
		int minStars = GlobalReference.data.player.Progression_MinimumStars( pAchievement.evaluationCharacter, Difficulty.Easy, new string[]{ "TUTORIAL" } );
		
		return 1 <= minStars;
	}
	
	bool Achievements_MinimumConsecutiveHits_Check( DataAchievement pAchievement ) {
		return pAchievement.evaluationCount <= GameGlobal.game.statistics.consecutiveBestStrikes;
	}
	
	bool Achievements_MaximumTime_Check( DataAchievement pAchievement ) {
		// Compares the time remaining: passes with at least evaluationCount seconds left on the
		// clock.
		return pAchievement.evaluationCount <= GameGlobal.game.time;
	}
	
	bool Achievements_AllBonusLevels_Check( DataAchievement pAchievement ) {
		// Uses the fixed LEVEL_BONUS_COUNT threshold and ignores evaluationCount.
		return GlobalReference.data.player.Progression_BonusLevelsPlayed() >= DataLevels.LEVEL_BONUS_COUNT;
	}
	
	bool Achievements_CharacterUnlock_Check( DataAchievement pAchievement ) {
		int totalStars = GlobalReference.data.player.Progression_TotalStars();
		
		// Passes once the player's total stars reach evaluationCount.
		return pAchievement.evaluationCount <= totalStars;
	}
	
	
	
	public void Pause( bool pause ) {
		// Writes Paused directly in both branches, so no state-change event is sent from here.
		state = State.Paused;
		
		if( pause )
			GlobalReference.global.Pause();
		else
			GlobalReference.global.Resume();
		
	}
	
	// STATES
	public enum State {
		Idle,
		Intro,
		CountDown,
		Tutorial,
		Play,
		Paused,
		Victory,
		Results
	}
}
