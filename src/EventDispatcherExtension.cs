/*
 * Lets any MonoBehaviour register for or post events through the EventDispatcher singleton; the
 * extended component itself is not passed on, only the ID, callback and parameter.
 */
using UnityEngine;
using System;

public static class EventDispatcherExtension
{
    public static void RegisterListener(this MonoBehaviour listener, EventID eventID, Action<object> callback) => EventDispatcher.Instance.RegisterListener(eventID, callback);
    public static void PostEvent(this MonoBehaviour listener, EventID eventID, object param) => EventDispatcher.Instance.PostEvent(eventID, param);
    public static void PostEvent(this MonoBehaviour sender, EventID eventID) => EventDispatcher.Instance.PostEvent(eventID, null);
}
