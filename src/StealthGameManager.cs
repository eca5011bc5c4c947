/*
 * Runs one stealth level of chapter 1. Start reads the static level and process counters from
 * Level1Manager, hooks handlers onto room, guard, door, key and player events, and then either
 * plays a scripted intro or goes straight to gameplay. Intro is a state machine keyed on
 * playerProcess, playerLevel and introState; each step moves to the next through timed Invokes,
 * fade coroutines, the clock-animation callback, or the cinematic's Standing event, and Standing
 * hands off to StartGameplay. During play, being seen plays a mom cutscene and then resumes;
 * reaching the goal door raises PlayerEnterToMiniGame; falling or Roof load an ending scene. The
 * fields introState, zoomTime/cameraZoom and time are shared between these steps, Update and the
 * cinematic-bar coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.Video;
using UnityEngine.Playables;
using UnityEngine.InputSystem.Utilities;
using Cinemachine;

public class StealthGameManager : MonoBehaviour
{
    [Space]
    [Header("Level Stats")]
    [Tooltip("Habitación actual de Juana")]
    [SerializeField] private Places jeanneCurrentPlace;
    [Tooltip("Nivel actual")]
    [SerializeField] private Chapter1Levels currentLevel;
    [Tooltip("Minijuego Actual")]
    [SerializeField] private Chapter1Minigames currentMinigame;

    [Header("Door Settings")]
    [SerializeField] private AllDoorSettings doorsEasy;
    [SerializeField] private AllDoorSettings doorsMedium;
    [SerializeField] private AllDoorSettings doorsHard;
    [SerializeField] private AllDoorSettings doorsFinal;

    [Header("Search Places")]
    [Tooltip("Configura los sitios de busqueda con un array, si es 0 no hay nada y dependiendo del numero se va a encontrar esa llave")]
    public SearchPlacesConfig searchConfiguration;

    /// <summary>
    /// Raised when the player reaches the goal door. The argument is true only when playerProcess
    /// is 3 or more.
    /// </summary>
    public Action<bool> PlayerEnterToMiniGame;

    [HideInInspector][SerializeField] private PlayerAgentMovement playerMove;
    [HideInInspector][SerializeField] private GuardPool guards;
    /// <summary>
    /// Indexed by playerProcess. In level 4 with process 1 it is indexed by 4 instead, so the array
    /// needs enough entries for the highest index used.
    /// </summary>
    [HideInInspector][SerializeField] private DoorBehaviour[] finalDoors;
    [HideInInspector][SerializeField] private DoorManager doors;
    [HideInInspector][SerializeField] private BrotherController brother;
    [HideInInspector][SerializeField] private CinematicInGameManager myIntro;
    [HideInInspector][SerializeField] private RoomManager rooms;
    [HideInInspector][SerializeField] private StealthHidePool hidingPlaces;
    /// <summary>
    /// Entries 0 and 1 are accessed directly by Intro, Update and MomAngry, so at least two cameras
    /// are required. Whether entry 1 is active decides which mom MomAngry shows.
    /// </summary>
    [HideInInspector][SerializeField] private GameObject[] introCameras;
    [HideInInspector][SerializeField] private GameObject depthMedidor;
    [HideInInspector][SerializeField] private MouseInputManager mouseinput;
    [HideInInspector][SerializeField] private StealthUIManager uiManager;
    [HideInInspector][SerializeField] private GameObject livingCameraTarget;
    [SerializeField] private GameObject francoise;
    [SerializeField] private GameObject guy;
    /// <summary>
    /// MomAngry uses entry 1 while introCameras[1] is active and entry 0 otherwise.
    /// </summary>
    [HideInInspector][SerializeField] private GameObject[] momAngry;
    [HideInInspector][SerializeField] private GameObject handOverAudet;
    [HideInInspector][SerializeField] private GameObject handOverSearchPlace;
    [SerializeField] private SearchPlaceManager searchPlacesManager;
    [HideInInspector][SerializeField] private AudioSource introGameplayAS;

    /// <summary>
    /// Instantiated only in the Final level with process 1. The prefab must carry a FollowObject,
    /// which is then pointed at the brother.
    /// </summary>
    [HideInInspector][SerializeField] private GameObject audetDeadParticlePrefab;

    [Header("Main Components")]
    [SerializeField] private Camera UICamera;
    [SerializeField] private ActionStealthObject hideForTutorial;

    [Space]
    [Header("Closed Caption")]
    [SerializeField] bool hasclosedCaptioncomponent;

    [Space]
    [Header("Cinematic")]
    [SerializeField] private AnimationCurve barsInterpolation;

    [Space]
    [Header("Testing")]
    [Tooltip("Al checkear esto se deja de ver el intro")]
    [SerializeField] private bool skipIntro;

    /// <summary>
    /// Fetched from the player object both in Start and in SaveOrLoad.
    /// </summary>
    private PlayerStealthKeys playerKeys;
    private StealthXMLManager xmlManager;
    /// <summary>
    /// Created on the first PauseButton call and reused on later pauses.
    /// </summary>
    private PauseScreen currentPauseScreen;

    /// <summary>
    /// Set next to every rooms.ChangeDayTime call. It feeds the clock HUD and decides whether the
    /// two daytime characters are spawned.
    /// </summary>
    private DayTimes currentDayTime;

    /// <summary>
    /// Parsed from the XML string for the current level. int.Parse throws if that text is not a
    /// whole number.
    /// </summary>
    private int amountOfGuards;
    /// <summary>
    /// Step counter for Intro. It starts at 0 and only ever increases in this class.
    /// </summary>
    private int introState;
    /// <summary>
    /// Orthographic size driven by Update. Intro sets it to 4.5 and Update raises it toward 5.
    /// </summary>
    private float zoomTime;
    private bool cameraZoom;
    /// <summary>
    /// While true, entering a room other than the living room schedules SetHidingTutorial.
    /// OnCompleteTutorialHide clears it.
    /// </summary>
    private bool inTutorial;

    void Start()
    {
        xmlManager = new StealthXMLManager();
        // Time.timeScale is global and survives scene loads. It is reset here so a scene left
        // paused starts unpaused.
        Time.timeScale = 1;
        Cursor.visible = false;
        // Example: playerLevel 1 gives the first Chapter1Levels member, and playerLevel 4 gives
        // the fourth.
        currentLevel = (Chapter1Levels)Level1Manager.playerLevel - 1;
        currentMinigame = (Chapter1Minigames)Level1Manager.playerProcess;
        if (currentLevel == Chapter1Levels.Final)
        {
            // The player object is switched off for the Final level. StartGameplay switches it
            // back on only on the gameplay path.
            playerMove.gameObject.SetActive(false);
        }
        if(currentLevel == Chapter1Levels.Final && Level1Manager.playerProcess == 1)
        {
            GameObject audetDead = Instantiate(audetDeadParticlePrefab);
            // The particle is placed on the brother and then follows him through FollowObject.
            audetDead.transform.position = brother.transform.position;
            audetDead.GetComponent<FollowObject>().target = brother.transform;
            currentMinigame = Chapter1Minigames.Final;
        }
        if (!Constants.IsAudioActive) { SoundManager.DesactiveAll(); }
        if (!Constants.IsMusicActive) { MusicManager.DesactiveAll(); }
        // Called with all defaults, this turns the gray mask off and resets its shader globals at
        // scene start.
        SetGrayScreen(); //Reset gray screen

        if (Level1Manager.playerLevel < 5) //relacionado al cambio de IDS 2 caps- aparte en lvl 4 osea 3 el minigame es ocultarse, no recoger el ojo
        {
            // Only levels 1 to 4 get gameplay setup. Any other level only gets the fade in the
            // else branch.
            MusicManager.PlayMusicByName("House_Base");
            //Music
            xmlManager.LoadStealthXML();
            // Must run before playerKeys.GotKey is subscribed a few lines below.
            playerKeys = playerMove.GetComponent<PlayerStealthKeys>();
            uiManager.SetClockHud(false);
            uiManager.SetPause(false);
            rooms.EnterRoom += OnEnterInRoom;

            guards.PlayerBeenSee += OnPlayerBeenSee;
            // Level 4 with process 1 uses goal door 4 and starts at night, with no intro.
            if(Level1Manager.playerLevel == 4 && Level1Manager.playerProcess == 1)
            {
                //Si aqui es 1 osea el 2do minijuego mejor reasigno los delegados para que sea la puerta final
                finalDoors[4].PlayerReachDestination += OnPlayerReachDestination;
                rooms.ChangeDayTime(3);
                currentDayTime = DayTimes.Night;
            }
            else
            {
                // Example: playerProcess 2 subscribes to finalDoors[2].
                finalDoors[Level1Manager.playerProcess].PlayerReachDestination += OnPlayerReachDestination;
            }
            doors.CrossDoor += OnCrossDoor;

            // Removing before adding keeps this instance subscribed at most once to these static
            // events. OnDisable removes the handlers again.
            if (DoorBehaviour.DoorFadeTime != null) { DoorBehaviour.DoorFadeTime -= OnDoorFade; }
            DoorBehaviour.DoorFadeTime += OnDoorFade;
            if (GuardBase.FadeTime != null) { GuardBase.FadeTime -= OnDoorFade; }
            GuardBase.FadeTime += OnDoorFade;
            playerKeys.GotKey += OnGotKey;
            hidingPlaces.Initialized(brother);
            // This condition and the one guarding SearchPlacesDisabledDelay below must stay in
            // step, so that exactly one of StartGameplay or the delayed disable runs from Start.
            if (skipIntro || (Level1Manager.playerLevel == 4 && Level1Manager.playerProcess == 1))
            {
                if (skipIntro)
                {
                    // The fade(false, 10, true) form is the call used after a fade(true)
                    // throughout this class to reveal the scene.
                    uiManager.SetFade(false, 10, true);
                }
                
                StartGameplay();
            }
            else
            {
                Intro();
            }
        }
        else
        {
            // Levels 5 and up get no gameplay objects. Only this fade call runs.
            uiManager.SetFade(true, 10);
        }
        // Waits until the end of the frame so this runs after the other Start calls and search
        // places begin disabled. StartGameplay later turns them back on; when it already ran in
        // this same Start, this step is skipped.
        if (!(Level1Manager.playerLevel < 5 && (skipIntro || (Level1Manager.playerLevel == 4 && Level1Manager.playerProcess == 1))))
        {
            StartCoroutine(SearchPlacesDisabledDelay());
        }
    }

    private IEnumerator SearchPlacesDisabledDelay()
    {
        // Not started when StartGameplay runs directly from Start.
        yield return new WaitForEndOfFrame();
        searchPlacesManager.SetAllSearchPlaces(false);
    }

    public void SaveOrLoad(bool save)
    {
        // Fetched again here, so this works even if Start has not run yet.
        playerKeys = playerMove.GetComponent<PlayerStealthKeys>();
        playerKeys.SaveOrLoad(save);
    }

    #region Intro
    /// <summary>
    /// The outer switch picks the process. Process 0 then also switches on the level (1, 4, or any
    /// other). Each innermost case performs one step of the cutscene. Example trace for level 1,
    /// process 0: states 0→1 run in one frame; Invoke advances after 2 s; even states fade; odd
    /// states set the day time and pose; state 9 subscribes OnStanding and invokes once more. That
    /// last invoke pushes introState to 10, which matches no case. Any process other than 0 to 3
    /// does nothing.
    /// </summary>
    private void Intro()
    {
        switch (Level1Manager.playerProcess)
        {
            case 0:
                switch (Level1Manager.playerLevel)
                {
                    case 1:
                        switch (introState)
                        {
                            case 0:
                                // For any language other than these two, no clip is loaded and the
                                // bars are not started in this step.
                                switch (Constants.language)
                                {
                                    case Language.Spanish:
                                        CinematicBars(true, 0.75f);
                                        if (hasclosedCaptioncomponent && Constants.IsSubtitlesActive)
                                        {
                                            StartCoroutine(ClosedCaption.PlayDialog(
                                                introGameplayAS,
                                                Resources.Load<AudioClip>("Chapter1/Dialogs/Spanish/IntroGameplay"),
                                                (float elapsed, float lenght) => { ClosedCaption.Runtime(Language.Spanish, ChapterID.IntroGameplay, elapsed, lenght); }));
                                        }
                                        else
                                        {
                                            introGameplayAS.clip = Resources.Load<AudioClip>("Chapter1/Dialogs/Spanish/IntroGameplay");
                                        }
                                        break;

                                    case Language.English:
                                        CinematicBars(true, 0.75f);
                                        if (hasclosedCaptioncomponent && Constants.IsSubtitlesActive)
                                        {
                                            StartCoroutine(ClosedCaption.PlayDialog(
                                                introGameplayAS,
                                                Resources.Load<AudioClip>("Chapter1/Dialogs/English/IntroGameplay"),
                                                (float elapsed, float lenght) => { ClosedCaption.Runtime(Language.English, ChapterID.IntroGameplay, elapsed, lenght); }));
                                        }
                                        else
                                        {
                                            introGameplayAS.clip = Resources.Load<AudioClip>("Chapter1/Dialogs/English/IntroGameplay");
                                        }
                                        break;
                                }

                                // PlayDialog receives the AudioSource, so it handles playback
                                // itself. Only the non-subtitle path calls Play here.
                                if (!hasclosedCaptioncomponent || !Constants.IsSubtitlesActive)
                                {
                                    introGameplayAS.Play();
                                }
                                // The camera starts at size 4.5 and follows livingCameraTarget,
                                // and its room is marked as holding the player.
                                introCameras[0].SetActive(true);
                                introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4.5f;
                                introCameras[0].transform.parent.GetComponentInChildren<RoomController>().playerInRoom = true;
                                introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = livingCameraTarget.transform;
                                rooms.ChangeDayTime(0);
                                currentDayTime = DayTimes.Morning;
                                playerMove.transform.position = new Vector3(0, -1, -1);
                                // Matches the lens size just set, so Update later zooms smoothly
                                // from 4.5 to 5.
                                zoomTime = 4.5f;
                                introState++;
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Sit, ChapterOneTeacherStates.Speaking, false);
                                // introState is already 1 here, so this recursive call runs case 1
                                // in the same frame and schedules the 2 s wait.
                                Intro();
                                break;
                            case 1:
                                Invoke("WaitToChangeState", 2);
                                break;
                            case 2:
                                StartCoroutine(IntroFade());
                                break;
                            case 3:
                                rooms.ChangeDayTime(0);
                                currentDayTime = DayTimes.Morning;
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Embroidery, ChapterOneTeacherStates.Speaking, false);
                                Invoke("WaitToChangeState", 2);
                                break;
                            case 4:
                                StartCoroutine(IntroFade());
                                break;
                            case 5:
                                rooms.ChangeDayTime(1);
                                currentDayTime = DayTimes.Midday;
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.WalkWithBook, ChapterOneTeacherStates.Idle, false);
                                // This pose is held for 5 seconds before the next fade, longer
                                // than the other steps.
                                Invoke("WaitToChangeState", 5);
                                break;
                            case 6:
                                StartCoroutine(IntroFade());
                                break;
                            case 7:
                                rooms.ChangeDayTime(2);
                                currentDayTime = DayTimes.Sunset;
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Reading, ChapterOneTeacherStates.Idle, true);
                                Invoke("WaitToChangeState", 3);
                                break;
                            case 8:
                                StartCoroutine(IntroFade());
                                break;
                            case 9:
                                SoundManager.PlaySoundByName("Effect_TeacherSleep");
                                rooms.ChangeDayTime(3);
                                currentDayTime = DayTimes.Night;
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Reading, ChapterOneTeacherStates.Sleeping, false, CinematicInGameManager.BrothersInCinematicTowardsJeanne.AudetLiving);
                                // When the cinematic raises Standing, OnStanding unsubscribes and
                                // calls StartGameplay.
                                myIntro.Standing += OnStanding;
                                // The camera switches from the living-room target to the player
                                // before gameplay starts.
                                introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = playerMove.transform;
                                Invoke("WaitToChangeState", 3);
                                break;
                        }
                        break;
                    // Level 4, process 0 flow: state 0 waits for the clock animation.
                    // OnCompleteClockAnimation then triggers ExitFadeAfterClock, which moves to 1.
                    // Case 1 starts ExitFadeAfterMinigame, which advances straight to 2. Then come
                    // a 3 s reading pose, a fade, and finally the AudetDies cinematic with the
                    // Standing hook.
                    case 4:
                        switch (introState)
                        {
                            case 0:
                                CinematicBars(true, 0.75f);
                                uiManager.SetAnimationClock(DayTimes.Night, true);
                                uiManager.CompleteAnimationClock += OnCompleteClockAnimation;
                                introCameras[1].SetActive(true);
                                introCameras[1].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4.5f;
                                introCameras[1].transform.parent.GetComponentInChildren<RoomController>().playerInRoom = true;
                                rooms.ChangeDayTime(3);
                                currentDayTime = DayTimes.Night;
                                // No z is given, so the player is placed at z 0 here, unlike the
                                // living-room placement at z -1.
                                playerMove.transform.position = new Vector3(59.1f, 37.3f);
                                zoomTime = 4.5f;
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.SitInRoom, ChapterOneTeacherStates.None, false);
                                uiManager.SetFade(true, 10);
                                break;
                            case 1:
                                StartCoroutine(ExitFadeAfterMinigame());
                                break;
                            case 2:
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.ReadingInRoom, ChapterOneTeacherStates.None, false);
                                Invoke("WaitToChangeState", 3);
                                break;
                            case 3:
                                StartCoroutine(IntroFade());
                                break;
                            case 4:
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.ReadingInRoom, ChapterOneTeacherStates.None, false, CinematicInGameManager.BrothersInCinematicTowardsJeanne.AudetDies);
                                myIntro.Standing += OnStanding;
                                break;
                        }
                        break;
                    // Used for process 0 on levels other than 1 and 4. The flow is the same as
                    // level 4 except that the final cinematic uses AudetJeanneRooms.
                    default:
                        switch (introState)
                        {
                            case 0:
                                CinematicBars(true, 0.75f);
                                uiManager.SetAnimationClock(DayTimes.Night, true);
                                uiManager.CompleteAnimationClock += OnCompleteClockAnimation;
                                introCameras[1].SetActive(true);
                                introCameras[1].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4.5f;
                                introCameras[1].transform.parent.GetComponentInChildren<RoomController>().playerInRoom = true;
                                rooms.ChangeDayTime(3);
                                currentDayTime = DayTimes.Night;
                                playerMove.transform.position = new Vector3(59.1f, 37.3f);
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.SitInRoom, ChapterOneTeacherStates.None, false);
                                zoomTime = 4.5f;
                                uiManager.SetFade(true, 10);
                                break;
                            case 1:
                                StartCoroutine(ExitFadeAfterMinigame());
                                break;
                            case 2:
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.ReadingInRoom, ChapterOneTeacherStates.None, false);
                                Invoke("WaitToChangeState", 3);
                                break;
                            case 3:
                                StartCoroutine(IntroFade());
                                break;
                            case 4:
                                myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.ReadingInRoom, ChapterOneTeacherStates.None, false, CinematicInGameManager.BrothersInCinematicTowardsJeanne.AudetJeanneRooms);
                                myIntro.Standing += OnStanding;
                                break;
                        }
                        break;
                }
                break;

            // Process 1 flow: the morning clock, then a 3 s wait, a fade, and the sleeping
            // cinematic with the Standing hook.
            case 1:
                switch (introState)
                {
                    case 0:
                        CinematicBars(true, 0.75f);
                        uiManager.SetAnimationClock(DayTimes.Morning);
                        uiManager.CompleteAnimationClock += OnCompleteClockAnimation;
                        introCameras[0].SetActive(true);
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4.5f;
                        introCameras[0].transform.parent.GetComponentInChildren<RoomController>().playerInRoom = true;
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = livingCameraTarget.transform;
                        rooms.ChangeDayTime(0);
                        currentDayTime = DayTimes.Morning;
                        playerMove.transform.position = new Vector3(0, -1, -1);
                        zoomTime = 4.5f;
                        uiManager.SetFade(true, 10);
                        break;
                    case 1:
                        Invoke("WaitToChangeState", 3);
                        break;
                    case 2:
                        StartCoroutine(IntroFade());
                        break;
                    case 3:
                        SoundManager.PlaySoundByName("Effect_TeacherSleep");
                        myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Sit, ChapterOneTeacherStates.Sleeping, false, CinematicInGameManager.BrothersInCinematicTowardsJeanne.AudetLiving);
                        myIntro.Standing += OnStanding;
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = playerMove.transform;
                        break;
                }
                break;
            // Process 2 is the same pattern as process 1, set at midday with a reading pose.
            case 2:
                switch (introState)
                {
                    case 0:
                        CinematicBars(true, 0.75f);
                        uiManager.SetAnimationClock(DayTimes.Midday);
                        uiManager.CompleteAnimationClock += OnCompleteClockAnimation;
                        introCameras[0].SetActive(true);
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4.5f;
                        introCameras[0].transform.parent.GetComponentInChildren<RoomController>().playerInRoom = true;
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = livingCameraTarget.transform;
                        rooms.ChangeDayTime(1);
                        currentDayTime = DayTimes.Midday;
                        playerMove.transform.position = new Vector3(0, -1, -1);
                        zoomTime = 4.5f;
                        uiManager.SetFade(true, 10);
                        break;
                    case 1:
                        myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Reading, ChapterOneTeacherStates.Idle, false);
                        Invoke("WaitToChangeState", 3);
                        break;
                    case 2:
                        StartCoroutine(IntroFade());
                        break;
                    case 3:
                        SoundManager.PlaySoundByName("Effect_TeacherSleep");
                        myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Reading, ChapterOneTeacherStates.Sleeping, false, CinematicInGameManager.BrothersInCinematicTowardsJeanne.AudetLiving);
                        myIntro.Standing += OnStanding;
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = playerMove.transform;
                        break;
                }
                break;
            // Process 3 is the same pattern, set at sunset with embroidery and then the piano
            // cinematic.
            case 3:
                switch (introState)
                {
                    case 0:
                        CinematicBars(true, 0.75f);
                        uiManager.SetAnimationClock(DayTimes.Sunset);
                        uiManager.CompleteAnimationClock += OnCompleteClockAnimation;
                        introCameras[0].SetActive(true);
                        zoomTime = 4.5f;
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4.5f;
                        introCameras[0].transform.parent.GetComponentInChildren<RoomController>().playerInRoom = true;
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = livingCameraTarget.transform;
                        rooms.ChangeDayTime(2);
                        currentDayTime = DayTimes.Sunset;
                        playerMove.transform.position = new Vector3(0, -1, -1);
                        uiManager.SetFade(true, 10);
                        break;
                    case 1:
                        myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.Embroidery, ChapterOneTeacherStates.Sleeping, false);
                        Invoke("WaitToChangeState", 3);
                        break;
                    case 2:
                        StartCoroutine(IntroFade());
                        break;
                    case 3:
                        SoundManager.PlaySoundByName("Effect_TeacherSleep");
                        myIntro.ChangeIntroCinematic(ChapterOneIntroCinematics.EmbroideryPiano, ChapterOneTeacherStates.Sleeping, false, CinematicInGameManager.BrothersInCinematicTowardsJeanne.AudetToPiano);
                        myIntro.Standing += OnStanding;
                        introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().Follow = playerMove.transform;
                        break;
                }
                break;
        }
    }
    #endregion

    #region In Game Methods
    private void OnCompleteClockAnimation()
    {
        // Unsubscribing first stops a later clock animation from advancing the intro again.
        uiManager.CompleteAnimationClock -= OnCompleteClockAnimation;
        StartCoroutine(ExitFadeAfterClock());
    }

    /// <summary>
    /// Id 0 advances the intro. Id 1 moves the player after a fall and then fades. Id 2 only fades
    /// in. Any other id is ignored.
    /// </summary>
    private void OnCompleteVideo(int videoID)
    {
        switch (videoID)
        {
            case 0:
                introState++;
                Intro();
                break;

            case 1:
                playerMove.MoveAfterFall();
                StartCoroutine(FadeAfterVideo());
                break;

            case 2:
                uiManager.SetFade(true, 10);
                break;
        }
    }

    /// <summary>
    /// Invoke calls this by its string name, so renaming the method breaks every
    /// Invoke("WaitToChangeState", …) call without a compile error.
    /// </summary>
    private void WaitToChangeState()
    {
        introState++;
        Intro();
    }

    /// <summary>
    /// The screen stays covered for 1.5 s, is revealed, and 0.1 s later the next intro state runs,
    /// so each fade step takes about 1.6 s.
    /// </summary>
    private IEnumerator IntroFade()
    {
        uiManager.SetFade(true, 10);
        yield return new WaitForSeconds(1.5f);
        uiManager.SetFade(false, 10, true);
        yield return new WaitForSeconds(0.1f);
        introState++;
        Intro();
    }

    /// <summary>
    /// The two waits keep the screen covered for 3 s in total before it is revealed.
    /// </summary>
    private IEnumerator FadeAfterVideo()
    {
        uiManager.SetFade(true, 10);
        yield return new WaitForSeconds(1.5f);
        yield return new WaitForSeconds(1.5f);
        uiManager.SetFade(false, 10, true);
    }

    /// <summary>
    /// The intro advances first, so the next state is set up while the screen is still covered. The
    /// reveal follows 0.3 s later.
    /// </summary>
    private IEnumerator ExitFadeAfterMinigame()
    {
        introState++;
        Intro();
        yield return new WaitForSeconds(0.3f);
        uiManager.SetFade(false, 10, true);
    }

    private IEnumerator ExitFadeAfterClock()
    {
        // The clock animation is held for 1 s after it completes. The next state is set up and the
        // screen is revealed in the same frame.
        yield return new WaitForSeconds(1f);
        introState++;
        Intro();
        uiManager.SetFade(false, 10, true);
    }

    /// <summary>
    /// Writes global shader floats for the gray tutorial mask. Every call first resets dirt,
    /// falloff, aspect and size. The focus flags are applied in order, so when several are true the
    /// last one to write _screenX/_screenY wins. Example: SetGrayScreen(true, true) gives
    /// _toggleMask 1 and focus (0.6, 0.2). Calling with no arguments clears the mask but leaves the
    /// last focus position in place.
    /// </summary>
    private void SetGrayScreen(
        bool activeGrayScreen = false,
        bool showWalkPointTutorial = false,
        bool showHidePointTutorial = false,
        bool showKeyTutorial = false,
        bool showSymbolTutorial = false,
        bool showGuardTutorial = false,
        bool showSymbol = false)
    {
        Shader.SetGlobalFloat("_dirtLevel", 0f);
        Shader.SetGlobalFloat("_maskFalloff", 1.5f);
        // This value is 16/9.
        Shader.SetGlobalFloat("_aspectRatio", 1.777778f);
        Shader.SetGlobalFloat("_maskSize", 0.8f);

        if (activeGrayScreen) { Shader.SetGlobalFloat("_toggleMask", 1f); }
        else
        {
            Shader.SetGlobalFloat("_toggleMask", 0);
            Shader.SetGlobalFloat("_hideMask", 0);
        }

        if (showWalkPointTutorial)
        {
            Shader.SetGlobalFloat("_screenX", 0.6f);
            Shader.SetGlobalFloat("_screenY", 0.2f);
        }

        if (showHidePointTutorial)
        {
            Shader.SetGlobalFloat("_hideMask", 0);
            Shader.SetGlobalFloat("_screenX", 0.235f);
            Shader.SetGlobalFloat("_screenY", 0.345f);
        }

        if (showKeyTutorial)
        {
            Shader.SetGlobalFloat("_hideMask", 1);
        }

        if (showSymbolTutorial)
        {
            Shader.SetGlobalFloat("_screenX", 0f);
            Shader.SetGlobalFloat("_screenY", 0.54f);
            print("este");
        }
        if (showGuardTutorial)
        {
            Shader.SetGlobalFloat("_screenX", 0.38f);
            Shader.SetGlobalFloat("_screenY", 0.5f);
        }

        if (showSymbol)
        {
            Shader.SetGlobalFloat("_screenX", 0f);
            Shader.SetGlobalFloat("_screenY", 0.54f);
        }
    }

    private void OnStanding()
    {
        // Each intro branch subscribes this once, so it is removed before gameplay starts.
        myIntro.Standing -= OnStanding;
        StartGameplay();
    }

    private void StartGameplay()
    {
        uiManager.SetPause(true);
        // The search places are switched on before Initialize. In level 1 with process 1 they are
        // switched off again until OnBrotherWaitForKey enables them for the search tutorial.
        searchPlacesManager.SetAllSearchPlaces(true);
        searchPlacesManager.Initialize(searchConfiguration,(int)currentLevel+1,(int)currentMinigame);
        rooms.Initialized(playerMove);
        // The door setup runs 1 s later, by method name.
        Invoke("SetDoors", 1);

        if (Level1Manager.playerLevel == 1 && Level1Manager.playerProcess == 1)
        {
            searchPlacesManager.SetAllSearchPlaces(false);//primera vez      
        }
        
        for (int i = 0; i < searchPlacesManager.transform.childCount; i++)
        {
            // Every child of the manager must have a SearchPlace component. GetComponent returns
            // null for a child without one, and the call then throws.
            searchPlacesManager.transform.GetChild(i).GetComponent<SearchPlace>().Initialized(playerMove);
        }
        if (Level1Manager.playerLevel < 5)
        {
            CinematicBars(false, 0.75f);
            if (Constants.IsTutorialsActive)
            {
                // The walk tutorial runs only in level 1 with process 0. Movement and doors are
                // locked and the mask focuses on the walk point. OnCompleteTutorialMovememnt
                // continues the chain.
                if (Level1Manager.playerLevel == 1 && Level1Manager.playerProcess == 0)
                {
                    inTutorial = true;
                    playerMove.canMove = false;
                    doors.DisableAllDoors(); //desactivar todas las puertas
                    mouseinput.CompleteTutorialMovememnt += OnCompleteTutorialMovememnt;
                    guards.TutorialStealthSymbol += OnTutorialStealthSymbol;
                    SetGrayScreen(true, true);
                }
            }

            brother.WaitForKeyAction += OnBrotherWaitForKey;

            Cursor.visible = true;
            myIntro.InGameplay();
            if (!skipIntro)
            {
                // Starts the Update zoom. From 4.5, the lens reaches 5 after about half a second.
                cameraZoom = true;
            }
            // The guard count and the per-guard data both come from the XML for the current level,
            // and both are handed to the guard pool.
            amountOfGuards = int.Parse(xmlManager.GetStealthInfo(Level1Manager.playerLevel));
            Guard[] currentGuardInfo = xmlManager.GetStealthGuardInfo(Level1Manager.playerLevel, amountOfGuards);
            guards.StartPool(amountOfGuards, depthMedidor, currentGuardInfo);
            mouseinput.Initialized(playerMove);
            playerMove.Initialized((int)currentLevel + 1, (int)currentMinigame);
            playerMove.GetComponent<PlayerUISignals>().Initialized();
            playerMove.JeanneFall += OnJeanneFall;
            playerMove.gameObject.SetActive(true);
            brother.Initialized(depthMedidor, doors);
            brother.gameObject.SetActive(true);

            uiManager.SetClockHud(true, playerKeys.GetAllKeysCollected(), currentDayTime);
            // Francoise and Guy appear only outside night. Each is initialized with two points on
            // one horizontal line, for example x 50 to 70 at y -24.7.
            if (currentDayTime != DayTimes.Night)
            {
                francoise.SetActive(true);
                francoise.GetComponent<RestlessCharacter>().Initialize(new Vector3(50, -24.7f, -4), new Vector3(70, -24.7f, -4));
                guy.SetActive(true);
                guy.GetComponent<RestlessCharacter>().Initialize(new Vector3(50, -43.2f, -4), new Vector3(69, -43.2f, -4));
            }

            if (Level1Manager.playerProcess == 3)
            {
                // In process 3 the player starts facing the other way.
                playerMove.GetComponent<PlayerFlip>().Rotate(true);
            }
            if (Level1Manager.playerLevel == 4 && Level1Manager.playerProcess == 0)
            {
                // Level 4 with process 0 plays without the brother.
                brother.gameObject.SetActive(false);
            }
            if(Level1Manager.playerLevel == 4 && Level1Manager.playerProcess == 1)
            {
                // This path skipped the intro, so it reveals the screen here and initializes the
                // rooms again one second later.
                uiManager.SetFade(false, 10, true);
                Invoke("DelayForTestingInitializeRooms", 1);
            }
            if (skipIntro) { Invoke("DelayForTestingInitializeRooms", 1); }
        }
    }

    private void SetDoors()
    {

        // Custom door 0 is initialized with the player before the manager itself is.
        doors.GetCustomDoor(0).Initialized(playerMove);
        doors.Initilized(playerMove);
        // A currentLevel outside these four values applies no door settings.
        switch (currentLevel)
        {
            case Chapter1Levels.Easy:
                doors.SetAllDoors(doorsEasy);
                break;
            case Chapter1Levels.Medium:
                doors.SetAllDoors(doorsMedium);
                break;
            case Chapter1Levels.Hard:
                doors.SetAllDoors(doorsHard);
                break;
            case Chapter1Levels.Final:
                doors.SetAllDoors(doorsFinal);
                break;
        }
    }

    /// <summary>
    /// Second tutorial step: show the hand over Audet, clear the mask, and wait for the brother to
    /// leave the room.
    /// </summary>
    private void OnCompleteTutorialMovememnt()
    {
        inTutorial = true;
        mouseinput.CompleteTutorialMovememnt -= OnCompleteTutorialMovememnt;
        handOverAudet.SetActive(true);
        SetGrayScreen();
        brother.LeftRoom += OnBrotherLeftRoom;
    }

    /// <summary>
    /// Third step: door 3 is enabled and its icon is held on. Entering a non-living room while
    /// inTutorial then schedules SetHidingTutorial 2 s later.
    /// </summary>
    private void OnBrotherLeftRoom()
    {
        brother.LeftRoom -= OnBrotherLeftRoom;
        handOverAudet.SetActive(false);
        doors.EnableCustomDoor(3);
        doors.GetCustomDoor(3).alwaysIconOn = true;
        doors.GetCustomDoor(3).OnIsNear(true);
        doors.GetCustomDoor(3).EnabledHighlightIcon(true);
    }

    private void OnBrotherWaitForKey()
    {
        // The search tutorial runs only in level 1 with process 1. In any other level this handler
        // stays subscribed and does nothing.
        if(Level1Manager.playerLevel == 1 && Level1Manager.playerProcess == 1)
        {
            searchPlacesManager.SetAllSearchPlaces(true);
            brother.WaitForKeyAction -= OnBrotherWaitForKey;
            // Shows the mask with the key-tutorial flag, which sets _hideMask to 1.
            SetGrayScreen(true, false, false, true);
            handOverSearchPlace.SetActive(true);
            mouseinput.SetSearchTutorial();
            mouseinput.CompleteTutorialSearch += OnCompleteTutorialSearch;
        }
    }

    private void OnCompleteTutorialSearch()
    {
        // Ends the search tutorial by clearing the mask and the hand hint.
        mouseinput.CompleteTutorialSearch -= OnCompleteTutorialSearch;
        SetGrayScreen();
        handOverSearchPlace.SetActive(false);
    }

    /// <summary>
    /// Invoked by name from OnEnterInRoom. It freezes the player and doors, moves the highlight
    /// from door 3 to hideForTutorial, and focuses the mask on the hiding point.
    /// </summary>
    private void SetHidingTutorial()
    {
        mouseinput.CompleteTutorialHide += OnCompleteTutorialHide;
        playerMove.canMove = false; //player no puede moverse
        doors.DisableAllDoors(); //desactivar todas las puertas
        doors.GetCustomDoor(3).alwaysIconOn = false;
        doors.GetCustomDoor(3).EnabledHighlightIcon(false);
        doors.GetCustomDoor(3).OnIsNear(false);
        hideForTutorial.alwaysIconOn = true;
        hideForTutorial.OnIsNear(true);
        hideForTutorial.EnabledHighlightIcon(true);
        SetGrayScreen(true, false, true);
        // The guard at child index 1 is changed only when the pool has more than two children.
        if (guards.transform.childCount > 2)
        {
            guards.transform.GetChild(1).GetComponent<MovementGuard>().SetForTutorial(false);
        }
    }

    /// <summary>
    /// Raised by the guard pool. It unsubscribes and runs the camera-pan tutorial only when
    /// tutorials are on.
    /// </summary>
    private void OnTutorialStealthSymbol()
    {
        if (Constants.IsTutorialsActive) 
        {
            guards.TutorialStealthSymbol -= OnTutorialStealthSymbol;
            StartCoroutine(TutorialHideSymbol());
        }
    }

    /// <summary>
    /// Timeline of waits 1, 1, 6, 3, 3, 3, 3 and 2 s, 22 s in total. The CinemachineBrain is
    /// disabled so LeanTween can move the main camera to x 56.5, then 65.5, then 84.3. The guard
    /// mask and then the symbol mask are shown between the moves, and control is returned at the
    /// end.
    /// </summary>
    private IEnumerator TutorialHideSymbol()
    {
        yield return new WaitForSeconds(1);
        Camera.main.GetComponent<CinemachineBrain>().enabled = false;
        LeanTween.moveX(Camera.main.gameObject, 56.5f, 6);
        // Child index 2 is accessed only when the pool has more than three children.
        if (guards.transform.childCount > 3)
        {
            guards.transform.GetChild(2).GetComponent<MovementGuard>().SetForTutorial(false);
        }
        yield return new WaitForSeconds(1);
        playerMove.canMove = false;
        // The 6 s wait matches the 6 s pan started above.
        yield return new WaitForSeconds(6);

        SetGrayScreen(true, false, false, false, false, true);
        yield return new WaitForSeconds(3);    //tutorial cono         <-- tutorial gris

        SetGrayScreen();
        LeanTween.moveX(Camera.main.gameObject, 65.5f, 3);
        yield return new WaitForSeconds(3);  //mover camara al punto verde

        SetGrayScreen(true, false, false, false, true);
        yield return new WaitForSeconds(3);   //tutorial simbolo        <-- tutorial gris
        LeanTween.moveX(Camera.main.gameObject, 84.3f, 3);
        yield return new WaitForSeconds(3); // mover camara a jeanne

        // Turning the brain back on returns control of the main camera to the virtual cameras.
        Camera.main.GetComponent<CinemachineBrain>().enabled = true;
        SetGrayScreen();
        yield return new WaitForSeconds(2);

        SetGrayScreen();
        playerMove.canMove = true;
        if (guards.transform.childCount > 3)
        {
            guards.transform.GetChild(2).GetComponent<MovementGuard>().SetForTutorial(true);
        }
    }

    /// <summary>
    /// Final tutorial step. It restores movement, doors and the guard, and clears inTutorial so
    /// room entries stop scheduling the hide tutorial.
    /// </summary>
    private void OnCompleteTutorialHide()
    {
        mouseinput.CompleteTutorialHide -= OnCompleteTutorialHide;
        playerMove.canMove = true; //player puede moverse
        doors.ActivateAllDoors(); //activar todas las puertas
        hideForTutorial.alwaysIconOn = false;
        hideForTutorial.EnabledHighlightIcon(false);
        hideForTutorial.OnIsNear(false);
        SetGrayScreen();
        if (guards.transform.childCount > 2)
        {
            guards.transform.GetChild(1).GetComponent<MovementGuard>().SetForTutorial(true);
        }
        inTutorial = false;
    }

    /// <summary>
    /// Called 1 s after StartGameplay on the skip paths, as a second rooms.Initialized call.
    /// </summary>
    private void DelayForTestingInitializeRooms()
    {
        rooms.Initialized(playerMove);
    }

    /// <summary>
    /// Shared by the static door and guard fade events. true covers the screen, and false reveals
    /// it.
    /// </summary>
    public void OnDoorFade(bool fadeIn)
    {
        if (fadeIn)
        {
            uiManager.SetFade(true, 10);
        }
        else
        {
            uiManager.SetFade(false, 10, true);
        }
    }

    private void OnGotKey(int keyID)
    {
        // The HUD is refreshed with the full key count before the new-key animation starts at the
        // player.
        uiManager.SetClockHud(true, playerKeys.GetAllKeysCollected(), currentDayTime);
        uiManager.SetNewKey(keyID, playerMove.transform);
    }

    private void OnEnterInRoom(RoomController currentRoom, bool firstTime, Places currentPlace)
    {
        // Keeps the UI camera's size equal to the entered room's virtual camera.
        UICamera.orthographicSize = currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize;
        jeanneCurrentPlace = currentPlace;
        if (brother.gameObject.activeInHierarchy)
        {
            brother.CheckForUpdatePosition(currentPlace);
        }
        if (inTutorial)
        {
            if (currentRoom.transform.parent.name != "Level_Living") //si no es living
            {
                Invoke("SetHidingTutorial", 2);
            }
        }
        // Rooms are recognised by the name of their parent object, so renaming these scene objects
        // changes which sounds play.
        if (currentRoom.transform.parent.name == "Level_Living")
        {
            SoundManager.PlaySoundByName("Effect_TeacherSleep");
        }
        else
        {
            SoundManager.StopSoundByName("Effect_TeacherSleep");
        }
        if(currentRoom.transform.parent.name == "Level_Stables")
        {
            SoundManager.PlaySoundByName("Ambience_Barn");
        }
        else
        {
            SoundManager.StopSoundByName("Ambience_Barn");
        }
    }

    private void OnCrossDoor(DoorBehaviour currentDoor)
    {
        // The hand hint over Audet is hidden once any door is crossed.
        if(handOverAudet.activeInHierarchy)
        {
            handOverAudet.SetActive(false);
        }
    }

    private void OnPlayerReachDestination()
    {
        mouseinput.StopTheCursor();
        uiManager.DisableAllCanvas();
        bool _last;
        // Example: playerProcess 3 gives true, and processes 0 to 2 give false.
        if(Level1Manager.playerProcess >= 3)
        {
            _last = true;
        }
        else
        {
            _last = false;
        }
        // The brother is repositioned only in levels 1 to 3.
        if(Level1Manager.playerLevel < 4)
        {
            brother.ChangePosition();
        }
        print("Llego");
        PlayerEnterToMiniGame?.Invoke(_last);

    }

    private void OnDisable()
    {
        // Only the static events are detached here.
        DoorBehaviour.DoorFadeTime -= OnDoorFade;
        GuardBase.FadeTime -= OnDoorFade;
    }

    /// <summary>
    /// Being seen freezes the player, returns the brother and the player, notifies the doors, and
    /// hides the UI while MomAngry plays.
    /// </summary>
    private void OnPlayerBeenSee()
    {
        playerMove.canMove = false;
        brother.PlayerHasReturned();
        playerMove.ResetPosition();
        doors.PlayerDetected();
        StartCoroutine(MomAngry());
        uiManager.SetAllUi(false);
    }

    /// <summary>
    /// Waits totalling 7.5 s (2, 3, 1.5 and 1). The mom is shown with every intro camera zoomed to
    /// 2.5 on her. The cameras then go back to the player at size 5, and guards and movement
    /// resume.
    /// </summary>
    private IEnumerator MomAngry()
    {
        yield return new WaitForSeconds(2);
        CinematicBars(true, 0.75f);
        GameObject currentMom;
        if(introCameras[1].gameObject.activeInHierarchy)
        {
            currentMom = momAngry[1];
        }
        else
        {
            currentMom = momAngry[0];
        }
        currentMom.SetActive(true);

        // Every intro camera is retargeted, not only the active one.
        for (int i = 0; i < introCameras.Length; i++)
        {
            introCameras[i].GetComponentInChildren<CinemachineVirtualCamera>().Follow = currentMom.transform;
            introCameras[i].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 2.5f;
        }
        SoundManager.PlaySoundByName("Effect_Mom", false);
        yield return new WaitForSeconds(3);

        uiManager.SetFade(true, 10);
        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < introCameras.Length; i++)
        {
            introCameras[i].GetComponentInChildren<CinemachineVirtualCamera>().Follow = playerMove.transform;
            introCameras[i].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 5;
        }
        currentMom.SetActive(false);
        uiManager.SetFade(false, 10, true);
        CinematicBars(false, 0.75f);

        yield return new WaitForSeconds(1);
        uiManager.SetAllUi(true);
        ResumeAll();
    }


    private void ResumeAll()
    {
        // Undoes the freeze applied by OnPlayerBeenSee.
        playerMove.canMove = true;
        guards.ResumeAllGuards();
    }

    private void OnJeanneFall()
    {
        // Unsubscribing before the load stops a repeat event from loading the scene twice.
        playerMove.JeanneFall -= OnJeanneFall;
        SceneManager.LoadScene("Ending1");
    }

    public void Roof()
    {
        // Setting playerLevel to 5 makes the next Start of this scene take the fade-only branch.
        Level1Manager.playerLevel = 5;
        SceneManager.LoadScene("Ending2");
    }

    public void PauseButton()
    {
        if (currentPauseScreen == null)
        {
            // The pause screen and its listeners are created once. Later pauses only stop time
            // again.
            currentPauseScreen = UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/PauseScreen"), transform.parent).GetComponent<PauseScreen>();
            currentPauseScreen.GetPauseButtons(false).onClick.AddListener(ResumeButton);
            currentPauseScreen.GetPauseButtons(true).onClick.AddListener(BackToMainButton);
        }
        SoundManager.PlaySoundByName("Effect_UI_Pause", false);
        // With timeScale 0, the WaitForSeconds waits and Invoke timers used in this class stop
        // until the game is resumed.
        Time.timeScale = 0;
    }

    public void ResumeButton()
    {
        if (currentPauseScreen != null) { currentPauseScreen.SetLifeTime(0); }
        Time.timeScale = 1;
    }

    public void BackToMainButton()
    {
        if (currentPauseScreen != null) { currentPauseScreen.SetLifeTime(0); }
        // Restored before leaving, because timeScale carries over to the next scene.
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
    }

    void Update()
    {
        // Example: starting at 4.5, zoomTime rises by the frame time until it reaches 5, then it
        // is clamped and the zoom stops. Both intro cameras get the same size each frame.
        if (cameraZoom)
        {
            zoomTime += Time.deltaTime;
            if(zoomTime >= 5)
            {
                zoomTime = 5;
                cameraZoom = false;
            }
            introCameras[0].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = zoomTime;
            introCameras[1].GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = zoomTime;
        }
    }
    #endregion

    #region Cinematic
    /// <summary>
    /// Bar progress in seconds, shared by every SmoothTransition run. Closing therefore starts from
    /// wherever opening stopped.
    /// </summary>
    float time = 0;

    void CinematicBars(bool status, float time = 0.75f)
    {
        StartCoroutine(SmoothTransition(status, time));
    }

    /// <summary>
    /// The parameter time shadows the field, so this.time is the shared progress. Opening adds the
    /// frame time up to the duration; closing subtracts it down to 0. Example: with duration 0.75,
    /// after 0.3 s the curve is sampled at 0.4. If the progress is already at its target, the loop
    /// never runs and nothing is written.
    /// </summary>
    IEnumerator SmoothTransition(bool status, float time)
    {
        if (status)
        {
            while (this.time < time)
            {
                yield return null;
                this.time += Time.deltaTime;

                if (this.time >= time)
                {
                    this.time = time;
                }

                var evaluateValue = barsInterpolation.Evaluate(Normalize(this.time, 0.0f, time));
                Shader.SetGlobalFloat("_cinematicOn", evaluateValue);
            }
            StopCoroutine("SmoothTransition");
        }

        if (!status)
        {
            while (this.time > 0)
            {
                yield return null;
                this.time -= Time.deltaTime;

                if (this.time <= 0)
                {
                    this.time = 0;
                }

                var evaluateValue = barsInterpolation.Evaluate(Normalize(this.time, 0.0f, time));
                Shader.SetGlobalFloat("_cinematicOn", evaluateValue);
            }
            StopCoroutine("SmoothTransition");
        }
    }

    /// <summary>
    /// The final expression equals the plain ratio. Example: Normalize(0.3, 0, 0.75) is 0.4. When
    /// max equals min, the float division gives infinity or NaN.
    /// </summary>
    float Normalize(float value, float min, float max)
    {
        var newValue = (value - min) / (max - min);
        return (0.0f) + (1.0f) * newValue;
    }
    #endregion
}
