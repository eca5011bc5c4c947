/*
 * Keeps a queue of pending compass tasks and sends a task to Pass, which branches on its
 * outside-place action type. Init must run before SetTask, because SetTask reads the TaskQueue
 * that Init creates.
 */
using Helper.CooperativeThreading;
using System.Collections.Generic;
using UnityEngine;

public class CompassManager : MonoBehaviour
{
    /// <summary>
    /// Upper bound on the queue count for SetTask to pass a task on.
    /// </summary>
    private const int LIMIT = 3;
    private readonly DelayCallUntil DelayUntil = new DelayCallUntil();

    private readonly Queue<IncomingTask> IncomingTasks = new Queue<IncomingTask>();
    private TaskQueue incomingTasks = null;

    private CompassController compassController = null;

    private DestinationManager destinationManager = null;

    public void Init(CompassController compassController, DestinationManager destinationManager)
    {
        this.incomingTasks = new TaskQueue(this);
        this.compassController = compassController;
        this.destinationManager = destinationManager;
    }

    public void SetTask(PlaceOutsideAction type, Vector3 destination)
    {
        // Calls Pass at most once because of the break, and only when the queue holds between 1
        // and LIMIT - 1 tasks; a count of 0, or of 3 or more, skips the loop.
        for (int i = incomingTasks.Count(); i > 0 && i < LIMIT; i--)
        {
            Pass(type, destination);
            break;
        }
    }

    private void Pass(PlaceOutsideAction type, Vector3 destination)
    {
        switch (type)
        {
            case PlaceOutsideAction.PickOrphan:
                break;

            case PlaceOutsideAction.PickHomeless:
                break;

            case PlaceOutsideAction.PickSick:
                break;
        }
    }

}
