/*
 * Builds the achievements list when the dialog opens and returns to the Main dialog when its close
 * button is used. Half a second after Open, Achivements_Make instantiates one row from itemSource
 * per achievement definition. Each row is parented under listRoot and given its index, its
 * definition and the player's matching record.
 */
using UnityEngine;

public class MenuDialog_Achievements : Dialog
{
	public UIButton buttonClose;
	public GameObject listRoot;
	public GameObject itemSource;
		
	private const float SPACING = 300;
	private MenuDialog_Achievements_Item[] items;
	
	public override void Open()
	{
		base.Open();
		
		Invoke("Achivements_Make", 0.5f);
		
		Events_Set();
	}
	
	public override void Close()
	{
		base.Close();
		
		Events_Clear();
	}
	
	private void Achivements_Make()
	{
		items = new MenuDialog_Achievements_Item[GlobalReference.data.achievements.achievements.Length];
		for (int i = 0; i < GlobalReference.data.achievements.achievements.Length; i++)
		{
			DataAchievement pData = GlobalReference.data.achievements.achievements[i];
			DataPlayerAchievement pPlayerData = GlobalReference.data.player.Achievements_FromType(pData.type);
			
			MenuDialog_Achievements_Item pItem = GameObject.Instantiate(itemSource).GetComponent<MenuDialog_Achievements_Item>();
			pItem.transform.parent = listRoot.transform;
			// Rows stack downward SPACING apart at z -1. E.g. row 2 sits at y -600.
			pItem.transform.localPosition = new Vector3(0, i * SPACING * -1, -1);
			
			pItem.Init(i, pData, pPlayerData);
		}
	}
	
	public void Events_Set()
	{
		buttonClose.__released += Event_Button_Close;
	}
	
	private void Events_Clear()
	{
		buttonClose.__released -= Event_Button_Close;
	}
	
	private void Event_Button_Close(GameObject pButton)
	{
		// Main is opened through __closed, so it comes only after this dialog has finished
		// closing.
		__closed += delegate()
		{
			EventManager.Get("DIALOGS OPEN").Call("Main");
		};
		
		Close();
	}
}
