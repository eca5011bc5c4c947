/*
 * Plays a short chapter-two cinematic chosen by the current section, then unloads the cinematic
 * scene. Awake picks the sequence: for sections 0 and 4 a character walks in, for 1 and 3 the main
 * character plays a pregnant animation. Animation-complete and tween-complete callbacks chain the
 * later steps and both end in the same delayed unload.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeLapManager : MonoBehaviour
{
    private enum TimeLapsChapter2Types
    {
       nothing,
       Pregnant,
       PregnantWithSon,
       Gaston
    }

    /// <summary>
    /// Stays at nothing for any section other than 0, 1, 3 or 4.
    /// </summary>
    private TimeLapsChapter2Types timeLapToPlay;

    [SerializeField]
    private MyCharacterController jeanne;
    [SerializeField]
    private AnimatorAI son;
    [SerializeField]
    private AnimatorAI gaston;

    private void Awake()
    {
        jeanne.AnimationComplete += OnAnimationComplete;

        switch (GameManagerChapter2.sectionId)
        {
            case 0:
                gaston.gameObject.SetActive(true);
                gaston.ChangeAnimation("Walk", false, true);
                // Tweens the character toward x 3.15; the completion callback stops its animation
                // and ends the cinematic.
                LeanTween.moveX(gaston.gameObject, 3.15f, 3f).setSpeed(2f).setOnComplete(OnCompleteMovememnt);
                timeLapToPlay = TimeLapsChapter2Types.Gaston;
                break;
            case 1:
                jeanne.ChangeAnimation("Pregnant", false, true);
                timeLapToPlay = TimeLapsChapter2Types.Pregnant;
                break;
             case 3:
                jeanne.ChangeAnimation("Pregnant", false, true);
                timeLapToPlay = TimeLapsChapter2Types.PregnantWithSon;
                break;
            case 4:
                gaston.gameObject.SetActive(true);
                gaston.ChangeAnimation("Walk", false, true);
                LeanTween.moveX(gaston.gameObject, 3.15f, 3f).setSpeed(2f).setOnComplete(OnCompleteMovememnt);
                timeLapToPlay = TimeLapsChapter2Types.Gaston;
                break;
        }
    }

    private void OnAnimationComplete(string animationName)
    {     
        // Only the end of this animation moves the sequence on; other completed animations are
        // ignored.
        if (animationName == "Pregnant_Idle")
        {
            if (timeLapToPlay == TimeLapsChapter2Types.Pregnant)
            {
                StartCoroutine(CompleteTimeLaps());

            }
            else
            {
                // The active check starts the son's walk only once, even if the idle animation
                // completes again.
                if ( !son.gameObject.activeInHierarchy)
                {
                    son.gameObject.SetActive(true);
                    son.ChangeAnimation("Walk", false, true);
                    // Shares the completion callback with the other walk, so this sequence also
                    // ends via OnCompleteMovememnt.
                    LeanTween.moveX(son.gameObject, 3.15f, 3f).setSpeed(2f).setOnComplete(OnCompleteMovememnt);
                }
            }
        }
    }

    private void OnCompleteMovememnt()
    {
        if (timeLapToPlay == TimeLapsChapter2Types.PregnantWithSon)
        { 
            son.DeactiveAnimations();
        }

        if (timeLapToPlay == TimeLapsChapter2Types.Gaston)
        {
            gaston.DeactiveAnimations();
        }

        StartCoroutine(CompleteTimeLaps());
    }

    IEnumerator CompleteTimeLaps()
    {
        // Waits one second so the last frame stays on screen before the scene is removed.
        yield return new WaitForSeconds(1f);

        SceneManager.UnloadSceneAsync(Constants.currentCinematicIndex);
    }

}
