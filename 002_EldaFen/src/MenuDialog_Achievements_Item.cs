/*
 * Fills one achievement row. Init instantiates the icon prefab loaded from Resources by row index
 * and parents it at the slot's origin. When the player has no record of the achievement, the
 * background is tinted with deactivated. The text is set a moment later in ApplyText.
 */
using UnityEngine;

public class MenuDialog_Achievements_Item : MonoBehaviour
{
	public GameObject iconSlot;
	
	public FontSelector description;
	
	public NGUISprite background;
	
	public Color deactivated;
	
	private DataAchievement dataAchievement;
	
	private GameObject icon;
	
	public void Init(int pIndex, DataAchievement pData, DataPlayerAchievement pPlayerData)
	{
		// load static icon
		GameObject iconObj = Resources.Load("Icons/Achievements/Icon_" + pIndex) as GameObject;
		icon = Instantiate(iconObj, Vector3.zero, Quaternion.identity);
		
		icon.transform.parent = iconSlot.transform;
		icon.transform.localPosition = Vector3.zero;
		
		
		dataAchievement = pData;
		
		Invoke("ApplyText", 0.05f);
		
		if (pPlayerData != null)
		{
		}
		else
		{
			background.color = deactivated;
		}
	}
	
	private void ApplyText()
	{
		string achievementTitle = Localisation.instance.GetText(dataAchievement.name);
		string achievementDescription= Localisation.instance.GetText(dataAchievement.description);
		
		// Title and description go on two lines, both upper-cased.
		description.SetText(achievementTitle.ToUpper() + "\n" + achievementDescription.ToUpper(), false, ELanguage.None);
	}
}
