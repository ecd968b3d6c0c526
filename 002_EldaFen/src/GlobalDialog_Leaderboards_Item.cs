/*
 * One leaderboard row: fills rank, name and score labels in upper case and highlights the row
 * belonging to the local player.
 */
using UnityEngine;
using EldaFen;

public class GlobalDialog_Leaderboards_Item : MonoBehaviour
{
	public NGUILabel		rank;
	public NGUILabel		player;
	public NGUILabel		score;
	public NGUISprite		background;
	public NGUISprite		selected;
	
	private int				index;
	private string			uid;

	public void Init (int pIndex, string pUID, int pRank, string pPlayer, int pScore)
	{
		index				= pIndex;
		
		uid					= pUID;
		
		rank.text			= pRank.ToString().ToUpper();
		
		player.text			= pPlayer.ToUpper();
		
		score.text			= pScore.ToString().ToUpper();
		
		// A match on either the player's uid or fbid counts as the local player; the selected
		// sprite then replaces the normal background.
		bool selfPlayer		= (uid     == GlobalReference.data.player.uid) || 
							  (uid     == GlobalReference.data.player.fbid);
		
		background.gameObject.SetActive(!selfPlayer);
		selected.gameObject.SetActive(selfPlayer);
		
	}
}
