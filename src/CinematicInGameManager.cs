/*
 * Drives the chapter-one intro cinematics by switching character objects on and off, setting
 * Animator bools and triggers, and moving actors with LeanTween. ChangeIntroCinematic picks a base
 * scene, which for most scenes first resets shared state through SetAllInDefault. It then layers
 * an optional horse ride, a teacher pose and a brother approach on top. Tween callbacks and
 * delayed Invoke calls chain the rest: the brother arrives, shows a mini-game icon chosen by the
 * static Level1Manager.playerProcess, and Jeanne is then told to stop.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CinematicInGameManager : MonoBehaviour
{
    [SerializeField] private Animator jeaneAnimator;
    [SerializeField] private Animator jeanneInBedAnimator;
    [SerializeField] private Animator teacherAnimator;
    [SerializeField] private Animator horseAnimator;
    [SerializeField] private Animator brotherAnimator;
    [SerializeField] private Animator brotherPianoAnimator;
    [SerializeField] private Animator brotherInBedAnimator;
    [SerializeField] private Animator momAnimator;
    [SerializeField] private Animator dadAnimator;

    /// <summary>
    /// Indexed by Level1Manager.playerProcess when a brother shows his request bubble, so it needs
    /// at least playerProcess + 1 entries.
    /// </summary>
    [SerializeField] private Sprite[] miniGamesSprites;

    public enum BrothersInCinematicTowardsJeanne
    {
        None = 0,
        AudetLiving = 1,
        AudetToPiano = 2,
        AudetJeanneRooms = 3,
        AudetDies = 4
        
    }

    /// <summary>
    /// The horse, every brother variant and the in-bed Jeanne start hidden, so a cinematic must
    /// switch them on. Both Jeanne controllers feed OnStanding, so a Standing from either one
    /// reaches this class's subscribers.
    /// </summary>
    private void Awake()
    {
        horseAnimator.gameObject.SetActive(false);
        brotherAnimator.gameObject.SetActive(false);
        brotherPianoAnimator.gameObject.SetActive(false);
        brotherInBedAnimator.gameObject.SetActive(false);
        
        jeanneInBedAnimator.gameObject.SetActive(false);
        
        var jeanneAnimatorController = jeaneAnimator.GetComponent<JeanneIntroAnimatorController>();
        jeanneAnimatorController.Standing += OnStanding;
        
        var jeanneInBedAnimatorController = jeanneInBedAnimator.GetComponent<JeanneIntroAnimatorController>();
        jeanneInBedAnimatorController.Standing += OnStanding;

        // At playerProcess 3 Jeanne is already shown in bed before any cinematic is chosen.
        if (Level1Manager.playerProcess == 3)
        {
            jeanneInBedAnimator.gameObject.SetActive(true);
        }
    }

    #region Cinematics

    /// <summary>
    /// Applies four layers in order: base scene, horse ride, teacher pose and brother approach.
    /// Only the base switch calls SetAllInDefault, so the later layers add to whatever that scene
    /// left.
    /// </summary>
    public void ChangeIntroCinematic(ChapterOneIntroCinematics cinematicToSet,
        ChapterOneTeacherStates teacherState = ChapterOneTeacherStates.None,
        bool brotherInHorse = false,
        BrothersInCinematicTowardsJeanne AudetTowardsJeanne = BrothersInCinematicTowardsJeanne.None)
    {
        switch (cinematicToSet)
        {
            case ChapterOneIntroCinematics.Reading:
            {
                SetAllInDefault();
                jeaneAnimator.SetBool("Read", true);
            }
                break;
            case ChapterOneIntroCinematics.Embroidery:
            {
                SetAllInDefault();
                SoundManager.PlaySoundByName("Intro_JeanneSewing", true);
                jeaneAnimator.SetBool("Embroidery", true);
                // Mom starts at local x 8.5, set by SetAllInDefault, and walks to x -8 over 8
                // seconds. SetAllInDefault cancels this tween if another scene is chosen mid-walk.
                momAnimator.gameObject.SetActive(true);
                momAnimator.SetBool("Walk", true);
                LeanTween.moveLocalX(momAnimator.gameObject, -8f, 8f);
            }
                break;
            case ChapterOneIntroCinematics.WalkWithBook:
            {
                SetAllInDefault();
                jeaneAnimator.SetBool("Book", true);
                jeaneAnimator.transform.parent.localPosition = new Vector2(-1, 0);
            }
                break;
            case ChapterOneIntroCinematics.SitInRoom:
            {
                SetAllInDefault();
                jeanneInBedAnimator.gameObject.SetActive(true);
            }
                break;
            case ChapterOneIntroCinematics.ReadingInRoom:
            {
                SetAllInDefault();
                jeanneInBedAnimator.gameObject.SetActive(true);
                jeanneInBedAnimator.SetBool("Read", true);
            }
                break;
            // Unlike the cases above, this case skips SetAllInDefault, so Jeanne keeps her current
            // animation bools and only Mom is hidden. Sit changes nothing.
            case ChapterOneIntroCinematics.EmbroideryPiano:
            {
                momAnimator.gameObject.SetActive(false);
            }
                break;
            case ChapterOneIntroCinematics.Sit:
                break;
        }

        // The horse runs to local x -10 in 3 seconds and is then hidden by its callback. Dad stays
        // visible until the next SetAllInDefault.
        if (brotherInHorse)
        {
            SoundManager.PlaySoundByName("Intro_Horse");
            horseAnimator.gameObject.SetActive(true);
            dadAnimator.gameObject.SetActive(true);
            LeanTween.moveLocalX(horseAnimator.gameObject, -10f, 3f).setOnComplete(OnHorseReachHistDestination);
        }

        // Speaking clears both flags, while Idle and Sleeping each set only their own flag, so
        // going from Sleeping to Idle leaves Sleep true. None leaves the teacher as is.
        switch (teacherState)
        {
            case ChapterOneTeacherStates.Speaking:
            {
                teacherAnimator.SetBool("Idle", false);
                teacherAnimator.SetBool("Sleep", false);
            }
                break;
            case ChapterOneTeacherStates.Idle:
                teacherAnimator.SetBool("Idle", true);
                break;
            case ChapterOneTeacherStates.Sleeping:
                teacherAnimator.SetBool("Sleep", true);
                break;
        }

        // Each walking variant ends in a tween callback that shows the mini-game request and then
        // makes Jeanne stop. AudetDies skips the walk and stops the in-bed Jeanne after one
        // second.
        switch (AudetTowardsJeanne)
        {
            case BrothersInCinematicTowardsJeanne.AudetLiving:
            {
                brotherAnimator.gameObject.SetActive(true);
                brotherAnimator.SetBool("Walk", true);
                LeanTween.moveLocalX(brotherAnimator.gameObject, 4.5f, 3f).setOnComplete(OnBrotherReachHisDestiny);
            }
                break;
            case BrothersInCinematicTowardsJeanne.AudetToPiano:
            {
                brotherPianoAnimator.gameObject.SetActive(true);
                brotherPianoAnimator.SetBool("Walk", true);
                LeanTween.moveLocalX(brotherPianoAnimator.gameObject, -2, 3f).setOnComplete(OnBrotherReachHisDestiny);
            }
                break;
            case BrothersInCinematicTowardsJeanne.AudetJeanneRooms:
            {
                brotherInBedAnimator.gameObject.SetActive(true);
                brotherInBedAnimator.SetBool("Walk", true);
                LeanTween.moveLocal(brotherInBedAnimator.gameObject, new Vector2(55, 38.7f), 3).
                    setOnComplete(OnBrotherInBedReachHisDestination);
            }
                break;
            case BrothersInCinematicTowardsJeanne.AudetDies:
            {
                Invoke(nameof(JeanneDownOfBed), 1f);
            }
                break;
            case BrothersInCinematicTowardsJeanne.None:
                break;
        }
    }

    /// <summary>
    /// Restores the shared starting layout: Jeanne's bools are cleared and her parent is moved to
    /// the origin. The horse and Mom go back to their start positions, and their tweens are
    /// cancelled so a running tween cannot move them again. Brothers and the in-bed Jeanne are left
    /// as they are.
    /// </summary>
    public void SetAllInDefault()
    {
        SoundManager.StopSoundByName("Intro_JeanneSewing", true);
        
        jeaneAnimator.SetBool("Book", false);
        jeaneAnimator.SetBool("Read", false);
        jeaneAnimator.SetBool("Embroidery", false);
        jeaneAnimator.GetComponent<JeanneIntroAnimatorController>().canWalk = false;
        jeaneAnimator.transform.parent.localPosition = Vector2.zero;
        horseAnimator.transform.localPosition = new Vector3(5.04f, 2.29f, 4.93f);
        momAnimator.transform.localPosition = new Vector3(8.5f, 0, 0);
        momAnimator.gameObject.SetActive(false);
        LeanTween.cancel(momAnimator.gameObject);
        LeanTween.cancel(horseAnimator.gameObject);
        dadAnimator.gameObject.SetActive(false);
    }

    #endregion

    #region CinematicEvents

    private void OnHorseReachHistDestination()
    {
        horseAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// The living and piano routes share this callback, so it updates both brother animators
    /// whichever one walked.
    /// </summary>
    private void OnBrotherReachHisDestiny()
    {
        brotherAnimator.SetBool("Walk", false);
        brotherPianoAnimator.SetBool("Walk", false);
        
        brotherAnimator.SetTrigger("Come");
        brotherPianoAnimator.SetTrigger("Come");
        SoundManager.PlaySoundByName("Effect_AudetMinigameRequest", false);
        
        // The sprite goes on the Image two levels under the first child of the brother's Canvas,
        // and that first child is the bubble shown just after, so this hierarchy must stay as it
        // is.
        brotherAnimator.GetComponentInChildren<Canvas>().transform.GetChild(0).
            GetChild(0).GetComponent<Image>().sprite = miniGamesSprites[Level1Manager.playerProcess];
        brotherPianoAnimator.GetComponentInChildren<Canvas>().transform.GetChild(0).
            GetChild(0).GetComponent<Image>().sprite = miniGamesSprites[Level1Manager.playerProcess];
        
        brotherAnimator.GetComponentInChildren<Canvas>().transform.GetChild(0).gameObject.SetActive(true);
        brotherPianoAnimator.GetComponentInChildren<Canvas>().transform.GetChild(0).gameObject.SetActive(true);

        // At playerProcess 2 Jeanne stops at once; at any other value she stops one second after
        // the brother arrives.
        if (Level1Manager.playerProcess != 2)
        {
            Invoke(nameof(JeanneDownOfCoach), 1f);
        }
        else
        {
            JeanneDownOfCoach();
        }
        
        
    }

    private void OnBrotherInBedReachHisDestination()
    {
        brotherInBedAnimator.SetBool("Walk", false);
        
        brotherInBedAnimator.SetTrigger("Come");
        SoundManager.PlaySoundByName("Effect_AudetMinigameRequest", false);

        brotherInBedAnimator.GetComponentInChildren<Canvas>().transform.GetChild(0).
            GetChild(0).GetComponent<Image>().sprite = miniGamesSprites[Level1Manager.playerProcess];
        
        brotherInBedAnimator.GetComponentInChildren<Canvas>().transform.GetChild(0).gameObject.SetActive(true);
        Invoke(nameof(JeanneDownOfBed), 1f);
    }

    private void JeanneDownOfCoach()
    {
        SoundManager.StopSoundByName("Intro_JeanneSewing", true);
        jeaneAnimator.GetComponent<JeanneIntroAnimatorController>().stopping = true;
        jeaneAnimator.SetTrigger("Stop");
    }

    /// <summary>
    /// Sets the stopping flag on the main Jeanne controller but fires Stop on the in-bed animator.
    /// </summary>
    private void JeanneDownOfBed()
    {
        jeaneAnimator.GetComponent<JeanneIntroAnimatorController>().stopping = true;
        jeanneInBedAnimator.SetTrigger("Stop");
        
        // At playerLevel 4 this also shows the in-bed Jeanne's Canvas bubble.
        if (Level1Manager.playerLevel == 4)
        {
            jeanneInBedAnimator.GetComponentInChildren<Canvas>().transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    #endregion

    public UnityAction Standing;

    private void OnStanding()
    {
        Standing?.Invoke();
    }

    /// <summary>
    /// Hides every cinematic Jeanne and brother and puts the teacher to sleep once play takes over.
    /// </summary>
    public void InGameplay()
    {
        jeaneAnimator.gameObject.SetActive(false);
        jeanneInBedAnimator.gameObject.SetActive(false);
        teacherAnimator.SetBool("Sleep", true);
        brotherAnimator.gameObject.SetActive(false);
        brotherPianoAnimator.gameObject.SetActive(false);
        brotherInBedAnimator.gameObject.SetActive(false);
    }
    }
