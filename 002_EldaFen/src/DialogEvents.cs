/*
 * The four inspector event hooks that Dialog calls around opening and closing.
 */
using UnityEngine;

[System.Serializable]
public class DialogEvents {

	public EventObjectData open;
	public EventObjectData opened;
	public EventObjectData close;
	public EventObjectData closed;

}
