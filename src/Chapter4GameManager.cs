/*
 * Runs chapter 4's game loop. Start builds the save, plague and day controllers and wires them,
 * with the scene's managers, through GameplayManager. It then either hands control to the tutorial
 * or begins real play at once. Each day starts in StartDay; when the day controller reports the
 * day's end, state is saved and, after a delay, Init starts the next day. The plague controller
 * raises game states that stop the day controller and, through OnGameOverOrCompleted, load the
 * next scene, while tutorial completion goes through the same GameState switch and turns on
 * citizen population.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(GameplayManager))]
public class Chapter4GameManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads; Clean sets it back to false when this
    /// object is destroyed.
    /// </summary>
    public static bool TutorialCompleted = false;

    [Space][Header("Plague")]
    [SerializeField, Range(0, 1000)] private int plagueLife = 0;

    [Space][Header("Main")]
    [SerializeField] private UIManagerChapter4 uiManager = null;
    [SerializeField] private TutorialManagerChapter4Deluxe tutorialManager = null;
    [SerializeField] private DayTimeController dayTimeController = null;
    [SerializeField] private CitizenPoolController citizenPoolController = null;
    [SerializeField] private CorpseCollector corpseCollector = null;
    [SerializeField] private PlacesOutsideManager placesOutsideManager = null;

    [Space][Header("Debug")]
    [SerializeField] private bool stop = false;
    [SerializeField] private bool disableTutorial = false;

    [Space][Header("Works settings")]
    [Tooltip("Tiempo en que tarda en que una fundadora se tarda realizando una tarea, el número del array determina el día")]
    [SerializeField] private float[] workTimePerDay = null;

    private GameplayManager gameplayManager = null;
    private SaveManager saveManager = null;
    private PlagueController plagueController = null;
    private DayController dayController = null;

    private SetEffects setEffects = null;

    /// <summary>
    /// Gates citizen spawning in StartDay; it starts as the debug stop flag and becomes true once
    /// the tutorial is completed or disabled.
    /// </summary>
    private bool allowPopulation = false;

    private void Awake()
    {
        Shader.SetGlobalFloat("_classicFadeScreen", 0f);

        Cursor.visible = true;

        setEffects = GetComponent<SetEffects>();

        gameplayManager = GetComponent<GameplayManager>();

        allowPopulation = stop;
    }

    private void Start()
    {
        // InitMain must run first: Init goes straight into StartDay, which needs the day
        // controller that InitMain builds.
        InitMain();
        Init();
    }

    private void InitMain()
    {
        saveManager = new SaveManager();
        // Clears chapter 4 save data on every scene start; the tutorial-complete case clears it
        // again before real play.
        saveManager.CleanChapter4();

        plagueController = new PlagueController(plagueLife, saveManager, citizenPoolController, placesOutsideManager, gameplayManager);
        dayController = new DayController(citizenPoolController.Days, dayTimeController, corpseCollector, placesOutsideManager, saveManager, gameplayManager);

        uiManager.Init();
        plagueController.Init();
        citizenPoolController.Init();

        // Assigned before gameplayManager.Init so the avatars have their per-day work times,
        // indexed by day, when they are set up.
        gameplayManager.Get<AvatarManager>().WorkTimesPerDay = workTimePerDay;
        gameplayManager.Init(citizenPoolController, saveManager, dayController, tutorialManager);

        if (!disableTutorial)
        {
            tutorialManager.CinematicTime += OnCinematicTime;
            tutorialManager.TutorialComplete += OnCompleteTutorial;

            uiManager.tutorialRalderel = true;

            // Invoke finds the method by its name string, so renaming MachetazoVoid breaks this
            // call without a compile error; it runs a tenth of a second after this point.
            Invoke("MachetazoVoid", 0.1f);
        }
        else
        {
            // With the tutorial disabled, real play starts at once, as when the tutorial completes.
            tutorialManager.gameObject.SetActive(false);
            gameplayManager.Get<PlacesInsideManager>().StartModule(dayController);
            dayController.Init();
            TutorialCompleted = allowPopulation = true;
        }

        // Subscribed in both branches; the plague controller drives GameCompleted and GameOver
        // through GameState.
        plagueController.GameState += GameState;
        dayController.DayBegan += OnDayBegan;
        dayController.DayEnd += OnDayEnd;
    }

    private void MachetazoVoid()
    {
        // Hands the tutorial the scene managers it drives, each fetched by exact type from
        // GameplayManager.
        tutorialManager.Initialized(
            gameplayManager.Get<CamerasManager>(), 
            gameplayManager.Get<RoomManager>(), 
            gameplayManager.Get<AvatarManager>(), 
            citizenPoolController, 
            gameplayManager.Get<DoorsManagerDeluxe>(), 
            gameplayManager.Get<PlacesInsideManager>());
    }

    /// <summary>
    /// Also the restart point after each day ends, scheduled through ResetGameplay.
    /// </summary>
    public void Init()
    {
        GameState(Chapter4GameState.Gameplay);
    }

    private void GameState(Chapter4GameState state)
    {
        switch (state)
        {
            case Chapter4GameState.Gameplay:
                StartDay();
                break;
            
            case Chapter4GameState.GameCompleted:
                // The bool tells the day controller whether this end is a success; once stopped,
                // it calls OnGameOverOrCompleted with the given state.
                dayController.Stop(true, Chapter4GameState.GameCompleted, OnGameOverOrCompleted);
                break;
            
            case Chapter4GameState.GameOver:
                dayController.Stop(false, Chapter4GameState.GameOver, OnGameOverOrCompleted);
                break;

            case Chapter4GameState.TutorialCompleted:
                // Wipes whatever the tutorial saved, so the first real day starts from a clean
                // chapter 4 save.
                saveManager.CleanChapter4();

                gameplayManager.Get<PlacesInsideManager>().StartModule(dayController);

                dayController.Init();

                TutorialCompleted = true;
                allowPopulation = true;

                StartDay();
                break;
        }
    }

    private void OnCinematicTime(bool enabled)
    {
        // While a cinematic plays, bars are shown, gameplay input is turned off and the whole
        // chapter UI is hidden; all three revert when it ends.
        setEffects.CinematicBars(enabled, 0.75f);
        gameplayManager.CinematicTime(enabled);

        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveAll, new DataWrapper(!enabled));
    }

    private void StartDay()
    {
        // The debug stop flag is passed to the day controller at the start of every day.
        dayController.Start(stop);

        if (allowPopulation)
        {
            // Citizens are spawned for the current day only once real play is allowed, so days
            // during the tutorial start without filling the pool.
            citizenPoolController.Citizens(dayController.CurrentDay, null);
        }
    }

    private void OnDayBegan(int day)
    {
    }

    /// <summary>
    /// A single shared delayed call: each day end schedules Init after a delay of 3, chaining one
    /// day into the next.
    /// </summary>
    private readonly Helper.CooperativeThreading.DelayCall ResetGameplay = new Helper.CooperativeThreading.DelayCall(3f);

    private void OnDayEnd(int day)
    {
        citizenPoolController.CleanBordeaux();

        gameplayManager.DayEnded();
        plagueController.Save();
        dayController.Save();

        // Init re-enters GameState with Gameplay and so runs StartDay for the next day.
        ResetGameplay.Start(Init, this);
    }

    private void OnGameOverOrCompleted(Chapter4GameState state)
    {
        citizenPoolController.CleanBordeaux();

        // Hides every chapter UI section before the scene changes.
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveAll, new DataWrapper(false));

        switch (state)
        {
            case Chapter4GameState.GameOver:
                SceneManager.LoadScene("GameOver");
                break;
            
            case Chapter4GameState.GameCompleted:
                // The chapter reached is recorded, so the menu's play goes on to chapter 5.
                saveManager.SaveProgress(5);
                SceneManager.LoadScene("C4_2(Outro)");
                break;
        }
    }

    private void OnCompleteTutorial()
    {
        // Turns on the three task sections, the clock and the life display before the
        // tutorial-completed notice is sent to the UI.
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, true));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, true));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, true));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Clock, true));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Life, true));

        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.TutorialCompleted, null);

        // GameState is passed as the callback, so once the day controller stops, the
        // TutorialCompleted case runs and starts the first real day.
        dayController.Stop(true, Chapter4GameState.TutorialCompleted, GameState);
    }

    public void Clean()
    {
        citizenPoolController.DeInit();
        gameplayManager.DeInit();
        plagueController.DeInit();
        placesOutsideManager.DeInit();
        dayTimeController.DeInit();
        dayController.DeInit();
        uiManager.DeInit();

        // Resets the static flag so a reloaded scene starts with the tutorial pending again.
        TutorialCompleted = false;
    }

    private void OnDestroy()
    {
        Clean();
    }
}
