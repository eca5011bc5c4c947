/*
 * Drives a founder character's conversations. A clicked citizen or an unrecruited player is
 * approached in two waits, first for a path and then for arrival, before the founder faces it and
 * talks. A citizen talk can recruit a follower, whose type picks a destination added to the
 * DestinationManager. It can also grant or remove resupply items for suppliers and receivers. A
 * player talk raises CompleteInteraction with that player's ID. Input stays locked through
 * inputManager.cannotInteract from the walk until the talk ends. Init must run before anything
 * else, since it caches the components and managers every path uses.
 */
using System;
using Cinemachine;
using Helper.CooperativeThreading;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(PlayerController))]
public class Founder : MonoBehaviour
{
    #region Components

    private PlayerAgentMovement playerAgentMovement;
    private DestinationManager destinationManager;
    private MouseInputManager inputManager;
    private PlayerAnimator playerAnimator;
    private PlayerFlip playerFlip;

    #endregion

    #region Properties

    /// <summary>
    /// Gates OnSetInteraction: while false, clicks on citizens are ignored.
    /// </summary>
    public bool IsActive { get; set; }
    /// <summary>
    /// Set by GetFollower and cleared by CleanFollowerReferences; Destination acts only while it is
    /// true.
    /// </summary>
    public bool HasFollower { get; private set; }
    public NavMeshAgent Agent { get; private set; }
    public NavMeshObstacle Obstacle { get; private set; }
    public PlayerController PlayerController { get; private set; }
    public DestinationData CurrentDestinationData { get; private set; }
    public CitizenController CurrentCitizenController { get; private set; }

    #endregion

    #region Actions

    /// <summary>
    /// Raised after a citizen talk with that citizen's type.
    /// </summary>
    public event Action<CitizenType> InteractionCompleted;
    /// <summary>
    /// Raised after a talk with another player, carrying that player's playerID.
    /// </summary>
    public event Action<int> CompleteInteraction;

    #endregion

    #region Delay

    private readonly DelayCallForFrames WaitForFrames = new DelayCallForFrames();
    private readonly DelayCallForFrames DelayFrames = new DelayCallForFrames();
    private readonly DelayCallUntil DelayUntil = new DelayCallUntil();
    private readonly DelayCall DelayCall = new DelayCall(4f);

    #endregion

    /// <summary>
    /// Talk targets are approached at 3.5 units to either side along x; SetPositionToTalk picks the
    /// side.
    /// </summary>
    private readonly Vector3 SocialDistancing = new Vector3(3.5f, 0, 0);

    #region Init & OnSetInteraction 0X and 0O

    /// <summary>
    /// Components are looked up optionally, but Agent is read from playerAgentMovement once a
    /// PlayerController is found, so a PlayerAgentMovement must be present then. The obstacle
    /// starts disabled and carves even while moving, because carveOnlyStationary is off.
    /// </summary>
    public void Init(MouseInputManager inputManager, DestinationManager destinationManager)
    {
        if (TryGetComponent(out PlayerAgentMovement playerAgentUsed))
            playerAgentMovement = playerAgentUsed;

        if (TryGetComponent(out PlayerFlip playerFlipUsed))
            playerFlip = playerFlipUsed;

        if (TryGetComponent(out PlayerAnimator playerAnimatorUsed))
            playerAnimator = playerAnimatorUsed;

        if (TryGetComponent(out PlayerController PlayerControllerUsed))
        {
            PlayerController = PlayerControllerUsed;
            Agent = playerAgentMovement.Agent;
            if (TryGetComponent(out NavMeshObstacle obstacle))
            {
                Obstacle = obstacle;
                Obstacle.enabled = false;
                Obstacle.carving = true;
                Obstacle.carveOnlyStationary = false;
            }
        }

        this.inputManager = inputManager;
        this.destinationManager = destinationManager;
    }

