/*
 * Patrols a guard back and forth along x between positionOneMove and positionTwoMove with a
 * NavMeshAgent. Update detects arrival, OnCompleteTrayect picks the pause for that end and hands
 * it to TimeToWork, and ContinueWithBehavior resumes walking toward the other end. Initialized
 * must run first because it fetches the agent; FindThePlayer freezes the guard, and Restore warps
 * it home.
 */
using UnityEngine;
using UnityEngine.AI;

public class MovementGuard : GuardBase
{
    /// <summary>
    /// False while heading to positionOneMove; it flips after each arrival, so the guard alternates
    /// ends.
    /// </summary>
    bool wayToFirstPoint;
    bool inMoving;
    /// <summary>
    /// Skips the arrival check for one Update after SetForTutorial(true), then clears itself.
    /// </summary>
    bool inTutorialTime;

    NavMeshAgent agent;

    /// <summary>
    /// Seconds since the destination was last re-sent; reaching 1 while walking with a path
    /// triggers another StartWalking.
    /// </summary>
    float walkTime;

    #region Event Functions

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Initialized(GameObject depthM, int skinID, int workId)
    {
        base.Initialized(depthM, skinID, workId);

        agent = GetComponent<NavMeshAgent>();
        agent.speed = walkSpeed;
    }

    /// <summary>
    /// False parks the guard by disabling its agent; true re-enables it and starts the patrol
    /// toward point one.
    /// </summary>
    public void SetForTutorial(bool finish)
    {
        if (!finish)
        {
            agent.enabled = false;

            return;
        }

        inTutorialTime = true;
        inMoving = false;
        agent.enabled = true;

        agent.destination = new Vector2(positionOneMove, transform.localPosition.y);

        wayToFirstPoint = false;

        StartWalking();
    }

    #endregion

    #region Start

    void StartWalking()
    {
        agent.speed = walkSpeed;

        myAnim.SetBool("Walk", true);

        if (!wayToFirstPoint)
        {
            if (agent.isActiveAndEnabled)
                agent.destination = new Vector3(positionOneMove, transform.localPosition.y, transform.localPosition.z);
        }
        else
        {
            if (agent.isActiveAndEnabled)
                agent.destination = new Vector3(positionTwoMove, transform.localPosition.y, transform.localPosition.z);
        }

        inMoving = true;
    }

    #endregion

    #region Update

    protected override void Update()
    {
        base.Update();

        // An active guard with no path, and none pending, is taken to have arrived, which starts the
        // pause at that end.
        if (inMoving && !agent.hasPath && agent.isActiveAndEnabled && !agent.pathPending && !inTutorialTime)
        {
            inMoving = false;
            OnCompleteTrayect();
        }

        walkTime += Time.deltaTime;

        // Re-sending the destination also resets the agent speed and the Walk animation, but only
        // while canWatch is set.
        if (inMoving && agent.hasPath && walkTime >= 1 && canWatch)
        {
            walkTime = 0;
            StartWalking();
        }

        if(inTutorialTime)
            inTutorialTime = false;
    }

    #endregion

    #region FindCathsing Player

    protected override void FindThePlayer()
    {
        base.FindThePlayer();

        // CancelInvoke drops every pending Invoke on this component.
        CancelInvoke();

        // Speed 0 halts the agent but keeps its path; StartWalking later restores walkSpeed.
        agent.speed = 0;

        myAnim.SetBool("Walk", false);
    }

    #endregion

    #region Resume

    public override void Resume()
    {
        base.Resume();
    }

    #endregion

    #region Activate

    public override void Activate()
    {
        base.Activate();

        canWatch = true;

        // ------------Check player pos
        if (transform.position.x < positionOneMove && !lookRight)
            Rotate();

        // Faces the guard toward point one before it walks: left of it while facing left turns it,
        // and right of it while facing right turns it.
        if (transform.position.x > positionOneMove && lookRight)
            Rotate();
        //------------

        StartWalking();
    }

    #endregion

    #region Restore

    public override void Restore()
    {
        base.Restore();

        inMoving = false;

        CancelInvoke();

        // Begin back to origin pos
        agent.Warp(originPos);
        agent.speed = walkSpeed;
        // A NavMeshAgent is not moved by its transform alone, hence the Warp before this; both use
        // originPos.
        transform.localPosition = originPos;
        // End back to origin pos

        wayToFirstPoint = false;

        // Rotate Scanner
        transform.GetChild(3).localRotation = Quaternion.Euler(0, 0, 0);
        // Child 3 gets its default rotation and a z scale of 1, matching lookRight being reset to
        // false; that child must exist.
        transform.GetChild(3).localScale = new Vector3(transform.GetChild(3).localScale.x, transform.GetChild(3).localScale.y, 1);
        lookRight = false;
    }

    #endregion

    #region Get Step Post

    void OnCompleteTrayect()
    {
        myAnim.SetBool("Walk", false);

        // Arriving with wayToFirstPoint false means point one was reached, so the pause is
        // timeToRotateOne; TimeToDelay then flips the flag so the next walk targets point two.
        if (!wayToFirstPoint)
            TimeToDelay(timeToRotateOne);
        else
            TimeToDelay(timeToRotateTwo);
    }

    void TimeToDelay(float delayTime)
    {
        TimeToWork(delayTime);

        wayToFirstPoint = !wayToFirstPoint;
    }

    protected override void TimeToWork(float delayTime)
    {
        base.TimeToWork(delayTime);
    }

    protected override void ContinueWithBehavior()
    {
        base.ContinueWithBehavior();

        StartWalking();
    }

    #endregion

    #region Rotate

    protected override void Rotate()
    {
        base.Rotate();
    }
    #endregion
}
