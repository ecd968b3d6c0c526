/*
 * Closes itself one second after it finishes opening.
 */
using UnityEngine;

public class GameDialog_Bonus : Dialog
{ 
	#region Local

	public override void Opened()
	{
		base.Opened();
		GlobalReference.global.Wait(1.0f, ()=>{
			Close();
		});
	}

	#endregion
}