    /// <summary>
    /// Clicking the current follower again does nothing. Choosing another recruitable citizen first
    /// removes the old follower's destination and resets that follower. CurrentCitizenController
    /// keeps pointing at the old follower until GetFollower replaces it. Citizens that cannot be
    /// recruited go straight to SetPositionToTalk.
    /// </summary>
    public void OnSetInteraction(CitizenController citizenController)
    {
        if (IsActive)
        {
            if (citizenController.Recruitable)
            {
                // TRANS: Call if there is already a citizen
                if (CurrentCitizenController)
                {
                    // TRANS: CANCEL CALL
                    if (citizenController == CurrentCitizenController)
                        return;

                    // TRANS: NEW INTERACTION CAN START
                    if (CurrentCitizenController)
                    {
                        // Must run while HasFollower is still true, since Destination does nothing
                        // otherwise.
                        Destination(false);
                        CurrentCitizenController.CleanWhenChanged();
                        CurrentCitizenController.CitizenBehaviour.InteractionDone = false;
                    }

                    SetPositionToTalk(citizenController);
                }
                else
                    SetPositionToTalk(citizenController);
            }
            else
                SetPositionToTalk(citizenController);
        }
    }

    #endregion

    #region Movement

    /// <summary>
    /// Locks input and clears any current path before sending the agent to destination.
    /// </summary>
    public void GoTo(Vector3 destination)
    {
        Stop(true);
        // Arrival then counts within 10 units; AfterTalk resets it to 0.
        Agent.stoppingDistance = 10;
        playerAgentMovement.Movement(destination);
    }

    /// <summary>
    /// true locks input and, if the agent is active, gives it avoidance priority 0, the most
    /// important in Unity, stops it and clears its path. false releases input and the agent, with
    /// priority 15.
    /// </summary>
    private void Stop(bool value)
    {
        inputManager.cannotInteract = value;
        if (Agent.isActiveAndEnabled)
        {
            Agent.avoidancePriority = value ? 0 : 15;
            Agent.isStopped = value;
            if (value)
                Agent.ResetPath();
        }
    }

    #endregion

    #region StopAndDeliver

    /// <summary>
    /// Swaps the moving agent for a carving obstacle while delivering, and back afterwards. The
    /// agent is switched off before the obstacle goes on. It is switched on again only through
    /// DelayFrames, after the obstacle goes off. This keeps the two from being active together.
    /// </summary>
    public void StopAndDeliver(bool value)
    {
        if (value)
        {
            Agent.isStopped = true;
            Agent.ResetPath();
            Agent.velocity = Vector3.zero;
            Agent.enabled = false;
            if (Obstacle)
                Obstacle.enabled = true;
        }
        else
        {
            if (Obstacle)
                Obstacle.enabled = false;
            DelayFrames.Start(
                null,
                () => { Agent.enabled = true; },
                this);
        }

        inputManager.cannotInteract = value;
        // Runs whether or not the agent is enabled at this point.
        Agent.avoidancePriority = value ? 0 : 15;
    }

    #endregion

    #region Interactions

    /// <summary>
    /// Only unrecruited players are approached. The founder walks to the nearer side: with the
    /// target at x 10 and the founder at x 0, forward is 13.5 away and back 6.5, so it heads for x
    /// 6.5.
    /// </summary>
    private void SetPositionToTalk(PlayerController newFounder)
    {
        if (newFounder.currentWorkState == PlayerState.NotRecluted)
        {
            Stop(true);
            var forward = newFounder.gameObject.transform.position + SocialDistancing;
            var back = newFounder.gameObject.transform.position - SocialDistancing;

            if (Vector3.Distance(transform.position, forward) < Vector3.Distance(transform.position, back))
                playerAgentMovement.Movement(forward);
            else
                playerAgentMovement.Movement(back);

            // Waits for a path before any arrival check, and passes the target through to the
            // matching WaitAgentGetPath overload.
            DelayUntil.Start(
                () => Agent.hasPath,
                newFounder,
                WaitAgentGetPath,
                this);
        }
    }

