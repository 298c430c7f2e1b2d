/// <summary>
/// Receives named events; the name string is the only payload.
/// </summary>
public interface IEventSubscriber
{
	void OnEvent(string eventName);
}
