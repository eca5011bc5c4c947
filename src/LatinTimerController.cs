/*
 * Adds scaled frame time to currentTime while counting is on; StartCount and PauseCount toggle
 * counting without resetting the total.
 */
using UnityEngine;

public class LatinTimerController : MonoBehaviour
{
    public float currentTime;
    bool count;

    public void StartCount()
    {
        count = true;
    }
    public void PauseCount()
    {
        count = false;
    }

    void Update()
    {
        if (count)
        {
            currentTime += Time.deltaTime;
        }       
    }
}
