/*
 * Base component for menu controllers; most of its hooks are empty virtual methods for subclasses
 * to override. Unity's Start calls Initialise and then Started, while OnEnable and OnDisable
 * forward to OnScriptEnable and onScriptDisable. CreateBox records which menu, in-game menu or
 * dashboard box is requested, then scales the normalised start and end positions by
 * referenceResolution. It then calls ActivateBox and returns whatever activeObject holds
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using EldaFen;

public class MenuManager : MonoBehaviour {
	public MenuType curMenuType;
	public IngameMenuType curIngameMenuType;
	public JM_DashboardType curDashboardType;
	
	public Image QuadTopLayer;
	
	/// <summary>
	/// Size that the normalised CreateBox positions are multiplied by.
	/// </summary>
	public Vector2 referenceResolution;
	public LeanTweenType openingTweenType;
	public LeanTweenType closingTweenType;
	
	protected RectTransform curRectTransform;
	protected RectTransform nextRectTransform;
	
	/// <summary>
	/// Positions in reference-resolution units, set by CreateBox for ActivateBox overrides to use.
	/// </summary>
	protected Vector2 curStartPos;
	protected Vector2 curEndPos;
	protected Vector2 nextStartPos;
	protected Vector2 nextEndPos;
	
	public GameObject activeObject;
	
	/// <summary>
	/// Tween duration in seconds; every CreateBox call overwrites it with its own argument.
	/// </summary>
	protected float transitionTime = 0.5f;
	
	public virtual void CreateBusyIndicatorBox()
	{
	}
	
	protected virtual GameObject GetActiveObject(MenuType type) { return null; }
	
	protected virtual GameObject GetActiveObject(IngameMenuType type) { return null; }
	
	protected virtual GameObject GetActiveObject(JM_DashboardType type) { return null; }
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start() {
		// Started can rely on Initialise having finished, since both run here in this order.
		Initialise();
		Started();
	}
	
	protected virtual void Started()
	{
	}
	
	public virtual void Initialise() 
	{	
	}
	
	protected virtual void OnScriptEnable()
	{
	}
	
	protected virtual void onScriptDisable()
	{
	}
	
	void OnEnable()
	{
		OnScriptEnable();
	}
	
	void OnDisable()
	{
		onScriptDisable();
	}
	
	public virtual void ActivateQuadLayer()
	{
	}
	
	public virtual void DeactivateQuadLayer()
	{
	}
	
	public virtual void DestroyWithDelay (float delay)
	{
	}
	
	/// <summary>
	/// After the delay, hides the object instead of destroying it, so it can be shown again later.
	/// </summary>
	protected virtual IEnumerator Destroy( float delay )
    {
		yield return new WaitForSeconds( delay );
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the box of the current type and puts the others away, with the quad behind them when
	/// bShowBackground is set.
	/// </summary>
	public virtual void ActivateCanvas(bool bShowBackground = true)
	{
		QuadTopLayer.enabled = bShowBackground;
		DeactivateBoxes();
		ActivateBox(openingTweenType);
	}
	
	public virtual void DestroyBox(Vector2 endPos)
	{
		// Only guards against a missing activeObject; endPos is not used in this base version.
		if(!activeObject)
		{
			return;
		}
	}
	
	protected virtual void ActivateBox(LeanTweenType tweenType)
	{
	}
	
	protected virtual void DeactivateBoxes()
	{
	}
	
	public virtual GameObject CreateBox(MenuType type, Vector2 startPos, Vector2 endPos, LeanTweenType tweenType = LeanTweenType.easeOutQuart, float transitionTime = 0.5f)
	{
		curMenuType = type;
		this.transitionTime = transitionTime;
		// Example: startPos (0.5, 1) with referenceResolution (1280, 720) gives (640, 720).
		curStartPos = new Vector2(referenceResolution.x * startPos.x, referenceResolution.y * startPos.y);
		curEndPos = new Vector2(referenceResolution.x * endPos.x, referenceResolution.y * endPos.y);
		
		ActivateBox(tweenType);
		
		return activeObject;
	}
	
	/// <summary>
	/// Same as the MenuType overload, but it records curIngameMenuType. The other current-type
	/// fields keep their old values.
	/// </summary>
	public virtual GameObject CreateBox(IngameMenuType type, Vector2 startPos, Vector2 endPos, LeanTweenType tweenType = LeanTweenType.easeOutQuart, float transitionTime = 0.5f)
	{
		curIngameMenuType = type;
		this.transitionTime = transitionTime;
		curStartPos = new Vector2(referenceResolution.x * startPos.x, referenceResolution.y * startPos.y);
		curEndPos = new Vector2(referenceResolution.x * endPos.x, referenceResolution.y * endPos.y);
		
		ActivateBox(tweenType);
		
		return activeObject;
	}
	
	/// <summary>
	/// Same steps again, recording curDashboardType; curMenuType and curIngameMenuType are left as
	/// they were.
	/// </summary>
	public virtual GameObject CreateBox(JM_DashboardType type, Vector2 startPos, Vector2 endPos, LeanTweenType tweenType = LeanTweenType.easeOutQuart, float transitionTime = 0.5f)
	{
		curDashboardType = type;
		this.transitionTime = transitionTime;
		curStartPos = new Vector2(referenceResolution.x * startPos.x, referenceResolution.y * startPos.y);
		curEndPos = new Vector2(referenceResolution.x * endPos.x, referenceResolution.y * endPos.y);
		
		ActivateBox(tweenType);
		
		return activeObject;
	}
	
	public virtual void DestroyBox(MenuType type, Vector2 endPos, float delay = 0.0f)
	{
	}
	
	public virtual void DestroyBox(IngameMenuType type, Vector2 endPos, float delay = 0.0f)
	{
	}
	
	public virtual void DestroyBox(JM_DashboardType type, Vector2 endPos, float delay = 0.0f)
	{
	}
	
	protected virtual void OnParentalControlMessage(bool val)
	{
	}
}
