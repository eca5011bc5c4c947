/*
 * Keeps at most one compass per destination type and decides where each compass actually points. A
 * destination inside a building is pointed at directly only while indoors behind a door of the
 * matching type. From other rooms the compass points to Place_Exit, and from outdoors to the
 * building's Enter point. SmartPoint then swaps in the street exit or entrance when the height gap
 * to the founder is large. Door events switch environment, retarget every compass with a new
 * Behaviour and show them again after a delay. Init and OnFounderChange must run before
 * AddDestination, because resolving a point reads the founder's position.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using Helper.CooperativeThreading;

public class SmartCompassController : MonoBehaviour
{
    /// <summary>
    /// Thresholds for the signed height gap from Height. Above 50 or below -15 switches to street
    /// points; values strictly between keep the destination itself.
    /// </summary>
    private const int UP = 50;
    private const int DOWN = -15;

    private readonly List<DestinationData> DestinationData = new List<DestinationData>();
    /// <summary>
    /// Scaling by (1,1,0) drops z, so nearest-point distances are measured in the x-y plane.
    /// </summary>
    private readonly Vector3 Distance2D = new Vector3(1, 1, 0);
    /// <summary>
    /// Used after leaving a door: OnAnyDoorOut starts it so compasses are shown again only after
    /// this call runs.
    /// </summary>
    private readonly DelayCall Delay = new DelayCall(1f);

    /// <summary>
    /// Inspector table of destination types with their icon and candidate points; Point and
    /// SmartPoint look entries up by type with FirstOrDefault.
    /// </summary>
    [SerializeField]
    private Destination[] destinations;

    private CompassController compassController;

    public DoorType CurrentDoorType { get; private set; }

    public Environment CurrentEnvironment { get; private set; }
    public GameObject CurrentFounderPlaying { get; private set; }

    public void Init(CompassController compassController)
    {
        this.compassController = compassController;
        CurrentEnvironment = Environment.Outdoor;
    }

    /// <summary>
    /// Both branches add the entry only when no entry of the same Type exists, so a later
    /// destination of an existing type is dropped.
    /// </summary>
    public void AddDestination(DestinationData destinationData)
    {
        if (DestinationData.Count > 0)
        {
            if (!DestinationData.Exists(d => d.Type == destinationData.Type))
                DestinationData.Add(destinationData);
        }
        else
            DestinationData.Add(destinationData);

        // Every entry whose ID is still null gets a compass here, not only the new one. An entry
        // that received -1 from an empty pool has a non-null ID and is skipped.
        for(int i = 0; i < DestinationData.Count; ++i)
        {
            if (DestinationData[i].ID == null)
            {
                if (DestinationData[i].OverrideIcon)
                    CheckEnvironment
                    (
                        DestinationData[i].Type,
                        delegate (Vector3 v, Sprite s)
                        {

                            // The lambda reads i when it runs, which matches the loop index
                            // because CheckEnvironment and SmartPoint invoke result before
                            // returning. With OverrideIcon the icon is the destination's own, not
                            // the street icon SmartPoint may pick.
                            DestinationData[i].ID = compassController.SetCompass(v, DestinationData[i].Behaviour, destinations.FirstOrDefault(d => d.type == DestinationData[i].Type).icon);
                        }
                    );
                else
                    CheckEnvironment
                    (
                        DestinationData[i].Type,
                        delegate (Vector3 v, Sprite s)
                        {
                            DestinationData[i].ID = compassController.SetCompass(v, DestinationData[i].Behaviour, s);
                        }
                    );
            }
        }
    }

    public void RemoveDestination(Destination.Type type)
    {
        if(DestinationData.Count > 0)
        {
            var destination = DestinationData.FirstOrDefault(d => d.Type == type);

            // For a type not in the list this is null; Remove(null) then finds nothing and the
            // list is unchanged.
            if (destination?.ID != null)
                compassController.Stop(destination.ID.Value);

            DestinationData.Remove(destination);
        }
    }

    /// <summary>
    /// Each assigned compass goes back to the pool before the list is emptied.
    /// </summary>
    public void RemoveAllDestinations()
    {
        for(int i = 0; i < DestinationData.Count; ++i)
            if (DestinationData[i].ID != null)
                compassController.Stop(DestinationData[i].ID.Value);

        DestinationData.Clear();
    }

    public void SetActiveDestination(Destination.Type type, bool value)
    {
        if (DestinationData.Count > 0)
        {
            var destination = DestinationData.FirstOrDefault(d => d.Type == type);

            // Only the compass is toggled. The entry's IsActive, which the delayed re-show in
            // OnAnyDoorOut uses, is left unchanged.
            if (destination?.ID != null)
                compassController.SetActive(destination.ID.Value, value);
        }
    }

    public void SetActiveAllDestinations(bool value)
    => compassController.SetActive(value);

    public void DayEnded()
    => RemoveAllDestinations();

    public void OnFounderChange(GameObject founder)
    => CurrentFounderPlaying = founder;

    public void OnAnyDoorIn(Room room)
    {
        CurrentDoorType = room == null ? DoorType.None : room.DoorType;
        CurrentDoorType = room == null ? DoorType.None : room.DoorType;
        // Hides every compass the controller has handed out, not only those tracked here.
        compassController.SetActive(false);
    }
    public void OnAnyDoorOut(Room room)
    {
        CurrentDoorType = room == null ? DoorType.None : room.DoorType;
        // A null room means outdoors and any room means indoors. Indoors the compasses switch to
        // OnlyPointOffscreenTargets, outdoors to AlwaysPoint.
        CurrentEnvironment = room != null ? Environment.Indoor : Environment.Outdoor;

        var compassBehaviour = CurrentEnvironment == Environment.Outdoor ? CompassSystem.Behaviour.AlwaysPoint : CompassSystem.Behaviour.OnlyPointOffscreenTargets;

        for (int i = 0; i < DestinationData.Count; ++i)
        {
            if (DestinationData[i].ID != null)
            {
                if (DestinationData[i].OverrideIcon)
                    CheckEnvironment
                    (
                        DestinationData[i].Type,
                        delegate (Vector3 v, Sprite s)
                        {
                            // auto false keeps each retargeted compass hidden; the Delay call
                            // below shows them all together afterwards.
                            compassController.UpdateCompass(DestinationData[i].ID.Value, v, compassBehaviour, false, destinations.FirstOrDefault(d => d.type == DestinationData[i].Type).icon);
                        }
                    );
                else
                    CheckEnvironment
                    (
                        DestinationData[i].Type,
                        delegate (Vector3 v, Sprite s)
                        {
                            compassController.UpdateCompass(DestinationData[i].ID.Value, v, compassBehaviour, false, s);
                        }
                    );
            }
        }

        Delay.Start(delegate { SetActive(true); }, this);
    }

    /// <summary>
    /// With true, each compass is restored to its entry's IsActive. With false,
    /// compassController.SetActive(false) hides every compass, once per entry that has an ID.
    /// </summary>
    private void SetActive(bool value)
    {
        for(int i = 0; i < DestinationData.Count; ++i)
        {
            if (DestinationData[i].ID != null)
            {
                if(value)
                    compassController.SetActive(DestinationData[i].ID.Value, DestinationData[i].IsActive);
                else
                    compassController.SetActive(false);
            }
        }
    }

    private void CheckEnvironment(Destination.Type type, Action<Vector3, Sprite> result)
    {
        switch (CurrentEnvironment)
        {
            // The current door type and the destination type decide. A destination in the current
            // building type is pointed at directly, and anything else falls back to Place_Exit. A
            // Nursery door matches all three nursery variants, so the door type does not tell them
            // apart.
            case Environment.Indoor:
                {
                    var pair = new Tuple<DoorType, Destination.Type>(CurrentDoorType, type);

                    if (pair.Compare(DoorType.Orphanage, Destination.Type.Orphanage_Inside))
                        SmartPoint(Destination.Type.Orphanage_Inside, result);
                    else if (pair.Compare(DoorType.Refuge, Destination.Type.Refuge_Inside))
                        SmartPoint(Destination.Type.Refuge_Inside, result);
                    else if (pair.Compare(DoorType.Nursery, Destination.Type.Nursery_0_Inside))
                        SmartPoint(Destination.Type.Nursery_0_Inside, result);
                    else if (pair.Compare(DoorType.Nursery, Destination.Type.Nursery_1_Inside))
                        SmartPoint(Destination.Type.Nursery_1_Inside, result);
                    else if (pair.Compare(DoorType.Nursery, Destination.Type.Nursery_2_Inside))
                        SmartPoint(Destination.Type.Nursery_2_Inside, result);
                    else if (pair.Compare(DoorType.Orphanage, Destination.Type.Orphanage_Receiver))
                        SmartPoint(Destination.Type.Orphanage_Receiver, result);
                    else if (pair.Compare(DoorType.Refuge, Destination.Type.Refuge_Receiver))
                        SmartPoint(Destination.Type.Refuge_Receiver, result);
                    else if (pair.Compare(DoorType.Nursery, Destination.Type.Nursery_0_Receiver))
                        SmartPoint(Destination.Type.Nursery_0_Receiver, result);
                    else if (pair.Compare(DoorType.Nursery, Destination.Type.Nursery_1_Receiver))
                        SmartPoint(Destination.Type.Nursery_1_Receiver, result);
                    else if (pair.Compare(DoorType.Nursery, Destination.Type.Nursery_2_Receiver))
                        SmartPoint(Destination.Type.Nursery_2_Receiver, result);
                    else
                        SmartPoint(Destination.Type.Place_Exit, result);
                }
                break;
            // Outdoors, inside and receiver destinations redirect to their building's Enter point;
            // every other type passes through unchanged.
            case Environment.Outdoor:
                switch (type)
                {
                    case Destination.Type.Orphanage_Inside:
                        SmartPoint(Destination.Type.Orphanage_Enter, result);
                        break;
                    case Destination.Type.Refuge_Inside:
                        SmartPoint(Destination.Type.Refuge_Enter, result);
                        break;
                    case Destination.Type.Nursery_0_Inside:
                        SmartPoint(Destination.Type.Nursery_0_Enter, result);
                        break;
                    case Destination.Type.Nursery_1_Inside:
                        SmartPoint(Destination.Type.Nursery_1_Enter, result);
                        break;
                    case Destination.Type.Nursery_2_Inside:
                        SmartPoint(Destination.Type.Nursery_2_Enter, result);
                        break;
                    case Destination.Type.Orphanage_Receiver:
                        SmartPoint(Destination.Type.Orphanage_Enter, result);
                        break;
                    case Destination.Type.Refuge_Receiver:
                        SmartPoint(Destination.Type.Refuge_Enter, result);
                        break;
                    case Destination.Type.Nursery_0_Receiver:
                        SmartPoint(Destination.Type.Nursery_0_Enter, result);
                        break;
                    case Destination.Type.Nursery_1_Receiver:
                        SmartPoint(Destination.Type.Nursery_1_Enter, result);
                        break;
                    case Destination.Type.Nursery_2_Receiver:
                        SmartPoint(Destination.Type.Nursery_2_Enter, result);
                        break;
                    default:
                        SmartPoint(type, result);
                        break;
                }
                break;
        }
    }
    private void SmartPoint(Destination.Type type, Action<Vector3, Sprite> result)
    {
        Vector3 point = default;
        Sprite sprite = null;

        // The height test uses the nearest point of the requested type, even though the result may
        // become a street point.
        var height = Height(this.CurrentFounderPlaying.transform.position, Point(type));

        switch (height)
        {
            case TriState.True:
                {
                    point = Point(Destination.Type.Street_Exit);
                    sprite = destinations.FirstOrDefault(d => d.type == Destination.Type.Street_Exit).icon;
                }
                break;
            case TriState.False:
                {
                    point = Point(Destination.Type.Street_Enter);
                    sprite = destinations.FirstOrDefault(d => d.type == Destination.Type.Street_Enter).icon;
                }
                break;
            case TriState.Default:
                {
                    point = Point(type);
                    sprite = destinations.FirstOrDefault(d => d.type == type).icon;
                }
                break;
        }

        // result runs before SmartPoint returns, which the loops in AddDestination and
        // OnAnyDoorOut rely on.
        result?.Invoke(point, sprite);
    }

    private TriState Height(Vector3 a, Vector3 b)
    {
        var value = TriState.Default;

        // Scaling by up keeps only y, so dH is the absolute height gap.
        var dH = Vector3.Distance(Vector3.Scale(a, Vector3.up), Vector3.Scale(b, Vector3.up));

        // The sign comes from this object's up direction: a target below a gives +dH, above gives
        // -dH. Example with world up: a.y 100, b.y 30 gives 70, over 50, so True; a.y 0, b.y 20
        // gives -20, under -15, so False.
        var dot = Vector3.Dot((b - a).normalized, transform.TransformDirection(Vector3.up)) < 0 ? dH : -dH;

        switch (dot)
        {
            case var val when val > UP:
                value = TriState.True;
                break;
            case var val when val < DOWN:
                value = TriState.False;
                break;
            // Exactly 50 or -15 match no case and keep the initial Default.
            case var val when val > DOWN && val < UP:
                value = TriState.Default;
                break;
        }

        return value;
    }

    private Vector3 Point(Destination.Type type)
    => NearestPoint(destinations.FirstOrDefault(d => d.type == type).points);

    private Vector3 NearestPoint(Transform[] points)
    {
       // Picks the point closest to the founder in x-y; OrderBy is stable, so ties go to the
       // earlier entry in the array.
       var point = points.OrderBy(p => Vector3.Distance(Vector3.Scale(p.position, Distance2D), Vector3.Scale(CurrentFounderPlaying.transform.position, Distance2D)))
                         .FirstOrDefault();

        return point.position;
    }

    public enum Environment
    {
        Indoor, Outdoor
    }

    /// <summary>
    /// True: the target is far below, so the street exit is used. False: far above, so the street
    /// entrance is used. Default: within the band.
    /// </summary>
    private enum TriState
    {
        True, False, Default
    }
}
