/*
 * Plays a randomly chosen horse footstep sound, suffix 1 to 4, per footstep call.
 */
using UnityEngine;

public class HorseAnimatorController : MonoBehaviour
{
    public void OnFootStep()
    {
        SoundManager.PlaySoundByName("Effect_HorseFootStep"+Random.Range(1,5), false);
    }
}
