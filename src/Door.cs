/*
 * Trigger-driven door that either moves the player to a destination behind a fade or takes a
 * delivered follower off the founder. PlayerEnter decides which. Walking in with no follower, or
 * through an Out door, starts a poll that shows the icon and teleports once the player is close
 * enough. An In door whose type fits the follower instead waits for OnCompassInteraction, which
 * walks the follower to the door and returns it to the pool. Init must run first because it
 * creates the poll, and OnSwitchPlayer and Distance must be set before any teleport.
 */
using System;
using UnityEngine;
using static Door;

[RequireComponent(typeof(SphereCollider))]
public class Door : InteractuableObjectBase
{
    [Header("Door")]
    [SerializeField]
    private DoorType type;
    [SerializeField]
    private Behaviour behaviour;
    [SerializeField]
    private Projection projection;
    [SerializeField]
    private Transform destination;
    [SerializeField]
    private float radius;

    /// <summary>
    /// Set by PlayerEnter or OnCompassInteraction and cleared by PlayerExit; follower handling
    /// checks it before use.
    /// </summary>
    private Founder founder;
    /// <summary>
    /// Set only through OnSwitchPlayer, yet OnDoorEnter, Teleport and both fade callbacks
    /// dereference it.
    /// </summary>
    private PlayerAgentMovement player;
    private SphereCollider sphereCollider;
    private Triggerstate triggerState;
    /// <summary>
    /// Half the trigger radius, so a radius of 4 teleports only within 2 units of the door.
    /// </summary>
    private float distanceToTeleport;
    /// <summary>
    /// True after PlayerEnter finds a follower this In door accepts; the next compass interaction
    /// then delivers instead of walking.
    /// </summary>
    private bool compassInteraction;
    /// <summary>
    /// Stops new polls and keeps PlayerExit from tearing down state while a delivery or an external
    /// block is active.
    /// </summary>
    private bool blockTeleport;
    /// <summary>
    /// Prevents OnDoorEnter from starting a second teleport while the fade sequence is running.
    /// </summary>
    private bool teleportOnce;
    /// <summary>
    /// Every branch assigns a vector, so the nullable result always has a value; None gives
    /// Vector3.zero.
    /// </summary>
    private readonly Func<OffsetType, float, Vector3?> Offset = new Func<OffsetType, float, Vector3?>((offset, distance) =>
    {
        Vector3 dir = default;
        switch (offset)
        {
            case OffsetType.Forward:
                dir = Vector3.forward * distance;
                break;
            case OffsetType.Back:
                dir = Vector3.back * distance;
                break;
            case OffsetType.Right:
                dir = Vector3.right * distance;
                break;
            case OffsetType.Left:
                dir = Vector3.left * distance;
                break;
            default:
                dir = Vector3.zero;
                break;
        }
        return dir;
    });
    private readonly Helper.CooperativeThreading.DelayCallUntil DelayUntil = new Helper.CooperativeThreading.DelayCallUntil();
    /// <summary>
    /// Used to wait between the warp and the fade back out.
    /// </summary>
    private readonly Helper.CooperativeThreading.DelayCall DelayCall = new Helper.CooperativeThreading.DelayCall(1.5f);
    private Helper.CooperativeThreading.Poll poll;

    /// <summary>
    /// Chooses world or local coordinates for both the distance check and the warp target.
    /// </summary>
    public DistanceCalculation Distance { private get; set; }
    public Room Room { get; private set; }

    public event Action<bool, Action> Fade;
    public event Action<bool> MouseInteract;
    public event Action<DoorType, Transform> PopDoorIcon;
    public event Action<DoorType> UnPopDoorIcon;
    public event Action<CitizenType, GameObject> DisposedFollower;
    public event Action<Room> In;
    public event Action<Room> Out;

    /// <summary>
    /// Applies the serialized radius to the collider. Only an In door with a Room on the same
    /// object gets a Room.
    /// </summary>
    public void Init()
    {
        poll = new Helper.CooperativeThreading.Poll(this);

        if (TryGetComponent<SphereCollider>(out SphereCollider sphereCollider))
        {
            this.sphereCollider = sphereCollider;
            this.sphereCollider.radius = radius;
            distanceToTeleport = radius / 2;
        }

        if (behaviour.Equals(Behaviour.In) && TryGetComponent<Room>(out Room room))
        {
            Room = room;
        }
    }

    /// <summary>
    /// Drops every subscriber so the door holds no listeners after teardown.
    /// </summary>
    public void DeInit()
    {
        Fade = null;
        MouseInteract = null;
        PopDoorIcon = null;
        UnPopDoorIcon = null;
        DisposedFollower = null;
        In = null;
        Out = null;

        if (Room)
            Room.DeInit();
    }

    /// <summary>
    /// Does nothing unless Init found a Room; the room is stamped with this door's type before its
    /// own Init.
    /// </summary>
    public void SetRoom(SaveManager saveManager, Action<DoorType, int> info)
    {
        if (Room)
        {
            Room.DoorType = type;
            Room.Init(saveManager, info);
        }
    }

