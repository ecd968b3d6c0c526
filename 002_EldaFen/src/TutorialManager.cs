/*
 * Runs the Basic tutorial as three stages in order, swipe, then wipe, then defend; a stage ends
 * after two completions counted in index. Other game code reports events through the Trigger
 * methods, which act only while the matching stage is active: they pause dispensing or the AI,
 * open a tutorial dialog, and resume play on completion. Stages gate the player through
 * Player.active and the AI through Check_AI_GameState_Play. The manager registers itself as
 * GameGlobal.tutorials and starts the sequence in Awake.
 */
using UnityEngine;


public class TutorialManager : MonoBehaviour
{
	//Constants_____________________________________________________________________________________________________
	public enum Type
	{
		Swipe,
		Wipe,
		Defend
	};
	
	private const string DIALOGS_SWIPE = "Tutorial Swipe";
	private const string DIALOGS_DEFEND = "Tutorial Defend";
	private const string DIALOGS_WIPE = "Tutorial Wipe";
	private const int SWIPE_COUNT = 2;
	private const int DEFEND_COUNT = 2;
	private const int WIPE_COUNT = 2;
	
	
	//GameObjects_______________________________________________________________________________________
	[HideInInspector]
	public bool active;
	[HideInInspector]
	public Type type;
	/// <summary>
	/// Completions in the current stage; reset to 0 at the start of each stage.
	/// </summary>
	private int index;
	private EventObject eventStateChange;
	
	
	
	//Awake-Start-Update________________________________________________________________________________
	private void Awake()
	{
		GameGlobal.tutorials = this;
		this.index = 0;
		this.active = false;
		
		// In Basic levels this reaches GameGlobal.hud.Health_Show, so the HUD must already be set
		// when this object wakes.
		Basic();
		
		//Events
		Events_Set();
	}
	private void Start()
	{
	}
	private void OnDestroy()
	{
		//Events
		Events_Clear();
	}
	private void Update()
	{
	}
	
	
	
	
	
