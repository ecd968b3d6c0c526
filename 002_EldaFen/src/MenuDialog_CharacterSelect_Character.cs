/*
 * Records this wheel character's y rotation in originAngle at Start.
 */
using UnityEngine;

public class MenuDialog_CharacterSelect_Character : MonoBehaviour
{
	public Character character;
	public Animation characterAnimation;
	
	[HideInInspector]
	public float originAngle;
	
	void Start()
	{
		originAngle = transform.rotation.eulerAngles.y;
	}
}
