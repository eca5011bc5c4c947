/*
 * Ground tile built on HorseMovingBase that raises OnGroundInPosition once, when its local x first
 * drops to posXToAppear; unlike the background tile, it does not change its own speed.
 */
using UnityEngine;
using System;

public class HorseGroundController : HorseMovingBase
{
    public Action<HorseGroundController> OnGroundInPosition;
    bool inPositionToSpawn;






    protected override void Update()
    {
        base.Update();

        if (transform.localPosition.x <= posXToAppear && !inPositionToSpawn)
        {
            inPositionToSpawn = true;

            if (OnGroundInPosition != null)
            {
                OnGroundInPosition(this);
            }
        }
    }
}
