/*
 * Persistent root object that survives scene changes and drives shared per-frame work. Awake keeps
 * a single instance, initialises the event and input systems, subscribes to the loading dialog's
 * events and spawns the startup prefabs as children. Each frame it updates input, raises the
 * update event, fires due timed callbacks and passes scene-load progress to the loading dialog. A
 * scene change runs in steps: a Level_ method calls Load, which opens the loading dialog; when
 * that dialog reports it is open the async load starts, and Load_Complete later switches music and
 * closes the dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Global : MonoBehaviour
{
	private static readonly string[] LOAD_SCENES = new string[]
	{
		"scene_menu",
		"scene_game",
		"scene_map",
		"scene_intro"
	};
	private static readonly float[] LOAD_WEIGHTS = new float[]
	{
		1f,
		1f,
		1f,
		1f
	};
	
	public const string 	RESOURCE_PREFAB	= "Global";
	public const string 	NAME			= "_global";
	
	public const string 	DIALOGS_OPEN		= "GLOBAL DIALOGS OPEN";
	public const string 	DIALOGS_CLOSE		= "GLOBAL DIALOGS CLOSE";
	
	public const string 	DIALOGS_LOADING 	= "Loading";
	public const string 	DIALOGS_SETTINGS 	= "Settings";
	public const string 	DIALOGS_CREDITS 	= "Credits";
	public const string 	DIALOGS_CONNECTING 	= "Connecting";
	public const string 	DIALOGS_MESSAGE 	= "Message";
	public const string 	DIALOGS_CONFIRM 	= "Confirm";
	
	public GameObject[]					startUp;
	public GlobalBuildSettings			settings;
	[HideInInspector]
	public bool							paused;
	
	/// <summary>
	/// A pending timed callback; time is an absolute Time.time deadline, not a delay.
	/// </summary>
	public struct WaitItem
	{
		public float	time;
		public Action	action;
		
		public WaitItem (float pTime, Action pAction)
		{
			time	= pTime;
			action	= pAction;
		}
	}
	
	[HideInInspector]
	public event Action				__update;
	[HideInInspector]
	public event Action				__pause;
	[HideInInspector]
	public event Action				__resume;
	
	/// <summary>
	/// Deferred scene-load step stored by Load and run only when the loading dialog reports it has
	/// opened.
	/// </summary>
	private Action					__load;
	
	public void	Awake()
	{
		// A second instance destroys its own object immediately and returns before registering
		// anything, leaving the first as the only one.
		if (GlobalReference.global != null)
		{
			DestroyImmediate(this.gameObject);
			return;
		}	
		
		GlobalReference.Init(this);
		DontDestroyOnLoad(this.gameObject);
		
		EventManager.Init();
		InputManager.Init();
		Events_Set();
		StartUp();
	}
	
	//////////////////////////////////////////////
	//	Update
	//////////////////////////////////////////////
	
	public void	Update()
	{
		InputManager.Update();
		
		if (__update != null)
			__update();
	
		Wait_Update();
		Load_Update();
	}
	
	//////////////////////////////////////////////
	//	Destroy
	//////////////////////////////////////////////
			
	public void	OnDestroy()
	{
		Events_Clear();
	}
		
	//////////////////////////////////////////////
	//	Input
	//////////////////////////////////////////////
	
	public void	OnGUI()
	{
		InputManager.Process();
	}
	
	public void	LateUpdate()
	{
		InputManager.Process();
	}
	
	//////////////////////////////////////////////
	//	Startup
	//////////////////////////////////////////////

	private void	StartUp()
	{
		for(int i = 0; i < startUp.Length; i++)
		{
			// Parented to this object, so the startup objects survive scene loads along with it.
			GameObject sup		= Instantiate(startUp[i]);
			sup.transform.parent= transform;
			
			// Lowering first lets the lowercase suffix match: "Audio(Clone)" becomes
			// "audio(clone)", then "_audio".
			sup.name			= "_" + sup.name.ToLower().Replace("(clone)", string.Empty);
		}
	}
	//////////////////////////////////////////////
	//	Pause
	//////////////////////////////////////////////

	public void Pause ()
	{
		paused = true;
		
		if (__pause != null)
			__pause();
	}

	public void Resume ()
	{
		paused = false;
		
		if (__resume != null)
			__resume();
	}
	
	//////////////////////////////////////////////
	//	Wait
	//////////////////////////////////////////////		

	private List<WaitItem>	waiters	= new List<WaitItem>();
	/// <summary>
	/// Items due this frame are moved here and run only after the scan, so callbacks that call Wait
	/// add to waiters without disturbing the loop; such new items are checked next frame.
	/// </summary>
	private List<WaitItem>	_waiters	= new List<WaitItem>();
	
	public WaitItem Wait (float pDelay, Action pEvent)
	{
		// Example: Wait(2, f) at Time.time 10 stores 12, and f runs on the first Update where
		// Time.time exceeds 12.
		WaitItem wait = new WaitItem(Time.time + pDelay, pEvent);
		waiters.Add(wait);
		
		return wait;
	}
	
	private void Wait_Update ()
	{
		int i;
		
		for (i = 0; i < waiters.Count; i++)
		{
			if (waiters[i].time < Time.time)
			{
				_waiters.Add(waiters[i]);
				
				waiters.RemoveAt(i);
				// Stepping back keeps the item that shifted into slot i from being skipped.
				i--;
			}
		}
		
		if (_waiters.Count > 0)
		{
			for (i = 0; i < _waiters.Count; i++)
			{
				_waiters[i].action();
			}
			
			_waiters.Clear();
		}
	}
	
	//////////////////////////////////////////////
	//	Loading
	//////////////////////////////////////////////	
	
	public enum LoadType
	{
		/// <summary>
		/// Each value's integer is its index into LOAD_SCENES, so the two orders must match: Menu 0
		/// is "scene_menu", Intro 3 is "scene_intro".
		/// </summary>
		Menu,
		Game,
		Map,
		Intro
	}
	
	private bool			loading;
	public	LoadType		loadType;
	private LoadType		loadTypePrevious;
	
	private float			loadRatio;
	private AsyncOperation	loadSceneAsync;
	
	private void Load (LoadType pType)
	{
		if (loadType == LoadType.Game)
			GameGlobal.audio.Music_FadeOut(1);
		
		if (pType != LoadType.Game && loadType == LoadType.Game)
		{
			GlobalReference.audio.Music_FadeIn(2);
		}
		
		loadRatio			= 0;
		loadTypePrevious 	= loadType;
		loadType			= pType;
		loadSceneAsync		= null;
		
		// The closure reads loadType when it runs, not when it is built.
		__load				= delegate 
		{
			loadSceneAsync			= Application.LoadLevelAsync(LOAD_SCENES[(int)loadType]);
		};
		
		loading				= true;
		
		// Opening the loading dialog is what later triggers __load through the "Loading Opened"
		// event.
		EventManager.Get(DIALOGS_OPEN).Call(DIALOGS_LOADING);
		
		GlobalReference.loading.Set(loadRatio);
	}
	
	private void Load_Update ()
	{
		if (loading)
		{
			if (loadSceneAsync != null)
				loadRatio = loadSceneAsync.progress;
			
			if (GlobalReference.loading)
				GlobalReference.loading.Set(loadRatio);
		}
	}
	
	public void Load_Complete ()
	{
		// Ends the load sequence: picks music from the current and previous load types, then
		// closes the loading dialog.
		if (loadType == LoadType.Game && loadTypePrevious == LoadType.Game)
		{
			GameGlobal.audio.Music_FadeIn();
		}
		
		if (loadType == LoadType.Game)
			GlobalReference.audio.Music_FadeOut(delegate{
					GameGlobal.audio.Music_FadeIn();
			});
		
		loading = false;
		
		EventManager.Get(DIALOGS_CLOSE).Call(DIALOGS_LOADING);
	}

	public void	Level_Game (string pLevelName)
	{
    	Level_Game (GlobalReference.data.levels.IndexFromName(pLevelName));
	}
	
	public void	Level_Game (int pLevelIndex)
	{
		GlobalReference.data.levels.Set(pLevelIndex);
		Load(LoadType.Game);
	}
	
	public void	Level_Menu ()
	{
		Load(LoadType.Menu);
	}
	
	public void	Level_Map ()
	{
		Load(LoadType.Map);
	}
	
	public void	Level_Intro ()
	{
		Load(LoadType.Intro);
	}
	
	public void	Level_Next ()
	{
		// A negative index means there is no next level; that case and bonus levels both go to the
		// map.
		int index = GlobalReference.data.levels.GetNext();

		if (index >= 0)
		{
			if (GlobalReference.data.levels.levels[index].type == DataLevel.LevelType.Bonus)
			{
				Level_Map();
			}
			else
			{
				Level_Game(index);
			}
		}
		else
		{
			Level_Map();
		}
	}
	
	#region Events
	
	private void		Events_Set()
	{
		EventManager.AddListener("Loading Opened", this.Event_Loading_Opened);
		EventManager.AddListener("Loading Closed", this.Event_Loading_Closed);
	}
	
	private void		Events_Clear()
	{
		EventManager.RemoveListener("Loading Opened", this.Event_Loading_Opened);
		EventManager.RemoveListener("Loading Closed", this.Event_Loading_Closed);
	}
	
	private void 	Event_Loading_Opened(object pData)
	{
		__load();
	}
	
	private void	Event_Loading_Closed (object pData)
	{
	}
	#endregion
	
	#region Init
	
	public static void Init ()
	{
		// Builds the persistent object from the "Global" resources prefab when none is registered;
		// its Awake then does the registration.
		if (GlobalReference.global == null)
		{
			GameObject prefab		= Resources.Load (RESOURCE_PREFAB) as GameObject;
			GameObject resource		= Instantiate(prefab);
			resource.name			= NAME;
			
			DontDestroyOnLoad(resource);
		}
	}
	
		#endregion
}