    /// <summary>
    /// A delivery needs a matching PlayerEnter first. blockTeleport then stays set until PlayerExit
    /// clears compassInteraction.
    /// </summary>
    public void OnCompassInteraction(Founder founder, Vector3 destination)
    {
        this.founder = founder;

        if (compassInteraction)
        {
            blockTeleport = true;
            FounderDeliverFollower(this.founder.CurrentCitizenController);
        }
        else
            this.founder.GoTo(destination);
    }

    public void OnBlockTeleport(bool state) => blockTeleport = state;

    public void OnSwitchPlayer(PlayerAgentMovement player) => this.player = player;

    /// <summary>
    /// Only objects with a Founder are handled. A founder flagged HasFollower but with no current
    /// citizen controller starts nothing.
    /// </summary>
    protected override void PlayerEnter(GameObject player)
    {
        triggerState = Triggerstate.In;

        if (blockTeleport)
            return;

        if (player.TryGetComponent<Founder>(out Founder founder))
        {
            this.founder = founder;
            if (this.founder.HasFollower)
            {
                if (this.founder.CurrentCitizenController is { } citizen)
                {
                    switch (behaviour)
                    {
                        // Each Compare checks the door and follower types against a pair
                        // (Orphanage with Orphan, Refuge with Homeless, Nursery with Sick). A
                        // match arms the delivery instead of the teleport poll.
                        case Behaviour.In:
                            if (Tuple.Create(type, citizen.Type).Compare(DoorType.Orphanage, CitizenType.Orphan))
                                compassInteraction = true;
                            else if (Tuple.Create(type, citizen.Type).Compare(DoorType.Refuge, CitizenType.Homeless))
                                compassInteraction = true;
                            else if (Tuple.Create(type, citizen.Type).Compare(DoorType.Nursery, CitizenType.Sick))
                                compassInteraction = true;
                            else
                                poll.Start(() => !blockTeleport, Pop, OnDoorEnter, OnDoorExit);
                            break;
                        case Behaviour.Out:
                            poll.Start(() => !blockTeleport, Pop, OnDoorEnter, OnDoorExit);
                            break;
                    }
                }
            }
            else
            {
                poll.Start(() => !blockTeleport, Pop, OnDoorEnter, OnDoorExit);
            }
        }
    }

    /// <summary>
    /// Icons are shown only for orthographic doors.
    /// </summary>
    private void Pop()
    {
        if (projection.Equals(Projection.Ortographic))
            PopDoorIcon?.Invoke(type, transform);
    }

    /// <summary>
    /// With radius 4 the threshold is 2, so a distance of 1.5 teleports, 2.5 does not, and exactly
    /// 0 is excluded.
    /// </summary>
    private void OnDoorEnter()
    {
        float distance = Vector3.Distance(Distance.Equals(DistanceCalculation.World) ? player.transform.position : player.transform.localPosition, Distance.Equals(DistanceCalculation.World) ? transform.position : transform.localPosition);

        switch (distance)
        {
            case float d when d <= distanceToTeleport && d > 0 && teleportOnce == false:
                Teleport();
                break;
        }
    }

    /// <summary>
    /// Raises In and locks movement and mouse input before the fade. The warp happens only after
    /// the fade-in completes.
    /// </summary>
    private void Teleport()
    {
        In?.Invoke(Room);
        teleportOnce = true;
        player.canMove = false;
        MouseInteract?.Invoke(false);
        Fade?.Invoke(true, OnFadeInCompleted);

        if (projection.Equals(Projection.Ortographic))
            UnPopDoorIcon?.Invoke(type);
    }

    /// <summary>
    /// Clears a finished delivery first, so a door blocked only by the delivery reopens on exit. A
    /// block set through OnBlockTeleport keeps the poll and founder.
    /// </summary>
    protected override void PlayerExit(GameObject player)
    {
        triggerState = Triggerstate.Out;

        if (compassInteraction)
        {
            blockTeleport = false;
            compassInteraction = false;
        }

        if (blockTeleport)
            return;

        poll.Stop();

        OnDoorExit();
        founder = null;
    }

    private void OnDoorExit()
    {
        teleportOnce = false;

        if (projection.Equals(Projection.Ortographic))
            UnPopDoorIcon?.Invoke(type);
    }

    /// <summary>
    /// Warps while the screen is faded, moves the follower along with the founder, then delays the
    /// fade-out.
    /// </summary>
    private void OnFadeInCompleted()
    {
        player.WarpNewPosition(Distance.Equals(DistanceCalculation.World) ? destination.position : destination.localPosition);

        if (founder)
        {
            if (founder.CurrentCitizenController is { } citizen)
            {
                AllowFollowerToGoThrough(citizen);
            }
        }

        DelayCall.Start(OnMiddle, this);
    }

    private void OnMiddle() => Fade?.Invoke(false, OnFadeOutCompleted);

    /// <summary>
    /// Resetting teleportOnce lets the poll teleport again if the player is still within range.
    /// </summary>
    private void OnFadeOutCompleted()
    {
        Out?.Invoke(Room);
        teleportOnce = false;
        player.canMove = true;
        MouseInteract?.Invoke(true);
    }

