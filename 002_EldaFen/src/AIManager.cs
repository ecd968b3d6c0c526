/*
 * Owns the list of AI opponents for a level. Init spawns one Avatar with an AI component for each
 * level AI entry. The game's STATE CHANGE event then starts them (Play, when the tutorial check
 * allows), halts them (Paused, Intro) or halts and disposes them (Results). Player throws are
 * passed to each AI, and helpers give their average position, depth and aim points.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager : MonoBehaviour
{
	[HideInInspector]
	public List<AI>			stack				= new List<AI>();
	private Vector3			_position			= new Vector3();

	public Vector3 position
	{
		get
		{
			// Mean of the AI positions; with an empty stack the division by zero gives NaN
			// components.
			_position = Vector3.zero;

			for(int i = 0; i < stack.Count; i++)
			{
				_position += stack[i].transform.position;
			}

			_position /= (float)stack.Count;

			return _position;
		}
	}

	private void Awake()
	{
		Events_Set();
	}

	private void OnDestroy()
	{
		Events_Clear();
	}

	public void Init()
	{
		Character[] characters = GlobalReference.data.levels.level.aiCharacters;
		// The player's own character is swapped out of the opponent list.
		characters = GlobalReference.data.characters.Substitute(characters, GlobalReference.data.player.character);
		
		for(int i = 0; i < GlobalReference.data.levels.level.ai.Length; i++)
		{
			DataLevelAI data = GlobalReference.data.levels.level.ai[i];

			// characters must have at least as many entries as level.ai, since both are indexed by
			// i.
			Avatar avatar = Avatar.Create(characters[i]);
			avatar.transform.parent = transform;

			AI ai = avatar.gameObject.AddComponent<AI>();
			stack.Add(ai);
			// Added to the stack before Init, which reads level.ai[i] by the same index.
			ai.Init(i);
		}
	}

	public void Halt()
	{
		for(int i = 0; i < stack.Count; i++)
		{
			stack[i].Halt();
		}
	}

	public void Begin()
	{
		for(int i = 0; i < stack.Count; i++)
		{
			stack[i].Begin();
		}
	}

	public float CenterDepth()
	{
		float depth = 0.0f;

		for(int i = 0; i < stack.Count; i++)
		{
			depth += stack[i].data.depth;
		}

		// 0/0 gives NaN when the stack is empty.
		return (depth / stack.Count);
	}
	
	public void ClearFruit()
	{
		for(int i = 0; i < stack.Count; i++)
		{
			if(stack[i].dispenser)
			{
				stack[i].dispenser.Dispose();
			}
		}
	}

	public void Dispose()
	{	
		for(int i = 0; i < stack.Count; i++)
		{
			stack[i].Dispose();
		}
		
		stack.Clear();
	}

	public Vector3 TargetFromUnit(float pUnitX, float pUnitZ, Vector3 pFrom)
	{
		float 	zDepth;
		Vector3 to;
		Vector3 final		= new Vector3();
		float 	distance	= float.MaxValue;
		// Slope of the throw in x per unit of z. For example, unit (1, 2) gives 0.5; from z 10 to
		// an AI at z 4 the depth is 6, so the aim x is fromX - 3.
		float 	ratio 		= pUnitX / pUnitZ;	// X is the leading coeffecient for some reason

		for (int c = 0; c < stack.Count; c++) 
		{
			zDepth	= pFrom.z - stack[c].transform.position.z;		// How far along the trajectory are we? From X to the existing AI locations Z

			to = new Vector3(pFrom.x - (ratio * zDepth), 0.0f, stack[c].transform.position.z); // X(final destination) = X(from) - the ratio we tracked to the next Z depth

			// Keeps the crossing point nearest in x to its AI's avatar; with no AIs the zero
			// vector is returned.
			if(distance > Mathf.Abs(to.x - stack[c].avatar.transform.position.x))
			{
				distance = Mathf.Abs(to.x - stack[c].avatar.transform.position.x);
				final = to;
			}
		}
		
		return (final);
	}

	public void Dispensors_SetDispensable(bool pCanDispense)
	{
		for(int i = 0; i < stack.Count; i++)
		{
			stack[i].dispenser.dispensing = pCanDispense;
		}
	}

	public void Dispensors_Dispose()
	{
		for(int i = 0; i < stack.Count; i++)
		{
			stack[i].dispenser.Dispose();
			stack[i].dispenser = null;
		}
	}
	
	//
	//	Events
	//
	public void Events_Set()
	{
		EventManager.AddListener("STATE CHANGE",	new EventManager.EventDelegate(Event_Game_StateChange));
	}
	
	public void Events_Clear()
	{
		EventManager.RemoveListener("STATE CHANGE",	new EventManager.EventDelegate(Event_Game_StateChange));
	}
	
	public void Event_Game_StateChange(object pState)
	{
		// These checks are separate ifs, and each reads the game state rather than pState.
		if(GameGlobal.game.state == GameManager.State.Play && GameGlobal.tutorials.Check_AI_GameState_Play())
		{
			Begin();
		}
		
		if(GameGlobal.game.state == GameManager.State.Paused || GameGlobal.game.state == GameManager.State.Intro)
		{
			Halt();
		}
		
		if(GameGlobal.game.state == GameManager.State.Results)
		{
			Halt();
			// AI.Dispose halts again and destroys each GameObject; the list is then cleared.
			Dispose();
		}
	}

	public void Event_Player_Throw(float pTarget)
	{
		for(int i = 0; i < stack.Count; i ++)
		{
			stack[i].Event_Player_Throw(pTarget);
		}
	}
}
