using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class BoardManager : MonoBehaviour
{
    public System.Action<bool> WordCompleted;
    public System.Action<Vector2> PlaceFound;
    Button[] letters;

    public string correctWord;

    string wordToCorrect;
    LatinDropController[] myDrops;
    int numberOfMissingWords;
    private void Awake()
    {
        letters = GetComponentsInChildren<Button>();
        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].gameObject.SetActive(false);
            letters[i].GetComponentInChildren<LatinDropController>().CorrectSpaceFinded += OnCorrectSpaceFinded;
        }
    }

    /// <summary>
    /// Esta funcion es para activar o no las palabras del tablero
    /// </summary>
    /// <param name="activate">Activa o desactiva las palabras</param>
    public void ActivateWords(bool activate)
    {
        int auxAlpha = 0;
        if (activate)
        {
            auxAlpha = 1;
        }
        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].GetComponent<CanvasGroup>().alpha = auxAlpha;
        }
    }

    /// <summary>
    /// Esta funcion es para cuando el tablero ya esta listo y saber la palabra que le toca corregir
    /// </summary>
    /// <param name="wordToSet">La palabra que se va a corregir</param>
    public void SetWord(string wordToSet, string correctWord)
    {
        this.correctWord = correctWord;

        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].gameObject.SetActive(false);
        }

        char[] auxWords = wordToSet.ToCharArray();

        // Every position becomes a drop, not only the missing letters, and the word must not be
        // longer than the number of letter buttons.
        myDrops = new LatinDropController[wordToSet.Length];

        for (int i = 0; i < auxWords.Length; i++)
        {
            if (auxWords[i] == '_')
            {
                // correctWord must be at least as long as wordToSet; only blank positions get
                // their expected letter.
                letters[i].GetComponentInChildren<LatinDropController>().myCorrectLetter = correctWord[i];
                // This count is never reset, so it accumulates across repeated calls.
                numberOfMissingWords++;
            }
        }

        for (int i = 0; i < wordToSet.Length; i++)
        {
            letters[i].gameObject.SetActive(true);
            letters[i].GetComponentInChildren<Text>().text = auxWords[i].ToString();
            letters[i].GetComponentInChildren<LatinDropController>().Initialized();
            myDrops[i] = letters[i].GetComponentInChildren<LatinDropController>();
            // Removed first so a drop reused by a later wave raises OnWordPut once per drop.
            myDrops[i].WordPut -= OnWordPut;
            myDrops[i].WordPut += OnWordPut;
        }
    }


    public void GetTheCorrectSpace(char currentCharToFind)
    {
        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].GetComponentInChildren<LatinDropController>().GetTheCorrectSpace(currentCharToFind);
        }
    }

    void OnCorrectSpaceFinded(Vector2 letterPos)
    {
        PlaceFound?.Invoke(letterPos);
    }

    void OnWordPut()
    {
        StartCoroutine(WaitForValidateWord());
    }

    IEnumerator WaitForValidateWord()
    {
        // Waiting one frame lets the drop finish updating its current character before the word is
        // read.
        yield return new WaitForEndOfFrame();

        bool pass = true;
        for (int i = 0; i < myDrops.Length; i++)
        {
            // Any letter still blank means the word is unfinished, and no result is reported.
            if (myDrops[i].myCurrentCharacter == '_')
            {
                pass = false;
                break;
            }
        }

        if (pass)
        {
            string finalWord = "";
            for (int i = 0; i < myDrops.Length; i++)
            {
                finalWord += myDrops[i].myCurrentCharacter;
            }

            // The public correctWord field holds the correctWord last given to SetWord.
            if (finalWord == correctWord)
            {
                WordCompleted?.Invoke(true);
            }
            else
            {
                WordCompleted?.Invoke(false);
            }
        }
    }
}
