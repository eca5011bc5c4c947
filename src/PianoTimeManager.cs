/*
 * Accumulates elapsed game time in currentTime while counting is on; StartCount and PauseCount
 * toggle counting without resetting the value.
 */
using UnityEngine;

public class PianoTimeManager : MonoBehaviour
{
    private bool count;
    public float currentTime;

    public void StartCount()
    {
        count = true;
    }
    public void PauseCount()
    {
        count = false;
    }
    private void Update()
    {
        if(count)
        {
            currentTime += Time.deltaTime;
        }
    }
}
