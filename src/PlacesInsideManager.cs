/*
 * Tracks supply levels for three shared places and schedules the inside tasks that consume them.
 * During each non-night day section, a LeanTween value runs from 0 to 10 over the section length.
 * Each scheduled action fires once, when the rounded value reaches its priority, which shows an
 * icon and adds a destination. ExecuteAction completes a task: it lowers that place's progress by
 * its people count times DAMAGE and raises a supplier destination when progress drops to ALERT.
 * SuppliesDelivered then refills the place to MAX. Init and StartModule must run before sections
 * arrive, and DayEnded reports whether every place finished above half.
 */
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Ties a day section to the actions that OnSections may fire during it.
/// </summary>
[Serializable]
public class InsideActionPackage
{
    [Space]
    [Header("Section")]
    public DaySection daySection;
    public ActionSchedule[] schedule;
}
[Serializable]
public class ActionSchedule
{
    public PlaceInsideAction action;
    /// <summary>
    /// Priority is matched against the section tween's rounded value, which also runs from 0 to 10.
    /// It therefore sets when in the section the action fires: 0 near the start, 10 at the end.
    /// </summary>
    [Range(0, 10)]
    public int priority;
}

/// <summary>
/// Mutable supply state for one place. Progress runs on the 0 to MAX scale, and FoodAlert keeps a
/// low-supply alert from being raised twice.
/// </summary>
public class PlaceInside
{
    public float Progress { get; set; }
    public int PeopleAmount { get; set; }
    public bool FoodAlert { get; set; }
    public bool ActionAlert { get; set; }
    public void Default()
    {
        Progress = 0.0f;
        PeopleAmount = 0;
        FoodAlert = false;
        ActionAlert = false;
    }
}
public class PlacesInsideCompassController
{
}

public class PlacesInsideManager : MonoBehaviour
{
    /// <summary>
    /// Full supply: Resupply sets progress to it, and the UI receives progress divided by it.
    /// </summary>
    private const int MAX = 100;
    /// <summary>
    /// The supply alert fires once the rounded progress falls to this value or below.
    /// </summary>
    private const int ALERT = 30;
    /// <summary>
    /// Progress lost per person for each completed task; a place with no people counts as one
    /// person.
    /// </summary>
    private const float DAMAGE = 2.5f;

    [Space]
    [SerializeField] private InsideActionPackage[] schedule;
    [Space]
    [SerializeField] private IconBehaviour[] actionIcons;

    /// <summary>
    /// These are static, so the three places' state is shared by every instance and outlives this
    /// component; DeInit resets them with Default.
    /// </summary>
    public static readonly PlaceInside OrphanagePlace = new PlaceInside();
    public static readonly PlaceInside NurseryPlace = new PlaceInside();
    public static readonly PlaceInside RefugePlace = new PlaceInside();

    public event Action<bool> Score;
    public event Action<PlaceInsideAction, Vector3> InsideActionWork;

    private DestinationManager destinationManager;

    /// <summary>
    /// The uniqueId of the running section tween, kept so that a new section or night can cancel
    /// it; null when no tween runs.
    /// </summary>
    private int? daySectionID;

    /// <summary>
    /// One-shot flags, one per task, that stop a task from firing again within the same day;
    /// DayEnded and Stop clear them.
    /// </summary>
    private bool feedOrphanActionFired, feedHomelessActionFired,
    feedSick_0_ActionFired, feedSick_1_ActionFired, feedSick_2_ActionFired,
    takeCareSick_0_ActionFired, takeCareSick_1_ActionFired, takeCareSick_2_ActionFired;

    private Founder currentFounderPlaying;

    /// <summary>
    /// Resets progress through Stop before hiding the icons. Subscribing to day sections is left to
    /// StartModule.
    /// </summary>
    public void Init(DestinationManager destinationManager, DayController dayController)
    {
        this.destinationManager = destinationManager;
        Stop();
        for (int i = 0; i < actionIcons.Length; i++)
        {
            actionIcons[i].gameObject.SetActive(false);
        }
    }

    public void StartModule(DayController dayController)
    {
        // From here on, each section change starts or cancels the task schedule in OnSections.
        dayController.Sections += OnSections;
    }

