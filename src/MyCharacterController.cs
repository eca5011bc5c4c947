/*
 * Pins the character's local x every frame by facing, plays coughs and footsteps that depend on
 * the floor, and forwards animation completion. OnSitPose stops the snapping and raises SitPose.
 * OnCompleteAnimation runs the AnimatorManager base handling before passing the name on to
 * AnimationComplete listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class MyCharacterController : AnimatorManager
{
    private bool canMove = true;
    public bool lookRight = true;
    
    public UnityAction<string> AnimationComplete;

    public Action SitPose;

    public TypesOfFloors currentTypeOfFloor;
    // Update is called once per frame
    void Update()
    {
        // Snapping stops for good once OnSitPose clears canMove, because nothing in this class
        // sets it back to true.
        if (canMove)
        {
            // Facing right puts the object at local x -0.5 and facing left at 0, with y and z
            // kept.
            if (lookRight)
            {
                transform.localPosition = new Vector3(-0.5f, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
            }
        }

    }

    public void OnSitPose()
    {
        print("SitPose!");
        canMove = false;
        SitPose?.Invoke();
    }

    protected override void OnCompleteAnimation(string animationName)
    {
        base.OnCompleteAnimation(animationName);
        AnimationComplete?.Invoke(animationName);
    }

    public void CoughTime()
    {
        // The upper bound is exclusive, so this picks cough 1 to 3.
        int coughNumber = UnityEngine.Random.Range(1, 4);
        SoundManager.PlaySoundByName("Effect_JeanneCough" + coughNumber);
    }

    public void OnStep()
    {
        // Floor types without a case here play no step sound.
        switch (currentTypeOfFloor)
        {
            case TypesOfFloors.NormalFloor:
                // A normal floor picks step sound 1 to 5, and a sleeve picks 1 to 7.
                int stepNumberFourNine = UnityEngine.Random.Range(1, 6);
                SoundManager.PlaySoundByName("Effect_JeanneHouseStep" +stepNumberFourNine);
                break;
            case TypesOfFloors.Sleeve:
                int stepNumberEightNine = UnityEngine.Random.Range(1, 8);
                SoundManager.PlaySoundByName("Effect_SleeveStep" +stepNumberEightNine);
                break;
        }
        
    }
}
