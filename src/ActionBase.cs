/*
 * Moves the player to a work spot on the NavMesh and then runs a timed task there. MoveToWorkPlace
 * locks input and waits for the agent to get a path, then waits for it to arrive. On arrival it
 * freezes movement and, ten frames later, unlocks input and starts the work. Update then adds
 * frame time to workProgress until it reaches workMax, and then calls CompleteWork. Subclasses
 * override StartWork, PlayAnimation and CompleteWork to add an icon, an animation and sound.
 * SetInfo must run first, because every step reads playerComponents and playerData.
 */
using System;
using Helper.CooperativeThreading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class ActionBase : MonoBehaviour
{
    public UnityAction WorkStart;
    public UnityAction<float, float> WorkUpdate;
    public UnityAction WorkComplete;

    /// <summary>
    /// Starts as Idle, the enum default; Update runs the timer only after StartWork has moved it
    /// out of Idle.
    /// </summary>
    [Header("Current State")] [SerializeField] [Tooltip("Estado actual del trabajo")]
    private CurrentWorkState currentWorkState;

    private PlayerData playerData;
    protected private PlayerComponents playerComponents;

    protected private WorkAnimation workAnimation;

    /// <summary>
    /// Seconds: StartWork copies it into workMax, and Update adds Time.deltaTime against it.
    /// </summary>
    [Tooltip("Tiempo que tarda en realizar la tarea")]
    public float taskTime = 5;

    protected private float workProgress;
    protected private float workMax;

    public enum CurrentWorkState
    {
        Idle,
        Started,
        InProgress,
        Completed
    }

    protected private enum WorkAnimation
    {
        Medicine,
        Feed
    }

    readonly DelayCallUntil DelayUntil = new DelayCallUntil();
    readonly DelayCallForFrames WaitForFrames = new DelayCallForFrames();

    /// <summary>
    /// The arrival test accepts an agent with no path, so waiting for hasPath first stops that test
    /// from passing before the trip has begun.
    /// </summary>
    public void MoveToWorkPlace(Vector3 workPos)
    {
        playerData.inputManager.cannotInteract = true;
        playerComponents.playerAgentMovement.Movement(workPos);
        DelayUntil.Start(
            () => playerComponents.playerAgentMovement.Agent.hasPath,
            WaitAgentGetPath,
            this);
    }

    private void WaitAgentGetPath()
    {
        DelayUntil.Start(
            () => DestinationReached(playerComponents.playerAgentMovement.Agent),
            () => InPlace(ReadyInPlace),
            this);
    }

    private bool DestinationReached(UnityEngine.AI.NavMeshAgent agent)
    {
        if (!agent.pathPending)
            if (agent.remainingDistance <= agent.stoppingDistance)
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f ||
                    agent.path.status.Equals(UnityEngine.AI.NavMeshPathStatus.PathComplete))
                    return true;

        return false;
    }

    /// <summary>
    /// Movement stays frozen here; only the work's own flow and input are released later by
    /// ReadyInPlace.
    /// </summary>
    private void InPlace(UnityAction completed)
    {
        playerComponents.playerAgentMovement.canMove = false;
        
        WaitForFrames.Start(10, () => completed?.Invoke(), this);
    }

    private void ReadyInPlace()
    {
        playerData.inputManager.cannotInteract = false;
        StartWork();
    }

    public virtual void StartWork()
    {
        currentWorkState = CurrentWorkState.Started;
        workMax = taskTime;
        WorkStart?.Invoke();
    }

    /// <summary>
    /// Only the first call takes effect; later calls keep the components already cached.
    /// </summary>
    public void SetInfo(PlayerController playerInfo)
    {
        if (playerComponents != null) return;
        playerComponents = playerInfo.GetPlayersComponents();
        playerData = playerInfo.GetPlayerData();
    }

    /// <summary>
    /// workMax is 0 until StartWork and again after CompleteWork, which is what stops the timer.
    /// With taskTime 5 at 50 frames per second, progress reaches 5 after 250 frames, and the next
    /// frame completes the work.
    /// </summary>
    void Update()
    {
        if (workMax <= 0) return;

        if (currentWorkState != CurrentWorkState.Idle)
        {
            if (workProgress < workMax)
            {
                workProgress += Time.deltaTime;
                UpdateProgress(workProgress, workMax);
            }
            else
            {
                CompleteWork();
            }

            playerComponents.playerUISignals.UpdateProgressBar(workProgress, workMax);
        }
    }

    protected virtual void UpdateProgress(float currentProgress, float maxAmount)
    {
        currentWorkState = CurrentWorkState.InProgress;
        WorkUpdate?.Invoke(workProgress, workMax);
    }

    /// <summary>
    /// Zeroing workMax ends the Update timer. The state is set only after WorkComplete, so handlers
    /// still see InProgress.
    /// </summary>
    protected virtual void CompleteWork()
    {
        playerComponents.playerAnimator.DesactiveAnimations();
        workProgress = 0;
        workMax = 0;
        playerComponents.playerUISignals.UpdateProgressBar(workProgress, workMax);
        playerComponents.playerUISignals.SetUiSignal(false);
        WorkComplete?.Invoke();
        currentWorkState = CurrentWorkState.Completed;
    }

    /// <summary>
    /// Reads workAnimation, so subclasses must set it before calling this.
    /// </summary>
    protected virtual void PlayAnimation()
    {
        playerComponents.playerAnimator.ChangeAnimation(workAnimation);
    }
}
