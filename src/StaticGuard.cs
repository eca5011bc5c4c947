/*
 * A guard that stays in place and turns between its two facings. Each cycle waits one second, then
 * hands TimeToWork a pause chosen by the current facing, and ContinueWithBehavior starts the next
 * cycle. Restore stops any cycle and puts the initial facing back.
 */
using System.Collections;
using UnityEngine;

public class StaticGuard : GuardBase
{
    Coroutine WaitAndRotate;

    bool firstRotationRight;
    bool alreadyRotating;
    bool onlyOneTime;

    #region Event Functions

    public override void Initialized(GameObject depthM, int skinID, int workId)
    {
        base.Initialized(depthM, skinID, workId);

        // Random.Range with int bounds excludes the maximum, so this is a 0-or-1 coin flip for the
        // starting facing.
        if (Random.Range(0, 2) == 1)
            Rotate();

        // Keeps the opposite of the starting facing; Restore assigns it to lookRight and then
        // calls Rotate.
        firstRotationRight = !lookRight;
    }

    #endregion

    #region Activate

    public override void Activate()
    {
        base.Activate();

        if (!alreadyRotating)
            WaitAndRotate = StartCoroutine(WaitForRotate());
    }

    IEnumerator WaitForRotate()
    {
        // True during the one-second wait so ContinueWithBehavior does not start a second cycle on
        // top of this one.
        onlyOneTime = true;

        yield return new WaitForSeconds(1);

        onlyOneTime = false;

        alreadyRotating = true;

        if (!lookRight)
            TimeToWork(timeToRotateOne);
        else
            TimeToWork(timeToRotateTwo);

        yield break;
    }

    #endregion

    #region Restore

    public override void Restore()
    {
        base.Restore();

        canWatch = true;

        if (WaitAndRotate != null)
        {
            StopCoroutine(WaitAndRotate);

            // Clearing this lets the next Activate start a fresh cycle.
            alreadyRotating = false;
        }

        lookRight = firstRotationRight;

        Rotate();
    }

    #endregion

    #region Get Step Post

    protected override void TimeToWork(float delayTime)
    {
        print("Se llamo");
        base.TimeToWork(delayTime);
    }

    protected override void ContinueWithBehavior()
    {
        base.ContinueWithBehavior();

        if (!onlyOneTime)
            WaitAndRotate = StartCoroutine(WaitForRotate());
    }

    #endregion

    #region Rotate

    protected override void Rotate()
    {
        base.Rotate();
    }
    #endregion
}
