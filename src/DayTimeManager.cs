/*
 * Runs a four-phase day clock (morning, midday, sunset, night) that counts down one inspector-set
 * duration per phase each frame and raises events as phases begin and end. Awake snapshots the
 * configured durations so each countdown can be refilled once it expires. Ticking starts only
 * after Initialized is called and pauses while continueDay is false. Night does not advance by
 * itself: it raises DayFinish and keeps counting until NextDay puts the clock back to morning.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


public class DayTimeManager : MonoBehaviour
{
    public UnityAction<int> PartOfDayStarted;
    public UnityAction<int> PartOfDayFinish;
    public UnityAction DayFinish;

    public DayTimes currentDayTime;
    public DayTimes startedDayTime;

    public float morningTime;
    public float middleTime;
    public float sunsetTime;
    public float nightTime;

    /// <summary>
    /// Holds the starting durations in phase order (morning, midday, sunset, night), filled in
    /// Awake from the serialized values before any countdown alters them.
    /// </summary>
    private readonly float[] InitialsDayTime = new float[4];

    private float firstValue;
    private int workerId;

    private bool isInitialized;
    private bool tutorial;

    public bool continueDay = true;
    private void Awake()
    {
        currentDayTime = DayTimes.Morning;
        // Starting with a phase other than Morning makes the first ticking frame see a mismatch
        // and raise PartOfDayStarted for Morning.
        startedDayTime = DayTimes.Night;

        for (int i = 0; i < InitialsDayTime.Length; i++)
        {
            switch (i)
            {
                case 0:
                    InitialsDayTime[i] = morningTime;
                    break;

                case 1:
                    InitialsDayTime[i] = middleTime;
                    break;

                case 2:
                    InitialsDayTime[i] = sunsetTime;
                    break;

                default:
                    InitialsDayTime[i] = nightTime;
                    break;
            }
        }
    }

    public void Initialized()
    {
        isInitialized = true;
    }

    public void InTutorial()
    {
        tutorial = true;
    }

    private void Update()
    {
        if (isInitialized == false)
            return;

        if (continueDay == false)
            return;

        switch (currentDayTime)
        {
            case DayTimes.Morning:
                // The start event fires only while there is a subscriber; with none,
                // startedDayTime stays unchanged, so the event fires on the first frame a listener
                // is present.
                if (startedDayTime != currentDayTime && PartOfDayStarted != null)
                {
                    startedDayTime = currentDayTime;
                    PartOfDayStarted?.Invoke((int)currentDayTime);
                }

                // For example, with morningTime at 10 and frames of 0.02 seconds, the phase ends
                // after about 500 frames.
                morningTime -= Time.deltaTime;
                if (morningTime <= 0)
                {
                    // The timer is refilled before moving on so the next morning lasts the full
                    // configured time again.
                    morningTime = InitialsDayTime[0];
                    currentDayTime = DayTimes.Midday;
                    // The finish event carries the value of the phase being entered, not the one
                    // that just ended.
                    PartOfDayFinish?.Invoke((int)DayTimes.Midday);
                }

                break;

            case DayTimes.Midday:
                if (startedDayTime != currentDayTime && PartOfDayStarted != null)
                {
                    startedDayTime = currentDayTime;
                    PartOfDayStarted?.Invoke((int)currentDayTime);
                }

                middleTime -= Time.deltaTime;
                if (middleTime <= 0)
                {
                    middleTime = InitialsDayTime[1];
                    currentDayTime = DayTimes.Sunset;
                    PartOfDayFinish?.Invoke((int)DayTimes.Sunset);
                }

                break;

            case DayTimes.Sunset:
                if (startedDayTime != currentDayTime && PartOfDayStarted != null)
                {
                    startedDayTime = currentDayTime;
                    PartOfDayStarted?.Invoke((int)currentDayTime);
                }

                sunsetTime -= Time.deltaTime;
                if (sunsetTime <= 0)
                {
                    sunsetTime = InitialsDayTime[2];
                    currentDayTime = DayTimes.Night;
                    PartOfDayFinish?.Invoke((int)DayTimes.Night);
                }
                break;

            case DayTimes.Night:
                if (startedDayTime != currentDayTime && PartOfDayStarted != null)
                {
                    startedDayTime = currentDayTime;
                    PartOfDayStarted?.Invoke((int)currentDayTime);
                }

                nightTime -= Time.deltaTime;

                if (nightTime <= 0)
                {
                    // The phase stays Night after the refill, so if NextDay is never called,
                    // DayFinish fires again after another full night.
                    nightTime = InitialsDayTime[3];
                    DayFinish?.Invoke();
                }
                break;
        }
    }

    public void NextDay()
    {
        // startedDayTime still holds Night here, so the next Update raises PartOfDayStarted for
        // Morning.
        currentDayTime = DayTimes.Morning;
    }
}
