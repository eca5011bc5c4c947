/*
 * Animates a clock hand with LeanTween from the angle of one time of day to the next, then raises
 * CompleteAnimationClock and, if asked, destroys its own game object. ChangeHour stores the
 * destroy flag in a field because the completion callback runs only when the three-second tween
 * ends.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChangeHourBehaviour : MonoBehaviour
{
    [SerializeField]
    GameObject clockHand;

    public UnityAction CompleteAnimationClock;

    bool destroyWhenEnds = false;

    /// <summary>
    /// startRotation uses 999 to mean "not given"; any other value replaces the preset starting
    /// angle of the chosen time of day.
    /// </summary>
    public void ChangeHour(DayTimes dayTimeToPass, bool destroyWhenEnds = false, float startRotation = 999f)
    {
        this.destroyWhenEnds = destroyWhenEnds;

        switch (dayTimeToPass)
        {
            case DayTimes.Morning:
                // Example: Morning with no start angle sets the hand to 135 degrees and tweens it
                // to 45 over 3 seconds. Midday runs 45 to -45, and Sunset runs -45 to -135.
                if(startRotation == 999f)
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, 135);
                else
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, startRotation);

                LeanTween.rotateLocal(clockHand, new Vector3(0f, 0f, 45f), 3).setOnComplete(OnCompleteAnimationClock);
                break;
            case DayTimes.Midday:
                if (startRotation == 999f)
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, 45);
                else
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, startRotation);

                LeanTween.rotateLocal(clockHand, new Vector3(0f, 0f, -45f), 3).setOnComplete(OnCompleteAnimationClock);
                break;
            case DayTimes.Sunset:
                if (startRotation == 999f)
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, -45);
                else
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, startRotation);

                LeanTween.rotateLocal(clockHand, new Vector3(0f, 0f, -135f), 3).setOnComplete(OnCompleteAnimationClock);
                break;
            case DayTimes.Night:
                if (startRotation == 999f)
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, -135);
                else
                    clockHand.transform.localRotation = Quaternion.Euler(0, 0, startRotation);

                // The Night target is -230, which is 95 degrees past its -135 start, where the
                // other cases move 90.
                LeanTween.rotateLocal(clockHand, new Vector3(0f, 0f, -230f), 3).setOnComplete(OnCompleteAnimationClock);
                break;
        }
    }

    /// <summary>
    /// Listeners are invoked first. The object is destroyed only when ChangeHour was called with
    /// destroyWhenEnds true.
    /// </summary>
    void OnCompleteAnimationClock()
    {
        CompleteAnimationClock?.Invoke();

        if (destroyWhenEnds)
            Destroy(gameObject);
    }
}
