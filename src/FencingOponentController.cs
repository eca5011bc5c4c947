/*
 * Drives the opponent fencer by moving it with LeanTween, setting animator triggers and bools, and
 * forwarding the child character's animation events. Awake subscribes to the child
 * FencingOponentCharacter, so every relay depends on that child existing. When the character
 * reports it is ready, the animator is frozen until FinishMovement resumes it. Walk tweens end by
 * raising EndTrayect with true for arriving at the player and false for retreating.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class FencingOponentController : MonoBehaviour
{
    public UnityAction CharacterCompleteMovement;
    public UnityAction AudetFaceComplete;
    public UnityAction ShockSword;
    public UnityAction ReadyForAction;
    public Action<string[]> CompleteSecuence;
    public Action<bool> EndTrayect;

    [SerializeField]
    Text movementText;
    [SerializeField]
    float walkSpeed = 2;



    FencingOponentCharacter myCharacter;
    private SortingGroup mySortingGroup;
    private bool playerLost;
    private Animator myAnim;

    private void Awake()
    {
        mySortingGroup = GetComponent<SortingGroup>();
        myAnim = GetComponentInChildren<Animator>();
        // movementText must be assigned in the inspector, since Awake dereferences it.
        movementText.gameObject.SetActive(false);
        myCharacter = GetComponentInChildren<FencingOponentCharacter>();
        myCharacter.CompleteAnimation += OnCompleteAnimation;
        myCharacter.CompleteAudetFace += OnCompleteAudetFace;
        myCharacter.ReadyForAction += OnReadyForAction;
        myCharacter.ShockSword += OnShockSword;
    }
    public void Initialized()

    {

    }
    private void OnReadyForAction()
    {
        // A speed of 0 holds the current pose; FinishMovement sets it back to 1.
        myAnim.speed = 0;
        if(ReadyForAction != null)
        {
            ReadyForAction();
        }

    }

    public void FinishMovement()
    {
        myAnim.speed = 1;
    }

    public void MoveTowardPlayer()
    {
        // Moves x to -1; setSpeed(walkSpeed) makes the duration follow the distance over walkSpeed
        // rather than the 3 passed in.
        LeanTween.moveX(gameObject, -1, 3).setSpeed(walkSpeed).setOnComplete(OnCompleteMoveToPlayer);
        myAnim.SetBool("Walk", true);
    }

    private void OnCompleteMoveToPlayer()
    {
        myAnim.SetBool("Walk", false);
        if (EndTrayect != null)
        {
            EndTrayect(true);
        }
    }

    public void PlayMovement(string movement)
    {
        myAnim.SetTrigger(movement);
        // Reads the first character, so an empty name throws; names starting with 'D' draw on
        // sorting layer "1", all others on "2".
        if(movement[0] != 'D')
            mySortingGroup.sortingLayerName = "2";
        else
            mySortingGroup.sortingLayerName = "1";
       

    }

    private void OnCompleteAnimation()
    {
        if(CharacterCompleteMovement != null)
        {
            CharacterCompleteMovement();
        }
    }
    private void OnCompleteAudetFace()
    {
        if (AudetFaceComplete!=null)
        {
            AudetFaceComplete();
        }
    }

    private void OnShockSword()
    {

        if(ShockSword != null)
        {
            ShockSword();
        }
    }
    public void SetAudetFace(bool correct )
    {
        if (correct)
        {
            myAnim.SetTrigger("Correct");
        }
        else
            myAnim.SetTrigger("Uncorrect");
    }
    public void LastHitMaded()
    {
        print("Wtf");
        myAnim.SetTrigger("Lose");
    }
    public void MoveBack(bool forLose = false)
    {
        // Stored for OnCompleteMoveBack: when true, the retreat finishes without raising
        // EndTrayect.
        playerLost = forLose;

        LeanTween.moveX(gameObject, 3, 3).setSpeed(walkSpeed).setOnComplete(OnCompleteMoveBack);
        myAnim.SetBool("Back", true);

    }
    private void OnCompleteMoveBack()
    {
        myAnim.SetBool("Back", false);
        if (EndTrayect != null && !playerLost)
        {
            EndTrayect(false);
        }
    }


}
