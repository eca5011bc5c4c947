/*
 * Relays a fencer rig's animation outcomes to its controllers and plays randomized sound effects.
 * The overridden completion hook sorts finished animations into two events. The public On methods
 * either raise a matching event or pick a numbered sound clip.
 */
using UnityEngine;
using UnityEngine.Events;

public class FencingOponentCharacter : AnimatorManager
{
    public UnityAction CompleteAnimation;
    public UnityAction CompleteAudetFace;
    public UnityAction ReadyForAction;
    public UnityAction ShockSword;
    protected override void OnCompleteAnimation(string animationName)
    {
        base.OnCompleteAnimation(animationName);

        // Only these two idle-result animations raise CompleteAudetFace; every other finished
        // animation raises CompleteAnimation instead.
        if(animationName == "IdleCorrect" || animationName == "IdleUncorrect")
        {
            if(CompleteAudetFace != null )
            {
                CompleteAudetFace();
            }
        }
        else if(CompleteAnimation != null)
        {
            CompleteAnimation();
        }
    }

    public void OnShockSword()
    {
        if(ShockSword != null)
        {
            ShockSword();

        }
    }
    public void OnAttackFace()
    {
        // Integer Random.Range excludes its upper bound, so this picks 1 to 9; a roll of 4 plays
        // "Effect_AudetAttack4".
        int random = Random.Range(1, 10);
        SoundManager.PlaySoundByName("Effect_AudetAttack" + random);
    }
    public void OnJeanneAttackFace()
    {
        int random = Random.Range(1, 4);
        SoundManager.PlaySoundByName("Effect_JeanneAttack" + random);
    }
    public void OnSwordUp()
    {
        int random = Random.Range(1, 3);
        SoundManager.PlaySoundByName("Effect_SwordUp" + random);
    }
    public void OnReadyForAction()
    {
        if(ReadyForAction != null)
        {
            ReadyForAction();
        }
    }

    public void OnStep()
    {
        int random = Random.Range(1, 5);
        SoundManager.UpdateSoundByName("Effect_AudetHouseStep" + random);
    }
}
