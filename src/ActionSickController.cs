/*
 * Sick-care variant of the timed work action: on start it shows the nurse icon over the player and
 * plays the Medicine animation. It adds no sound, so its other overrides only defer to the base.
 */
using Helper;
using UnityEngine.Serialization;

public class ActionSickController : ActionBase
{
    public override void StartWork()
    {
        base.StartWork();
        var spriteFinder = new SpriteFinder();
        playerComponents.playerUISignals.SetUiSignal(
            true,
            spriteFinder.GetFromAtlas(4, "UICap4-Atlas_New", "Icon_Nurse"));
        // Must precede PlayAnimation, which reads it.
        workAnimation = WorkAnimation.Medicine;
        PlayAnimation();
    }

    protected override void PlayAnimation()
    {
        base.PlayAnimation();
    }

    protected override void UpdateProgress(float currentProgress, float maxAmount)
    {
        base.UpdateProgress(currentProgress, maxAmount);
    }

    protected override void CompleteWork()
    {
        base.CompleteWork();
    }
}
