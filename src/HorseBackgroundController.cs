/*
 * Background tile built on HorseMovingBase that raises BackgroundInPosition once, when its local x
 * reaches posXToInstantiate; the inPositionToSpawn latch prevents repeats.
 */
using System;
using UnityEngine;

public class HorseBackgroundController : HorseMovingBase
{
    public Action<HorseBackgroundController> BackgroundInPosition;
    bool inPositionToSpawn;
    public override void Initialize(bool overrideSpeed = false)
    {
        base.Initialize(overrideSpeed);

        // Each Initialize halves the current speed unless overridden: 6 becomes 3, and a second
        // call would make it 1.5.
        if (!overrideSpeed)
            speed /= 2;
    }
    protected override void Update()
    {
        base.Update();

        if (transform.localPosition.x <= posXToInstantiate && !inPositionToSpawn)
        {
            inPositionToSpawn = true;

            if (BackgroundInPosition != null)
            {
                BackgroundInPosition(this);
            }
        }
    }

}
