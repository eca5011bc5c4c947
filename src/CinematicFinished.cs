/*
 * Logs, then raises OnCinematicFinished for any subscribers whenever FireSignal is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class CinematicFinished : MonoBehaviour
{
    public UnityAction OnCinematicFinished;

    public void FireSignal()
    {
        Debug.Log("Signal is Fired");
        OnCinematicFinished?.Invoke();
    }
}
