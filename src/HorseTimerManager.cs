/*
 * Adds scaled frame time to currentTime while count is true, so the total freezes whenever time is
 * paused.
 */
using UnityEngine;

public class HorseTimerManager : MonoBehaviour
{
    public bool count;
    public float currentTime;

    private void Update()
    {
        if (count)
        {
            currentTime += Time.deltaTime;
        }
    }
}
