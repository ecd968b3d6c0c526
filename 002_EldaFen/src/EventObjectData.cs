/// <summary>
/// An event name and payload set in the inspector. Call raises that event; with no name it does
/// nothing.
/// </summary>
[System.Serializable]
public class EventObjectData
{
	public string name;
	public string data;

	public void Call()
	{
		if (name != null && name.Length > 0)
		{
			EventManager.Get(name).Call(data);
		}
	}
}
