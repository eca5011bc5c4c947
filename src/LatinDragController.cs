/*
 * A draggable letter tile on the paper. Initialize reads its character from its Text and decides
 * whether the board still needs it. Drag moves the tile's parent to the mouse, and Drop sends it
 * home unless a drop slot has flagged it inPosition. OnDrag reports the start of a drag with true
 * and each release with false. CorrectLetter reports the position of needed letters so tutorial
 * hands can point at them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LatinDragController : MonoBehaviour
{    
    public System.Action<bool, LatinDragController> OnDrag;
    public System.Action<Vector2> CorrectLetter;


    public char myCharacter;
    public bool correctLetter;
    public bool inDrag = false;
    public bool draggingALetter;
    public bool inPosition;
    Text myText;
    Vector2 initialPosition;

    private void OnEnable()
    {
        myText = GetComponent<Text>();       
    }

    IEnumerator WaitForSetPosition()
    {
        // The home position is read one second after Initialize. Until then, initialPosition keeps
        // its previous value, which is Vector2.zero on the first wave.
        yield return new WaitForSeconds(1);
        initialPosition = transform.parent.position;
    }

    public void Initialize(int waveNumber, string[] waveInfo)
    {
        correctLetter = false;
        StartCoroutine(WaitForSetPosition());
        var startText = myText.text.ToCharArray();
        myText.color = Color.black;
        // Only the first character of the Text is used; an empty text throws here.
        myCharacter = startText[0];

        // correctLetter ends true only if myCharacter occurs in the correct word (waveInfo[0]) and
        // equals no character of the word to complete (waveInfo[1]). For example, with "ROMA" and
        // "R_MA", 'O' gives true and 'R' gives false. If waveInfo[1] is empty, the result stays
        // false.
        for (int i = 0; i < waveInfo[0].Length; i++)
        {
            if (waveInfo[0][i] == myCharacter)
            {
                for (int j = 0; j < waveInfo[1].Length; j++)
                {
                    if (waveInfo[0][i] == waveInfo[1][j])
                    {
                        correctLetter = false;
                        break;
                    }
                    else
                    {
                        correctLetter = true;
                        continue;
                    }
                }

                break;
               
            }
            else
            {
                continue;
            }
        }
    }

    public void GetCorrectLetters()
    {
        if (correctLetter && !inPosition)
        {
            if (CorrectLetter != null)
            {
                CorrectLetter.Invoke(transform.position);
            }
        }
       
    }

    public void BeginDrag()
    {
        inDrag = true;
    }
    public void Drag()
    {
        // The grab is reported and the sound played only on the first Drag call of a drag, because
        // draggingALetter stays true until Drop.
        if (OnDrag != null && !draggingALetter)
        {
            OnDrag.Invoke(true, this);
        }
        if (!draggingALetter)
        {
            SoundManager.PlaySoundByName("Effect_LatinDrag", false);
        }
        draggingALetter = true;
        // The parent (the letter's Button) is moved rather than this Text, so the whole tile
        // follows the pointer in screen coordinates.
        transform.parent.position = Input.mousePosition;
    }
    public void Drop()
    {
        if (OnDrag != null)
        {
            OnDrag.Invoke(false, this);
        }
        draggingALetter = false;
        if (!inPosition)
        {
            transform.parent.position = initialPosition;
            SoundManager.PlaySoundByName("Effect_LatinReturnLetter", false);
        }
        inDrag = false;
       
    }
    public void BackToPosition()
    {
        SoundManager.PlaySoundByName("Effect_LatinReturnLetter", false);
        transform.parent.position = initialPosition;
        // Clearing inPosition means a later Drop returns the letter home unless a slot claims it
        // again.
        inPosition = false;
    }

}