    public void DeInit()
    {
        Score = null;
        InsideActionWork = null;

        OrphanagePlace.Default();
        NurseryPlace.Default();
        RefugePlace.Default();
    }

    public void OnFounderChange(Founder founder)
    {
        currentFounderPlaying = founder;
    }

    public void UpdateTaskDestination()
    {
        UpdateTaskDestination(true, true);
    }

    public void UpdateTaskDestination(bool outside, bool auto = false)
    {
    }

    /// <summary>
    /// Re-arms every task, clears the icons' clicks and hides them. It then scores true only when
    /// all three places are strictly above 50, so a place at exactly 50.0 makes the result false.
    /// </summary>
    public void DayEnded()
    {
        feedOrphanActionFired = false;
        feedHomelessActionFired = false;
        feedSick_0_ActionFired = false;
        feedSick_1_ActionFired = false;
        feedSick_2_ActionFired = false;
        takeCareSick_0_ActionFired = false;
        takeCareSick_1_ActionFired = false;
        takeCareSick_2_ActionFired = false;

        for (int i = 0; i < actionIcons.Length; i++)
        {
            IconBehaviour iconBehaviour = actionIcons[i];

            iconBehaviour.InteractionDone = false;
            iconBehaviour.gameObject.gameObject.SetActive(false);
        }

        Score?.Invoke(OrphanagePlace.Progress > 50.0f && RefugePlace.Progress > 50.0f && NurseryPlace.Progress > 50.0f);
    }

