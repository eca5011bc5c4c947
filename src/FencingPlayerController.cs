/*
 * Collects the player's chosen movement sequence and relays the player rig's animation events.
 * StartSelectMovements sizes a fresh array. Each of the three press handlers writes its code into
 * the next slot, raises Select and plays a selector sound. Once the array is full,
 * CompleteSelection receives it. For example, StartSelectMovements(3) followed by Up, Down, Middle
 * yields {"1","3","2"} on the third press.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.Rendering;

public class FencingPlayerController : MonoBehaviour
{
    public UnityAction ShockSwords;
    public UnityAction PlayerCompleteAnimation;
    public Action<string[]> CompleteSelection;
    public Action Select;
    string[] mySecuence;
    string movementDelay;
    private SortingGroup mySourtingGroup;

    int maxNumberMovements;
    int numberOfmovements;
    private Animator myAnim;

    private void Awake()
    {
        myAnim = GetComponentInChildren<Animator>();
        mySourtingGroup = GetComponent<SortingGroup>();
        // The player rig reuses FencingOponentCharacter, so its sword-clash and animation-complete
        // events are forwarded through ShockSwords and PlayerCompleteAnimation.
        GetComponentInChildren<FencingOponentCharacter>().ShockSword += OnShockSword;
        GetComponentInChildren<FencingOponentCharacter>().CompleteAnimation += OnCompleteAnimation;
    }
    #region Select
    public void StartSelectMovements(int amountOfMovements)
    {
        numberOfmovements = 0;
        // A new array each round means a sequence already handed to CompleteSelection is not
        // overwritten by later presses.
        mySecuence = new string[amountOfMovements];
        maxNumberMovements = amountOfMovements;
    }

    public void PressbuttonUp()
    {
        // Presses before StartSelectMovements (both counts 0) or after the sequence is full are
        // ignored.
        if (maxNumberMovements > numberOfmovements)
        {
            if (Select != null)
            {
                Select();
            }
            SoundManager.PlaySoundByName("Effect_HandSelector");
            mySecuence[numberOfmovements] = "1";
            numberOfmovements++;
            OnSelectbutton();

        }
    }
    public void PressbuttonMiddle()
    {
        if (maxNumberMovements > numberOfmovements)
        {
            if (Select != null)
            {
                Select();
            }
            SoundManager.PlaySoundByName("Effect_HandSelector");
            mySecuence[numberOfmovements] = "2";
            numberOfmovements++;
            OnSelectbutton();

        }
    }
    public void PressbuttonDown()
    {
        if (maxNumberMovements > numberOfmovements)
        {
            if (Select != null)
            {
                Select();
            }
            SoundManager.PlaySoundByName("Effect_HandSelector");
            mySecuence[numberOfmovements] = "3";
            numberOfmovements++;
            OnSelectbutton();

        }
    }
    #endregion

    public void PlayMovement(string movement)
    {
        myAnim.SetTrigger(movement);
        // Same layering rule as the opponent: a leading 'D' puts the player on layer "1",
        // otherwise "2"; an empty string throws.
        if(movement[0] != 'D')
            mySourtingGroup.sortingLayerName = "2";
        else
            mySourtingGroup.sortingLayerName = "1";
    }

    private void OnShockSword()
    {
        if(ShockSwords != null)
        {
            ShockSwords();
        }
        
    }

    public void DesactiveMovement(int moveID)
    {

    }

    private void OnCompleteAnimation()
    {
        if(PlayerCompleteAnimation != null)
        {
            PlayerCompleteAnimation();
        }
    }

   

    private void OnSelectbutton()
    {
        // Checked after each accepted press, so CompleteSelection fires once per round, on the
        // press that fills the last slot; a round of 0 movements never fires it.
        if(maxNumberMovements <= numberOfmovements)
        {
            if(CompleteSelection != null)
            {
                CompleteSelection(mySecuence);
            }
            
        }
        
    }
    public void OnLose()
    {
    }
    public void OnLastHit()
    {
        mySourtingGroup.sortingLayerName = "5";
    }
}
