/*
 * Shows the result screen. SetScore starts a coroutine that reveals up to three stars one by one,
 * and writes the time as minutes and seconds alongside the score. GetButtons returns the try-again
 * button when asked, otherwise the exit button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScore : MonoBehaviour
{
    [SerializeField] private Text timeText = null;
    [SerializeField] private Text scoreText = null;

    [SerializeField] private Button tryAgainButton = null;
    [SerializeField] private Button exitButton = null;

    [SerializeField] private GameObject[] starsScore = null;

    public void SetScore(int starNumber, float timer, int score)
    {
        StartCoroutine(StarsAnimation(starNumber));

        SetScoreTexts(timer, score);
    }

    public Button GetButtons(bool buttonTryAgain = false)
    {
        Button button = null;

        if (buttonTryAgain)
        {
            button = tryAgainButton;
        }
        else
        {
            button = exitButton;
        }

        return button;
    }

    IEnumerator StarsAnimation(int starsAmount)
    {
        // Each star is shown, set instantly to a larger scale (3, 3.5, then 4) and shrunk to 1
        // over half a second before the next star. Values above 3 show three stars, and values
        // below 1 show none.
        if(starsAmount >= 1)
        {
            starsScore[0].SetActive(true);
            LeanTween.scale(starsScore[0], new Vector3(3, 3, 3), 0);
            LeanTween.scale(starsScore[0], Vector3.one, .5f);
            yield return new WaitForSeconds(.5f);
        }

        if (starsAmount >= 2)
        {
            starsScore[1].SetActive(true);
            LeanTween.scale(starsScore[1], new Vector3(3.5f, 3.5f, 3.5f), 0);
            LeanTween.scale(starsScore[1], Vector3.one, .5f);
            yield return new WaitForSeconds(.5f);
        }

        if (starsAmount >= 3)
        {
            starsScore[2].SetActive(true);
            LeanTween.scale(starsScore[2], new Vector3(4, 4, 4), 0);
            LeanTween.scale(starsScore[2], Vector3.one, .5f);
            yield return new WaitForSeconds(.5f);
        }
    }

    public void SetScoreTexts(float timer = 0, int score = 0)
    {
        // Example: a timer of 125.7 gives minutes Floor(2.095) = 2, shown as 02, and seconds 5.7,
        // which the "00" format rounds to 06.
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = (timer % 60).ToString("00");

        timeText.text = minutes + ":" + seconds;
        scoreText.text = score.ToString();
    }
}
