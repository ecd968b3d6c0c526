/*
 * Shows the time's-up screen. Open spawns the player's chosen menu character, freezes it on the
 * first lose frame and binds the buttons, and Opened then plays the lose clip. Each button
 * destroys the character before loading either the same level again or the map.
 */
using UnityEngine;

public class GameDialog_Fail : Dialog
{

	#region Static Variables

	public const string CHARACTER_PATH = "Characters/Menu/";
	public const string TITLE_BONUS = "AWWWWWW!";
	public const string TITLE_TIME = "TIME'S UP!";

	#endregion

	#region Public Variables

	public UIButton buttonReplay;
	public UIButton buttonMenu;
	public Transform playerRoot;
	public NGUILabel title;
	public FontSelector txtTitle;

	#endregion

	#region Private Variables

	private AvatarMenu character;

	#endregion

	#region Global

	/// <summary>
	/// Events_Clear may run both here and in Close; removing a handler that is no longer subscribed
	/// from a C# event does nothing.
	/// </summary>
	private void OnDestroy()
	{
		Events_Clear();
	}

	#endregion

	#region Local

	public override void Open()
	{
		base.Open();

		GameObject avatarResource = Resources.Load(CHARACTER_PATH + GlobalReference.data.player.character) as GameObject;
		GameObject avatar = GameObject.Instantiate(avatarResource, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 180f, 0f));
		// The scale is saved first because assigning transform.parent keeps the world scale;
		// reapplying it restores the prefab's own local scale under playerRoot.
		Vector3 localScale = avatar.transform.localScale;
		avatar.transform.parent = playerRoot;
		avatar.transform.localPosition = Vector3.zero;
		avatar.transform.localScale = localScale;
		character = avatar.GetComponentInChildren<AvatarMenu>();
		character.Lose_Sample();

		// The title is set 0.2 s later rather than during Open.
		Invoke("ApplyText",0.2f);
		Events_Set();
	}

	private void ApplyText()
	{
		txtTitle.SetText(Localisation.instance.GetText("ID_TimesUp"));
	}
	public override void Opened()
	{
		base.Opened();
		// Lose_Sample in Open already posed the first frame, so the clip starts from a matching
		// pose.
		character.Lose();
	}

	public override void Close()
	{
		base.Close();
		Events_Clear();
	}

	public void Events_Set()
	{
		buttonReplay.__released += new System.Action<GameObject>(Event_Button_Replay);
		buttonMenu.__released += new System.Action<GameObject>(Event_Button_Menu);
	}

	private void Events_Clear()
	{
		buttonReplay.__released -= new System.Action<GameObject>(Event_Button_Replay);
		buttonMenu.__released -= new System.Action<GameObject>(Event_Button_Menu);
	}

	private void Event_Button_Replay(GameObject pButton)
	{
		Destroy(character.gameObject);
		// Reloads by the current level's name, whereas the pause dialog restarts by level index.
		GlobalReference.global.Level_Game(GlobalReference.data.levels.level.name);
	}

	private void Event_Button_Menu(GameObject pButton)
	{
		Destroy(character.gameObject);
		GlobalReference.global.Level_Map();
	}

	#endregion
}
