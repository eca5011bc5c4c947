/*
 * Restarts a timeline on request and forwards its signal to one stored callback; Stop rewinds and
 * disables the director and drops that callback.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

public class CorpseCollector : MonoBehaviour
{
    private Action ended;

    [SerializeField]
    private PlayableDirector timeline;

    public void OnTimelineSignal() => ended?.Invoke();

    public void SignalAction(Action completed)
    {
        ended = completed;
        timeline.enabled = true;
        timeline.Stop();
        timeline.Play();
    }

    public void Stop()
    {
        timeline.Stop();
        // Rewinds to 0 and disables the director. SignalAction re-enables it.
        timeline.time = 0;
        timeline.enabled = false;
        // Clearing the callback makes a later OnTimelineSignal do nothing until SignalAction
        // stores a new one.
        ended = null;
    }
}