    /// <summary>
    /// The target is three units left of the founder's local position, e.g. (10,0,5) becomes
    /// (7,0,5). SetDestination is deferred until the agent is on the NavMesh and has a path.
    /// </summary>
    private void AllowFollowerToGoThrough(CitizenController citizenController)
    {
        Vector3 destination = founder.transform.localPosition + Offset.Invoke(OffsetType.Left, 3).Value;
        citizenController.Agent.Warp(destination);

        DelayUntil.Start(() => { return citizenController.Agent.isOnNavMesh && citizenController.Agent.hasPath; }, () => { citizenController.Agent.SetDestination(destination); }, this);
    }

    /// <summary>
    /// The collider is disabled so no trigger callbacks fire while the follower walks in.
    /// OnFollowerDestinationReached re-enables it.
    /// </summary>
    private void FounderDeliverFollower(CitizenController citizenController)
    {
        sphereCollider.enabled = false;

        if (founder)
        {
            founder.StopAndDeliver(true);
        }

        if (citizenController.DestinationReachedController)
        {
            citizenController.DestinationReachedController.SetInPlace(transform.position, () =>
            {
                OnFollowerStopFollow(citizenController);
            }, () =>
              {
                  OnFollowerDestinationReached(citizenController);
              });
        }
    }
    /// <summary>
    /// Clears the follower's delivered state, turns it toward this door and plays the walking
    /// animation.
    /// </summary>
    private void OnFollowerStopFollow(CitizenController citizenController)
    {
        citizenController.CleanWhenDelivered();
        citizenController.SetFlip(gameObject);
        citizenController.SetAnimation(CitizenController.Status.Walking);
    }

    /// <summary>
    /// Re-enables the trigger and releases the founder before settling the task.
    /// </summary>
    private void OnFollowerDestinationReached(CitizenController citizenController)
    {
        sphereCollider.enabled = true;

        if (founder)
        {
            founder.StopAndDeliver(false);
        }

        CheckTaskAndReturnFollowerToPool(citizenController);
    }

    /// <summary>
    /// Stops at the first incomplete pick action that fits the follower type. For example, with
    /// [PickOrphan complete, PickSick open] a Sick follower matches index 1. A Homeless follower
    /// matches nothing, so at the last index it goes back to the pool without marking any action. A
    /// null or empty list does nothing.
    /// </summary>
    private void CheckTaskAndReturnFollowerToPool(CitizenController citizenController)
    {
        var actions = PlacesOutsideManager.Package?.actions;

        if (actions is { } _actions)
        {
            bool complete = false;

            for (int i = 0; i < _actions.Length && !complete; i++)
            {

                if (Tuple.Create(citizenController.Type, _actions[i].type, _actions[i].Complete).Compare(CitizenType.Homeless, PlaceOutsideAction.PickHomeless, false))
                {
                    // Passed by ref so the Complete flag is written into the package's own array
                    // element.
                    CheckTask(ref _actions[i], citizenController);
                    complete = true;
                }
                else if (Tuple.Create(citizenController.Type, _actions[i].type, _actions[i].Complete).Compare(CitizenType.Orphan, PlaceOutsideAction.PickOrphan, false))
                {
                    CheckTask(ref _actions[i], citizenController);
                    complete = true;
                }
                else if (Tuple.Create(citizenController.Type, _actions[i].type, _actions[i].Complete).Compare(CitizenType.Sick, PlaceOutsideAction.PickSick, false))
                {
                    CheckTask(ref _actions[i], citizenController);
                    complete = true;
                }
                else if (i == _actions.Length - 1)
                {
                    ReturnFollowerToPool(citizenController);
                }
            }
        }
    }

    /// <summary>
    /// Callers only pass actions already seen as incomplete, so this returns the follower and marks
    /// the action done.
    /// </summary>
    private void CheckTask(ref FounderAction action, CitizenController citizenController)
    {
        if (!action.Complete)
        {
            ReturnFollowerToPool(citizenController);
            action.Complete = true;
        }
    }

    /// <summary>
    /// Records the citizen in the room if there is one, notifies listeners so they can dispose of
    /// the follower object, then clears the founder's follower links.
    /// </summary>
    private void ReturnFollowerToPool(CitizenController citizenController)
    {
        if (Room)
            Room.Add(citizenController.CitizenID);

        DisposedFollower?.Invoke(citizenController.Type, citizenController.gameObject);

        if (founder)
        {
            founder.CleanFollowerReferences();
        }
    }

    /// <summary>
    /// In doors look up a Room and can accept deliveries; Out doors always start the teleport poll.
    /// </summary>
    private enum Behaviour
    {
        In = 0,
        Out = 1,
    }

    private enum OffsetType
    {
        Forward = 0,
        Back = 1,
        Right = 2,
        Left = 3,
        None = 4,
    }

    private enum Projection
    {
        Ortographic = 0,
        Prespective = 1,
    }

    private enum Triggerstate
    {
        Out = 0,
        In = 1,
    }
}
