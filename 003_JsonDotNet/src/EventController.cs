/*
 * Keeps a list of subscribers per event name and calls each one's OnEvent when that name is
 * posted. A subscriber is listed at most once per name, and posting a name nobody subscribed to
 * does nothing.
 */
using System.Collections.Generic;

/// <summary>
/// Delivers the game's named events (see Events) to their subscribers.
/// </summary>
public class EventController : CharpSingleton<EventController>
{
	private readonly Dictionary<string, List<IEventSubscriber>> _subscribers = new Dictionary<string, List<IEventSubscriber>>();

	public void Subscribe(string eventName, IEventSubscriber subscriber)
	{
		List<IEventSubscriber> list;
		if (!_subscribers.TryGetValue(eventName, out list))
			_subscribers[eventName] = list = new List<IEventSubscriber>();
		if (!list.Contains(subscriber))
			list.Add(subscriber);
	}

	public void Unsubscribe(string eventName, IEventSubscriber subscriber)
	{
		List<IEventSubscriber> list;
		if (_subscribers.TryGetValue(eventName, out list))
			list.Remove(subscriber);
	}

	public void PostEvent(string eventName)
	{
		List<IEventSubscriber> list;
		if (!_subscribers.TryGetValue(eventName, out list))
			return;

		// Looping over a snapshot lets a subscriber subscribe or unsubscribe from inside OnEvent
		// without breaking the loop.
		foreach (var subscriber in list.ToArray())
			subscriber.OnEvent(eventName);
	}
}
