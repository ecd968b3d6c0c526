/*
 * Shows the achievements not yet awarded as a horizontal row, and awards and saves them as the
 * dialog opens. Open builds the items and binds the close button. Opened plays bubbles and a sound
 * and, when there is more than one item, starts an intro that slides the list to each item in
 * turn: a 0.5 s eased move, then a 0.5 s pause. The close button and list dragging are enabled
 * only when the intro ends; pressing close raises __next, and Close unbinds the button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameDialog_Achievements : Dialog
{

	#region Static Variables

	/// <summary>
	/// Items are placed one view width apart.
	/// </summary>
	private const float ITEM_SPACING = 1750f;
	private const float VIEW_WIDTH = 1750f;

	#endregion

	#region Public Variables

	public UIButton buttonClose;
	public FontSelector textTitle;
	public InputColliderTouchDragger list;
	public Transform listContent;
	public GameObject listItemSource;
	public ParticleSystem particlesBubbles;

	#endregion

	#region Private Variables

	private List<GameDialog_Achievements_Item> items = new List<GameDialog_Achievements_Item>();
	
	#region Intro

	private bool introActive;
	private int introIndex;
	private float introTime;
	private float introTimeTotal;
	private Vector3 introFrom;
	private Vector3 introTo;
	private Transform introTransform;
	private Vector3 introPosition;

	#endregion
	#endregion

	#region Events

	public event Action __next;

	#endregion

	#region Global

	private void Update()
	{
		Intro_Update();
	}

	#endregion

	#region Local

	public override void Open()
	{
		base.Open();
		Init();
		Events_Set();
	}

	public override void Close()
	{
		base.Close();
		Events_Clear();
	}

	private void Init()
	{
		buttonClose.gameObject.SetActive(false);
		list.active = false;

		DataAchievement[] array = GlobalReference.achievements.GetUnawarded();
		for(int i = 0; i < array.Length; i++)
		{
			GameDialog_Achievements_Item item = GameObject.Instantiate(listItemSource, Vector3.zero, Quaternion.identity).GetComponent<GameDialog_Achievements_Item>();
			item.transform.parent = listContent.transform;
			item.transform.localPosition = new Vector3(i * ITEM_SPACING, 0f, -2f);
			item.transform.localScale = Vector3.one;
			item.Init(array[i]);
			items.Add(item);
			
			DataPlayerAchievement data = GlobalReference.data.player.Achievements_FromType(array[i].type);
			// Marked as awarded before the dialog is shown, so GetUnawarded will not return these
			// items on the next open; one Save after the loop covers them all.
			data.awarded = true;
		}

		GlobalReference.data.Save();

		float listWidth = (array.Length * ITEM_SPACING);
		// Drag limit on the right side. With 3 items, listWidth is 5250 and to is -3500, the
		// negated x of the last item; with one item or none it stays 0.
		list.rangeX.to = (VIEW_WIDTH - listWidth) <= 0f ? -listWidth + VIEW_WIDTH : 0f;
		// The singular text is used for zero or one item.
		textTitle.SetText(array.Length > 1 ? "ID_NewTrophies" : "ID_NewTrophy", true, ELanguage.None);
	}

	public override void Opened()
	{
		base.Opened();
		particlesBubbles.Play();
		GameGlobal.audio.PlayClip("Defend", "SFX ALT", 1f, 1.3f);

		// Item 0 sits at x 0, so the intro starts at index 1.
		if(items.Count > 1)
		{
			GlobalReference.global.Wait(0.8f, ()=>{
				Intro(1);
			});
		}
		else
		{
			buttonClose.gameObject.SetActive(true);
		}
	}

	private void Intro(int pIndex)
	{
		introIndex = pIndex;

		introTransform = list.target.transform;
		introTime = 0f;
		introTimeTotal = 0.5f;
		introFrom = introTransform.localPosition;
		// The target is the item's negated x, which moves the content so that item takes the place
		// item 0 held.
		introTo = new Vector3(items[introIndex].transform.localPosition.x * -1f, introFrom.y, introFrom.z);
		introActive = true;
	}

	private void Intro_Update()
	{
		if(introActive)
		{
			introTime += Time.deltaTime;
			if(introTime >= introTimeTotal)
			{
				// Snaps to the exact end, because introTime can overshoot introTimeTotal.
				Intro_Lerp(1f);
				GameGlobal.audio.PlayClip("Defend", "SFX ALT", 1f, 1.3f);
				particlesBubbles.Play();
				introIndex++;
				if(introIndex >= items.Count)
				{
					introActive = false;
					buttonClose.gameObject.SetActive(true);
					list.active = true;
				}
				else
				{
					// Cleared during the 0.5 s wait so Update does not advance the index again.
					introActive = false;
					GlobalReference.global.Wait(0.5f, ()=>{
						Intro(introIndex);
					});
				}
			}
			else
			{
				Intro_Lerp(introTime / introTimeTotal);
			}
		}
	}

	private void Intro_Lerp(float pRatio)
	{
		float ratio = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.QuadraticInOut);
		introTransform.localPosition = Vector3.Lerp(introFrom, introTo, ratio);
	}

	public void Events_Set()
	{
		buttonClose.__released += new Action<GameObject>(Event_Button_Close);
	}

	private void Events_Clear()
	{
		buttonClose.__released -= new Action<GameObject>(Event_Button_Close);
	}

	private void Event_Button_Close(GameObject pButton)
	{
		__next();
	}

	#endregion
}
