using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pursuit's progress bar: how much of the distance to the last obstacle has been covered.
/// </summary>
public class RunnerProcessController : MonoBehaviour
{
    [SerializeField] Slider progressBar;

    float totalDistance;
    bool stopped;

    /// <summary>
    /// The distance left at the start is the whole run.
    /// </summary>
    public void SetProgress(float distance)
    {
        totalDistance = distance;
        stopped = false;
        progressBar.value = 0;
    }

    public void UpdateProgress(float distance)
    {
        if (!stopped)
            progressBar.value = 1 - distance / totalDistance;
    }

    /// <summary>
    /// The run is over: the bar stays full whatever the later samples say.
    /// </summary>
    public void StopProgress()
    {
        stopped = true;
        progressBar.value = 1;
    }
}
