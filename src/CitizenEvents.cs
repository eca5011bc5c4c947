using System;
using UnityEngine.Events;

/// <summary>
/// The events a citizen raises in the inspector: when it is clicked, and when its talk ends.
/// </summary>
public static class CitizenEvents
{
    [Serializable]
    public class Interact : UnityEvent { }

    [Serializable]
    public class AfterTalk : UnityEvent<CitizenType> { }
}
