/*
 * Drives a character's intro sequence. Its public hooks play named sound effects, raise the
 * Standing action and decide whether walking may start, while Update slides the parent transform
 * sideways each frame as long as canWalk is set. Both the walking direction and whether walking
 * may start depend on how many times TurnAround has been called.
 */
using UnityEngine;
using UnityEngine.Events;

public class JeanneIntroAnimatorController : MonoBehaviour
{
    private float walkSpeed = 0.7f;
    [SerializeField] private GameObject player;
    public bool stopping;
    public bool canWalk;
    
    public UnityAction Standing;

    /// <summary>
    /// Counts TurnAround calls. At 0 the parent walks toward +x, at 1 it walks toward -x, and at
    /// exactly 2 OnStartWalking turns walking off.
    /// </summary>
    private int animationInReverse;

    public void OnStartWalking()
    {
        if (animationInReverse == 2)
        {
            canWalk = false;
            return;
        }

        canWalk = true;
    }

    public void TurnAround()
    {
        animationInReverse++;
    }

    public void OnStartAnimation(string animationName)
    {
    }

    public void OnAnimationComplete()
    {
    }
    public void ComeSignal()
    {
        SoundManager.PlaySoundByName("Effect_AudetCall");
    }

    public void BoredFace()
    {

        // The bored sound is skipped once stopping is set.
        if (stopping) return;
        SoundManager.PlaySoundByName("Intro_JeanneBored");
    }
    public void BookOnHead()
    {
        SoundManager.PlaySoundByName("Intro_JeanneHeadBook");
    }

    public void OpenBook()
    {
        SoundManager.PlaySoundByName("Intro_JeanneRemoveHeadBook");
    }

    public void OnStep()
    {
        // Integer Range excludes its upper bound, so this picks step sound 1 to 4.
        int stepNumber = Random.Range(1, 5);
        
        SoundManager.PlaySoundByName("Effect_JeanneHouseStep" + stepNumber);
    }

    public void OnStanding()
    {
        Standing?.Invoke();
    }

    public void OnSnore()
    {
        
    }
    
    void Update()
    {
        if (canWalk)
        {
            if (animationInReverse == 1)
            {
                // Moves the parent rather than this object. The speed is 0.7 units per second
                // scaled by frame time, e.g. 0.7 * 0.02 = 0.014 units in a 50 fps frame.
                transform.parent.Translate(new Vector2(-walkSpeed * Time.deltaTime, 0));    
            }
            else
            {
                transform.parent.Translate(new Vector2(walkSpeed * Time.deltaTime, 0));    
            }
            
        }
    }
    
    
}