    /// <summary>
    /// Also clears the one-shot flags and the icons' clicks, so the tasks the tutorial fired and
    /// did can fire again in the first day of play.
    /// </summary>
    public void Stop()
    {
        feedOrphanActionFired = feedHomelessActionFired = feedSick_0_ActionFired = feedSick_1_ActionFired = feedSick_2_ActionFired = false;
        takeCareSick_0_ActionFired = takeCareSick_1_ActionFired = takeCareSick_2_ActionFired = false;
        foreach (IconBehaviour icon in actionIcons) icon.InteractionDone = false;

        // Half of MAX, so each bar starts at 0.5.
        float progress = 50.0f;
        OrphanagePlace.Progress = progress;
        NurseryPlace.Progress = progress;
        RefugePlace.Progress = progress;

        DataWrapper wrapper = new DataWrapper(progress / MAX);
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.UpdateOrphanRefuge, wrapper);
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.UpdateHomelessRefuge, wrapper);
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.UpdateNursery, wrapper);
    }

    /// <summary>
    /// Stores the head count used as the drain multiplier for each task. It replaces the previous
    /// amount rather than adding to it, and other door types are ignored.
    /// </summary>
    public void IncomingPeople(DoorType refuge, int amount)
    {
        switch (refuge)
        {
            default:
                break;

            case DoorType.Orphanage:
                OrphanagePlace.PeopleAmount = amount;
                break;

            case DoorType.Refuge:
                RefugePlace.PeopleAmount = amount;
                break;

            case DoorType.Nursery:
                NurseryPlace.PeopleAmount = amount;
                break;
        }
    }

    /// <summary>
    /// Maps a finished task to the place it draws on: feeding orphans drains the orphanage, feeding
    /// the homeless drains the refuge, and every sick task drains the one shared nursery.
    /// </summary>
    public void InsideActionCompleted(PlaceInsideAction action)
    {
        switch (action)
        {
            default:
                break;

            case PlaceInsideAction.FeedOrphan:
                UpdatePlaceProcess(PlaceInsideAction.ResupplyOrphanage, all: false);
                break;

            case PlaceInsideAction.FeedHomeless:
                UpdatePlaceProcess(PlaceInsideAction.ResupplyRefuge, all: false);
                break;

            case PlaceInsideAction.FeedSick_0:
            case PlaceInsideAction.FeedSick_1:
            case PlaceInsideAction.FeedSick_2:
            case PlaceInsideAction.TakeCareSick_0:
            case PlaceInsideAction.TakeCareSick_1:
            case PlaceInsideAction.TakeCareSick_2:
                UpdatePlaceProcess(PlaceInsideAction.ResupplyNursery_0, all: false);
                break;
        }
    }

    /// <summary>
    /// Refills a place: clears its alert so a later drop can raise a new one, sets progress to MAX
    /// and pushes a full bar. All three nursery variants refill the same NurseryPlace.
    /// </summary>
    public void Resupply(PlaceInsideAction type)
    {
        switch (type)
        {
            default:
                break;

            case PlaceInsideAction.ResupplyOrphanage:
                OrphanagePlace.FoodAlert = false;
                OrphanagePlace.Progress = MAX;
                UpdatePlaceProcess(PlaceInsideAction.ResupplyOrphanage, all: true);
                break;

            case PlaceInsideAction.ResupplyRefuge:
                RefugePlace.FoodAlert = false;
                RefugePlace.Progress = MAX;
                UpdatePlaceProcess(PlaceInsideAction.ResupplyRefuge, all: true);
                break;

            case PlaceInsideAction.ResupplyNursery_0:
            case PlaceInsideAction.ResupplyNursery_1:
            case PlaceInsideAction.ResupplyNursery_2:
                NurseryPlace.FoodAlert = false;
                NurseryPlace.Progress = MAX;
                UpdatePlaceProcess(PlaceInsideAction.ResupplyNursery_0, all: true);
                break;
        }
    }

    /// <summary>
    /// With all set, the UI gets MAX and Progress is left as the caller set it. Otherwise Progress
    /// is lowered and the new value is passed on. Example: progress 50 with 4 people gives 50 - 4 *
    /// 2.5 = 40, and with 0 people it gives 50 - 2.5 = 47.5.
    /// </summary>
    private void UpdatePlaceProcess(PlaceInsideAction action, bool all)
    {
        switch (action)
        {
            default:
                break;

            case PlaceInsideAction.ResupplyOrphanage:
                Orphanage(all ? MAX : OrphanagePlace.Progress = OrphanagePlace.Progress - ((OrphanagePlace.PeopleAmount == 0 ? 1 : OrphanagePlace.PeopleAmount) * DAMAGE));
                break;

            case PlaceInsideAction.ResupplyRefuge:
                Refugee(all ? MAX : RefugePlace.Progress = RefugePlace.Progress - ((RefugePlace.PeopleAmount == 0 ? 1 : RefugePlace.PeopleAmount) * DAMAGE));
                break;

            case PlaceInsideAction.ResupplyNursery_0:
            case PlaceInsideAction.ResupplyNursery_1:
            case PlaceInsideAction.ResupplyNursery_2:
                Nursery(all ? MAX : NurseryPlace.Progress = NurseryPlace.Progress - ((NurseryPlace.PeopleAmount == 0 ? 1 : NurseryPlace.PeopleAmount) * DAMAGE));
                break;
        }
    }

    /// <summary>
    /// Sends the normalised value to the UI, then adds one supplier destination the first time the
    /// rounded value is at or below ALERT. Example: 30.4 rounds to 30 and raises it, while 31.2
    /// rounds to 31 and does not. FoodAlert blocks repeats until Resupply clears it.
    /// </summary>
    private void Orphanage(float value)
    {
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.UpdateOrphanRefuge, new DataWrapper(value / MAX));
        if (!OrphanagePlace.FoodAlert && Mathf.RoundToInt(value) <= ALERT)
        {
            destinationManager.AddDestination(new DestinationData(Destination.Type.Supplier_Enter));
            OrphanagePlace.FoodAlert = true;
        }
    }

    /// <summary>
    /// Same rule as Orphanage, applied to the refuge bar.
    /// </summary>
    private void Refugee(float value)
    {
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.UpdateHomelessRefuge, new DataWrapper(value / MAX));
        if (!RefugePlace.FoodAlert && Mathf.RoundToInt(value) <= ALERT)
        {
            destinationManager.AddDestination(new DestinationData(Destination.Type.Supplier_Enter));
            RefugePlace.FoodAlert = true;
        }
    }

    /// <summary>
    /// Same rule as Orphanage, applied to the shared nursery bar.
    /// </summary>
    private void Nursery(float value)
    {
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.UpdateNursery, new DataWrapper(value / MAX));
        if (!NurseryPlace.FoodAlert && Mathf.RoundToInt(value) <= ALERT)
        {
            destinationManager.AddDestination(new DestinationData(Destination.Type.Supplier_Enter));
            NurseryPlace.FoodAlert = true;
        }
    }

    /// <summary>
    /// A delivery counts only while the matching place is on alert; otherwise nothing changes and
    /// the receiver destinations stay. For the nursery, all three receiver destinations are removed
    /// because they feed one place.
    /// </summary>
    public void SuppliesDelivered(CitizenType citizenType)
    {
        switch (citizenType)
        {
            default:
                break;

            case CitizenType.OrphanageSuppliesReceiver:
                if (OrphanagePlace.FoodAlert)
                {
                    Resupply(PlaceInsideAction.ResupplyOrphanage);
                    destinationManager.RemoveDestination(Destination.Type.Orphanage_Receiver);
                }
                break;

            case CitizenType.RefugeSuppliesReceiver:
                if (RefugePlace.FoodAlert)
                {
                    Resupply(PlaceInsideAction.ResupplyRefuge);
                    destinationManager.RemoveDestination(Destination.Type.Refuge_Receiver);
                }
                break;

            case CitizenType.NurserySuppliesReceiver:
                if (NurseryPlace.FoodAlert)
                {
                    Resupply(PlaceInsideAction.ResupplyNursery_0);
                    destinationManager.RemoveDestination(Destination.Type.Nursery_0_Receiver);
                    destinationManager.RemoveDestination(Destination.Type.Nursery_1_Receiver);
                    destinationManager.RemoveDestination(Destination.Type.Nursery_2_Receiver);
                }
                break;
        }
    }

    /// <summary>
    /// Night only stops the running schedule. Any other section first cancels the previous tween,
    /// so two schedules never fire together, and then starts a new one for that section's actions.
    /// </summary>
    private void OnSections(float length, DaySection section)
    {
        if (section.Equals(DaySection.Night))
        {
            if (daySectionID != null)
            {
                LeanTween.cancel(gameObject, (int)daySectionID);
                daySectionID = null;
            }
        }
        else
        {
            // Uses the first package whose daySection matches the current section.
            ActionSchedule[] actions = schedule.FirstOrDefault(s => s.daySection == section).schedule;

            if (daySectionID != null)
            {
                LeanTween.cancel(gameObject, (int)daySectionID);
                daySectionID = null;
            }

            // The update callback runs on every tween step, so an action is passed to FireAction
            // on each step whose rounded value equals its priority. Fire's one-shot flag makes
            // only the first of those calls count. Example: priority 3 fires on the first step
            // after the value passes 2.5.
            daySectionID = LeanTween.value(gameObject, value =>
            {
                int intValue = Mathf.RoundToInt(value);

                for (int i = 0; i < actions.Length; i++)
                {
                    if (intValue == actions[i].priority)
                    {
                        Debug.LogError(actions[i].action + " -> " + intValue);
                        FireAction(actions[i].action);
                    }
                }
            }, 0.0f, 10.0f, length).uniqueId;
        }
    }

    /// <summary>
    /// Routes each task to Fire together with its own one-shot flag; actions not listed are
    /// ignored.
    /// </summary>
    public void FireAction(PlaceInsideAction action)
    {
        switch (action)
        {
            default:
                break;

            case PlaceInsideAction.FeedOrphan:
                Fire(PlaceInsideAction.FeedOrphan, ref feedOrphanActionFired);
                break;

            case PlaceInsideAction.FeedHomeless:
                Fire(PlaceInsideAction.FeedHomeless, ref feedHomelessActionFired);
                break;

            case PlaceInsideAction.FeedSick_0:
                Fire(PlaceInsideAction.FeedSick_0, ref feedSick_0_ActionFired);
                break;

            case PlaceInsideAction.FeedSick_1:
                Fire(PlaceInsideAction.FeedSick_1, ref feedSick_1_ActionFired);
                break;

            case PlaceInsideAction.FeedSick_2:
                Fire(PlaceInsideAction.FeedSick_2, ref feedSick_2_ActionFired);
                break;

            case PlaceInsideAction.TakeCareSick_0:
                Fire(PlaceInsideAction.TakeCareSick_0, ref takeCareSick_0_ActionFired);
                break;

            case PlaceInsideAction.TakeCareSick_1:
                Fire(PlaceInsideAction.TakeCareSick_1, ref takeCareSick_1_ActionFired);
                break;

            case PlaceInsideAction.TakeCareSick_2:
                Fire(PlaceInsideAction.TakeCareSick_2, ref takeCareSick_2_ActionFired);
                break;
        }
    }
    /// <summary>
    /// The flag is passed by ref so Fire sets the caller's field directly. The first call for a
    /// task shows its icon and adds its inside destination, and later calls do nothing until the
    /// flag is cleared. Icon indexes 0 to 7 follow the task order, and the feed and care tasks for
    /// the same sick slot share a nursery destination type.
    /// </summary>
    private void Fire(PlaceInsideAction action, ref bool oneShot)
    {
        if (!oneShot)
        {
            switch (action)
            {
                case PlaceInsideAction.FeedOrphan:
                    actionIcons[0].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Orphanage_Inside));
                    break;

                case PlaceInsideAction.FeedHomeless:
                    actionIcons[1].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Refuge_Inside));
                    break;

                case PlaceInsideAction.FeedSick_0:
                    actionIcons[2].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Nursery_0_Inside));
                    break;

                case PlaceInsideAction.FeedSick_1:
                    actionIcons[3].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Nursery_1_Inside));
                    break;

                case PlaceInsideAction.FeedSick_2:
                    actionIcons[4].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Nursery_2_Inside));
                    break;

                case PlaceInsideAction.TakeCareSick_0:
                    actionIcons[5].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Nursery_0_Inside));
                    break;

                case PlaceInsideAction.TakeCareSick_1:
                    actionIcons[6].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Nursery_1_Inside));
                    break;

                case PlaceInsideAction.TakeCareSick_2:
                    actionIcons[7].gameObject.SetActive(true);
                    destinationManager.AddDestination(new DestinationData(Destination.Type.Nursery_2_Inside));
                    break;
            }
            oneShot = true;
        }
    }

    /// <summary>
    /// Completes a task: hides its icon, drains its place, records the icon's world position and
    /// removes its destination. It then reports the task and that position through
    /// InsideActionWork. An action outside the switch still raises the event, with a zero position.
    /// </summary>
    public void ExecuteAction(PlaceInsideAction action)
    {
        Vector3 position = new Vector3();

        switch (action)
        {
            case PlaceInsideAction.FeedOrphan:
                actionIcons[0].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.FeedOrphan);
                position = actionIcons[0].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Orphanage_Inside);
                break;

            case PlaceInsideAction.FeedHomeless:
                actionIcons[1].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.FeedHomeless);
                position = actionIcons[1].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Refuge_Inside);
                break;

            case PlaceInsideAction.FeedSick_0:
                actionIcons[2].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.FeedSick_0);
                position = actionIcons[2].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Nursery_0_Inside);
                break;

            case PlaceInsideAction.FeedSick_1:
                actionIcons[3].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.FeedSick_1);
                position = actionIcons[3].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Nursery_1_Inside);
                break;

            case PlaceInsideAction.FeedSick_2:
                actionIcons[4].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.FeedSick_2);
                position = actionIcons[4].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Nursery_2_Inside);
                break;

            case PlaceInsideAction.TakeCareSick_0:
                actionIcons[5].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.TakeCareSick_0);
                position = actionIcons[5].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Nursery_0_Inside);
                break;

            case PlaceInsideAction.TakeCareSick_1:
                actionIcons[6].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.TakeCareSick_1);
                position = actionIcons[6].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Nursery_1_Inside);
                break;

            case PlaceInsideAction.TakeCareSick_2:
                actionIcons[7].gameObject.SetActive(false);
                InsideActionCompleted(PlaceInsideAction.TakeCareSick_2);
                position = actionIcons[7].gameObject.transform.position;
                destinationManager.RemoveDestination(Destination.Type.Nursery_2_Inside);
                break;
        }
        InsideActionWork?.Invoke(action, position);
    }
}