    private void SetPositionToTalk(CitizenController citizenController)
    {
        // Citizens that already have a lead are ignored.
        if (!citizenController.HasLead)
        {
            Stop(true);
            var forward = citizenController.gameObject.transform.position + SocialDistancing;
            var back = citizenController.gameObject.transform.position - SocialDistancing;

            if (Vector3.Distance(transform.position, forward) < Vector3.Distance(transform.position, back))
                playerAgentMovement.Movement(forward);
            else
                playerAgentMovement.Movement(back);

            // Same two-stage wait as the player overload, with the citizen carried through.
            DelayUntil.Start(
                () => Agent.hasPath,
                citizenController,
                WaitAgentGetPath,
                this);
        }
    }

    #endregion

    #region WaitAgentGetPath

    /// <summary>
    /// Second stage: once arrived, the talk starts with AfterTalk as its completion.
    /// </summary>
    private void WaitAgentGetPath(CitizenController citizenController)
    {
        DelayUntil.Start(
            () => DestinationReached(Agent),
            () => Talk(citizenController, AfterTalk),
            this);
    }

    private void WaitAgentGetPath(PlayerController newfounder)
    {
        DelayUntil.Start(
            () => DestinationReached(Agent),
            () => Talk(newfounder, AfterTalk),
            this);
    }

    /// <summary>
    /// Arrived when no path is still being computed and the remaining distance is within
    /// stoppingDistance. The agent must also have no path, have stopped moving, or have a complete
    /// path.
    /// </summary>
    private bool DestinationReached(NavMeshAgent agent)
    {
        if (!agent.pathPending)
            if (agent.remainingDistance <= agent.stoppingDistance)
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f ||
                    agent.path.status.Equals(NavMeshPathStatus.PathComplete))
                    return true;

