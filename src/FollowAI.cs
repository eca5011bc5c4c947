using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Walks a character after its target on its NavMeshAgent. Follow trails the target at
/// distanceToTarget, WaitInPlace goes onto it and stays, and Tween glides straight to it with the
/// agent off. Each arrival raises ReachDestination, and CloseToPlayer tells whether the target
/// reached is the player.
/// </summary>
public class FollowAI : MonoBehaviour
{
    public bool inSameRoom = true;
    public bool assistant;
    public Transform target;
    public DoorBehaviour doorToAppear;

    public Action<bool> CloseToPlayer;
    public Action ReachDestination;

    [Tooltip("Distancia a la que sigue a su objetivo")]
    [SerializeField] private float distanceToTarget = 1.5f;

    private TypeOfTargetMovement movement;
    private PlayerAgentMovement player;
    private GameObject avatar;
    private bool arrived;

    // Looked up each time, as a worker may get its agent after this component.
    private NavMeshAgent Agent => GetComponent<NavMeshAgent>();

    private Transform Character => avatar ? avatar.transform : GetComponentInChildren<Animator>().transform;

    /// <summary>
    /// A point, when given, is the target instead; waitInPlace stands on the target rather than
    /// trailing it.
    /// </summary>
    public void Initialized(Transform target, PlayerAgentMovement player = null, GameObject avatar = null, bool waitInPlace = false, GameObject point = null)
    {
        if (player)
            this.player = player;
        if (avatar)
            this.avatar = avatar;

        SetTarget(point ? point.transform : target, waitInPlace ? TypeOfTargetMovement.WaitInPlace : TypeOfTargetMovement.Follow);
    }

    /// <summary>
    /// Joins the player's followers, who give it its place in the line.
    /// </summary>
    public void SetMeInPlayer(PlayerAgentMovement player)
    {
        this.player = player;
        player.SetNewFollower(this);
    }

    public void SetNewAvatar(GameObject avatar)
    {
        this.avatar = avatar;
    }

    public void SetTarget(Transform target, TypeOfTargetMovement movement)
    {
        this.target = target;
        this.movement = movement;
        arrived = false;
        Agent.enabled = movement != TypeOfTargetMovement.Tween;

        if (movement == TypeOfTargetMovement.Tween)
        {
            Character.GetComponent<Animator>().SetBool("Walk", false);
            LeanTween.move(gameObject, target.position, Vector3.Distance(transform.position, target.position) / Agent.speed).setOnComplete(Arrive);
        }
    }

    public void WarpNewPosition(Vector3 position)
    {
        Agent.enabled = true;
        Agent.Warp(position);
    }

    /// <summary>
    /// Right keeps the character as it was made; left turns it 180 degrees on Y and mirrors its Z
    /// scale.
    /// </summary>
    public void Rotate(bool right)
    {
        Transform character = Character;
        character.localRotation = Quaternion.Euler(0, right ? 0 : 180, 0);
        character.localScale = new Vector3(character.localScale.x, character.localScale.y, right ? 1 : -1);
    }

    private void Update()
    {
        if (!target || movement == TypeOfTargetMovement.Tween || !Agent.isActiveAndEnabled)
            return;

        float stop = movement == TypeOfTargetMovement.Follow ? distanceToTarget : 0.1f;

        if (Vector3.Distance(transform.position, target.position) > stop)
        {
            arrived = false;
            Agent.SetDestination(target.position);
        }
        else if (!arrived)
        {
            Agent.ResetPath();
            Arrive();
        }

        Character.GetComponent<Animator>().SetBool("Walk", Agent.velocity.sqrMagnitude > 0);

        // The dead zone keeps small sideways drift from turning the character.
        if (Agent.velocity.x >= 0.1f)
            Rotate(true);
        else if (Agent.velocity.x <= -0.1f)
            Rotate(false);
    }

    private void Arrive()
    {
        arrived = true;
        CloseToPlayer?.Invoke(player && target == player.transform);
        ReachDestination?.Invoke();
    }
}
