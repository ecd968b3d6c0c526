using UnityEngine;

/// <summary>
/// The won round: score, bonus and total, the stars and a new-best mark against the earlier record,
/// with the player's menu character winning. New trophies are shown first, in the Achievements
/// dialog on top of it; when logged in, the total goes to the level's Parse board.
/// </summary>
public class GameDialog_Success : Dialog
{

	#region Public Variables

	public UIButton buttonNext;
	public UIButton buttonReplay;
	public UIButton buttonMap;
	public Transform playerRoot;
	public FontSelector textScore;
	public FontSelector textBonus;
	public FontSelector textTotal;
	public GameObject[] stars;
	public GameObject newBest;

	#endregion

	#region Private Variables

	private AvatarMenu character;

	#endregion

	#region Local

	public override void Open()
	{
		base.Open();

		// The player's menu character, placed as the Fail dialog places it.
		GameObject avatarResource = Resources.Load(GameDialog_Fail.CHARACTER_PATH + GlobalReference.data.player.character) as GameObject;
		GameObject avatar = GameObject.Instantiate(avatarResource, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 180f, 0f));
		Vector3 localScale = avatar.transform.localScale;
		avatar.transform.parent = playerRoot;
		avatar.transform.localPosition = Vector3.zero;
		avatar.transform.localScale = localScale;
		character = avatar.GetComponentInChildren<AvatarMenu>();
		character.Win_Sample();

		DataPlayerProgression current = GameGlobal.game.progressionCurrent;
		DataPlayerProgression previous = GameGlobal.game.progressionPrevious;
		textScore.SetText(current.score.ToString());
		textBonus.SetText(current.scoreBonus.ToString());
		textTotal.SetText(current.totalScore.ToString());
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < current.stars);
		}
		// previous is null on a first play; a tie keeps the older record.
		newBest.SetActive(previous == null || previous.totalScore < current.totalScore);

		// The board keeps the better of this total and the one it holds.
		if (ParseLoginManager.instance.IsLoggedIn())
		{
			ParseLeaderboardManager.instance.PostScore(GlobalReference.data.levels.levelIndex, "" + GlobalReference.data.player.difficulty, current.totalScore);
		}
	}

	public override void Opened()
	{
		base.Opened();
		character.Win();

		if (GlobalReference.achievements.GetUnawarded().Length > 0)
		{
			GameDialog_Achievements achievements = manager.Open(GameGlobal.DIALOGS_ACHIEVEMENTS) as GameDialog_Achievements;
			achievements.__next += achievements.Close;
		}
	}

	protected override void Events_Set()
	{
		buttonNext.__released += Event_Button_Next;
		buttonReplay.__released += Event_Button_Replay;
		buttonMap.__released += Event_Button_Map;
	}

	protected override void Events_Clear()
	{
		buttonNext.__released -= Event_Button_Next;
		buttonReplay.__released -= Event_Button_Replay;
		buttonMap.__released -= Event_Button_Map;
	}

	private void Event_Button_Next(GameObject pButton)
	{
		GlobalReference.global.Level_Next();
	}

	private void Event_Button_Replay(GameObject pButton)
	{
		GlobalReference.global.Level_Game(GlobalReference.data.levels.level.name);
	}

	private void Event_Button_Map(GameObject pButton)
	{
		GlobalReference.global.Level_Map();
	}

	#endregion
}
