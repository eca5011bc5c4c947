/*
 * Thin front for the smart compass: adds and removes destinations by forwarding them to the
 * SmartCompassController given in Init, which must run before either call.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestinationManager : MonoBehaviour
{
    private readonly Queue<DestinationData> Queue = new Queue<DestinationData>();
    private SmartCompassController compassController = null;

    public void Init(SmartCompassController compassController)
    {
        this.compassController = compassController;
    }

    public void AddDestination(DestinationData data)
    {
        compassController.AddDestination(data);
    }

    public void RemoveDestination(Destination.Type type)
    {
        compassController.RemoveDestination(type);
    }
}
