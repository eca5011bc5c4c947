/*
 * Runs one of three runner minigames chosen by currentRunnerType, wiring the player, scrolling
 * backgrounds and grounds, the obstacle spawner, the UI and, for Pursuit and Jeannet modes, a
 * timeline manager. Awake sets the level and cinematic hooks; Start loads the level's speed,
 * obstacle count and time limit from XML, then either schedules StartGameplay or holds the scene
 * still until the intro cinematic completes. StartGameplay reads every obstacle, passes their type
 * ids to the player and UI, starts scrolling and subscribes to pass and fall events. Passing all
 * obstacles ends in a scored win, a cinematic or a scene change.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RunnerGameManager : MonoBehaviour
{
    public enum TypeOfRunner { Chapter1Horse, Chapter3Pursuit, JeannetRunner }

    [Header("TypeOfRunner")]
    [SerializeField] TypeOfRunner currentRunnerType;

    [Space]
    [Header("Scenary Settings")]
    [SerializeField] HorseBackgroundsManager backgrounds;
    [SerializeField] HorseGroundManager grounds;
    [SerializeField] HorsePlayerController player;
    [SerializeField] HorseObstaculesManager obstacules;
    [SerializeField] HorseBackgroundsManager[] aditionalsBackgrounds;

    [Space]
    [Header("Demo Options")]
    [SerializeField] DemoOptions currentGameState;

    [Space]
    [Header("Others")]
    [SerializeField] HorseUIManager uiManager;
    [Tooltip("Se coloca para controlar si la cámara lenta se detiene despues de realizar el salto")]
    [SerializeField] bool stopSlowCameraAfterJump;

    [Header("Jeannet Runner Settings")]
    [SerializeField] int[] tapsForObstacle;

    [Space]
    [Header("Runner Process")]
    [SerializeField] RunnerProcessController process;

    HorseTimerManager myTimer;
    Texture2D mouseCursor;

    /// <summary>
    /// Counted only in Chapter1Horse; WaitForWin turns it into the bonus and the medals.
    /// </summary>
    int obstaculesFall;
    int obstaculesAmount;
    int perfectTimeLimit;
    int score;
    int introAmount;
    /// <summary>
    /// Decremented on every TutorialShowBar event; the tutorial shows only while it is above zero
    /// before the decrement, so at most the first three events show it.
    /// </summary>
    int tutorialsAmount = 3;
    /// <summary>
    /// Parsed from the XML WalkSpeed and shared by obstacles, backgrounds and grounds.
    /// </summary>
    float speed;

    HorseXMLManager xmlManager;

    UIScore scoreUI;
    Canvas demoUI;

    PlayerInputs inputs;

    RunnerTimelineManager runnerTimelineManager;

    SaveManager saveManager;

    /// <summary>
    /// Runs before Start, so playerLevel and the CompleteCinematic subscription are in place when
    /// Start and later handlers read them.
    /// </summary>
    private void Awake()
    {
        saveManager = new SaveManager();

        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter1Horse:

                break;

            case TypeOfRunner.Chapter3Pursuit:

                // Pursuit and Jeannet force the shared playerLevel to 4 and 5, the same XML levels
                // Start loads for them; OnTutorialShowBar and WaitForWin also read this value.
                Level1Manager.playerLevel = 4;

                runnerTimelineManager = GetComponent<RunnerTimelineManager>();
                runnerTimelineManager.CompleteCinematic += OnCompleteCinematic;

                break;

            case TypeOfRunner.JeannetRunner:
                Level1Manager.playerLevel = 5;

                // Jeannet mode begins with every canvas off, a fade-out and the force slider
                // hidden; StartGameplay turns the canvases back on.
                uiManager.SetAllCanvas();
                uiManager.SetFade(false, 10, true);
                uiManager.DisableSlider();

                runnerTimelineManager = GetComponent<RunnerTimelineManager>();
                runnerTimelineManager.CompleteCinematic += OnCompleteCinematic;
                break;

            default:
                break;
        }
    }

    void Start()
    {
        // inputs must exist before VerifyForDemo, which enables its mouse map in demo mode.
        inputs = new PlayerInputs();
        xmlManager = new HorseXMLManager();

        VerifyForDemo();

        #region Sounds-XMLVerification

        if (!Constants.IsAudioActive)
        {
            SoundManager.DesactiveAll();
        }
        
        if (!Constants.IsMusicActive)
        {
            MusicManager.DesactiveAll();
        }

        MusicManager.PlayMusicByName("Horse_Music", true);
        myTimer = GetComponent<HorseTimerManager>();
        // Writes the global mask shader values with the mask off.
        SetGrayScreen();
        #endregion

        mouseCursor = Resources.Load<Texture2D>("Cursors/Cursor_Normal");
        Cursor.SetCursor(mouseCursor, Vector2.zero, CursorMode.Auto);
        Cursor.visible = true;

        // The XML must be loaded before the level lookups below and before StartGameplay reads
        // obstacles.
        xmlManager.LoadHorseXML();

        #region SetGameplayLevel
        // Chapter1Horse uses the stored player level, which VerifyForDemo has already set to 1 in
        // demo mode; the other modes use fixed levels 4 and 5.
        int gameplayLevel = 0;
        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter1Horse:

                gameplayLevel = Level1Manager.playerLevel;

                // Chapter 1 scrolling stays stopped until StartGameplay initializes it.
                backgrounds.StopAllBackgrounds();
                grounds.StopAllGrounds();

                break;

            case TypeOfRunner.Chapter3Pursuit:
                gameplayLevel = 4;
                break;

            case TypeOfRunner.JeannetRunner:

                gameplayLevel = 5;

                // Only Jeannet mode applies the random forces the UI picks for entries of 4.
                uiManager.SetForRandomHave += OnSetForRandomHave;

                break;

            default:
                break;
        }
        #endregion
        #region SetListOfObstacules
        string[] horseInfo = xmlManager.GetHorseInfo(gameplayLevel);

        // WalkSpeed is parsed with the invariant culture so a dot decimal reads the same on any
        // system locale.
        speed = float.Parse(horseInfo[0], System.Globalization.CultureInfo.InvariantCulture);
        obstaculesAmount = int.Parse(horseInfo[1]);
        perfectTimeLimit = int.Parse(horseInfo[2]);
        #endregion

        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter1Horse:
                // With NoDemo gameplay starts after two seconds; in other states it is left to the
                // demo right-click handler or CloseTutorial.
                if (currentGameState == DemoOptions.NoDemo)
                    Invoke("StartGameplay", 2);
                break;
            case TypeOfRunner.Chapter3Pursuit:

                // Chase modes initialize scrolling at speed 0, stop it again at the end of the
                // frame and hide the player; gameplay starts only when the timeline's
                // CompleteCinematic event reaches OnCompleteCinematic.
                backgrounds.Initialize(0, true);
                grounds.Initialize(0, true);
                for (int i = 0; i < aditionalsBackgrounds.Length; i++)
                {
                    aditionalsBackgrounds[i].Initialize(0, false);
                }

                StartCoroutine(WaitForPause());

                player.gameObject.SetActive(false);

                runnerTimelineManager.Initialized(currentRunnerType, uiManager, player);

                break;

            case TypeOfRunner.JeannetRunner:

                grounds.Initialize(0, true);

                StartCoroutine(WaitForPause());

                player.gameObject.SetActive(false);

                runnerTimelineManager.Initialized(currentRunnerType, uiManager, player);

                break;

            default:
                break;
        }
    }

    #region Handlers

    /// <summary>
    /// Unsubscribes first so the intro completion runs once; in Jeannet mode the same
    /// CompleteCinematic event is then reused for the final cinematic, which leads to
    /// ChangeSceneTime.
    /// </summary>
    void OnCompleteCinematic()
    {
        runnerTimelineManager.CompleteCinematic -= OnCompleteCinematic;

        if (currentRunnerType == TypeOfRunner.JeannetRunner)
        {
            runnerTimelineManager.CompleteCinematic += OnCompleteFinalCinematic;
            runnerTimelineManager.JeanneteStopTime += OnJeanneteStopTime;

            runnerTimelineManager.SetCinematicType(RunnerTimelineManager.CinematicType.Final);
        }

        StartGameplay();
    }

    /// <summary>
    /// Runs once per subscription: stops the ground and the player and hides the player while the
    /// timeline takes over.
    /// </summary>
    void OnJeanneteStopTime()
    {
        runnerTimelineManager.JeanneteStopTime -= OnJeanneteStopTime;

        grounds.StopAllGrounds();
        player.StopPlayer();

        player.gameObject.SetActive(false);
    }

    public void OnCompleteJeannePursuit()
    {
        runnerTimelineManager.AdvanceWithDelay();
    }

    #endregion

    #region Pause
    /// <summary>
    /// Waiting for the end of the frame puts the stop after the Initialize calls Start made this
    /// frame; backgrounds and grounds are null-checked, the additional backgrounds are not.
    /// </summary>
    IEnumerator WaitForPause()
    {
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < aditionalsBackgrounds.Length; i++)
        {
            aditionalsBackgrounds[i].StopAllBackgrounds();
        }

        if (backgrounds)
            backgrounds.StopAllBackgrounds();
        if (grounds)
            grounds.StopAllGrounds();
    }
    #endregion

    #region DemoController
    /// <summary>
    /// In demo mode this forces level 1, shows a press-any-key canvas and waits for a right click
    /// before gameplay starts.
    /// </summary>
    private void VerifyForDemo()
    {
        if (currentGameState == DemoOptions.DemoMinigame)
        {
            Level1Manager.playerLevel = 1;
            demoUI = UIFactory.SetDemoScreen(Resources.Load<GameObject>(Constants.Chapter1UI + "CanvasDemoPressAnyKey"), uiManager.transform.parent);

            inputs.MouseInputs.Enable();
            // The handler disables the mouse map, so only the first right click starts gameplay.
            inputs.MouseInputs.PressRightClick.started += ctx => OnPressRightClick_started();
        }
    }

    private void OnPressRightClick_started()
    {
        demoUI.enabled = false;

        inputs.MouseInputs.Disable();

        Invoke("StartGameplay", 2);
    }
    #endregion

    /// <summary>
    /// Sets global shader values shared by every material that reads them; the mask is toggled by
    /// activeGrayScreen, and the screen position is written only when showJumpTutorial is true,
    /// otherwise the last position stays.
    /// </summary>
    private void SetGrayScreen(bool activeGrayScreen = false, bool showJumpTutorial = false)
    {
        Shader.SetGlobalFloat("_dirtLevel", 0f);
        Shader.SetGlobalFloat("_maskFalloff", 1.5f);
        Shader.SetGlobalFloat("_aspectRatio", 16f / 9f);
        Shader.SetGlobalFloat("_maskSize", 0.8f);

        if (activeGrayScreen)
        {
            Shader.SetGlobalFloat("_toggleMask", 1);
        }
        else
        {
            Shader.SetGlobalFloat("_toggleMask", 0);
        }

        if (showJumpTutorial)
        {
            Shader.SetGlobalFloat("_screenX", 0.51f);
            Shader.SetGlobalFloat("_screenY", 0.09f);
        }
    }

    #region Gameplay
    /// <summary>
    /// Each start path leads here; StartGameplay adds its event handlers on every call, so it
    /// should run once per scene.
    /// </summary>
    public void CloseTutorial()
    {
        StartGameplay();
    }
    
    /// <summary>
    /// Consumes obstaculesAmount and speed from Start, so it must run after Start has parsed the
    /// XML.
    /// </summary>
    void StartGameplay()
    {
        uiManager.SetAllCanvas(true);

        // Starts the HorseTimerManager clock whose currentTime WaitForWin shows on the score
        // screen.
        myTimer.count = true;

        int[] idOfObstacules = null;

        // The player is initialized with the slow-motion flag and mode before Jeannet tap counts
        // are applied.
        player.Initialized(stopSlowCameraAfterJump, currentRunnerType);

        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter1Horse:
                break;
            case TypeOfRunner.Chapter3Pursuit:
                break;
            case TypeOfRunner.JeannetRunner:
                player.SetForJeannetRunner(tapsForObstacle);
                break;
            default:
                break;
        }

        // OnSpawnFinish handles the spawner's event and is also called directly below with the ids
        // gathered in this loop.
        obstacules.SpawnFinish += OnSpawnFinish;

        string[] arrayObstacules = null;
        idOfObstacules = new int[obstaculesAmount];

        // Obstacles are 1-based Obstacule entries; e.g. in Pursuit with ObstaculesAmount 3,
        // entries 1 to 3 of level 4 are read, each [Type, PosX] pair goes to StartSpawn, and each
        // Type is parsed into idOfObstacules[0..2].
        for (int i = 0; i < obstaculesAmount; i++)
        {
            switch (currentRunnerType)
            {
                case TypeOfRunner.Chapter1Horse:
                    arrayObstacules = xmlManager.GetHorseObstaculeInfo(Level1Manager.playerLevel, i + 1);
                    break;
                case TypeOfRunner.Chapter3Pursuit:
                    arrayObstacules = xmlManager.GetHorseObstaculeInfo(4, i + 1);
                    break;
                case TypeOfRunner.JeannetRunner:
                    arrayObstacules = xmlManager.GetHorseObstaculeInfo(5, i + 1);
                    break;
                default:
                    break;
            }

            obstacules.StartSpawn(obstaculesAmount, speed, currentRunnerType, arrayObstacules);
            idOfObstacules[i] = int.Parse(arrayObstacules[0]);
        }

        OnSpawnFinish(idOfObstacules);

        // Jeannet mode has no scrolling backgrounds; the bool tells Initialize whether the mode is
        // Chapter1Horse.
        if (currentRunnerType != TypeOfRunner.JeannetRunner)
        {
            backgrounds.Initialize(speed, currentRunnerType == TypeOfRunner.Chapter1Horse);
            for (int i = 0; i < aditionalsBackgrounds.Length; i++)
            {
                aditionalsBackgrounds[i].Initialize(speed, currentRunnerType == TypeOfRunner.Chapter1Horse);
            }
        }

        grounds.Initialize(speed, currentRunnerType == TypeOfRunner.Chapter1Horse);

        // Pass and fall handlers are added only after spawning and scrolling are set up.
        obstacules.PassedAllObstacules += OnPassedAllObstacules;
        obstacules.PassObstacule += OnPassObstacule;

        player.PlayerFall += OnPlayerFall;
        player.TutorialShowBar += OnTutorialShowBar;
    }

    /// <summary>
    /// The hand and mask tutorial appears only on Chapter 1 level 1 with tutorials enabled and
    /// tutorialsAmount above zero; Starting turns both on or off, and any other case hides the
    /// hand.
    /// </summary>
    private void OnTutorialShowBar(bool Starting)
    {
        if (Level1Manager.playerLevel == 1 && tutorialsAmount > 0 && Constants.IsTutorialsActive && currentRunnerType == TypeOfRunner.Chapter1Horse)
        {
            uiManager.SetHandTutorial(Starting);
            SetGrayScreen(Starting, Starting);
        }
        else
        {
            uiManager.SetHandTutorial(false);
        }

        tutorialsAmount--;
    }

    /// <summary>
    /// Gives the player and UI the obstacle type ids; SetForceIndicator stores them as its
    /// sequence, may replace entries of 4 with random forces and shows the first indicator.
    /// </summary>
    void OnSpawnFinish(int[] obstaculesID)
    {
        player.SetObstaculesID(obstaculesID, obstacules);
        uiManager.SetForceIndicator(obstaculesID);

        // With a process controller, progress starts at the distance from the player to the last
        // custom obstacle and is refreshed by UpdateProcess.
        if (process)
        {
            process.SetProgress(Vector3.Distance(player.transform.position, obstacules.GetLastCustomObstacle().transform.position));
        }

        if (!process)
            return;

        StartCoroutine(UpdateProcess());
    }

    /// <summary>
    /// Restarts itself after each one-second wait, so updates continue until this GameObject is
    /// deactivated or destroyed.
    /// </summary>
    IEnumerator UpdateProcess()
    {
        yield return new WaitForSeconds(1f);

        process.UpdateProgress(Vector3.Distance(player.transform.position, obstacules.GetLastCustomObstacle().transform.position));

        StartCoroutine(UpdateProcess());
    }

    /// <summary>
    /// Passing null keeps the stored sequence and only advances the UI cursor to the next obstacle;
    /// the mask is turned off.
    /// </summary>
    void OnPassObstacule()
    {
        player.PassObstacle();
        uiManager.SetForceIndicator(null);
        SetGrayScreen(false);
    }

    /// <summary>
    /// Removing the fall handler means a fall after the last obstacle no longer counts or fades.
    /// Chapter 1 scores after two seconds, Pursuit stops progress and changes scene, Jeannet moves
    /// to the final cinematic.
    /// </summary>
    void OnPassedAllObstacules()
    {
        obstacules.PassedAllObstacules -= OnPassedAllObstacules;
        obstacules.PassedAllObstacules -= OnPassedAllObstacules;

        player.PlayerFall -= OnPlayerFall;

        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter1Horse:

                StartCoroutine(WaitForWin());

                break;

            case TypeOfRunner.Chapter3Pursuit:

                process.StopProgress();

                StartCoroutine(ReachDestination());

                break;

            case TypeOfRunner.JeannetRunner:

                SetForCinematicTimeline();

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// currentObstacle is the UI's sequence index, used to find the matching custom obstacle for
    /// the chosen force.
    /// </summary>
    private void OnSetForRandomHave(int SelectedForce, int currentObstacle)
    {
        player.SetForCustomForce(SelectedForce, obstacules.GetCustomObstacle(currentObstacle));
    }

    /// <summary>
    /// Hides every canvas, advances the timeline to the final cinematic, fades in and removes all
    /// obstacles; the final cinematic's completion then calls ChangeSceneTime.
    /// </summary>
    private void SetForCinematicTimeline()
    {
        print("Completo el Timeline");
        uiManager.SetAllCanvas();

        runnerTimelineManager.AdvanceWithDelay();
        uiManager.SetFade(true);
        obstacules.DestroyAllObstacules(1);
    }

    private void OnCompleteFinalCinematic()
    {
        StartCoroutine(ChangeSceneTime());
    }

    /// <summary>
    /// Fades in, shows a saving canvas for three seconds, saves chapter 3 progress as 3, then loads
    /// C3_2 after about four seconds of scaled time.
    /// </summary>
    IEnumerator ChangeSceneTime()
    {
        uiManager.SetFade(true);
        yield return new WaitForSeconds(1);
        UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/CanvasSaving"), transform).SetLifeTime(3);
        saveManager.SaveChapter3Process(3);
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("C3_2");
    }

    IEnumerator ReachDestination()
    {
        yield return new WaitForSeconds(2);

        myTimer.count = false;

        StartCoroutine(ChangeSceneFade());
    }

    /// <summary>
    /// Runs two seconds after the last obstacle, then stops the clock before building the score
    /// screen.
    /// </summary>
    IEnumerator WaitForWin()
    {
        yield return new WaitForSeconds(2);

        myTimer.count = false;

        score = 300;
        int wonMedals = 0;

        // Score is 300 plus a bonus of 300 minus 100 per fall, floored at 0; e.g. 2 falls give 300
        // + 100 = 400, and 3 or more falls give 300.
        int timeBonus = 300 - (obstaculesFall * 100);

        if (timeBonus <= 0)
        {
            timeBonus = 0;
        }

        score += timeBonus;

        // One medal for no falls or level 4, one for fewer than 3 falls, one for fewer than 5;
        // e.g. 0 falls earn 3, 2 earn 2, 4 earn 1, 5 or more earn 0.
        if (obstaculesFall == 0 || Level1Manager.playerLevel == 4)
        {
            wonMedals++;
        }

        if (obstaculesFall < 3)
        {
            wonMedals++;
        }

        if (obstaculesFall < 5)
        {
            wonMedals++;
        }

        if(currentRunnerType == TypeOfRunner.Chapter1Horse)
        {
            SoundManager.PlaySoundByName("Effect_PaperSheet", false);
        }

        MusicManager.StopAll();
        MusicManager.PlayMusicByName("EffectWin", false);

        scoreUI = UIFactory.SetScore(Resources.Load<GameObject>(Constants.Chapter1UI + "CanvasScore"), transform.parent);

        scoreUI.SetScore(wonMedals, myTimer.currentTime, score);

        scoreUI.GetButtons(true).onClick.AddListener(ResetGame);
        scoreUI.GetButtons(false).onClick.AddListener(BackToHouse);

        // The win music plays once, then the level music restarts six seconds later.
        Invoke("ActivateMainSound", 6);
    }

    void ActivateMainSound()
    {
        MusicManager.PlayMusicByName("Horse_Music", true);
    }

    /// <summary>
    /// Chapter 1 only counts the fall and play continues; chase modes stop all movement and fade
    /// in, and the fade callback reloads the scene.
    /// </summary>
    void OnPlayerFall()
    {
        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter1Horse:
                obstaculesFall++;
                break;

            case TypeOfRunner.Chapter3Pursuit:

                obstacules.StopAllObstacules();
                backgrounds.StopAllBackgrounds();

                for (int i = 0; i < aditionalsBackgrounds.Length; i++)
                {
                    aditionalsBackgrounds[i].StopAllBackgrounds();
                }

                grounds.StopAllGrounds();
                player.StopPlayer();
                uiManager.SetFade(true, 10, false, OnCompleteLoseFade);

                break;

            case TypeOfRunner.JeannetRunner:

                obstacules.StopAllObstacules();
                grounds.StopAllGrounds();
                player.StopPlayer();
                uiManager.SetFade(true, 10, false, OnCompleteLoseFade);
                break;

            default:

                break;
        }
    }

    private void OnCompleteLoseFade()
    {
        print("Se completo el fade");
        ResetGame();     
    }

    /// <summary>
    /// Yields three one-second waits, about three seconds of scaled time, with no other effect.
    /// </summary>
    IEnumerator WaitForRepeat()
    {
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Rewinds the force indicator cursor, reinitializes the player, resumes scrolling at the
    /// stored speed and adds the win and fall handlers again.
    /// </summary>
    void StartAgain()
    {
        print("Empezo de nuevo");

        uiManager.SetForceIndicator(null, true);

        player.Initialized(stopSlowCameraAfterJump, currentRunnerType);

        for (int i = 0; i < aditionalsBackgrounds.Length; i++)
        {
            aditionalsBackgrounds[i].ResumeAllBackgrounds(speed);
        }

        if (currentRunnerType != TypeOfRunner.JeannetRunner)
        {
            backgrounds.ResumeAllBackgrounds(speed);
            grounds.ResumeAllGrounds(speed);
        }

        obstacules.PassedAllObstacules += OnPassedAllObstacules;
        player.PlayerFall += OnPlayerFall;
    }

    public void BackToHouse()
    {
        StartCoroutine(ChangeSceneFade());
    }

    /// <summary>
    /// Mirrors the player's impulse into the slider every frame, which also updates its bar
    /// material against the current chargeLimit.
    /// </summary>
    void Update()
    {
        uiManager.SetSlider(player.impulse);
    }

    /// <summary>
    /// Reloads the active scene so all state here starts over; timeScale is global and survives
    /// scene loads, so it is restored first.
    /// </summary>
    public void ResetGame()
    {
        Time.timeScale = 1f;//Para reanudar el sonido de vuelta
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Saves chapter 3 progress by mode (2 for Pursuit, 3 for Jeannet, nothing for Chapter 1),
    /// shows the saving canvas, then after 1.5 seconds hides all UI, silences audio and opens the
    /// mode's loading screen.
    /// </summary>
    IEnumerator ChangeSceneFade()
    {
        uiManager.SetFade(true, 2);

        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter3Pursuit:
                saveManager.SaveChapter3Process(2);
                break;
            case TypeOfRunner.JeannetRunner:
                saveManager.SaveChapter3Process(3);
                break;
            case TypeOfRunner.Chapter1Horse:
                break;
            default:
                break;
        }

        UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/CanvasSaving"), transform).SetLifeTime(3);
        yield return new WaitForSeconds(1.5f);
        uiManager.SetAllCanvas();

        if (scoreUI)
            (scoreUI.GetComponent<Canvas>()).enabled = false;

        SoundManager.SilenceAll();
        MusicManager.SilenceAll();

        LoadingBehaviour currentLoading = null;

        switch (currentRunnerType)
        {
            case TypeOfRunner.Chapter1Horse:

                currentLoading = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>(Constants.Chapter1Prefab + "Chapter01Loading"), Camera.main.transform);

                // Only NoDemo continues to Stealth; demo states reload the current scene.
                if(currentGameState == DemoOptions.NoDemo)
                    currentLoading.LoadSceneByChapter(ChapterID.Stealth, "Stealth");
                else
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;

            case TypeOfRunner.Chapter3Pursuit:

                currentLoading = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>(Constants.Chapter3Prefab + "Chapter03Loading"), Camera.main.transform);
                currentLoading.LoadSceneByChapter(ChapterID.Stealth, "RunnerGameplay");
                break;

            case TypeOfRunner.JeannetRunner:

                currentLoading = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>(Constants.Chapter3Prefab + "Chapter03Loading"), Camera.main.transform);
                currentLoading.LoadSceneByChapter(ChapterID.Stealth, "C3_2");
                break;

            default:
                break;
        }
    }

    #endregion
}
