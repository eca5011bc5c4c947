/*
 * Homeless variant of the timed work action: on start it shows the homeless icon over the player
 * and plays the Feed animation with a looping sound, which CompleteWork stops once the base timer
 * finishes.
 */
using Helper;
using UnityEngine.Serialization;

public class ActionHomelessController : ActionBase
{
    public override void StartWork()
    {
        base.StartWork();
        var spriteFinder = new SpriteFinder();
        playerComponents.playerUISignals.SetUiSignal(
            true,
            spriteFinder.GetFromAtlas(4, "UICap4-Atlas_New", "Icon_Homeless"));
        // Set before PlayAnimation, which reads it.
        workAnimation = WorkAnimation.Feed;
        PlayAnimation();
    }

    protected override void PlayAnimation()
    {
        base.PlayAnimation();
        SoundManager.PlaySoundByName("Effect_Maserate", true);
    }

    protected override void UpdateProgress(float currentProgress, float maxAmount)
    {
        base.UpdateProgress(currentProgress, maxAmount);
    }

    protected override void CompleteWork()
    {
        base.CompleteWork();
        SoundManager.StopSoundByName("Effect_Maserate", true);
    }
}