	//Hud-Check_________________________________________________________________________________________
	public bool Check_HUD_Intro()
	{
		// True for every tutorial setting except Basic, where the tutorial manages the HUD itself.
		return GlobalReference.data.levels.level.tutorial != DataLevel.LevelTutorial.Basic;
	}
	
	
	//Enemy Check_______________________________________________________________________________________
	public bool Check_AI_GameState_Play()
	{
		bool allowed = true;
		if (GlobalReference.data.levels.level.tutorial == DataLevel.LevelTutorial.Basic)
		{
			// Type has only these three values, so on Basic levels this blocks the AI whenever a
			// tutorial stage is active.
			if (this.active == true && (this.type == TutorialManager.Type.Swipe || this.type == TutorialManager.Type.Defend || this.type == TutorialManager.Type.Wipe))
				allowed = false;
		}
		return allowed;
	}
	
	
	
	
	//Sequence A - Basic________________________________________________________________________________
	public void Basic()
	{
		if (GlobalReference.data.levels.level.tutorial == DataLevel.LevelTutorial.Basic)
		{
			Swipe();
		}
	}
	
	
	//Swipe_____________________________________________________________________________________________
	private void Swipe()
	{
		//Start tutorial [A.1]
		this.type = TutorialManager.Type.Swipe;
		// The swipe stage leaves the player active and counts successful throws.
		this.index = 0;
		
		//Show health
		GameGlobal.hud.Health_Show();
		
		//Active swipe
		this.active = true;
	}
	private void Swipe_Complete()
	{
		//Disable tutorial
		this.active = false;
		
		//Close hud
		GameGlobal.hud.Close();
		
		//Resume
		GameGlobal.game.ai.Begin();
		
		// The player's dispenser is halted and cleared before the wipe stage starts.
		GameGlobal.game.player.dispenser.Halt();
		GameGlobal.game.player.dispenser.Clear();
		
		//Start wipe
		Wipe();
	}
	public void Swipe_Trigger(FruitController oFruit)
	{
		if (this.active == true && this.type == TutorialManager.Type.Swipe)
		{	
			if (oFruit.dispencer.ownerType == Dispenser.OwnerType.Player)
			{
				// Dispensing pauses while the dialog points from the fruit to the first AI avatar,
				// 1.1 above its position; ai.stack needs at least one entry.
				GameGlobal.game.player.dispenser.dispensing = false;
				GameDialog_Tutorial d = GameGlobal.dialogs.Open(DIALOGS_SWIPE) as GameDialog_Tutorial;
				d.Set(oFruit.transform.position, this.index + 1, GameGlobal.game.ai.stack[0].avatar.transform.position + new Vector3(0.0f, 1.1f, 0.0f));
			}
		}
	}
	public void Swipe_Trigger_Complete(bool pSuccess)
	{
		if (this.active == true && this.type == TutorialManager.Type.Swipe)
		{
			// A failed swipe closes the dialog without counting and dispensing resumes for another
			// try; two successes end the stage.
			if (pSuccess)
				this.index ++;
			
			GameGlobal.dialogs.Close(DIALOGS_SWIPE);
			
			if (this.index >= TutorialManager.SWIPE_COUNT)
			{
				Swipe_Complete();
			}
			else
			{
				GameGlobal.game.player.dispenser.dispensing = true;
			}
		}
	}
	
	
	//Defend____________________________________________________________________________________________
	private void Defend()
	{
		//Start tutorial [A.3]
		this.type = TutorialManager.Type.Defend;
		this.index = 0;
		// Player input stays off until an AI fruit triggers the dialog.
		GameGlobal.game.player.active = false;
		this.active = true;
	}
	private void Defend_Complete()
	{
		//Disable tutorial
		this.active = false;
		
		//Once complete
		GlobalReference.data.player.hasSeenTutorial = true;
		// The tutorial is marked as seen and saved once the last stage ends.
		GlobalReference.data.Save();
		
		//Resume
		GameGlobal.game.ai.Begin();
		GameGlobal.game.player.active = true;
		// The player's dispenser is started again here after being halted when the swipe stage
		// ended.
		GameGlobal.game.player.dispenser.Begin();
		
		//Open game hud
		GameGlobal.hud.Open();
	}
	public void Defend_Trigger_Collected(FruitController oFruit)
	{
		// A collected AI fruit closes the AI dispensers until Defend_Trigger reopens them.
		if (this.active == true && this.type == TutorialManager.Type.Defend)
		{	
			//AI triggered dispensor (halt while close)
			if (oFruit.dispencer.ownerType == Dispenser.OwnerType.AI)
			{
				//Close dispensors
				GameGlobal.game.ai.Dispensors_SetDispensable(false);
			}
		}
	}
	public void Defend_Trigger(FruitController oFruit)
	{
		if (this.active == true && this.type == TutorialManager.Type.Defend)
		{			
			//AI triggered dispensor (halt while close)
			if (oFruit.dispencer.ownerType == Dispenser.OwnerType.AI)
			{	
				//Open player
				GameGlobal.game.player.active = true;
				
				// The player is let in, the dispensers reopen and the AI halts while the dialog
				// shows the incoming fruit.
				GameGlobal.game.ai.Dispensors_SetDispensable(true);
				
				//Open dialog
				GameGlobal.game.ai.Halt();
				GameDialog_Tutorial d = GameGlobal.dialogs.Open(DIALOGS_DEFEND) as GameDialog_Tutorial;
				d.Set(oFruit.transform.position, this.index + 1, Vector3.zero);
			}
		}
	}
	public void Defend_Trigger_Complete(bool pSuccess)
	{
		if (this.active == true && this.type == TutorialManager.Type.Defend)
		{
			// Every completion counts, whatever pSuccess says; Player.Input_Tap reports true on
			// each defend.
			this.index ++;
			
			GameGlobal.dialogs.Close(DIALOGS_DEFEND);
			
			// The player is locked again and its gesture cleared until the next AI fruit arrives.
			GameGlobal.game.player.active = false;
			
			GameGlobal.game.player.Input_Reset();
			//Open Ai
			GameGlobal.game.ai.Begin();
			
			if (this.index >= TutorialManager.DEFEND_COUNT)
			{
				Defend_Complete();
			}
		}
	}
	
	
	//Wipe__________________________________________________________________________________________
	private void Wipe()
	{
		//Start tutorial [A.2]
		this.type = TutorialManager.Type.Wipe;
		this.index = 0;
		this.active = true;
		GameGlobal.game.player.active = false;
	}
	private void Wipe_Complete()
	{
		//Disable tutorial
		this.active = false;
		
		
		//Next - Defend Tutorial
		Defend();
	}
	public void Wipe_Trigger_Collected(FruitController oFruit)
	{
		if (this.active == true && this.type == TutorialManager.Type.Wipe)
		{
			//AI triggered dispensor (halt while close)
			if (oFruit.dispencer.ownerType == Dispenser.OwnerType.AI)
			{
				//Close dispensors
				GameGlobal.game.ai.Dispensors_SetDispensable(false);
			}
		}
	}
	public void Wipe_Trigger(FruitController oFruit)
	{
		if (this.active == true && this.type == TutorialManager.Type.Wipe)
		{				
			//AI triggered dispensor (halt while close)
			if (oFruit.dispencer.ownerType == Dispenser.OwnerType.AI)
			{	
				//Open player
				GameGlobal.game.player.active = true;
				
				GameGlobal.game.ai.Dispensors_SetDispensable(true);		
				
				//Open dialog
				GameGlobal.game.ai.Halt();
				GameDialog_Tutorial d = GameGlobal.dialogs.Open(DIALOGS_WIPE) as GameDialog_Tutorial;
				// The wipe dialog gets no positions, only the step number.
				d.Set(Vector3.zero, this.index + 1, Vector3.zero);
			}
		}
	}
	public void Wipe_Trigger_Complete()
	{
		if (this.active == true && this.type == TutorialManager.Type.Wipe)
		{
			// Same cycle as defend: count, lock the player, close the dialog and restart the AI;
			// two wipes move on to the defend stage.
			this.index ++;
			GameGlobal.game.player.active = false;
			
			GameGlobal.dialogs.Close(DIALOGS_WIPE);
			
			//Open Ai
			GameGlobal.game.ai.Begin();			
			
			if (this.index >= TutorialManager.WIPE_COUNT)
			{
				Wipe_Complete();
			}
		}
	}
	
	
	
	
	
	//Events_Listeners__________________________________________________________________________________
	private void Events_Set()
	{
		// Registers the state event and keeps its handle in eventStateChange; Events_Clear removes
		// it by name in OnDestroy.
		this.eventStateChange = EventManager.RegisterEvent("STATE CHANGE");
		EventManager.AddListener("Loading Closed", this.Event_Loading_Closed);
	}
	private void Events_Clear()
	{
		EventManager.Remove("STATE CHANGE");
		EventManager.RemoveListener("Loading Closed", this.Event_Loading_Closed);
	}
	private void Event_Loading_Closed(object pData)
	{
	}
}
