/*
 * Records one compass task: the outside-place action and destination are fixed at construction,
 * and callers can set the Completed flag.
 */
using UnityEngine;

public class IncomingTask
{
    public bool Completed { get; set; } = false;
    public PlaceOutsideAction Type { get; private set; }
    public Vector3 Destination { get; private set; }

    public IncomingTask(PlaceOutsideAction type, Vector3 destination)
    {
        Type = type;
        Destination = destination;
    }
}
