/*
 * Adds to the base scrolling a one-time ObstaculePassed event, raised with this obstacle on the
 * first frame its local x is at or below -5.
 */
using System;
using UnityEngine;

public class HorseObstaculeController : HorseMovingBase
{
    public System.Action<HorseObstaculeController> ObstaculePassed;

    bool obstaculedPassed;

    protected override void Update()
    {
        base.Update();

        if (transform.localPosition.x <= -5 && obstaculedPassed == false)
        {
            obstaculedPassed = true;

            ObstaculePassed?.Invoke(this);
        }
    }
}
