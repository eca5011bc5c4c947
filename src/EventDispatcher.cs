using System;
using System.Collections.Generic;

/// <summary>
/// One shared dispatcher: PostEvent calls every listener registered for that event with its
/// parameter.
/// </summary>
public class EventDispatcher
{
    public static EventDispatcher Instance { get; } = new EventDispatcher();

    private readonly Dictionary<EventID, Action<object>> Listeners = new Dictionary<EventID, Action<object>>();

    public void RegisterListener(EventID eventID, Action<object> callback)
    {
        Listeners.TryGetValue(eventID, out Action<object> callbacks);
        Listeners[eventID] = callbacks + callback;
    }

    public void PostEvent(EventID eventID, object param)
    {
        if (Listeners.TryGetValue(eventID, out Action<object> callbacks))
            callbacks(param);
    }
}
