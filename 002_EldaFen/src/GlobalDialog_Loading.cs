/*
 * Loading dialog that registers itself as GlobalReference.loading and shows progress by clipping a
 * mask.
 */
using UnityEngine;

public class GlobalDialog_Loading : Dialog
{
	public NGUIPanel	mask;
	public Range		maskRange;
	
	private Vector4	_clipping = new Vector4();
	
	protected override void Awake()
	{
		base.Awake();
		
		GlobalReference.loading		= this;
	}
	
	public void	Set (float pRatio)
	{
		_clipping		= mask.clipRange;
		// Ratio 0 gives maskRange's start as the clip's w, 1 its end, 0.5 the midpoint.
		_clipping.w		= maskRange.Lerp(pRatio);
		
		mask.clipRange	= _clipping;
	}
}
