/// <summary>
/// One named event of EventManager. Call hands the payload unchanged to every listener.
/// </summary>
public class EventObject
{
	public EventManager.EventScope scope = EventManager.EventScope.Scene;

	public event EventManager.EventDelegate __called = null;

	public void Call(object pData)
	{
		if (this.__called != null) this.__called(pData);
	}
}
