/*
 * Runs each day's outside action package. DayPackage resets the previous day, publishes the
 * package through the static Package, and starts one coroutine per action that waits for its
 * Complete flag and awards 10 points. A second watcher waits for all actions to complete and then
 * calls Clean. Clean can also be called earlier to close the day; it takes 10 points per
 * unfinished action and stops their coroutines.
 */
using CooperativeThreading = Helper.CooperativeThreading;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class FounderAction
{
    public PlaceOutsideAction type;
    public bool Complete { get; set; }
    public bool Enabled { get; set; }
    public int? ID { get; set; }
}

[Serializable]
public class ActionPackage
{
    [Space]
    [Header("Day Package:")]
    public FounderAction[] actions;
    public bool Delivered { get; set; }
}

public class PlacesOutsideManager : MonoBehaviour
{
    /// <summary>
    /// The current day's package, which other code can read and use to mark actions complete; null
    /// between days.
    /// </summary>
    public static ActionPackage Package { get; private set; }

    public event Action<int> Score;

    [Space]
    [SerializeField] private ActionPackage[] actionPackage;

    /// <summary>
    /// Waiting coroutines keyed by the ID stored on their action, so that Clean and ActionCompleted
    /// can find and drop them.
    /// </summary>
    private readonly Dictionary<int, Coroutine> Routines = new Dictionary<int, Coroutine>();

    private readonly CooperativeThreading.DelayCallUntil CheckActions = new CooperativeThreading.DelayCallUntil();

    private Coroutine packageStateRoutine;
    private int negativeScore;
    private int? currentDay;
    /// <summary>
    /// Set once Clean has run for the current day, so a second call, from the watcher or from a
    /// caller, does nothing; CleanLastDay clears it.
    /// </summary>
    private bool cleaned;

    public void DeInit()
    {
        Score = null;
        Package = null;

        Routines.Clear();
    }

    /// <summary>
    /// The day value indexes actionPackage directly. A package already marked Delivered is
    /// published again but gets no new routines or watcher.
    /// </summary>
    public void DayPackage(int day)
    {
        CleanLastDay();

        currentDay = day;
        Package = actionPackage[day];
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.AssignActions, null);
        if (!actionPackage[day].Delivered)
        {
            for (int i = 0; i < actionPackage[day].actions.Length; i++)
            {
                SetAction(actionPackage[day].actions[i]);
            }

            actionPackage[day].Delivered = true;

            PackageState(day, Clean);
        }
    }

    public void Clean(int day)
    {
        if (cleaned)
            return;

        packageStateRoutine = packageStateRoutine.Cancel(this);

        // Each unfinished action costs 10, and the total is sent once, after the last one; for
        // example, two open actions report -20. When all actions are complete, Score is not called
        // here.
        if (actionPackage[day].actions.Where(a => !a.Complete).IsNotNullOrEmpty(out FounderAction[] incompletedActions))
        {
            for (int i = 0; i < incompletedActions.Length; i++)
            {
                FounderAction action = incompletedActions[i];

                negativeScore -= 10;

                if (action.ID.HasValue)
                {
                    if (Routines.TryGetValue((int)action.ID, out Coroutine routine))
                    {
                        StopCoroutine(routine);

                        if (Routines.Remove((int)action.ID))
                        {
                            action.ID = null;
                            action.Enabled = false;
                        }
                    }
                }

                if (i == incompletedActions.Length - 1)
                {
                    Score?.Invoke(negativeScore);

                    negativeScore = 0;
                }
            }
        }

        Routines.Clear();

        Package = null;
        cleaned = true;
    }

    /// <summary>
    /// Full reset across every day's package. Started routines are stopped here and then
    /// forgotten.
    /// </summary>
    public void Stop()
    {
        packageStateRoutine = packageStateRoutine.Cancel(this);

        for (int i = 0; i < actionPackage.Length; i++)
        {
            actionPackage[i].Delivered = false;

            for (int j = 0; j < actionPackage[i].actions.Length; j++)
            {
                FounderAction action = actionPackage[i].actions[j];

                action.Complete = false;
                action.Enabled = false;
                action.ID = null;
            }
        }

        currentDay = null;
        foreach (Coroutine routine in Routines.Values)
        {
            if (routine != null)
                StopCoroutine(routine);
        }
        Routines.Clear();
        negativeScore = 0;
        Package = null;
    }

    /// <summary>
    /// Clears cleaned before anything else so that the new day's Clean can run. It then resets the
    /// previous day's actions so that the package can be delivered again later.
    /// </summary>
    private void CleanLastDay()
    {
        cleaned = false;
        if (currentDay != null)
        {
            UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.ClearActions, null);
            actionPackage[(int)currentDay].Delivered = false;

            for (int i = 0; i < actionPackage[(int)currentDay].actions.Length; i++)
            {
                FounderAction action = actionPackage[(int)currentDay].actions[i];

                action.Complete = false;
                action.Enabled = false;
                action.ID = null;
            }
        }
    }

    private void SetAction(FounderAction action)
    {
        action.ID = StarActionRoutine(action, ActionCompleted);
    }

    /// <summary>
    /// The coroutine's hash code becomes both the action's ID and its key in Routines.
    /// </summary>
    private int StarActionRoutine(FounderAction action, Action<FounderAction> completed)
    {
        Coroutine routine = new CooperativeThreading.DelayCallUntil().Start(() => action.Complete, action, completed, this);
        int routineID = routine.GetHashCode();

        Routines?.Add(routineID, routine);
        action.Enabled = true;

        return routineID;
    }

    private void ActionCompleted(FounderAction action)
    {
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.CompletedAction, new DataWrapper(action));

        Score?.Invoke(10);

        if (action.ID.HasValue)
        {
            if (Routines.Remove((int)action.ID))
            {
                action.ID = null;
                action.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Starts the all-complete watcher only when none is stored, and passes day on to completed,
    /// which is Clean.
    /// </summary>
    private void PackageState(int day, Action<int> completed)
    {
        if (packageStateRoutine == null)
        {
            packageStateRoutine = CheckActions.Start(
            () => actionPackage[day].actions.All(a => a.Complete == true),
             day, completed, this);
        }
    }
}
