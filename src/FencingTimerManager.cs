/*
 * Adds up scaled seconds while count is set; the fencing score screens display the total.
 */
using UnityEngine;

public class FencingTimerManager : MonoBehaviour
{
    public bool count;
    public float currentTime = 0;
    
    private void Update()
    {
        if (count)
        {
            currentTime += Time.deltaTime;
        }
    }
}