        return false;
    }

    #endregion

    #region Talk

    /// <summary>
    /// Freezes movement, then waits ten frames. It then faces the citizen and plays a voice by
    /// citizen type; receivers, Lord and None stay silent. It plays the Speak animation, and after
    /// DelayCall hands the citizen to completed.
    /// </summary>
    private void Talk(CitizenController citizenController, Action<CitizenController> completed)
    {
        playerAgentMovement.canMove = false;
        WaitForFrames.Start(10, () =>
        {
            playerFlip.LookAt(citizenController.gameObject.transform.position);

            switch (citizenController.Type)
            {
                case CitizenType.Homeless:
                    SoundManager.PlaySoundByName("Effect_Talk_Citizen2");
                    break;
                case CitizenType.Orphan:
                    SoundManager.PlaySoundByName("Effect_Talk_Citizen1");
                    break;
                case CitizenType.Sick:
                    SoundManager.PlaySoundByName("Effect_Talk_Citizen3");
                    break;
                case CitizenType.Supplier:
                    SoundManager.PlaySoundByName("Effect_Talk_Lord_George");
                    break;
                case CitizenType.OrphanageSuppliesReceiver:
                case CitizenType.RefugeSuppliesReceiver:
                case CitizenType.NurserySuppliesReceiver:
                case CitizenType.Lord:
                case CitizenType.None:
                default:
                    break;
            }

            playerAnimator.ChangeAnimation("Speak");
            DelayCall.Start(citizenController, completed, this);
        }, this);
    }
    
    private void Talk(PlayerController newFounder, Action<PlayerController> completed)
    {
        playerAgentMovement.canMove = false;
        // The other player's signal shows at once, before the ten-frame wait.
        newFounder.GetComponent<PlayerUISignals>().SetUiSignal(true);

        WaitForFrames.Start(10, () =>
        {
            // Mirar al nuevo posible fundador
            playerFlip.LookAt(newFounder.gameObject.transform.position);

            playerAnimator.ChangeAnimation("Speak");
            if (newFounder.TryGetComponent(out SpriteIndicatorComponent indicatorComponent))
            {
                // Hides the other player's sprite indicator while the talk runs.
                indicatorComponent.Hide();
            }

            DelayCall.Start(newFounder, completed, this);
        }, this);
    }

    /// <summary>
    /// The citizen's own Talk runs first. Its callback releases input and movement and restores
    /// stoppingDistance to 0. It recruits the citizen if it is recruitable, then applies the
    /// outcome for its type.
    /// </summary>
    private void AfterTalk(CitizenController citizenController)
    {
        citizenController.Talk(() =>
        {
            inputManager.cannotInteract = false;
            playerAgentMovement.canMove = true;
            Agent.stoppingDistance = 0;

            if (citizenController.Recruitable)
                GetFollower(citizenController);

            switch (citizenController.Type)
            {
                default: break;
                case CitizenType.Homeless:
                    InteractionCompleted?.Invoke(CitizenType.Homeless);
                    break;
                case CitizenType.Orphan:
                    InteractionCompleted?.Invoke(CitizenType.Orphan);
                    break;
                case CitizenType.Sick:
                    InteractionCompleted?.Invoke(CitizenType.Sick);
                    break;
                case CitizenType.Supplier:
                    InteractionCompleted?.Invoke(CitizenType.Supplier);
                    citizenController.CitizenBehaviour.InteractionDone = false;
                    // One resupply item is granted for each shelter currently raising a food
                    // alert, and the compass turns from the supplier to that shelter's receiver.
                    // With no alerts, nothing is added.
                    destinationManager.RemoveDestination(global::Destination.Type.Supplier_Enter);
                    if (PlacesInsideManager.OrphanagePlace.FoodAlert)
                    {
                        PlayerController.GetPlayersComponents().inventoryController.AddItem(
                            PlayerInventoryItems.OrphanResupplies);
                        destinationManager.AddDestination(new DestinationData(global::Destination.Type.Orphanage_Receiver));
                    }

                    if (PlacesInsideManager.RefugePlace.FoodAlert)
                    {
                        PlayerController.GetPlayersComponents().inventoryController.AddItem(
                            PlayerInventoryItems.RefugeResupplies);
                        destinationManager.AddDestination(new DestinationData(global::Destination.Type.Refuge_Receiver));
                    }

                    if (PlacesInsideManager.NurseryPlace.FoodAlert)
                    {
                        PlayerController.GetPlayersComponents().inventoryController.AddItem(
                            PlayerInventoryItems.NurseryResupplies);
                        destinationManager.AddDestination(new DestinationData(global::Destination.Type.Nursery_0_Receiver));
                    }
                    break;
                case CitizenType.OrphanageSuppliesReceiver:
                    citizenController.CitizenBehaviour.InteractionDone = false;
                    // InteractionCompleted is raised before the items are removed, so handlers
                    // still see them in the inventory.
                    InteractionCompleted?.Invoke(CitizenType.OrphanageSuppliesReceiver);
                    PlayerController.GetPlayersComponents().inventoryController.RemoveItems(
                        PlayerInventoryItems.OrphanResupplies);
                    break;
                case CitizenType.RefugeSuppliesReceiver:
                    citizenController.CitizenBehaviour.InteractionDone = false;
                    InteractionCompleted?.Invoke(CitizenType.RefugeSuppliesReceiver);
                    PlayerController.GetPlayersComponents().inventoryController.RemoveItems(
                        PlayerInventoryItems.RefugeResupplies);
                    break;
                case CitizenType.NurserySuppliesReceiver:
                    citizenController.CitizenBehaviour.InteractionDone = false;
                    InteractionCompleted?.Invoke(CitizenType.NurserySuppliesReceiver);
                    PlayerController.GetPlayersComponents().inventoryController.RemoveItems(
                        PlayerInventoryItems.NurseryResupplies);
                    break;
                case CitizenType.Lord:
                    InteractionCompleted?.Invoke(CitizenType.Lord);
                    break;
            }
        });
    }

    /// <summary>
    /// The other player speaks too. After DelayCall its animations stop and input and movement
    /// return. CompleteInteraction then carries its playerID, and its signal hides.
    /// </summary>
    private void AfterTalk(PlayerController newFounder)
    {
        newFounder.GetPlayersComponents().playerAnimator.ChangeAnimation("Speak");
        DelayCall.Start(() =>
        {
            newFounder.GetPlayersComponents().playerAnimator.DesactiveAnimations();
            inputManager.cannotInteract = false;
            playerAgentMovement.canMove = true;
            Agent.stoppingDistance = 0;
            CompleteInteraction?.Invoke(newFounder.playerID);
            newFounder.GetComponent<PlayerUISignals>().SetUiSignal(false);
        }, this);
    }

    #endregion

    #region OnTriggerEnter & Exit

    /// <summary>
    /// Public entry for a talk with another player; the same walk, wait and talk sequence as for
    /// citizens.
    /// </summary>
    public void PlayerInteractionToFounder(PlayerController currentPlayerToInteract)
    {
        SetPositionToTalk(currentPlayerToInteract);
    }

    /// <summary>
    /// Shows this character's signal when a free player enters while this character is not yet
    /// recruited. OnTriggerExit hides it for any free player leaving, whatever this character's
    /// state.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out PlayerController player))
            if (player.currentWorkState == PlayerState.Free)
                if (PlayerController.currentWorkState == PlayerState.NotRecluted)
                    PlayerController.GetPlayersComponents().playerUISignals.SetUiSignal(true);
    }

    /// <summary>
    /// On each physics step, an unrecruited character keeps facing any collider tagged Player.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (PlayerController.currentWorkState == PlayerState.NotRecluted)
            {
                playerFlip.LookAt(other.transform.position);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.TryGetComponent(out PlayerController player))
            if (player.currentWorkState == PlayerState.Free)
                PlayerController.GetPlayersComponents().playerUISignals.SetUiSignal(false);
    }

    #endregion

    #region Recluted

    private void GetFollower(CitizenController citizenController)
    {
        HasFollower = true;
        CurrentCitizenController = citizenController;
        // One above the founder's priority, so the founder, with the lower number, takes
        // precedence when their paths cross.
        CurrentCitizenController.Agent.avoidancePriority = Agent.avoidancePriority + 1;
        citizenController.FollowTo(this.gameObject);
        // Runs after HasFollower and CurrentCitizenController are set, which Destination needs.
        Destination(true);
    }

    #endregion

    #region CleanFollowerReferences

    /// <summary>
    /// Removes the follower's destination if one was set, resets stoppingDistance and forgets the
    /// follower.
    /// </summary>
    public void CleanFollowerReferences()
    {
        if (CurrentDestinationData != null)
        {
            Destination(false);
        }

        if (Agent.isActiveAndEnabled)
        {
            Agent.stoppingDistance = 0f;
        }

        Agent.stoppingDistance = 0f;
        CurrentCitizenController = null;
        HasFollower = false;
    }

    #endregion

    #region Chapter4 Requirements

    /// <summary>
    /// Acts only while a follower exists. true picks a destination from the follower's type and
    /// adds it; false removes the last chosen one by its type.
    /// </summary>
    private void Destination(bool value)
    {
        if (HasFollower)
            if (value)
            {
                switch (CurrentCitizenController.Type)
                {
                    case CitizenType.Orphan:
                        CurrentDestinationData = new DestinationData(global::Destination.Type.Orphanage_Enter);
                        break;
                    case CitizenType.Homeless:
                        CurrentDestinationData = new DestinationData(global::Destination.Type.Refuge_Enter);
                        break;
                    case CitizenType.Sick:
                        // Once the tutorial is done, sick followers go to one of three nurseries.
                        // Random.Range with integers excludes 3, so the three cases cover every
                        // result.
                        if (Chapter4GameManager.TutorialCompleted)
                            switch (UnityEngine.Random.Range(0, 3))
                            {
                                case 0:
                                    CurrentDestinationData = new DestinationData(global::Destination.Type.Nursery_0_Enter);
                                    break;
                                case 1:
                                    CurrentDestinationData = new DestinationData(global::Destination.Type.Nursery_1_Enter);
                                    break;
                                case 2:
                                    CurrentDestinationData = new DestinationData(global::Destination.Type.Nursery_2_Enter);
                                    break;
                            }
                        else
                            CurrentDestinationData = new DestinationData(global::Destination.Type.Nursery_0_Enter);

                        break;
                }

                destinationManager.AddDestination(CurrentDestinationData);
            }
            else
            {
                if (CurrentDestinationData != null)
                    destinationManager.RemoveDestination(CurrentDestinationData.Type);
            }
    }

    #endregion
}
