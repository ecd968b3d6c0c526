/*
 * Runs a character picker on a wheel that rotates around y. Dragging on touchCollider turns the
 * wheel, and releasing lets it spin on with friction. Once the spin is slow enough, the wheel
 * eases until the selected character faces 180 degrees. Update ticks the drag, spin and snap
 * phases, each acting only in its own wheelState, and then re-picks the character nearest 180
 * while the wheel moves. A new pick updates the title, the difficulty text and the Okay or locked
 * display, and plays a click.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuDialog_CharacterSelect : Dialog
{
	/// <summary>
	/// One drag sample: the rotation applied in a frame and that frame's duration.
	/// </summary>
	public struct DragDeltaData
	{
		public float delta;
		public float time;
	}
	
	private const int PREVIOUS_STACK_COUNT = 10; // number of drag values to store for speed

	private enum WheelState
	{
		Idle,
		Dragging,
		Spinning,
		Snapping
	}

	/// <summary>
	/// dragSpeed scales the pointer's x movement into degrees. A spin ends and snapping starts once
	/// its speed falls to spinThreshold or below.
	/// </summary>
	public float dragSpeed = 1.0f;
	public float spinFriction = 1.0f;
	public float spinThreshold = 0.1f;
	
	public float snapTimeTotal = 0.5f;
	
	public UIButton buttonBack;
	public UIButton buttonOkay;
	
	public FontSelector title;
	public FontSelector difficulty;
	
	public GameObject wheel;
	public Collider touchCollider;
	public TweenHelper.EaseType snapEase;
	
	public GameObject locked;

	private InputColliderTouch touch;
	
	private WheelState wheelState;

	private MenuDialog_CharacterSelect_Character[] wheelCharacters;
	private int selectedIndex;
	/// <summary>
	/// The y angle of the saved character, used to start the wheel at y minus that value.
	/// </summary>
	private float selectedOffset;

	private Transform _transform;
	private Camera _camera;
	
	private Quaternion _rotation;
	private Vector3 _eular;
	
	private Vector3 dragPosition;
	private float dragPositionPrevious;
	
	private float spinSpeed;
	
	private float snapTime;
	private float snapFrom;
	private float snapTo;
	
	private List<DragDeltaData> dragDelta = new List<DragDeltaData>();
	private DragDeltaData dragDeltaData = new DragDeltaData();
	
	void Update()
	{
		Drag_Update();
		Spin_Update();
		Snap_Update();
		Characters_Update();
	}
	
	public override void Open()
	{
		base.Open();
		
		_transform = wheel.transform;
		
		_camera = UnityHelper.FindCameraUpTree(gameObject);
		
		title.SetText(string.Empty, false, ELanguage.None);

		wheelCharacters = GetComponentsInChildren<MenuDialog_CharacterSelect_Character>();
		
		Characters_Init();
	}
	
	public override void Opened()
	{
		base.Opened();

		// Selects the saved character. Characters_GetIndex falls back to index 0 if that character
		// is not on the wheel.
		Characters_Set(Characters_GetIndex(GlobalReference.data.player.character));
		
		Events_Set();
	}
	
	public override void Close()
	{
		base.Close();
		
		Events_Clear();
	}
	
	private void Drag()
	{
		wheelState = WheelState.Dragging;
		
		dragPosition = InputHelper.Tap_Position();
		dragPosition.z = 0;
		_camera.ScreenToWorldPoint(dragPosition);
		dragPosition.z = 0;
		
		dragDelta.Clear();
	}
	
	private void Drag_Update()
	{
		if (wheelState == WheelState.Dragging)
		{
			// On the first frame after Drag, the previous position is the press position, so the
			// first delta is measured from the press.
			dragPositionPrevious = dragPosition.x;
			
			dragPosition = InputHelper.Tap_Position();
			dragPosition.z = 0;
			_camera.ScreenToWorldPoint(dragPosition);
			dragPosition.z = 0;
			
			// E.g. a 4-unit pointer move with dragSpeed 1.0 gives delta 4, and the wheel's y drops
			// by 4.
			float delta = dragSpeed * (dragPosition.x - dragPositionPrevious);
			
			_rotation = _transform.rotation;
			_eular = _rotation.eulerAngles;
			_eular.y -= delta;
			_rotation.eulerAngles = _eular;
			_transform.rotation = _rotation;
			
			dragDeltaData.delta = delta;
			dragDeltaData.time = Time.deltaTime;
			dragDelta.Add(dragDeltaData);
			
			// Trims the oldest samples so only the last PREVIOUS_STACK_COUNT remain for the
			// release speed.
			if (dragDelta.Count > PREVIOUS_STACK_COUNT)
			{
				dragDelta.RemoveRange(0, dragDelta.Count - PREVIOUS_STACK_COUNT);
			}
		}
	}
	
	/// <summary>
	/// Release speed is the mean delta divided by the mean frame time. For deltas averaging 3 over
	/// frames averaging 0.02 s, that gives a spin speed of 150 per second. With no samples it is 0.
	/// </summary>
	private void Drag_Stop()
	{
		float delta = 0.0f;
		float time = 0.0f;
		
		wheelState = WheelState.Idle;
		
		for (int i = 0; i < dragDelta.Count; i++)
		{
			delta += dragDelta[i].delta;
			time += dragDelta[i].time;
		}
		
		delta /= dragDelta.Count;
		time /= dragDelta.Count;
		
		Spin(dragDelta.Count > 0 ? delta / time : 0.0f);
	}
	
	private void Spin(float xSpeed)
	{
		wheelState = WheelState.Spinning;
		
		spinSpeed = xSpeed;
	}
	
	private void Spin_Update()
	{
		if (wheelState == WheelState.Spinning)
		{
			// Divides the speed by 1 + deltaTime × spinFriction each frame. E.g. 150 with
			// deltaTime 0.02 and friction 1 becomes 150 / 1.02, about 147.06.
			float speedFactor = 1.0f / (1.0f + Time.deltaTime * spinFriction);
			spinSpeed *= speedFactor;
			
			_rotation = _transform.rotation;
			_eular = _rotation.eulerAngles;
			_eular.y -= spinSpeed * Time.deltaTime;
			_rotation.eulerAngles = _eular;
			_transform.rotation = _rotation;
			
			// A release that is already at or below the threshold still passes through here once,
			// so it snaps on the next frame.
			if (Mathf.Abs(spinSpeed) <= spinThreshold)
			{
				Spin_Stop();
				Snap();
			}
		}
	}
	
	private void Spin_Stop()
	{
		wheelState = WheelState.Idle;
	}
	
	private void Snap()
	{
		// Integer Random.Range excludes its upper bound, so this picks menu_move1, 2 or 3.
		int randV = UnityEngine.Random.Range(1, 4);
		
		wheelCharacters[selectedIndex].characterAnimation.Play("menu_move" + randV);
		
		wheelState = WheelState.Snapping;
		
		snapTime = 0.0f;
		snapFrom = _transform.rotation.eulerAngles.y;
		// DeltaAngle gives the selected character's signed offset from 180, in -180 to 180.
		// Turning the wheel back by that offset brings the character to the front. E.g. a
		// character at 200 gives 20, so a wheel at 40 eases to 20.
		snapTo = snapFrom - Mathf.DeltaAngle(180, wheelCharacters[selectedIndex].transform.rotation.eulerAngles.y);
	}
	
	private void Snap_Update()
	{
		if (wheelState == WheelState.Snapping)
		{
			snapTime += Time.deltaTime;
			if (snapTime >= snapTimeTotal)
			{
				Snap_Lerp(1.0f);
				Snap_Stop();
			}
			else
			{
				Snap_Lerp(snapTime / snapTimeTotal);
			}
		}
	}
	
	private void Snap_Lerp(float pRatio)
	{
		float angle = TweenHelper.Ease(snapFrom, snapTo, pRatio, snapEase);
		
		_rotation = _transform.rotation;
		_eular = _rotation.eulerAngles;
		_eular.y = angle;
		_rotation.eulerAngles = _eular;
		_transform.rotation = _rotation;
	}
	
	private void Snap_Stop()
	{
		wheelState = WheelState.Idle;
	}
	
	private void Characters_Init()
	{
		for (int i = 0; i < wheelCharacters.Length; i++)
		{
			if (GlobalReference.data.player.character == wheelCharacters[i].character)
			{
				selectedOffset = wheelCharacters[i].transform.rotation.eulerAngles.y;
				break;
			}
		}
		
		// Sets the wheel to y -selectedOffset with x and z taken from _eular.
		_eular.y = -selectedOffset;
		_rotation.eulerAngles = _eular;
		_transform.rotation = _rotation;
		
		locked.SetActive(false);

		// Forces a nearest-character pick even though the wheel is Idle.
		Characters_Update(true);
	}
	
	private void Characters_Update(bool pOverride = false)
	{
		if ((wheelState == WheelState.Dragging || wheelState == WheelState.Spinning || wheelState == WheelState.Snapping) || pOverride)
		{
			// Because every distance is at most 180, starting at 1000 ensures some character is
			// picked. On a tie, the earlier index wins.
			float nearDistance = 1000.0f;
			int nearIndex = 0;
			for (int i = 0; i < wheelCharacters.Length; i++)
			{
				float distance = Mathf.Abs(Mathf.DeltaAngle(180, wheelCharacters[i].transform.rotation.eulerAngles.y));
				if (distance < nearDistance)
				{
					nearIndex = i;
					nearDistance = distance;
				}
			}

			// Selection side effects, including the click sound, run only when the nearest
			// character changes.
			if (nearIndex != selectedIndex)
			{
				Characters_Set(nearIndex);
			}
		}
	}
	
	private void Characters_Set(int pIndex)
	{
		selectedIndex = pIndex;
		
		string pTitle = Localisation.instance.GetText("ID_" + wheelCharacters[selectedIndex].character.ToString().ToUpper());
		if (Localisation.instance.Language == ELanguage.English)
			pTitle = pTitle.ToUpper();
		title.SetText(pTitle, false, ELanguage.None);
		
		string pDifficulty = Localisation.instance.GetText("ID_" + GlobalReference.data.characters.GetDifficulty(wheelCharacters[selectedIndex].character).ToString().ToUpper());
		if (Localisation.instance.Language == ELanguage.English)
			pDifficulty = pDifficulty.ToUpper();
		difficulty.SetText(pDifficulty, false, ELanguage.None);

		MenuGlobal.audio.PlayClip("Click", "SFX");
		
		// Okay appears only for unlocked characters, and the locked marker appears otherwise.
		bool pUnlocked = GlobalReference.data.player.unlockedCharacters.Contains(wheelCharacters[selectedIndex].character);
		buttonOkay.gameObject.SetActive(pUnlocked);
		locked.SetActive(!pUnlocked);
	}
	
	private int Characters_GetIndex(Character pCharacter)
	{
		int pIndex = 0;
		
		for (int i = 0; i < wheelCharacters.Length; i++)
		{
			if (wheelCharacters[i].character == pCharacter)
			{
				pIndex = i;
				break;
			}
		}
		
		return pIndex;
	}
	
	// Events

	public void Events_Set()
	{
		buttonBack.__released += Event_Button_Back;
		buttonOkay.__released += Event_Button_Okay;
		
		// The returned handle is kept so Events_Clear can remove this collider.
		touch = InputManager.Collider_Add(touchCollider, UnityHelper.FindCameraUpTree(gameObject), Event_Touch_Pressed, Event_Touch_Released, Event_Touch_Cancel);
	}
	
	private void Events_Clear()
	{
		buttonBack.__released -= Event_Button_Back;
		buttonOkay.__released -= Event_Button_Okay;
		
		InputManager.Collider_Remove(touch);
	}
	
	private void Event_Button_Back(GameObject pButton)
	{
		__closed += delegate()
		{
			EventManager.Get("DIALOGS OPEN").Call("Main");
		};
		
		Close();
	}
	
	private void Event_Button_Okay(GameObject pButton)
	{
		GlobalReference.data.player.character = wheelCharacters[selectedIndex].character;
		GlobalReference.data.Save();
		
		// A player who hasn't seen the tutorial is sent to it after this dialog closes, instead of
		// going to the map.
		if (GlobalReference.data.player.hasSeenTutorial)
		{
			GlobalReference.@global.Level_Map();
		}
		else
		{
			__closed += delegate()
			{
				GlobalReference.data.levels.Set(-1); // Sets to tutorial
				GlobalReference.@global.Level_Game(GlobalReference.data.levels.level.name);
			};
			
			Close();
		}
	}
	
	private void Event_Touch_Pressed()
	{
		Drag();
	}
	
	private void Event_Touch_Released()
	{
		Drag_Stop();
	}
	
	/// <summary>
	/// A cancelled touch ends like a release, so the wheel spins on and then snaps.
	/// </summary>
	private void Event_Touch_Cancel()
	{
		Drag_Stop();
	}
}
