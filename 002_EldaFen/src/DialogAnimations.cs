/*
 * Names that Dialog looks up as tweeners or Animation clips for open, close, activate and
 * deactivate. They default to In, Out, Activate and Deactivate.
 */
using UnityEngine;

[System.Serializable]
public class DialogAnimations {

	private const string OPEN = "In";
	private const string CLOSE = "Out";
	private const string ACTIVATE = "Activate";
	private const string DEACTIVATE = "Deactivate";

	public string open = OPEN;
	public string close = CLOSE;
	public string activate = ACTIVATE;
	public string deactivate = DEACTIVATE;
	
}
