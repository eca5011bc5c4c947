using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Follows a Followable leader, or the target the leader's line gives it, on its NavMeshAgent;
/// it walks while farther than distanceToTarget. A player is walked through its
/// PlayerAgentMovement, so it animates and turns as when clicked.
/// </summary>
public class Follower : MonoBehaviour
{
    public bool inSameRoom = true;
    public bool nearToPlayer;

    [Tooltip("Distancia a la que sigue a su objetivo")]
    [SerializeField] private float distanceToTarget = 2f;

    private Transform target;

    /// <summary>
    /// A null target means following the leader itself.
    /// </summary>
    public void StartFollow(Followable leader, Component target)
    {
        this.target = target ? target.transform : leader.transform;
    }

    public void StopFollow()
    {
        target = null;
        if (GetComponent<NavMeshAgent>().isActiveAndEnabled)
            GetComponent<NavMeshAgent>().ResetPath();
    }

    public void WarpNewPosition(Vector3 position)
    {
        GetComponent<NavMeshAgent>().Warp(position);
    }

    private void Update()
    {
        if (!target)
            return;

        nearToPlayer = Vector3.Distance(transform.position, target.position) <= distanceToTarget;

        if (nearToPlayer)
            return;

        if (TryGetComponent(out PlayerAgentMovement playerAgent))
            playerAgent.Movement(target.position);
        else
            GetComponent<NavMeshAgent>().SetDestination(target.position);
    }
}
