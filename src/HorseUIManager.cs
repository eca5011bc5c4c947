/*
 * Drives the runner UI: a fade canvas created on first use, a hand tutorial with its sound, a
 * force slider whose bar material reacts to a charge limit, and force indicators that follow a
 * per-obstacle sequence. SetForceIndicator keeps a cursor into that sequence, so it must first
 * receive the array; each call without reset shows the current entry's indicator, sets chargeLimit
 * and advances. SetSlider compares against the chargeLimit that SetForceIndicator last set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HorseUIManager : MonoBehaviour
{
    [SerializeField] private Slider forceSlider;
    [SerializeField] private GameObject[] forceIndicators;
    [SerializeField] private GameObject handTutorial;

    /// <summary>
    /// Raised with the random force chosen (1 to 3) and the sequence index whose entry it replaced.
    /// </summary>
    public UnityAction<int, int> SetForRandomHave;

    float chargeLimit = 0f;
    int[] secuenceObstacules;
    int forceIndicatorCount = 0;
    int randomForceNumber = 99;
    private bool canChangeSprite = true;
    private UIController currentFade = null;

    public void SetFade(bool fadeIn, float timeToDestroy = 10, bool destroyWhenAnimationsEnds = false, UnityAction CompleteFadeCallback = null)
    {
        // The fade canvas is created once and reused; its lifetime and callback are reset on every
        // call.
        if(currentFade == null)
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>(Constants.Chapter1UI + "CanvasFade"), this.transform);

        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds, CompleteFadeCallback);
        
        if (fadeIn)
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_In, false, true);
        }
        else
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_Out, false, true);
        }
    }

    public void DisableSlider()
    {
        forceSlider.gameObject.SetActive(false);
    }

    public void SetHandTutorial(bool activate)
    {
        if (activate)
        {
            SoundManager.PlaySoundByName("Effect_HandTutorial", true);
        }
        else
        {
            SoundManager.StopSoundByName("Effect_HandTutorial", true);
        }

        handTutorial.SetActive(activate);
    }

    public void SetForceIndicator(int[] obstaculeID, bool reset = false)
    {
        if (obstaculeID != null)
        {
            secuenceObstacules = obstaculeID;
        }

        // An entry of 4 is resolved into a random force 1 to 3 (Random.Range excludes its int
        // upper bound) and written back into the array, so later reads of that entry see the
        // chosen value.
        if (forceIndicatorCount <= secuenceObstacules.Length - 1)
        {
            if (secuenceObstacules[forceIndicatorCount] == 4)
            {
                randomForceNumber = Random.Range(1, 4);
                secuenceObstacules[forceIndicatorCount] = randomForceNumber;
                SetForRandomHave?.Invoke(randomForceNumber, forceIndicatorCount);
                randomForceNumber = 99;
            }
        }

        // Every indicator is hidden first, so at most one is visible, and none once the cursor
        // passes the end of the sequence or on reset.
        for (int i = 0; i < forceIndicators.Length; i++)
        {
            forceIndicators[i].SetActive(false);
        }

        if (reset == false)
        {
            if (forceIndicatorCount <= secuenceObstacules.Length - 1)
            {
                switch (secuenceObstacules[forceIndicatorCount])
                {
                    case 1:
                        chargeLimit = 310;
                        forceIndicators[0].SetActive(true);
                        break;
                    case 2:
                        chargeLimit = 345;
                        forceIndicators[1].SetActive(true);
                        break;
                    case 3:
                        chargeLimit = 376;
                        forceIndicators[2].SetActive(true);
                        break;
                    default:
                        break;
                }
            }
            // The cursor advances even when no case matched, e.g. for an entry outside 1 to 3.
            forceIndicatorCount++;
        }
        else
        {
            forceIndicatorCount = 0;
        }
    }

    private void SetCanChangeSprite()
    {
        canChangeSprite = true;
    }

    public void SetSlider(float currentAmount)
    {
        if (!forceSlider)
            return;

        forceSlider.value = currentAmount;

        // The material's _Range becomes 0 once the amount exceeds chargeLimit by more than 10,
        // e.g. above 355 when the limit is 345, and 1 otherwise.
        if (currentAmount > chargeLimit + 10)
        {
            forceSlider.transform.GetChild(0).GetComponent<Image>().material.SetFloat("_Range", 0);
        }
        else
        {
            forceSlider.transform.GetChild(0).GetComponent<Image>().material.SetFloat("_Range", 1);
        }
    }

    public void SetAllCanvas(bool enable = false)
    {
        // Includes a Canvas on this object itself and on active children; the default argument
        // disables them all.
        Canvas[] canvas_to_enable = GetComponentsInChildren<Canvas>();

        foreach (Canvas c in canvas_to_enable)
        {
            c.enabled = enable;
        }
    }
}
