/*
 * Drives the chapter's HUD: procession buttons and counters, the gameplay panel, the day clock,
 * level slots, and fade and day-change overlays. Procession buttons are matched by the region on
 * each button's ProcessionType, so several buttons can share a region and are all updated. The
 * clock keeps its target angle in angle and firstTime across calls to SetClockHand, and
 * CompleteClock wraps it after a full sweep. Overlays are Resources prefabs spawned under this
 * transform through UIFactory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManagerChapter5 : MonoBehaviour
{
    [SerializeField] private GameObject clockHandAnimation;
    [SerializeField] private Canvas loseCanvas;
    [SerializeField] private Canvas clockCanvas;
    public static Action UiUpdate;
    [SerializeField] private GameObject clockHand;
    [SerializeField] private Button goToProcessionBtn;
    [SerializeField] private Button exitProcessionBtn;
    [SerializeField] private GameObject[] processionRegionsButtons;
    [SerializeField] private GameObject studentsCounterContainer;
    [SerializeField] private Text studentsCounterTxt;
    private CanvasGroup gameplayContainer;
    private UIController currentFade;
    private Image currentDayRepresentation;
    /// <summary>
    /// Id of the looping pulse on the procession button, kept so that tween alone can be cancelled;
    /// null when no pulse is running.
    /// </summary>
    private int? tweenID;
    [Space, Header("Student Level Management")]
    public Image[] studentSlotsUI;
    [SerializeField] private Image[] studentFacesUI;
    [SerializeField] private Image goToSchool;
    [SerializeField] private Text levelText;


    #region Monobehaviour Methods
    private void Awake()
    {
        // Uses the first CanvasGroup found on this object or its children as the gameplay panel.
        gameplayContainer = GetComponentInChildren<CanvasGroup>();
        goToSchool.enabled = false;       
    }

    #endregion
    #region Gameplay UI

    /// <summary>
    /// Showing makes the go-to button clickable and hides the exit button and counter. Hiding does
    /// the reverse and also deactivates the go-to button, which ShowGoToProcessionBtn reactivates.
    /// </summary>
    public void ShowGoToProcessionUI(bool show)
    {
        if (show)
        {
            ShowGameplayUI(true);
            goToProcessionBtn.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            exitProcessionBtn.gameObject.SetActive(false);
            studentsCounterContainer.SetActive(false);
        }
        else
        {
            ShowGameplayUI(false);
            goToProcessionBtn.gameObject.SetActive(false);
            exitProcessionBtn.gameObject.SetActive(true);
            studentsCounterContainer.SetActive(true);
        }
    }

    /// <summary>
    /// The button is always activated. True starts a ping-pong scale to 0.8 and back. False cancels
    /// that tween without its completion callback and snaps the scale back to one, since cancelling
    /// can leave it mid-pulse.
    /// </summary>
    public void ShowGoToProcessionBtn(bool active)
    {
        goToProcessionBtn.gameObject.SetActive(true);
        if (active)
        {
            tweenID = LeanTween.scale(goToProcessionBtn.gameObject, Vector3.one * 0.8f, 1).setLoopPingPong().uniqueId;
        }
        else
        {
            if (tweenID != null)
            {
                LeanTween.cancel(goToProcessionBtn.gameObject, tweenID.GetValueOrDefault(), false);
                tweenID = null;
            }

            goToProcessionBtn.image.rectTransform.localScale = Vector3.one;
        }

    }

    /// <summary>
    /// Only alpha and interactable change; blocksRaycasts is set to false in both branches.
    /// </summary>
    public void ShowGameplayUI(bool active)
    {
        if (active)
        {
            gameplayContainer.alpha = 1;
            gameplayContainer.blocksRaycasts = false;
            gameplayContainer.interactable = true;
        }
        else
        {
            gameplayContainer.alpha = 0;
            gameplayContainer.blocksRaycasts = false;
            gameplayContainer.interactable = false;
        }
    }

    /// <summary>
    /// Every button needs a ProcessionType component; all buttons whose region matches are toggled.
    /// </summary>
    public void ShowProcessionRegionBtn(ProcessionRegionType region, bool active)
    {
        for (int i = 0; i < processionRegionsButtons.Length; i++)
        {
            if (processionRegionsButtons[i].GetComponent<ProcessionType>().region == region)
            {
                processionRegionsButtons[i].SetActive(active);
            }
        }
    }

    public void SetStudentsInRegion(ProcessionRegionType region, ProcessionRegionStudents regionStudents)
    {
        for (int i = 0; i < processionRegionsButtons.Length; i++)
        {
            if (processionRegionsButtons[i].GetComponent<ProcessionType>().region == region)
            {
                // Writes "current/max": 3 current of 5 max shows "3/5". The true argument lets it
                // find the Text on an inactive child.
                processionRegionsButtons[i].GetComponentInChildren<Text>(true).text = regionStudents.currentStudents.ToString() + "/" + regionStudents.maxStudents.ToString();
            }
        }
    }

    public void HideProcessionRegionBtn()
    {
        for (int i = 0; i < processionRegionsButtons.Length; i++)
        {
            processionRegionsButtons[i].SetActive(false);
        }
    }

    public void ProcessionBtnInteractivity(ProcessionRegionType region, bool active)
    {
        for (int i = 0; i < processionRegionsButtons.Length; i++)
        {
            if (processionRegionsButtons[i].GetComponent<ProcessionType>().region == region)
            {
                // The true argument lets it find the Button even on an inactive child.
                processionRegionsButtons[i].GetComponentInChildren<Button>(true).interactable = active;
            }
        }
    }

    #region High-Level Function

    public void SetTotalStudents(int students)
    {
        studentsCounterTxt.text = students.ToString();
    }
    #endregion

    #endregion

    #region LowLvl Clock

    /// <summary>
    /// firstTime and angle persist across calls; angle is the hand's next target, starting at -90.
    /// </summary>
    bool firstTime = true;
    float angle = -90f;
    public void PauseClock(bool pause)
    {
        if(pause)
        {
            LeanTween.pause(clockHand);
        }    
        else
        {
            LeanTween.resume(clockHand);
        }    
    }

    public void ActivateClockHud(bool activate)
    {
        clockHand.transform.parent.gameObject.SetActive(activate);
    }

    /// <summary>
    /// Fixed angles per time of day: Morning 0, Midday -45, Sunset -135, Night -225, each reached
    /// over 1 s; any other value rotates to 0.
    /// </summary>
    public void SetClockHandForTutorial(DayTimes dayToSetClock)
    {
        float tutorialAngle = 0;
        switch (dayToSetClock)
        {
            case DayTimes.Morning:
                tutorialAngle = 0f;
                break;
            case DayTimes.Midday:
                tutorialAngle = -45;
                break;
            case DayTimes.Sunset:
                tutorialAngle = -135;
                break;
            case DayTimes.Night:
                tutorialAngle = -225f;
                break;
            default:
                break;
        }
        LeanTween.rotateLocal(clockHand, new Vector3(0, 0, tutorialAngle), 1f);
    }
    /// <summary>
    /// Each call after the first moves the target 90 degrees further before rotating over
    /// timeToPassDay seconds. Trace: the first call targets -90, then -180 and -270; CompleteClock
    /// then resets angle to 90, so the next call targets 0, then -90 again.
    /// </summary>
    public void SetClockHand(float timeToPassDay)
    {
        if(!firstTime)
        {
            angle -= 90f;
        }   
        LeanTween.rotateLocal(clockHand, new Vector3(0, 0, angle), timeToPassDay).setOnComplete(CompleteClock);
        firstTime = false;
    }


    /// <summary>
    /// Once the hand reaches -270 or below, snaps it to 90 and stores 90, so the next subtraction
    /// lands at 0.
    /// </summary>
    private void CompleteClock()
    {
        if (angle <= -270)
        {
            angle = 90f;
            this.clockHand.transform.localRotation = Quaternion.Euler(0f, 0f, 90);
        }
    }

    public GameObject GetClockHand()
    {
        return clockHand;
    }
    #endregion
    #region Tutorial 

    public void SetForTutorial(int tutorialProgress)
    {
        switch (tutorialProgress)
        {
            case 0:
                break;
            case 1:
                break;         
            case 2:
                break;
            case 3:
                break;
            default:
                break;
        }
    }

    #endregion
    #region Level Management

    /// <summary>
    /// Clears every slot and face, refreshes the level text, enables one slot per level and turns
    /// the highlight icons on. studentFacesUI must be at least as long as studentSlotsUI, because
    /// both are indexed by the slot count.
    /// </summary>
    public void CanvasFeedback(TeacherBehavior teach, int currentLvl)
    {
        for (int i = 0; i < studentSlotsUI.Length; i++)
        {
            studentSlotsUI[i].enabled = false;
            studentFacesUI[i].enabled = false;
        }
        UpdateTextLevel(teach);
        UpdateSlotsPerLevel(currentLvl);

        EnabledHighlightIcon(true);
    }

    void UpdateTextLevel(TeacherBehavior teacher)
    {
        levelText.text = teacher.currentLevel.ToString();
    }

    void UpdateSlotsPerLevel(int currentLvl)
    {
        // Clamped to the slot count: level 7 with 5 slots enables all 5.
        for (int i = 0; i < Math.Min(currentLvl, studentSlotsUI.Length); i++)
        {
            studentSlotsUI[i].enabled = true;
        }
    }

    /// <summary>
    /// True enables the first currentChildren faces, clamped to the array, without disabling the
    /// rest; false disables every face.
    /// </summary>
    public void UpdateChildrenUI(bool active, int currentChildren)
    {
        if (active)
        {
            for (int i = 0; i < Math.Min(currentChildren, studentFacesUI.Length); i++)
            {
                studentFacesUI[i].enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < studentFacesUI.Length; i++)
            {
                studentFacesUI[i].enabled = false;
            }
        }
    }
    #endregion
    #region Animation Cinematic 
    /// <summary>
    /// The fade canvas is created once and reused. Each call resets its lifetime and replays the
    /// chosen fade after stopping the current animation.
    /// </summary>
    public void SetFade(bool fadeIn, float timeToDestroy = 10f, bool destroyWhenAnimationsEnds = false)
    {
        //Fade add on canvas or this gameobject
        if (currentFade == null)
        {
            currentFade = UIFactory.SetUI((GameObject)Resources.Load("Chapter1/Prefabs/UI/CanvasFade"), this.transform);
        }
        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds);

        if (currentFade)
        {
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
    }

    private void OnCompleteDayShow()
    {
        currentDayRepresentation.sprite = Resources.Load<Sprite>("Chapter2/2D/UI/UI_DaysFinished");
        LeanTween.scale(currentDayRepresentation.gameObject, Vector2.one, 0.2f).setOnComplete(OnCompleteDayShow);
    }

    /// <summary>
    /// Plays the night sound, shows the clock canvas and spins the animated hand from 90 to -990
    /// degrees over 6 s; DisabledClockAnimation hides the canvas again.
    /// </summary>
    public void SetPassDayClockAnimation()
    {
        SoundManager.PlaySoundByName("UI_ClockNight");
        clockCanvas.enabled = true;
        this.clockHandAnimation.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
        LeanTween.rotateLocal(clockHandAnimation, new Vector3(0, 0, -990), 6f);
    }

    /// <summary>
    /// Spawns a new day/night canvas on each call and plays NightToDay only when pastDayToNight is
    /// true; its lifetime is set to 1 s, with the callback passed on.
    /// </summary>
    public void SetAnimationChangingDay(bool pastDayToNight = false, UnityAction CompleteAnimationCallback = null)
    {
        UIController handler = UIFactory.SetUI((GameObject)Resources.Load("Chapter1/Prefabs/UI/CanvasDayAndNight"), this.transform);
        if (pastDayToNight)
        {
            //animation night to day
            handler.ChangeAnimation("NightToDay", false, true);
        }

        handler.SetLifeTime(1f, true, CompleteAnimationCallback);
    }

    /// <summary>
    /// Only Sunset and Night call ChangeHour; any other value leaves the spawned canvas as it is.
    /// </summary>
    public void SetClockAnimationForTutorial(DayTimes dayTimeToShow)
    {
        UIController handler = UIFactory.SetUI((GameObject)Resources.Load("Chapter1/Prefabs/UI/CanvasClockAnimation"), this.transform);
        switch (dayTimeToShow)
        {
            case DayTimes.Sunset:
                handler.GetComponent<ChangeHourBehaviour>().ChangeHour(DayTimes.Sunset,true,0);
                break;
            case DayTimes.Night:
                handler.GetComponent<ChangeHourBehaviour>().ChangeHour(DayTimes.Night,true,999);
                break;
        }
    }
    #endregion
    #region High_Level Method
    /// <summary>
    /// Applies to every HighlightColor under this object in order, stopping at the first null
    /// entry.
    /// </summary>
    public void EnabledHighlightIcon(bool enabled)
    {
        HighlightColor[] highlightIcons = GetComponentsInChildren<HighlightColor>();

        for (int i = 0; i < highlightIcons.Length; i++)
        {
            if (highlightIcons[i])
            {
                if (enabled)
                {
                    highlightIcons[i].SetEnabled();
                }
                else
                {
                    highlightIcons[i].SetDisabled();
                }
            }
            else
            {
                return;
            }
        }
    }


    public void GoToSchoolCanvas(bool active)
    {
        goToSchool.enabled = active;
    }
    #endregion

    public void DisabledClockAnimation()
    {
        clockCanvas.enabled = false;
    }
    public void SetLoseCanvas(bool enabled, bool loseForTrash)
    {
        loseCanvas.enabled = enabled;
    }    
}
