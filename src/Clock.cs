/*
 * Turns a clock hand in quarter steps with LeanTween and invokes endTime when each turn ends;
 * SetSpeedClock cancels the running tween and restarts it toward the same angle with a new
 * duration.
 */
using UnityEngine;
using UnityEngine.Events;

public class Clock : MonoBehaviour
{
    [SerializeField]
    private GameObject clockHand;
    private float angle;
    private bool firstTime = true;

    public UnityAction endTime;

    public void SetClockHand(float timeToPassDay)
    {
        if (!firstTime)
            angle -= 90f;

        LeanTween.rotateLocal(clockHand, new Vector3(0,0, angle), timeToPassDay).setOnComplete(CompleteClock);
        firstTime = false;
    }

    public void SetSpeedClock(float timeToSpeedUp)
    {
        LeanTween.cancel(clockHand);
        LeanTween.rotateLocal(clockHand, new Vector3(0, 0, angle), timeToSpeedUp).setOnComplete(CompleteClock);
    }

    private void CompleteClock()
    {
        // Past -270 the angle jumps to 90 and the hand snaps there, so the next SetClockHand lands
        // on 0 again: 0, -90, -180, -270, then 90 minus 90.
        if (angle <= -270.0f)
        {
            angle = 90.0f;
            clockHand.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
        }               
        endTime?.Invoke();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            SetClockHand(20);
        }
    }
}
