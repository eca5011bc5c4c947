/*
 * Holds the pool of letter buttons under this object and relays their events. Each letter's drag
 * reports are passed on as OnGrab. The positions of needed letters are gathered and sent as one
 * array through CorrecteSelectedletters. SetLetters fills and shows one button for each word given
 * for the wave.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LatinPaperManager : MonoBehaviour
{
    public System.Action<bool, LatinDragController> OnGrab;
    public System.Action<Vector2[]> CorrecteSelectedletters;

    Button[] myLetters;

    List<Vector2> correctletterVectors;
    private void Awake()
    {
       myLetters = GetComponentsInChildren<Button>();
        correctletterVectors = new List<Vector2>();
        for (int i = 0; i < myLetters.Length; i++)
        {
            myLetters[i].GetComponentInChildren<LatinDragController>().OnDrag += OnDragginletter;
            myLetters[i].GetComponentInChildren<LatinDragController>().CorrectLetter += OnCorrectLetter;
            // All buttons start hidden. A wave with more words than buttons makes SetLetters throw
            // IndexOutOfRangeException.
            myLetters[i].gameObject.SetActive(false);
        }
    }
    public void SetLetters(string[] lettersToSet, int waveNumber, string[] waveInfo)
    {
        for (int i = 0; i < lettersToSet.Length; i++)
        {
            myLetters[i].gameObject.SetActive(true);
            myLetters[i].GetComponentInChildren<Text>().text = lettersToSet[i];
            myLetters[i].GetComponentInChildren<LatinDragController>().Initialize(waveNumber, waveInfo);
        }
    }
    public void ActivateWords(bool activate)
    {
        var numbObt = 0;
        if (activate)
        {
            numbObt = 1;
        }
        for (int i = 0; i < myLetters.Length; i++)
        {
           
            // Visibility changes only through each button's CanvasGroup alpha, 0 or 1; the objects
            // stay active.
            myLetters[i].GetComponent<CanvasGroup>().alpha = numbObt;
        }
    }

    public void GetCorrectLetters()
    {
        // The list is cleared first, so only positions reported in this pass are sent.
        correctletterVectors.Clear();
        for (int i = 0; i < myLetters.Length; i++)
        {
            myLetters[i].GetComponentInChildren<LatinDragController>().GetCorrectLetters();
        }
    }

    void OnCorrectLetter(Vector2 myPosition)
    {
        correctletterVectors.Add(myPosition);
        // Each report schedules its own send 0.1 s later. All reports arrive within one
        // GetCorrectLetters call, so every send carries the full list, and listeners get it once
        // per needed letter. If no letter is needed, nothing is sent.
        Invoke("DelayToSendCorrectLetters", .1f);
    }

    void DelayToSendCorrectLetters()
    {
        var vectorToSend = correctletterVectors.ToArray();

        if(CorrecteSelectedletters != null)
        {
            CorrecteSelectedletters.Invoke(vectorToSend);
        }
      
    }

    public void ResetAllLetters()
    {
        for (int i = 0; i < myLetters.Length; i++)
        {
            myLetters[i].GetComponentInChildren<LatinDragController>().BackToPosition();
        }
    }

    void OnDragginletter(bool drag,LatinDragController currentLetter)
    {

        if(OnGrab != null)
        {
            OnGrab.Invoke(drag, currentLetter);
        }
    }
}
