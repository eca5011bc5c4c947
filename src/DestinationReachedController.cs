/*
 * Moves a NavMeshAgent to a position and reports arrival. SetInPlace stops following and waits
 * frames, then resumes the agent with the new destination and waits again. It then waits until a
 * path exists and DestinationReached holds before invoking completed.
 */
using System;

using UnityEngine;
using UnityEngine.AI;

using Helper.CooperativeThreading;

public class DestinationReachedController : MonoBehaviour
{
    private readonly DelayCallUntil DelayUntil = new DelayCallUntil();
    private readonly DelayCallForFrames DelayFrames = new DelayCallForFrames();

    private NavMeshAgent agent;

    public void Init(NavMeshAgent agent)
    {
        this.agent = agent;
    }

    public void SetInPlace(Vector3 targetPosition, Action stopFollow, Action completed)
    {
        stopFollow?.Invoke();

        DelayFrames.Start(null, delegate
        {
            AfterRepath(targetPosition, completed);
        }, this);
    }
    private void AfterRepath(Vector3 targetPosition, Action completed)
    {
        agent.isStopped = false;
        agent.SetDestination(targetPosition);

        // If hasPath is still false after this wait, the arrival check starts only once a path
        // appears.
        DelayFrames.Start(null, delegate
        {
            if (agent.hasPath)
                DelayUntil.Start(() => DestinationReached(agent), completed, this);
            else
                DelayUntil.Start(() => agent.hasPath, delegate
                {
                    DelayUntil.Start(() => DestinationReached(agent), completed, this);
                }, this);
        }, this);
    }

    /// <summary>
    /// remainingDistance is read only after pathPending is false. Within stopping distance, arrival
    /// counts if there is no path, the agent has stopped, or the path is complete.
    /// </summary>
    private bool DestinationReached(NavMeshAgent agent)
    {
        if
        (
            !agent.pathPending &&
            agent.remainingDistance <= agent.stoppingDistance
        )
            return !agent.hasPath || (agent.velocity.sqrMagnitude == 0f || agent.path.status == NavMeshPathStatus.PathComplete);

        return false;
    }
}
