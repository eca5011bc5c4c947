/*
 * Runs the chapter 2 gameplay loop from one MonoBehaviour. It restores or saves section progress,
 * then sets up the player, follower, doors, rooms and the worker pool for the current section, and
 * from there reacts to events raised by those managers and the UI. Day-time events from
 * DayTimeManager move the clock, ambience, nun and worker routines. OnDayFinish then either loses
 * for money, starts the next day, or closes the section and moves the static sectionId on to the
 * next sectionSettings entry. Workers are paid when they start a job, and their output is
 * collected into playerStocks, which feeds selling, the nun and the HUD. Update raises trash and
 * clamps spirit every frame, and full trash, no money or missed spirit starts GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start reads DayTimeManager and SetEffects with GetComponent, so both must sit on this same
/// GameObject. sectionId is static, so the current section survives a reload of this scene.
/// </summary>
public sealed class GameManagerChapter2 : MonoBehaviour
{
    #region Variables

    #region Serialized Variables

    [Header("Current state")]
    [SerializeField] private Places currentPlace;

    [Header("Current player resources")]
    [SerializeField] private Chapter2Resources[] playerStocks = new Chapter2Resources[6];

    [Header("Range to icons")]
    [Tooltip("Rango de cercanía para visualización de los objetos, si es 0 siempre se estan viendo")]
    [Range(0, 15)][SerializeField] private float objectsUiShowRange;

    [Header("Jeanne Parameters")]
    [SerializeField] private JeanneChapter2States[] jeanneStates;

    [Header("Section settings")]
    [Tooltip("Se coloca cuantos dias se va a tomar cada secuencia despues")]
    [SerializeField] private Chapter2SectionSettings[] sectionSettings;

    [Header("House Parameters")]
    [Header("Resources")]
    [SerializeField] private int money;

    [Header("Resources after collect")]
    [Tooltip("Dinero que se obtendra despues de vender")]
    [SerializeField] private int resoursesSelling;
    [Tooltip("Cantidad de suciedad que se va a quitar")]
    [SerializeField] private float resoursesSweeping;
    [Tooltip("Cantidad de espiritualidad que se va a sumar")]
    [SerializeField] private float resoursesHealing;
    [Tooltip("Limite de trabajadores por cada area")]
    [SerializeField] private int limitOfWorkers;

    [Header("Salaries for work")]
    [SerializeField] private int salaryHarvest;
    [SerializeField] private int salaryRecollect;
    [SerializeField] private int salaryHouseKeeper;
    [SerializeField] private int salaryNurse;
    [SerializeField] private int salarySellers;
    [SerializeField] private int basketsForNun;
    /// <summary>
    /// Added to spiritAmount by NunLeave once the nun has received three baskets.
    /// </summary>
    [SerializeField] private int nunSpirit;

    [Tooltip("Dinero que va a dar Gaston")]
    [SerializeField] private int gastonGold;
    [Tooltip("cada cuanto tiempo Gaston da dinero")]
    [SerializeField] private float gastonGoldTime;

    [Header("Testing")]
    [Tooltip("Si se activa se deshabilita el guardado y cargado")]
    [SerializeField] private bool disableSaveAndLoad;
    [Tooltip("Si se activa se deshabilita el tutorial")]
    [SerializeField] private bool disableTutorial;

    [Header("Managers")]
    [SerializeField][HideInInspector] private UIActionsManager actionsUI;
    [SerializeField] private RoomManager rooms;
    [SerializeField] private DoorManager doors;
    [SerializeField] private WorkPlacesManager workPlaces;
    [SerializeField] private MouseInputManager inputManager;
    [SerializeField] private SearchPlaceManager searchPlaces;

    [Header("Main components")]
    [SerializeField] private PlayerAgentMovement playerMove;
    [SerializeField] private UIGameplay uiGameplay;
    /// <summary>
    /// Both FollowAI and GuideAI sit on this object. Outside a tutorial FollowAI runs and GuideAI
    /// is off, and SetForSicknessTutorial swaps them.
    /// </summary>
    [SerializeField][HideInInspector] private FollowAI assistant;
    /// <summary>
    /// Children are addressed by index. Child 0 and child 3 are switched on from section 4, child 1
    /// shows a fixed head from section 5, and the children between get random heads; the loops stop
    /// at childCount - 1, so the last child never gets a head.
    /// </summary>
    [SerializeField] private GameObject sicks;
    [SerializeField] private GameObject gastonInHome;
    [SerializeField] private GameObject nun;
    [SerializeField] private GameObject assistantPoint;
    [SerializeField] private GameObject workPool;
    [SerializeField] private GameObject girlsPlayingMusic;
    [SerializeField] private GameObject francois;
    [SerializeField] private GameObject puffParticle;
    [SerializeField] private PickUpWorkerUI workerSelector;
    [SerializeField] private TutorialChapter2Manager tutorial;

    [Header("Cameras")]
    [SerializeField] private CinemachineVirtualCamera gastonCinemachine;
    [SerializeField] private CinemachineVirtualCamera nunCinemachine;
    /// <summary>
    /// Indices 0 to 3 are the random sick heads, index 4 is the fixed head for section 5 and later,
    /// and sickHeadsIds + 6 selects the happy version of a head. For example, id 2 becomes sprite 8
    /// after healing.
    /// </summary>
    [SerializeField] private Sprite[] headSprites;

    [Space]
    [Header("Managers")]
    [SerializeField] private CamerasManager camerasManager;

    [Space]
    [Header("Main Resources")]
    public float spiritAmount;

    /// <summary>
    /// Kept between 0 and 100 by GetDirtAmount. It grows with time, reaching 100 loses the game,
    /// and the value divided by 100 drives the global _dirtLevel shader float.
    /// </summary>
    [SerializeField] private float trashAmount;

    [Space]
    [Header("Alerts settings")]
    [Tooltip("A cuantos dias si no ha llenado la espiritualidad se debe de mostrar la alerta de la espiritualidad")]
    [SerializeField] private int daysLeftToShowSpiritAlert;
    [Tooltip("A cuanta cantidad de basura se debe de mostrar la alerta de barrer")]
    [SerializeField] private float amountToShowTrashAlert;

    [Header("Cinematics")]
    [Tooltip("Cinemáticas de perder")]
    [SerializeField] private TimelineInGameplay[] lostCinematics;

    [Space]
    [Header("CLosed Caption")]
    [SerializeField] private bool hasClosedCaptionComponent;

    #endregion

    #region Public and Private Variables

    /// <summary>
    /// The value passed to GameOver, which selects the lost cinematic and the button to animate.
    /// </summary>
    enum WaysToLose
    {
        LoseForTrash,
        LoseForSpirit, 
        LoseForCash
    }

    private CursorMode cursorMode;
    private Vector2 hotSpot = Vector2.zero;
    private SearchPlace[] searchPlaceForLetters;
    /// <summary>
    /// One PoolWorkers child per section exists under workPool, selected by sectionId. Its four
    /// events are subscribed in Start and moved to the new pool when a section ends.
    /// </summary>
    private PoolWorkers currentWorkerPool;
    private Localization localization;
    private string sceneToLoad;
    /// <summary>
    /// Raised on hire and lowered on fire; GetDirtAmount uses it to choose the trash growth rate
    /// band.
    /// </summary>
    private int workersAmount;
    /// <summary>
    /// Count of baskets given to the nun, from 0 to 3. It survives between visits and is reset only
    /// by NunLeave.
    /// </summary>
    private int nunStocks;
    private int dayCount;
    /// <summary>
    /// Set to daysNumber when a section starts, so it keeps the section length while daysNumber
    /// counts down; the day text shows both.
    /// </summary>
    private int maxDay;
    /// <summary>
    /// Index into the follower list of the next follower to bring through a door. OnCanCrossDoor
    /// raises it one follower at a time, and OnCrossDoor resets it when a new door is used
    /// mid-crossing.
    /// </summary>
    private int peopleToCrossDoor;
    /// <summary>
    /// Counts day finishes during a tutorial. GastonInHomeFade advances the tutorial while it is 0,
    /// and otherwise marks the tutorial complete and reloads Chapter2.
    /// </summary>
    private int tutorialProgress;
    private int mouseAnimCount = 1;
    /// <summary>
    /// Random head index (0 to 3) per sicks child. UpdateSickHeads adds 6 to it for the happy
    /// sprite, so a head keeps its identity when healed.
    /// </summary>
    private int[] sickHeadsIds = new int[3];
    private Transform lastPressedElement;
    private float pastCameraOrthographicSize;
    private bool mouseInRightPlace;
    private bool coroutineHelper;
    private bool stopTheCursor;
    private bool mapOpen;
    private bool inTutorial;
    private bool gastonTimelapsPlayed;
    /// <summary>
    /// Stops the sunset nun cinematic from starting on its own during tutorials; the tutorial
    /// triggers it through TimeNunFade instead.
    /// </summary>
    private bool disableNun;
    /// <summary>
    /// Set by the first GameOver run. GetDirtAmount calls GameOver every frame at full trash, and
    /// this flag keeps later calls from doing anything.
    /// </summary>
    private bool lose;
    /// <summary>
    /// A two-second lock shared by worker collection and gaston deliveries, cleared by
    /// DelayForRecollecting through Invoke, so repeated clicks do not collect twice.
    /// </summary>
    private bool delayForRecollecting;
    private Coroutine mouseAnimationCoroutine;
    /// <summary>
    /// Static and public, so it outlives scene loads; SaveOrLoad may overwrite it with the saved
    /// section before anything reads it in Start.
    /// </summary>
    public static int sectionId;
    /// <summary>
    /// The destination door of the latest crossing. Followers are teleported to it, the assistant
    /// appears at it, and the gaston follower returns through it.
    /// </summary>
    private DoorBehaviour lastDoor;
    /// <summary>
    /// The door that held the OnCanCrossDoor subscription before lastDoor, so a crossing started
    /// elsewhere can be moved off it.
    /// </summary>
    private DoorBehaviour beforeDoor;
    private GameObject currentFollower;
    private DayTimeManager dayTimeManager;
    private Collider2D[] collidersTouched;
    /// <summary>
    /// The worker whose status window was opened last; OnHireWorker and OnFireWorker act on it.
    /// </summary>
    private Worker lastInteractedWorker;
    /// <summary>
    /// Stays null unless the section's follower prefab has GastonAI; once that follower is
    /// destroyed, Unity's bool check on this field reads false.
    /// </summary>
    private GastonAI gaston;
    private SetEffects effects;
    private RoomController currentRoom;
    private WorkPlace currentWorkPlace;
    private PauseScreen currentPauseScreen;
    private Material dirtMaterial;
    private SaveManager saveManager;

    #endregion

    #endregion

    #region Methods

    #region Unity events

    /// <summary>
    /// Order matters here. SaveOrLoad can replace sectionId, so it runs before anything indexes by
    /// sectionId. The search places are cached before StartGameplay, because SetGastonLetter walks
    /// them. StartGameplay runs before the tutorial setup, because tutorial.Initialized receives
    /// the already configured assistant and pool.
    /// </summary>
    private void Start()
    {
        saveManager = new SaveManager();
        localization = new Localization();
        localization.LoadLocalizationXML();

        dayTimeManager = GetComponent<DayTimeManager>();
        effects = GetComponent<SetEffects>();
        Shader.SetGlobalFloat("_toggleMask", 0);

        SaveOrLoad();

        // Without includeInactive, only active PoolWorkers are returned, so sectionId indexes
        // among the active pools only.
        currentWorkerPool = workPool.GetComponentsInChildren<PoolWorkers>()[sectionId];

        SetBackgroundMusic();

        dirtMaterial = Camera.main.GetComponent<GrayEffect>().material;

        // Must be filled before StartGameplay calls SetGastonLetter, which loops over this array.
        searchPlaceForLetters = searchPlaces.GetComponentsInChildren<SearchPlace>();

        // maxDay keeps the section length for the day text, while dayCount starts at 1 for the
        // first day.
        maxDay = sectionSettings[sectionId].daysNumber;
        dayCount = 1;

        dayTimeManager.PartOfDayFinish += OnPartOfDayFinish;
        dayTimeManager.PartOfDayStarted += OnPartOfDayStarted;
        dayTimeManager.DayFinish += OnDayFinish;

        actionsUI.HireWorker += OnHireWorker;
        actionsUI.FireWorker += OnFireWorker;
        actionsUI.CloseWorkerWindow += OnCloseWorkerWindow;
        actionsUI.SelectWork += OnSelectWork;

        currentWorkerPool.InteractingWithWorker += OnInteractingWithWorker;
        currentWorkerPool.WorkerInWorking += OnWorkerInWorking;
        currentWorkerPool.WorkerCancelWork += OnWorkCancelWork;
        currentWorkerPool.WorkerCompleteWork += OnWorkerCompleteWork;

        uiGameplay.GastonOfficeAssigned += OnGastonOfficeAssigned;
        workerSelector.Initialized(uiGameplay.GetAllHeads());

        doors.CrossDoor += OnCrossDoor;
        rooms.EnterRoom += OnEnterRoom;

        inputManager.PressingElement += OnPressingElement;

        // DoorFadeTime is static and outlives this scene's objects, which is why OnDisable removes
        // this handler.
        DoorBehaviour.DoorFadeTime += OnDoorFade;

        // Gives lastDoor a value before any door is crossed, because the assistant and the gaston
        // follower read it.
        lastDoor = doors.GetCustomDoor(0); // Puerta hacia la salida de la casa para inicializar las sillas de los trabajadores para el principio

        // Starting room until OnEnterRoom reports the real one.
        currentRoom = rooms.transform.GetChild(2).GetComponentInChildren<RoomController>();

        // Money always restarts at startMoney here; SaveOrLoad reads back only spirit and trash.
        money = sectionSettings[sectionId].startMoney;
        uiGameplay.UpdateResources(money);
        uiGameplay.SetClockHand(dayTimeManager.morningTime);

        inputManager.Initialized(playerMove);

        StartGameplay();

        // The opening tutorial runs only in section 0, only if the TutorialChapter2Complete pref
        // is missing or 0, and only if Constants.IsTutorialsActive is set.
        if (!disableTutorial && sectionId == 0)
        {
            if (!PlayerPrefs.HasKey("TutorialChapter2Complete") || PlayerPrefs.GetInt("TutorialChapter2Complete") == 0)
            {
                if (Constants.IsTutorialsActive)
                {
                    inTutorial = true;
                    disableNun = true;
                    tutorial.CompleteTutorial += OnCompleteTutorial;
                    tutorial.ChangeTimeTutorial += OnChangeTimeTutorial;
                    tutorial.OnSetResourceForTutorial += OnSetResourceForTutorial;
                    tutorial.TimeGastonFade += OnTimeGastonFadeTutorial;
                    tutorial.TimeNunFade += OnTimeNunFadeTutorial;
                    tutorial.CameraTransitionTime += OnRoomTransitionForTutorial;
                    tutorial.ChangeCameraTarget += OnChangeCameraTarget;
                    tutorial.CancelCameraTarget += OnCancelCameraTarget;
                    tutorial.CinematicTime += OnCinematicTime;

                    // Called after the nine handlers are attached, so events raised during
                    // initialization are already heard.
                    tutorial.Initialized(playerMove, assistant.transform, doors, currentWorkerPool, uiGameplay, actionsUI, workPlaces.transform, workerSelector, camerasManager, dayTimeManager);

                    // The clock is paused and the search places are hidden, so neither the day nor
                    // letter searching runs while the tutorial is shown.
                    uiGameplay.PauseClock(true);
                    uiGameplay.SetTutorialWindow(true);
                    EnableSearchPlaces(false);

                    // Only the Selling tutorial needs setup here. It places grapes in slots 0, 1
                    // and 2 and draws the stock flow from 3 units above the player to this
                    // manager's position.
                    switch (tutorial.tutorialState)
                    {
                        case TutorialChapter2Manager.Tutorials.Harvest:
                            break;
                        case TutorialChapter2Manager.Tutorials.CookingAndNun:
                            break;
                        case TutorialChapter2Manager.Tutorials.Sweeping:
                            break;
                        case TutorialChapter2Manager.Tutorials.Sickness:
                            break;
                        case TutorialChapter2Manager.Tutorials.Selling:
                            Vector3 position = playerMove.transform.position;
                            position.y += 3;
                            uiGameplay.UpdateOriginDestiny(position, transform.position);
                            playerStocks[0] = Chapter2Resources.Grapes;
                            playerStocks[1] = Chapter2Resources.Grapes;
                            playerStocks[2] = Chapter2Resources.Grapes;
                            uiGameplay.SetStocks(playerStocks);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // Outside a tutorial the assistant follows with FollowAI and GuideAI stays off;
        // SetForSicknessTutorial may reverse this on the next line.
        if (!inTutorial)
        {
            assistant.enabled = true;
            assistant.GetComponent<GuideAI>().enabled = false;

            uiGameplay.SetFade(true, 10, true);
        }

        // Runs before the pool is initialized because it can set inTutorial, which decides the
        // second argument passed to Initialized below.
        SetForSicknessTutorial();

        currentWorkerPool.Initialized(playerMove, !inTutorial);

        localization.LoadLocalizationXML();

        uiGameplay.UpdateWorkerSlots(playerMove.GetAllFollowers());
    }

    private void OnDisable()
    {
        DoorBehaviour.DoorFadeTime -= OnDoorFade;
    }

    /// <summary>
    /// GetDirtAmount both raises trash and may start GameOver, so trash only grows while this
    /// component updates. The third slider argument is true once daysLeftToShowSpiritAlert is at
    /// least the days remaining in the section.
    /// </summary>
    private void Update()
    {
        uiGameplay.SetTrashSlider(GetDirtAmount(), amountToShowTrashAlert);
        SetDirtEffect(trashAmount);
        uiGameplay.SetSpiritSlider(GetSpiritAmount(), sectionSettings[sectionId].claritySpected, daysLeftToShowSpiritAlert >= sectionSettings[sectionId].daysNumber);
    }

    #endregion

    #region Save and Load

    /// <summary>
    /// A save is written when the saved section is behind sectionId or no save key exists, which is
    /// the case on a fresh save or after OnDayFinish advances the section. Otherwise the saved
    /// section is loaded. For example, with a saved 2 and a static 0 on launch, section 2 is
    /// restored; after a section ends, sectionId becomes 3 while the save holds 2, so 3 is saved.
    /// </summary>
    private void SaveOrLoad()
    {
        if (!disableSaveAndLoad)
        {
            if (saveManager.LoadSectionChapter2() < sectionId || !PlayerPrefs.HasKey("SectionChapter2"))
            {
                // Shows the saving canvas for 3 seconds.
                UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/CanvasSaving"), transform).SetLifeTime(3);

                saveManager.SaveSectionChapter2(sectionId);
                saveManager.SaveChapter2Stocks(playerStocks);
                // The position is stored as Vector3.ToString text and parsed back in the load
                // branch.
                saveManager.SaveChapter2PlayerInfo(playerMove.transform.position.ToString());
                saveManager.SaveChapter2Resources(money, spiritAmount, trashAmount);

                // With includeInactive, so the index counts inactive pools as well; Start
                // reassigns currentWorkerPool right after this returns.
                currentWorkerPool = workPool.GetComponentsInChildren<PoolWorkers>(true)[sectionId];
            } else
            {
                sectionId = saveManager.LoadSectionChapter2();
                currentWorkerPool = workPool.GetComponentsInChildren<PoolWorkers>()[sectionId];

                playerStocks = saveManager.LoadChapter2Stocks();
                uiGameplay.SetStocks(playerStocks);

                // Strips the parentheses and splits on commas, then parses each part with the
                // invariant culture. For example, "(1.5, 2, 0)" becomes " 1.5", " 2" and " 0 ",
                // and the default float.Parse style accepts the surrounding spaces.
                string[] positionString = saveManager.LoadChapter2PlayerInfo().Replace('(', ' ').Replace(')', ' ').Split(',');
                Vector3 position = new(float.Parse(positionString[0], CultureInfo.InvariantCulture), float.Parse(positionString[1], CultureInfo.InvariantCulture), float.Parse(positionString[2], CultureInfo.InvariantCulture));
                playerMove.transform.position = position;


                // Only spirit and trash are read from the loaded resources.
                LoadResources load = saveManager.LoadChapter2Resources();
                spiritAmount = load.spirit;
                trashAmount = load.trash;
            }
        }
    }
    #endregion

    #region Gameplay

    /// <summary>
    /// Se inicia todo lo relacionado con el gameplay, ubicación, estados y demás
    /// </summary>
    private void StartGameplay()
    {
        // SetGastonLetter hides one letter in a random search place at every gameplay start.
        Cursor.visible = true;
        SetGastonLetter();

        dayTimeManager.Initialized();

        playerMove.gameObject.SetActive(true);
        // The player is first initialized with neutral values, then reconfigured from jeanneStates
        // for the current section.
        playerMove.Initialized(0, 0);
        PlayerConfiguration player = new();
        player.walkMinSpeed = jeanneStates[sectionId].walkspeed;
        player.runSpeedLimit = jeanneStates[sectionId].runSpeed;
        player.canRun = jeanneStates[sectionId].runSpeed > 0;
        playerMove.UpdateChapter2Section(player, jeanneStates[sectionId].jeanneCurrentState);

        doors.Initilized(playerMove);
        searchPlaces.InitializedAllSearchPlaces(playerMove);
        workPlaces.Initialized(playerMove);

        // The assistant flag is set before Initialized so the FollowAI sets itself up as the
        // assistant.
        assistant.assistant = true;
        assistant.Initialized(assistant.transform, playerMove, null, false, assistantPoint);

        // Outside a tutorial the assistant is warped straight to assistantPoint; during a tutorial
        // its position is left as it is.
        if (!inTutorial)
        {
            assistant.WarpNewPosition(assistantPoint.transform.position);
        }

        assistant.target = assistantPoint.transform;
        // Arriving at the player raises CloseToPlayer, which opens the map through
        // OnAssistantCloseToTarget.
        assistant.CloseToPlayer += OnAssistantCloseToTarget;

        // The follower is spawned 2 units to the player's right and then warped to a fixed point,
        // with the same steps as in UpdatePlayerState.
        if (jeanneStates[sectionId].followerPrefab)
        {
            currentFollower = Instantiate(jeanneStates[sectionId].followerPrefab, null);
            currentFollower.transform.position = new Vector3(playerMove.transform.position.x + 2, playerMove.transform.position.y, playerMove.transform.position.z);
            currentFollower.GetComponent<FollowAI>().WarpNewPosition(new Vector3(64, 26.5f, -3));
            currentFollower.GetComponent<FollowAI>().SetMeInPlayer(playerMove);
            currentFollower.GetComponent<FollowAI>().Initialized(playerMove.transform, null, null, false);

            // Only a follower with GastonAI gets the return and delivery events. It also receives
            // OnInteractingWithWorker, so it can trigger worker collection like the player.
            if (currentFollower.GetComponent<GastonAI>())
            {
                gaston = currentFollower.GetComponent<GastonAI>();
                gaston.TimeToGoBack += OnGastonTimeToGoBack;
                gaston.GiveToJeanne += OnGiveToJeanne;
                gaston.Initialized(gastonGoldTime, OnInteractingWithWorker);
            }
        }

        // Sections 4 and 5 show the musicians and make the francois object pace between two
        // points; other sections hide both. OnDayFinish repeats this block when the section
        // changes.
        if (sectionId == 4 || sectionId == 5)
        {
            girlsPlayingMusic.SetActive(true);
            francois.SetActive(true);
            francois.GetComponent<RestlessCharacter>().Initialize(new Vector3(-21, 27.8f), new Vector3(-7, 27.8f));
        }
        else
        {
            girlsPlayingMusic.SetActive(false);
            francois.SetActive(false);
        }

        // For section 4, childIndex is 1, so children 1 and 2 get random heads. For section 5 and
        // later, child 1 is fixed to headSprites[4] and only child 2 is randomised. Children 0 and
        // 3 are always switched on.
        if (sectionId >= 4)
        {
            int childIndex = 1;
            if (sectionId >= 5)
            {
                childIndex = 2;
                sicks.transform.GetChild(1).gameObject.SetActive(true);
                sicks.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = headSprites[4];
            }

            sicks.transform.GetChild(0).gameObject.SetActive(true);

            // If child 2 is already active in the hierarchy, the heads were set before and are not
            // re-rolled.
            if (!sicks.transform.GetChild(2).gameObject.activeInHierarchy)
            {
                for (int i = childIndex; i < sicks.transform.childCount - 1; i++) // sicks.transform.childCount - 1 para no mostrar la silla sin paciente
                {
                    sicks.transform.GetChild(i).gameObject.SetActive(true);

                    // Random.Range with int arguments excludes the maximum, so each id is 0, 1, 2
                    // or 3.
                    sickHeadsIds[i] = Random.Range(0, 4);
                    sicks.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = headSprites[sickHeadsIds[i]];
                }
            }

            sicks.transform.GetChild(3).gameObject.SetActive(true);
        }

        // Room initialization runs 1 second later through Invoke.
        Invoke(nameof(InitializedWithDelay), 1f);
    }

    private void InitializedWithDelay()
    {
        rooms.Initialized(playerMove);
    }

    /// <summary>
    /// Starts the sickness tutorial in section 4 unless the tutorial reports it already completed.
    /// It attaches the same nine handlers as the opening tutorial and switches the assistant from
    /// FollowAI to GuideAI. It is called from Start and after every cinematic unload.
    /// </summary>
    private void SetForSicknessTutorial()
    {
        if (disableTutorial)
            return;

        if (sectionId == 4 && !tutorial.CheckForCompleteSicknessTutorial())
        {
            tutorial.tutorialState = TutorialChapter2Manager.Tutorials.Sickness;

            inTutorial = true;
            disableNun = true;

            tutorial.CompleteTutorial += OnCompleteTutorial;
            tutorial.ChangeTimeTutorial += OnChangeTimeTutorial;
            tutorial.OnSetResourceForTutorial += OnSetResourceForTutorial;
            tutorial.TimeGastonFade += OnTimeGastonFadeTutorial;
            tutorial.TimeNunFade += OnTimeNunFadeTutorial;
            tutorial.CameraTransitionTime += OnRoomTransitionForTutorial;
            tutorial.ChangeCameraTarget += OnChangeCameraTarget;
            tutorial.CancelCameraTarget += OnCancelCameraTarget;
            tutorial.CinematicTime += OnCinematicTime;

            tutorial.Initialized(playerMove, assistant.transform, doors, currentWorkerPool, uiGameplay, actionsUI, workPlaces.transform, workerSelector, camerasManager, dayTimeManager);

            uiGameplay.PauseClock(true);
            uiGameplay.SetTutorialWindow(true);

            assistant.enabled = false;
            assistant.GetComponent<GuideAI>().enabled = true;
        }
    }

    /// <summary>
    /// Plays the tutorial clock animation immediately, while the day-part effects follow 3 seconds
    /// later in WaitForChangeDayTimeForTutorial.
    /// </summary>
    private void OnChangeTimeTutorial(DayTimes day)
    {
        uiGameplay.SetClockAnimationForTutorial(day);
        uiGameplay.SetClockHandForTutorial(day);
        StartCoroutine(WaitForChangeDayTimeForTutorial(day));
    }

    /// <summary>
    /// Resource 0 subtracts from spirit, while resource 1 sets trash to an absolute value. For
    /// example, amount 20 turns spirit 50 into 30, but sets trash to 20 whatever it was.
    /// </summary>
    private void OnSetResourceForTutorial(int resourceToShowID, float amount)
    {
        switch (resourceToShowID)
        {
            case 0:
                spiritAmount -= amount;
                break;
            case 1:
                trashAmount = amount;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// After a 3-second wait, sunset and night repeat the room and worker changes of
    /// OnPartOfDayFinish without the ambience music. One second later the tutorial advances;
    /// morning and midday do nothing.
    /// </summary>
    private IEnumerator WaitForChangeDayTimeForTutorial(DayTimes day)
    {
        yield return new WaitForSeconds(3);

        switch (day)
        {
            case DayTimes.Morning:
                break;
            case DayTimes.Midday:
                break;
            case DayTimes.Sunset:
                uiGameplay.DisabledClockAnimation();
                actionsUI.SetStatusWindow(false);
                currentWorkerPool.LeaveDoor();
                if (!disableNun)
                {
                    StartCoroutine(NunInDoorFade());
                }
                rooms.ChangeDayTime((int)DayTimes.Sunset);
                yield return new WaitForSeconds(1);
                tutorial.AdvanceTutorialProgress();
                break;
            case DayTimes.Night:
                uiGameplay.DisabledClockAnimation();
                actionsUI.SetStatusWindow(false);
                rooms.ChangeDayTime((int)DayTimes.Night);
                yield return new WaitForSeconds(1);
                tutorial.AdvanceTutorialProgress();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The parameter currentPlace hides the field of the same name and selects the room camera. The
    /// camera targets with a (0, 5, 0) offset and size 4. When a time is given, CameraBackToNormal
    /// returns to the Studio camera after that many seconds and advances the tutorial.
    /// </summary>
    private void OnChangeCameraTarget(Transform target, Places currentPlace, float? time)
    {
        camerasManager.SetCameraTarget(rooms.GetCustomRoom(currentPlace).myCamera.transform, target, new Vector3(0, 5, 0), 4);

        if (time != null)
        {
            Invoke(nameof(CameraBackToNormal), time.Value);
        }
    }

    /// <summary>
    /// Returns the current room's camera to the player without advancing the tutorial, unlike
    /// CameraBackToNormal.
    /// </summary>
    private void OnCancelCameraTarget()
    {
        camerasManager.SetCameraTarget(currentRoom.myCamera.transform, playerMove.transform, 5);
    }

    private void CameraBackToNormal()
    {
        camerasManager.SetCameraTarget(rooms.GetCustomRoom(Places.Studio).myCamera.transform, playerMove.transform, 5);
        tutorial.AdvanceTutorialProgress();
    }

    /// <summary>
    /// The local currentRoom hides the field and leaves it unchanged. All room cameras are turned
    /// off first. Only Hallway, Kitchen, Crops, SickRooms and CastleEntrance start a 5-second pan,
    /// and only those hand CamerasManager the callback that turns the cameras back on.
    /// </summary>
    private void OnRoomTransitionForTutorial(Places placeToMakeTransition)
    {
        RoomController currentRoom = rooms.GetCustomRoom(placeToMakeTransition);

        CameraTransitionSettings cameraTransition = new();
        cameraTransition.cameraToInteract = currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>(true);
        cameraTransition.CallbackOnComplete = OnCompleteRoomCameraTransition;
        rooms.DesactivateAllCameras();
        switch (placeToMakeTransition)
        {
            case Places.Studio:
                break;
            case Places.Hallway:
                camerasManager.SetCameraTarget(currentRoom.myCamera.transform, camerasManager.targetObject, 4.5f);
                cameraTransition.originPoint = new Vector3(25, -1, 0);
                cameraTransition.destinyPoint = new Vector3(-30, -1, 0);
                cameraTransition.transitionTime = 5;
                camerasManager.SetCameraTransition(cameraTransition);
                break;
            case Places.Bathroom:
                break;
            case Places.Kitchen:
                camerasManager.SetCameraTarget(currentRoom.myCamera.transform, camerasManager.targetObject, 4.5f);
                cameraTransition.originPoint = new Vector3(75, -1, 0);
                cameraTransition.destinyPoint = new Vector3(50, -1, 0);
                cameraTransition.transitionTime = 5;
                camerasManager.SetCameraTransition(cameraTransition);
                break;
            case Places.Crops:
                camerasManager.SetCameraTarget(currentRoom.myCamera.transform, camerasManager.targetObject, 4.5f);
                cameraTransition.originPoint = new Vector3(5, 30, 0);
                cameraTransition.destinyPoint = new Vector3(-23, 0, 0);
                cameraTransition.transitionTime = 5;
                camerasManager.SetCameraTransition(cameraTransition);
                break;
            case Places.SickRooms:
                camerasManager.SetCameraTarget(currentRoom.myCamera.transform, camerasManager.targetObject, 4.5f);
                cameraTransition.originPoint = new Vector3(-55, -1, 0);
                cameraTransition.destinyPoint = new Vector3(-85, -1, 0);
                cameraTransition.transitionTime = 5;
                camerasManager.SetCameraTransition(cameraTransition);
                break;
            case Places.Bedroom:
                break;
            case Places.Patio:
                break;
            case Places.HallwayDown:
                break;
            case Places.CastleEntrance:
                camerasManager.SetCameraTarget(currentRoom.myCamera.transform, camerasManager.targetObject, 4.5f);
                cameraTransition.originPoint = new Vector3(0, -30, 0);
                cameraTransition.destinyPoint = new Vector3(-40, -30, 0);
                cameraTransition.transitionTime = 5;
                camerasManager.SetCameraTransition(cameraTransition);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs when a tutorial pan ends; it turns the room cameras back on before the tutorial moves
    /// to its next step.
    /// </summary>
    private void OnCompleteRoomCameraTransition()
    {
        rooms.ActivateAllCameras();
        tutorial.AdvanceTutorialProgress();
    }

    /// <summary>
    /// Detaches all nine tutorial handlers and unpauses the clock. It then runs OnDayFinish
    /// directly; inTutorial is not changed here, so that call takes the tutorial branch and raises
    /// tutorialProgress.
    /// </summary>
    private void OnCompleteTutorial()
    {
        tutorial.CompleteTutorial -= OnCompleteTutorial;
        tutorial.ChangeTimeTutorial -= OnChangeTimeTutorial;
        tutorial.OnSetResourceForTutorial -= OnSetResourceForTutorial;
        tutorial.TimeGastonFade -= OnTimeGastonFadeTutorial;
        tutorial.TimeNunFade -= OnTimeNunFadeTutorial;
        tutorial.CameraTransitionTime -= OnRoomTransitionForTutorial;
        tutorial.ChangeCameraTarget -= OnChangeCameraTarget;
        tutorial.CancelCameraTarget -= OnCancelCameraTarget;
        tutorial.CinematicTime -= OnCinematicTime;
        uiGameplay.PauseClock(false);
        OnDayFinish();
    }

    #endregion

    #region Buttons

    /// <summary>
    /// The pause screen is built once and then reused. Setting timeScale to 0 also freezes every
    /// WaitForSeconds coroutine and Invoke in this class until ResumeButton.
    /// </summary>
    public void PauseButton()
    {
        if (currentPauseScreen == null)
        {
            currentPauseScreen = UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/PauseScreen"), transform.parent).GetComponent<PauseScreen>();
            currentPauseScreen.GetPauseButtons(false).onClick.AddListener(ResumeButton);
            currentPauseScreen.GetPauseButtons(true).onClick.AddListener(BackToMainButton);
        }
        playerMove.StopPlayerMovement();
        Time.timeScale = 0f;
    }

    public void ResumeButton()
    {
        if (currentPauseScreen != null)
        {
            currentPauseScreen.SetLifeTime(0);
        }

        playerMove.canMove = true;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// timeScale is global and persists across scene loads, so it is restored before loading Main.
    /// </summary>
    public void BackToMainButton()
    {
        if (currentPauseScreen != null)
        {
            currentPauseScreen.SetLifeTime(0);
        }
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main");
    }

    #endregion Buttons

    #region Need to be organize

    private void SetDialogs()
    {
        switch (sectionSettings[sectionId].FinalSectionEvent)
        {
            case Chapter2SectionSettings.FinalSectionEvents.JeanneFirstPregnant:
                break;
            case Chapter2SectionSettings.FinalSectionEvents.JeanneLostSon:
                break;
            case Chapter2SectionSettings.FinalSectionEvents.JeanneAfterTwoSons:
                break;
            case Chapter2SectionSettings.FinalSectionEvents.UncleDie:
                break;
            case Chapter2SectionSettings.FinalSectionEvents.GastonSick:
                break;
            case Chapter2SectionSettings.FinalSectionEvents.FatherDie:
                break;
            case Chapter2SectionSettings.FinalSectionEvents.GastonDie:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The track depends on how the previous section ended, so section 0 always gets
    /// Background_Normal. For example, at sectionId 1, if section 0 ended with JeanneFirstPregnant,
    /// Background_Pregnant plays.
    /// </summary>
    private void SetBackgroundMusic()
    {
        string musicToPlay = "Background_Normal";

        if (sectionId > 0)
        {
            switch (sectionSettings[sectionId - 1].FinalSectionEvent)
            {
                case Chapter2SectionSettings.FinalSectionEvents.JeanneFirstPregnant:
                    musicToPlay = "Background_Pregnant";
                    print("Se reprodujo el audio de embarazo");
                    break;
                case Chapter2SectionSettings.FinalSectionEvents.JeanneLostSon:
                    musicToPlay = "Background_Normal";
                    print("Se reprodujo el audio normal");
                    break;
                case Chapter2SectionSettings.FinalSectionEvents.JeanneAfterTwoSons:
                    musicToPlay = "Background_WithSon";
                    print("Se reprodujo el audio con el hijo");
                    break;
                case Chapter2SectionSettings.FinalSectionEvents.UncleDie:
                    musicToPlay = "Background_Normal";
                    print("Se reprodujo el audio normal");
                    break;
                case Chapter2SectionSettings.FinalSectionEvents.GastonSick:
                    musicToPlay = "Background_Sick";
                    print("Se reprodujo el audio enfermo");
                    break;
                case Chapter2SectionSettings.FinalSectionEvents.FatherDie:
                    musicToPlay = "Background_Sick";
                    print("Se reprodujo el audio enfermo");
                    break;
                case Chapter2SectionSettings.FinalSectionEvents.GastonDie:
                    musicToPlay = "Background_Sick";
                    print("Se reprodujo el audio enfermo");
                    break;
                default:
                    break;
            }
        }

        MusicManager.StopAll();
        MusicManager.ActiveMusicByName(musicToPlay, true);
    }

    /// <summary>
    /// A press on the same Transform as the previous press is ignored, and lastPressedElement
    /// changes only here, so one element cannot be used twice in a row. The pressed tag picks the
    /// action.
    /// </summary>
    private void OnPressingElement(Transform pressedElement)
    {
        if (lastPressedElement && lastPressedElement == pressedElement)
        {
            return;
        }

        lastPressedElement = pressedElement;

        switch (pressedElement.tag)
        {
            case "Hide":
                if (inTutorial && tutorial.tutorialState == TutorialChapter2Manager.Tutorials.CookingAndNun)
                {
                    tutorial.AdvanceWithDelay(3f);
                }

                // The WorkPlace two levels up takes resources straight out of playerStocks through
                // ref, so the HUD is refreshed from the modified array.
                pressedElement.parent.parent.GetComponent<WorkPlace>().SetResourcesInMe(ref playerStocks);
                uiGameplay.SetStocks(playerStocks);
                break;
            case "PopUp":
                // Opens the worker selector for that WorkPlace; PauseMovement briefly stops the
                // player so the click does not also become a walk.
                if (pressedElement.parent.parent.TryGetComponent(out WorkPlace wp))
                {
                    SetWorkplace(wp);
                    StartCoroutine(playerMove.PauseMovement());
                }
                break;
            case "Worker":
                if (!pressedElement.TryGetComponent(out Worker workerToGo))
                {
                    return;
                }

                // Only vagabond workers can be walked to. towardMe and currentWorkerToGo stay set
                // until OnInteractingWithWorker clears them.
                if (workerToGo.myCurrentWork == Works.vagabond)
                {
                    playerMove.GetComponent<PlayerUISignals>().currentWorkerToGo = workerToGo;
                    workerToGo.towardMe = true;
                    playerMove.MoveTowards(pressedElement);
                }
                break;
            case "Search":
                StartCoroutine(pressedElement.GetComponent<SearchPlace>().InteractionButtonPressed());
                playerMove.MoveTowards(pressedElement, placeToSearch: pressedElement.GetComponent<SearchPlace>());
                break;
            // AI_Advice buttons are told apart by name. Advice collects from a Ready worker,
            // Button_Cancel cancels its work, Nun delivers baskets, and Gaston opens the gaston
            // window and pays gastonGold once it holds 3 stocks.
            case "AI_Advice":
                if (pressedElement.parent.parent.TryGetComponent(out Worker worker))
                {
                    switch (pressedElement.name)
                    {
                        case "Advice":
                            if (worker.myCurrentState != Worker.myStates.Ready)
                            {
                                break;
                            }

                            OnInteractingWithWorker(pressedElement.parent.parent.GetComponent<Worker>());
                            break;

                        case "Button_Cancel":
                            worker.CancelWork();
                            break;
                        default:
                            break;
                    }
                }

                if (pressedElement.name == "Nun")
                {
                    print("Presionaron a nun :c");
                    SetResourcesToNun();
                }

                if (pressedElement.name == "Gaston")
                {
                    uiGameplay.SetGastonWindow(true);
                    if (gaston.stocks == 3)
                    {
                        gaston.CollectStocks();
                        money += gastonGold;
                        uiGameplay.PrintAddResources(gastonGold);
                    }
                }

                StartCoroutine(playerMove.PauseMovement());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only part 0 (morning) shows the day text.
    /// </summary>
    private void OnPartOfDayStarted(int dayTimeID)
    {
        if (dayTimeID == 0)
        {
            StartCoroutine(SetDaytimeTextIndicator((DayTimes)dayTimeID));
        }
    }

    /// <summary>
    /// The player and input stay locked for about 4 seconds while the day text shows. The text
    /// receives daysNumber (days remaining) and maxDay (section length).
    /// </summary>
    private IEnumerator SetDaytimeTextIndicator(DayTimes dayTimeToSet)
    {
        uiGameplay.SetFade(isEnabled: false, 10, true);

        yield return new WaitForSeconds(0.15f);

        playerMove.canMove = false;
        inputManager.cannotInteract = true;

        if (dayTimeToSet == DayTimes.Morning)
        {
            uiGameplay.SetDaytimeText(true, sectionSettings[sectionId].daysNumber, maxDay);
        }

        yield return new WaitForSeconds(3);
        uiGameplay.SetDaytimeText(false, sectionSettings[sectionId].daysNumber, maxDay);

        yield return new WaitForSeconds(1);
        playerMove.canMove = true;
        inputManager.cannotInteract = false;
    }

    private void EnableSearchPlaces(bool enable)
    {
        searchPlaces.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Every search place is reset and the letter handler is detached before it is attached again,
    /// so repeated calls never stack subscriptions. Random.Range excludes its maximum, so the index
    /// is 0 to Length - 1.
    /// </summary>
    private void SetGastonLetter()
    {
        for (int i = 0; i < searchPlaceForLetters.Length; i++)
        {
            searchPlaceForLetters[i].gameObject.SetActive(true);

            searchPlaceForLetters[i].SetGastonLetter(false);

            searchPlaceForLetters[i].CollectLetter -= OnCollectLetter;
            searchPlaceForLetters[i].CollectLetter += OnCollectLetter;
        }
        int index = Random.Range(0, searchPlaceForLetters.Length);
        searchPlaceForLetters[index].SetGastonLetter(true);
    }

    /// <summary>
    /// Hides the other search places, detaches the handler from all of them and freezes the day. It
    /// stores Camera.main's size, then zooms the room camera to 3.8 on player child 2 until the
    /// "Letter" animation ends.
    /// </summary>
    private void OnCollectLetter(SearchPlace currentSearchPlace)
    {
        for (int i = 0; i < searchPlaceForLetters.Length; i++)
        {
            if (searchPlaceForLetters[i] != currentSearchPlace)
            {
                searchPlaceForLetters[i].gameObject.SetActive(false);
            }

            searchPlaceForLetters[i].CollectLetter -= OnCollectLetter;
        }

        playerMove.canMove = false;

        dayTimeManager.continueDay = false;
        pastCameraOrthographicSize = Camera.main.orthographicSize;
        currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 3.8f;
        currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>().Follow = playerMove.transform.GetChild(2);
        playerMove.CompleteSelectedAnimation += OnCompleteSelectedAnimation;
    }

    /// <summary>
    /// Animations other than "Letter" are ignored, and the handler stays attached until the letter
    /// animation completes.
    /// </summary>
    private void OnCompleteSelectedAnimation(string lastAnimationName)
    {
        if (lastAnimationName == "Letter")
        {
            playerMove.CompleteSelectedAnimation -= OnCompleteSelectedAnimation;
            currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize = pastCameraOrthographicSize;
            currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>().Follow = playerMove.transform;
            dayTimeManager.continueDay = true;
        }
    }

    /// <summary>
    /// workerID counts Worker followers only, so other followers are skipped. For example, with
    /// followers [gaston follower, workerA, workerB], workerID 1 picks workerB. The salary is only
    /// compared here and is paid later in OnWorkerInWorking.
    /// </summary>
    private void OnCompleteWorkerSelection(int workerID)
    {
        List<FollowAI> followers = playerMove.GetAllFollowers();
        List<Worker> workerOnly = new();

        for (int i = 0; i < followers.Count; i++)
        {
            if (followers[i].TryGetComponent(out Worker workerToGo))
            {
                workerOnly.Add(workerToGo);
            }
        }

        if (workerOnly[workerID] && workerOnly[workerID].inSameRoom)
        {
            bool canHireWorker = false;
            switch (currentWorkPlace.workPlaceType)
            {
                case Works.Harvest:
                    canHireWorker = money >= salaryHarvest;
                    break;
                case Works.CollectBasket:
                    canHireWorker = money >= salaryRecollect;
                    break;
                case Works.SicknessCare:
                    canHireWorker = money >= salaryNurse;
                    break;
                case Works.HouseKeeping:
                    canHireWorker = money >= salaryHouseKeeper;
                    break;
                case Works.Selling:
                    canHireWorker = money >= salarySellers;
                    break;
                case Works.vagabond:
                    break;
                default:
                    Debug.LogError("No se encontro el tipo de trabajo");
                    break;
            }

            if (canHireWorker)
            {
                currentWorkPlace.SetWorkerHere(true);

                // An empty selling place is stocked from playerStocks before the seller is sent.
                if (currentWorkPlace.workPlaceType == Works.Selling && currentWorkPlace.stocks == 0)
                {
                    currentWorkPlace.SetResourcesInMe(ref playerStocks);
                    uiGameplay.SetStocks(playerStocks);
                }

                // SetToWork runs now, while targeting and the Walking state wait one frame in
                // DelayForPutToWork.
                workerOnly[workerID].SetToWork(currentWorkPlace.workPlaceType);
                StartCoroutine(DelayForPutToWork(workerOnly[workerID]));

                workerSelector.CompleteWorkerSelection -= OnCompleteWorkerSelection;

                // One less follower is waiting to be brought through a door.
                if (peopleToCrossDoor > 0)
                {
                    peopleToCrossDoor--;
                }

                StartCoroutine(playerMove.PauseMovement());
            }
            else
            {
                uiGameplay.ShowNoMoneySignal();
            }
        }
    }

    /// <summary>
    /// With no money nothing opens, and with no followers or no SpriteIcon under the workplace
    /// nothing happens. The handler is detached before it is attached again, so only one selection
    /// callback stays subscribed.
    /// </summary>
    private void SetWorkplace(WorkPlace currentWorkplace)
    {
        List<FollowAI> followers = playerMove.GetAllFollowers();

        if (money > 0)
        {
            currentWorkPlace = currentWorkplace;
            if (followers.Count > 0 && currentWorkPlace.GetComponentInChildren<SpriteIcon>())
            {
                workerSelector.SetWorkerSlot(currentWorkPlace.GetComponentInChildren<SpriteIcon>().transform, followers);
                workerSelector.CompleteWorkerSelection -= OnCompleteWorkerSelection;
                workerSelector.CompleteWorkerSelection += OnCompleteWorkerSelection;
                if (inTutorial)
                {
                    print("Se presiona desde tutorial el sitio de trabajo");
                    tutorial.AdvanceTutorialProgress();
                }
            }
        }
        else
        {
            uiGameplay.ShowNoMoneySignal();
        }
    }

    /// <summary>
    /// Waits until the end of the frame, so the changes made by SetToWork are in place before the
    /// worker is given the tween target, its workplace and the Walking state.
    /// </summary>
    private IEnumerator DelayForPutToWork(Worker workerToSet)
    {
        yield return new WaitForEndOfFrame();
        workerToSet.GetComponent<FollowAI>().SetTarget(currentWorkPlace.transform, TypeOfTargetMovement.Tween);
        workerToSet.GetComponent<WorkBase>().myWorkPlace = currentWorkPlace;
        workerToSet.myCurrentState = Worker.myStates.Walking;
        workerSelector.HideWorkerSlots();
    }

    /// <summary>
    /// Uses the same worker-only indexing as OnCompleteWorkerSelection; the status window is told
    /// whether sectionId is 4 or more.
    /// </summary>
    public void ButtonWorker(int workerId)
    {
        List<FollowAI> followers = new();
        followers = playerMove.GetAllFollowers();
        List<Worker> workerOnly = new();

        for (int i = 0; i < followers.Count; i++)
        {
            if (followers[i].TryGetComponent(out Worker workerToGo))
            {
                workerOnly.Add(workerToGo);
            }
        }

        actionsUI.SetStatusWindow(true, workerOnly[workerId], sectionId >= 4);
    }

    private void OnSelectWork()
    {
        playerMove.canMove = false;
        if (inTutorial)
        {
            tutorial.AdvanceTutorialProgress();
        }
    }

    /// <summary>
    /// A worker that is not Ready opens its status window and locks input and movement. A Ready
    /// worker is collected, at most once per 2 seconds because of delayForRecollecting. The
    /// tutorial hears about the collection before that lock is checked.
    /// </summary>
    private void OnInteractingWithWorker(Worker currentWorker)
    {
        if (currentWorker.myCurrentState != Worker.myStates.Ready)
        {
            if (playerMove.GetComponent<PlayerUISignals>().currentWorkerToGo)
            {
                playerMove.GetComponent<PlayerUISignals>().currentWorkerToGo.towardMe = false;
                playerMove.GetComponent<PlayerUISignals>().currentWorkerToGo = null;
            }

            if (inTutorial)
            {
                tutorial.AdvanceTutorialProgress();
            }
            inputManager.cannotInteract = true;
            actionsUI.SetStatusWindow(true, currentWorker, sectionId >= 4);
            lastInteractedWorker = currentWorker;
            playerMove.canMove = false;
        }
        else
        {
            if (inTutorial)
            {
                tutorial.OnRecollectWorker();
            }

            bool workerRecollected = false;

            if (delayForRecollecting)
            {
                return;
            }

            delayForRecollecting = true;
            Invoke(nameof(DelayForRecollecting), 2);

            switch (currentWorker.myCurrentWork)
            {
                case Works.Harvest:
                    if (playerMove)
                    {
                        // Each empty slot takes one grape while the worker still has stocks, and
                        // any remainder stays with the worker. For example, with slots [Grapes,
                        // Nothing, Nothing, FoodBasket, Nothing, Nothing] and 3 stocks, slots 1, 2
                        // and 4 are filled and the worker keeps 0.
                        int stocks = currentWorker.GetComponent<WorkBase>().GetStocks();
                        bool playSound = false;
                        for (int i = 0; i < playerStocks.Length; i++)
                        {
                            if (playerStocks[i] == Chapter2Resources.Nothing && stocks > 0)
                            {
                                playerStocks[i] = Chapter2Resources.Grapes;
                                playSound = true;
                                stocks--;
                            }
                        }

                        if (playSound)
                        {
                            SoundManager.PlaySoundByName("UI_ResourceRecollected");
                        }

                        currentWorker.GetComponent<WorkBase>().SetStocks(stocks);
                        Vector3 position = currentWorker.transform.position;
                        position.y += 3;
                        // The flow effect starts 3 units above the worker and ends at
                        // Vector3.zero.
                        uiGameplay.UpdateOriginDestiny(position, Vector3.zero);
                        uiGameplay.SetStocks(playerStocks);
                        workerRecollected = true;
                    }
                    break;
                case Works.CollectBasket:
                    if (playerMove)
                    {
                        // Uses the same fill as Harvest, but with FoodBasket.
                        int stocks = currentWorker.GetComponent<WorkBase>().GetStocks();
                        bool playSound = false;
                        for (int i = 0; i < playerStocks.Length; i++)
                        {
                            if (playerStocks[i] == Chapter2Resources.Nothing && stocks > 0)
                            {
                                playerStocks[i] = Chapter2Resources.FoodBasket;
                                playSound = true;
                                stocks--;
                            }
                        }

                        if (playSound)
                        {
                            SoundManager.PlaySoundByName("UI_ResourceRecollected");
                        }

                        Vector3 position = currentWorker.transform.position;
                        position.y += 3;
                        uiGameplay.UpdateOriginDestiny(position, Vector3.zero);
                        uiGameplay.SetStocks(playerStocks);
                        currentWorker.GetComponent<WorkBase>().SetStocks(stocks);
                        workerRecollected = true;
                    }
                    break;
                case Works.HouseKeeping:
                    if (playerMove)
                    {
                        currentWorker.GetComponent<WorkBase>().SetStocks(0);
                        // Trash can go below zero here; GetDirtAmount raises it back to 0 on the
                        // next frame.
                        trashAmount -= resoursesSweeping;
                        SoundManager.PlaySoundByName("UI_TrashAlert");
                        workerRecollected = true;

                        // In the Hallway, the harvest loop is restarted if any harvester still has
                        // fewer than 3 stocks.
                        if (currentPlace == Places.Hallway)
                        {
                            for (int i = 0; i < currentWorkerPool.GetWorkersInfo().Count; i++)
                            {
                                if (currentWorkerPool.GetWorkersInfo()[i].myCurrentWork == Works.Harvest)
                                {
                                    if (currentWorkerPool.GetWorkersInfo()[i].GetComponent<WorkBase>().GetStocks() < 3)
                                    {
                                        SoundManager.PlaySoundByName("Working_Harvest", true);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case Works.SicknessCare:
                    if (playerMove)
                    {
                        currentWorker.GetComponent<WorkBase>().SetStocks(0);
                        spiritAmount += resoursesHealing;
                        SoundManager.PlaySoundByName("UI_SoulAlert");
                        UpdateSickHeads(happy: true);
                        workerRecollected = true;
                    }
                    break;
                case Works.Selling:
                    // A seller with 3 stocks pays resoursesSelling. Otherwise it is restocked from
                    // playerStocks and its work is reinitialized, which does not count as a
                    // collection.
                    if (currentWorker.GetComponent<WorkBase>().GetStocks() == 3)
                    {
                        currentWorker.GetComponent<WorkBase>().SetStocks(0);
                        money += resoursesSelling;
                        SoundManager.PlaySoundByName("UI_Cash2");

                        uiGameplay.PrintAddResources(resoursesSelling);
                        workerRecollected = true;
                    }
                    else
                    {
                        currentWorker.GetComponent<WorkBase>().myWorkPlace.SetResourcesInMe(ref playerStocks);
                        uiGameplay.SetStocks(playerStocks);
                        currentWorker.GetComponent<WorkBase>().Initialized();
                    }
                    break;
                default:
                    break;
            }

            // The money display is refreshed even when nothing was collected.
            uiGameplay.UpdateResources(money);

            if (workerRecollected)
            {
                // The Harvest and CollectBasket cases set workerRecollected even when no slot was
                // free, so Recollected still runs for them.
                currentWorker.GetComponent<WorkBase>().Recollected();
            }
        }
    }

    /// <summary>
    /// A move order to the current position is sent along with restoring movement.
    /// </summary>
    private void OnCloseWorkerWindow()
    {
        inputManager.cannotInteract = false;
        playerMove.canMove = true;
        playerMove.Movement(playerMove.transform.position);
    }

    private void OnWorkCancelWork(Worker currentWorker)
    {
        if (inTutorial)
        {
            tutorial.AdvanceWithDelay(1);
        }

        // The worker slot refresh is delayed 1 second after a cancellation.
        StartCoroutine(MachetazoDelay());
    }

    private IEnumerator MachetazoDelay()
    {
        yield return new WaitForSeconds(1);
        uiGameplay.UpdateWorkerSlots(playerMove.GetAllFollowers());
    }

    public void OnDoorFade(bool fadeIn)
    {
        if (fadeIn)
        {
            print("fadeIn");
            uiGameplay.SetFade(isEnabled: true, 10, false);
        }
        else
        {
            uiGameplay.SetFade(isEnabled: false, 10, true);
        }
    }

    /// <summary>
    /// lastDoor becomes the destination of the crossed door. With no crossing in progress,
    /// followers are marked as out of the room and the destination door reports each passage to
    /// OnCanCrossDoor. If a crossing was still running, everyone is warped to the previous
    /// destination, the subscription moves to the new door and the count restarts.
    /// </summary>
    private void OnCrossDoor(DoorBehaviour crossedDoor)
    {
        lastDoor = crossedDoor.doorToGo.GetComponent<DoorBehaviour>();

        if (playerMove.GetAllFollowers().Count > 0 && peopleToCrossDoor == 0)
        {
            beforeDoor = lastDoor;
            lastDoor.LastDoorCrossed(playerMove.transform);
            lastDoor.CanCross += OnCanCrossDoor;


            for (int i = 0; i < playerMove.GetAllFollowers().Count; i++)
            {
                if (playerMove.GetAllFollowers()[i].GetComponent<Worker>())
                {
                    playerMove.GetAllFollowers()[i].GetComponent<Worker>().inSameRoom = false;
                }
                else
                {
                    playerMove.GetAllFollowers()[i].GetComponent<FollowAI>().inSameRoom = false;
                }
            }
        }

        if (peopleToCrossDoor > 0)
        {
            lastDoor.LastDoorCrossed(playerMove.transform);
            beforeDoor.CanCross -= OnCanCrossDoor;
            lastDoor.CanCross += OnCanCrossDoor;

            peopleToCrossDoor = 0;
            for (int i = 0; i < playerMove.GetAllFollowers().Count; i++)
            {
                playerMove.GetAllFollowers()[i].WarpNewPosition(beforeDoor.transform.position);
                if (playerMove.GetAllFollowers()[i].GetComponent<Worker>())
                {
                    playerMove.GetAllFollowers()[i].GetComponent<Worker>().inSameRoom = false;
                }
                else
                {
                    playerMove.GetAllFollowers()[i].GetComponent<FollowAI>().inSameRoom = false;
                }
            }
            beforeDoor = lastDoor;
        }

        assistant.doorToAppear = lastDoor;

        // Leaving the sick room re-rolls the patients' heads.
        if (crossedDoor.transform.name == "DoorFrom_SickRoom_to_Living")
        {
            UpdateSickHeads();
        }
    }

    /// <summary>
    /// Each time the door lets someone through, the next follower by index is put on the door and
    /// counted. For example, with 2 followers out of the room, the first call moves follower 0 and
    /// the second moves follower 1. Once the count reaches the follower total, later calls change
    /// nothing. A follower already in the room detaches the handler and resets the count.
    /// </summary>
    private void OnCanCrossDoor(Transform lastPersonCrossed)
    {
        if (gaston)
        {
            gaston.lastDoor = lastDoor;
        }

        if (playerMove.GetAllFollowers().Count > peopleToCrossDoor)
        {
            if (playerMove.GetAllFollowers()[peopleToCrossDoor].GetComponent<Worker>())
            {
                if (peopleToCrossDoor < playerMove.GetAllFollowers().Count && !playerMove.GetAllFollowers()[peopleToCrossDoor].GetComponent<Worker>().inSameRoom)
                {
                    lastDoor.LastDoorCrossed(playerMove.GetAllFollowers()[peopleToCrossDoor].transform);
                    playerMove.GetAllFollowers()[peopleToCrossDoor].transform.position = lastDoor.transform.position;
                    playerMove.GetAllFollowers()[peopleToCrossDoor].WarpNewPosition(lastDoor.transform.position);
                    playerMove.GetAllFollowers()[peopleToCrossDoor].GetComponent<Worker>().inSameRoom = true;
                    peopleToCrossDoor++;
                    return;
                }
                else
                {
                    lastDoor.CanCross -= OnCanCrossDoor;
                    peopleToCrossDoor = 0;
                    return;
                }
            }
            else
            {
                if (peopleToCrossDoor < playerMove.GetAllFollowers().Count && !playerMove.GetAllFollowers()[peopleToCrossDoor].GetComponent<FollowAI>().inSameRoom)
                {
                    lastDoor.LastDoorCrossed(playerMove.GetAllFollowers()[peopleToCrossDoor].transform);
                    playerMove.GetAllFollowers()[peopleToCrossDoor].transform.position = lastDoor.transform.position;
                    playerMove.GetAllFollowers()[peopleToCrossDoor].WarpNewPosition(lastDoor.transform.position);
                    playerMove.GetAllFollowers()[peopleToCrossDoor].GetComponent<FollowAI>().inSameRoom = true;
                    peopleToCrossDoor++;
                    return;
                }
                else
                {
                    lastDoor.CanCross -= OnCanCrossDoor;
                    peopleToCrossDoor = 0;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The parameters hide the fields, hence the this. assignments. Ambience and work loops are
    /// stopped first, and then only the loops that fit the new room, chosen by the parent object's
    /// name, are restarted.
    /// </summary>
    private void OnEnterRoom(RoomController currentRoom, bool firstTime, Places currentPlace)
    {
        MusicManager.StopSoundByName("Ambience_Kitchen");
        MusicManager.StopSoundByName("Ambience_Market");
        SoundManager.StopSoundByName("Working_Sweeping", true);
        SoundManager.StopSoundByName("Working_Harvest", true);

        switch (currentRoom.transform.parent.name)
        {
            case "Level_Kitchen":
                MusicManager.PlayMusicByName("Ambience_Kitchen", true);
                playerMove.UpdateFloorInfo(TypesOfFloors.NormalFloor);
                workPlaces.SetWorkplacesUis();
                break;
            case "CastleEntrance":
                MusicManager.PlayMusicByName("Ambience_Market", true);
                playerMove.UpdateFloorInfo(TypesOfFloors.NormalFloor);
                workPlaces.SetWorkplacesUis();
                break;
            case "Level_Hallway":
                workPlaces.SetWorkplacesUis();

                for (int i = 0; i < currentWorkerPool.GetWorkersInfo().Count; i++)
                {
                    // A housekeeper with 0 stocks is still sweeping, so the sweeping loop plays.
                    if (currentWorkerPool.GetWorkersInfo()[i].myCurrentWork == Works.HouseKeeping && currentWorkerPool.GetWorkersInfo()[i].GetComponent<WorkBase>().GetStocks() == 0)
                    {
                        SoundManager.PlaySoundByName("Working_Sweeping", true);
                        break;
                    }
                }
                playerMove.UpdateFloorInfo(TypesOfFloors.NormalFloor);
                break;
            case "Vineyards":
                workPlaces.SetWorkplacesUis();
       
                for (int i = 0; i < currentWorkerPool.GetWorkersInfo().Count; i++)
                {
                    if (currentWorkerPool.GetWorkersInfo()[i].myCurrentWork == Works.Harvest)
                    {
                        // A harvester below 3 stocks is still harvesting, so the harvest loop
                        // plays.
                        if (currentWorkerPool.GetWorkersInfo()[i].GetComponent<WorkBase>().GetStocks() < 3)
                        {
                            SoundManager.PlaySoundByName("Working_Harvest", true);
                            break;
                        }
                    }
                }
                playerMove.UpdateFloorInfo(TypesOfFloors.Sleeve);
                break;
            case "SickRooms":
                workPlaces.SetWorkplacesUis();
                break;
            default:
                break;
        }

        this.currentPlace = currentPlace;
        this.currentRoom = currentRoom;

        camerasManager.UpdateCameraRoom(currentRoom, playerMove);
    }

    private void OnWorkerTime()
    {
    }

    private void DelayForRecollecting()
    {
        delayForRecollecting = false;
    }

    /// <summary>
    /// Accion para darle trabajo a un trabajador
    /// </summary>
    private void OnHireWorker()
    {
        // Money is not charged at hire; the salary is taken in OnWorkerInWorking when the job
        // starts. workersAmount changes the trash rate.
        SoundManager.PlaySoundByName("UI_HarvestContract");
        workersAmount++;

        lastInteractedWorker.Hire(puffParticle);
        currentWorkerPool.OnHireWorker(lastInteractedWorker);

        if (inTutorial)
        {
            tutorial.AdvanceTutorialProgress();
        }

        uiGameplay.UpdateResources(money);
        uiGameplay.UpdateWorkerSlots(playerMove.GetAllFollowers());
    }

    /// <summary>
    /// Accion para despedir a un trabajador
    /// </summary>
    private void OnFireWorker()
    {
        // Only workersAmount and the displayed money change here; money itself is not touched.
        currentWorkerPool.OnFireWorker(lastInteractedWorker);
        workersAmount--;
        lastInteractedWorker.Fire();
        uiGameplay.UpdateResources(money);
    }

    /// <summary>
    /// Un trabajador empieza a trabajar
    /// </summary>
    private void OnWorkerInWorking(Worker workerWorking)
    {
        // The salary is subtracted only if it is affordable, but UI_CashPaid, the HUD refresh and
        // the tutorial step happen either way. Loop sounds start only when the player is already
        // in the matching room.
        switch (workerWorking.myCurrentWork)
        {
            case Works.Harvest:
                if (money >= salaryHarvest)
                {
                    money -= salaryHarvest;
                    uiGameplay.PrintRestResources(salaryHarvest);
                    SoundManager.PlaySoundByName("UI_GoingToHarvest");

                    if (currentRoom != null && currentRoom.transform.parent.name == "Vineyards")
                    {
                        SoundManager.PlaySoundByName("Working_Harvest", true);
                    }
                }
                break;
            case Works.CollectBasket:
                if (money >= salaryRecollect)
                {
                    money -= salaryRecollect;
                    uiGameplay.PrintRestResources(salaryRecollect);
                    SoundManager.PlaySoundByName("UI_Cooking");
                }
                break;
            case Works.HouseKeeping:
                if (money >= salaryHouseKeeper)
                {
                    money -= salaryHouseKeeper;
                    uiGameplay.PrintRestResources(salaryHouseKeeper);
                    SoundManager.PlaySoundByName("UI_TimeToSweep");

                    if (currentRoom != null && currentRoom.transform.parent.name == "Level_Hallway")
                    {
                        SoundManager.PlaySoundByName("Working_Sweeping", true);
                    }
                }
                break;
            case Works.SicknessCare:
                if (money >= salaryNurse)
                {
                    money -= salaryNurse;
                    uiGameplay.PrintRestResources(salaryNurse);
                }
                break;
            case Works.Selling:
                if (money >= salarySellers)
                {
                    money -= salarySellers;
                    uiGameplay.PrintRestResources(salarySellers);
                    SoundManager.PlaySoundByName("UI_Sell");
                }
                break;
            default:
                break;
        }

        SoundManager.PlaySoundByName("UI_CashPaid");

        uiGameplay.UpdateResources(money);
        uiGameplay.UpdateWorkerSlots(playerMove.GetAllFollowers());

        if (inTutorial)
        {
            tutorial.AdvanceTutorialProgress();
        }
    }

    /// <summary>
    /// A work loop sound stops when no other worker of that kind is still producing. Output jobs
    /// (baskets, harvest, selling) raise the assistant alert at 3 stocks and service jobs at 1, and
    /// VerifyAssistantAlert then keeps the alert only while some worker still matches.
    /// </summary>
    private void OnWorkerCompleteWork(Worker currentWorker, int stocksNumber)
    {
        switch (currentWorker.myCurrentWork)
        {
            case Works.Harvest:
                List<Worker> workers;
                bool workingSound;
                workers = currentWorkerPool.GetWorkersInfo();
                workingSound = false;
                for (int i = 0; i < workers.Count; i++)
                {
                    if (workers[i].myCurrentWork == Works.Harvest && workers[i].GetComponent<WorkBase>().GetStocks() < 3)
                    {
                        workingSound = true;
                        break;
                    }
                }
                if (!workingSound)
                {
                    SoundManager.StopSoundByName("Working_Harvest");
                }
                break;
            case Works.CollectBasket:
                break;
            case Works.HouseKeeping:
                workers = currentWorkerPool.GetWorkersInfo();
                workingSound = false;
                for (int i = 0; i < workers.Count; i++)
                {
                    if (workers[i].myCurrentWork == Works.HouseKeeping && workers[i].myCurrentState == Worker.myStates.Working)
                    {
                        workingSound = true;
                        break;
                    }
                }
                if (!workingSound)
                {
                   SoundManager.StopSoundByName("Working_Sweeping");
                }
                break;
            case Works.SicknessCare:
                break;
            case Works.Selling:
                break;
            default:
                break;
        }

        if (currentWorker.myCurrentWork == Works.CollectBasket || currentWorker.myCurrentWork == Works.Harvest || currentWorker.myCurrentWork == Works.Selling)
        {
            if (stocksNumber == 3)
            {
                uiGameplay.SetAssistantAlert(true);
                StartCoroutine(VerifyAssistantAlert());
            }
        } else
        {
            if (stocksNumber == 1)
            {
                uiGameplay.SetAssistantAlert(true);
                StartCoroutine(VerifyAssistantAlert());
            }
        }
    }

    /// <summary>
    /// If no room is known yet, room child 0 is used as a fallback; the gaston window closes
    /// whether or not a gaston follower exists.
    /// </summary>
    private void OnGastonOfficeAssigned(int workToRecollect)
    {
        if (gaston)
        {
            if (currentRoom == null)
            {
                currentRoom = rooms.transform.GetChild(0).GetComponentInChildren<RoomController>();
            }

            gaston.SetWorkToRecollect(workToRecollect, doors, currentRoom, currentWorkerPool.GetWorkersInfo(), playerMove);
        }

        uiGameplay.SetGastonWindow(false);
    }

    private void OnGastonTimeToGoBack()
    {
        gaston.BackToLastDoor(lastDoor, currentRoom);
    }

    /// <summary>
    /// The greeting plays even while the collection lock is active. Harvest and CollectBasket count
    /// the grapes or baskets the follower carries and turn that many empty player slots into one
    /// kind. For example, 2 carried items with one free slot add one item, and the second is not
    /// stored anywhere.
    /// </summary>
    private void OnGiveToJeanne(Works workToDeliver, Chapter2Resources[] gastonStocks)
    {
        SoundManager.PlaySoundByName("Gaston_Hello");
        if (delayForRecollecting)
        {
            return;
        }

        delayForRecollecting = true;
        Invoke(nameof(DelayForRecollecting), 2);

        switch (workToDeliver)
        {
            case Works.Harvest:
                int amount = 0;
                for (int i = 0; i < gastonStocks.Length; i++)
                {
                    if (gastonStocks[i] == Chapter2Resources.FoodBasket || gastonStocks[i] == Chapter2Resources.Grapes)
                    {
                        amount++;
                    }
                }
                for (int i = 0; i < playerStocks.Length; i++)
                {
                    if (playerStocks[i] == Chapter2Resources.Nothing && amount > 0)
                    {
                        playerStocks[i] = Chapter2Resources.Grapes;
                        amount--;
                    }

                }
                uiGameplay.SetStocks(playerStocks);
                break;
            case Works.CollectBasket:
                int amount2 = 0;
                for (int i = 0; i < gastonStocks.Length; i++)
                {
                    if (gastonStocks[i] == Chapter2Resources.FoodBasket || gastonStocks[i] == Chapter2Resources.Grapes)
                    {
                        amount2++;
                    }
                }
                for (int i = 0; i < playerStocks.Length; i++)
                {
                    if (playerStocks[i] == Chapter2Resources.Nothing && amount2 > 0)
                    {
                        playerStocks[i] = Chapter2Resources.FoodBasket;
                        amount2--;
                    }

                }
                uiGameplay.SetStocks(playerStocks);
                break;
            case Works.Selling:
                money += resoursesSelling;
                uiGameplay.PrintAddResources(resoursesSelling);
                break;
            case Works.HouseKeeping:
                trashAmount -= resoursesSweeping;
                SoundManager.PlaySoundByName("UI_TrashAlert");
                break;
            case Works.SicknessCare:
                spiritAmount += resoursesHealing;
                SoundManager.PlaySoundByName("UI_SoulAlert");
                UpdateSickHeads(happy: true);
                break;
            default:
                return;
        }
    }

    private void OnTimeNunFadeTutorial()
    {
        StartCoroutine(NunInDoorFade());
    }

    private void OnTimeGastonFadeTutorial()
    {
        StartCoroutine(GastonInHomeFade());
    }

    /// <summary>
    /// Stops the day and input, then fades to a close-up on gastonInHome with the night object
    /// under room child 0 shown. It restores the cameras, sets morning and sends workers to wait at
    /// the door. In a tutorial it either advances the tutorial or, after the second run, saves
    /// completion and reloads Chapter2; otherwise the day-change animation plays.
    /// </summary>
    private IEnumerator GastonInHomeFade()
    {
        dayTimeManager.continueDay = false;
        uiGameplay.PauseClock(true);
        playerMove.canMove = false;
        inputManager.cannotInteract = true;

        uiGameplay.SetFade(isEnabled: true, 10, false);

        yield return new WaitForSeconds(1);

        uiGameplay.gameObject.SetActive(false);
        rooms.DesactivateAllCameras();
        gastonCinemachine.transform.parent.gameObject.SetActive(true);
        gastonCinemachine.Follow = gastonInHome.transform;
        gastonCinemachine.m_Lens.OrthographicSize = 3f;

        GameObject dayTimeToSet = rooms.gameObject.transform.GetChild(0).Find("DayTime").transform.GetChild(3).gameObject;

        dayTimeToSet.SetActive(true);
        gastonInHome.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        gastonInHome.GetComponentInChildren<Animator>().SetTrigger("ComingHome");
        SoundManager.PlaySoundByName("Gaston_GoodNight");


        yield return new WaitForSeconds(0.5f);

        uiGameplay.SetFade(isEnabled: true, 20, false);

        yield return new WaitForSeconds(1);

        gastonInHome.SetActive(false);
        dayTimeToSet.SetActive(false);

        gastonCinemachine.transform.parent.gameObject.SetActive(false);
        gastonCinemachine.Follow = playerMove.transform;
        gastonCinemachine.m_Lens.OrthographicSize = 5f;

        rooms.ActivateAllCameras();
        rooms.ChangeDayTime((int)DayTimes.Morning);

        currentWorkerPool.WaitInDoor();

        uiGameplay.gameObject.SetActive(true);

        yield return new WaitForSeconds(2);

        SetBackgroundMusic();

        if (inTutorial)
        {
            if (tutorialProgress == 0)
            {
                tutorial.AdvanceTutorialProgress();
            }
            else
            {
                PlayerPrefs.SetInt("TutorialChapter2Complete", 1);
                SceneManager.LoadScene("Chapter2");
            }
        }
        else
        {
            uiGameplay.SetFade(isEnabled: false, 10, true);

            yield return new WaitForSeconds(0.1f);
            ChangeNormalDay();
        }

        playerMove.canMove = true;
        inputManager.cannotInteract = false;
    }

    /// <summary>
    /// Inicia la animacion de terminacion de dia
    /// </summary>
    private void ChangeNormalDay()
    {
        // OnChangeDay runs when the UI finishes the day-change animation.
        uiGameplay.SetAnimationChangingDay(true, OnChangeDay);
    }

    /// <summary>
    /// dia nuevo
    /// </summary>
    private void OnChangeDay()
    {
        // Resumes the clock, the day and the player after the day-change animation.
        uiGameplay.PauseClock(false);
        dayTimeManager.continueDay = true;
        playerMove.canMove = true;
        uiGameplay.SetFade(isEnabled: true, 10, true);
    }

    /// <summary>
    /// Cuando presiona al asistente
    /// </summary>
    public void AssistantCall()
    {
        // Pressing the assistant opens the map directly, the same as the assistant reaching the
        // player.
        SoundManager.PlaySoundByName("UI_Assistant");
        OnAssistantCloseToTarget(true);
    }

    /// <summary>
    /// Cuando el asistente se acerca al NPC y muestra el mapa con los que contienen la "!"
    /// </summary>
    private void OnAssistantCloseToTarget(bool toPlayer)
    {
        // The map opens only while mapOpen is false, and AssistantClose clears it again, so
        // repeated calls do not reopen it.
        if (toPlayer)
        {
            if (!mapOpen)
            {
                SoundManager.PlaySoundByName("UI_PaperAssistant");
                uiGameplay.SetMap(currentWorkerPool.GetWorkersInfo(), sectionId >= 4, currentPlace);
                uiGameplay.SetAssistantAlert(false);

                if (inTutorial)
                {
                    tutorial.OnSetAssistantMap();
                }
            }

            mapOpen = true;
        }
    }

    public void AssistantClose()
    {
        SoundManager.PlaySoundByName("UI_Okay");
        mapOpen = false;
        playerMove.canMove = true;
        playerMove.Movement(playerMove.transform.position);
        uiGameplay.ResetMap();
    }

    /// <summary>
    /// Verifica si debe de mostrar o no la alerta del asistente
    /// </summary>
    private IEnumerator VerifyAssistantAlert()
    {
        // Polls once per second by starting a new run of itself while any worker is ready. A
        // worker is ready when HouseKeeping or SicknessCare holds 1 stock, or another job holds 3.
        // Each call of OnWorkerCompleteWork that raises the alert starts its own chain.
        List<Worker> workerOnly = currentWorkerPool.GetWorkersInfo();
        bool alertStay = false;
        for (int i = 0; i < workerOnly.Count; i++)
        {
            if (workerOnly[i].GetComponent<WorkBase>())
            {
                if (workerOnly[i].GetComponent<WorkBase>().GetStocks() > 0)
                {
                    if (workerOnly[i].myCurrentWork == Works.HouseKeeping || workerOnly[i].myCurrentWork == Works.SicknessCare)
                    {
                        if (workerOnly[i].GetComponent<WorkBase>().GetStocks() == 1)
                        {
                            alertStay = true;
                            break;
                        }
                    }
                    else
                    {
                        if (workerOnly[i].GetComponent<WorkBase>().GetStocks() == 3)
                        {
                            alertStay = true;
                            break;
                        }
                    }
                }
            }
        }

        if (alertStay)
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(VerifyAssistantAlert());
        }
        else
        {
            uiGameplay.SetAssistantAlert(false);
        }
    }

    private void SetDirtEffect(float dirtValue)
    {
        // Maps trash from 0–100 to the shader's 0–1; for example, 45 trash gives 0.45.
        Shader.SetGlobalFloat("_dirtLevel", dirtValue / 100);
    }

    /// <summary>
    /// Happy mode keeps each patient's id and shows sprite id + 6, so id 3 becomes headSprites[9].
    /// Otherwise the heads are re-rolled. Both start at child 2 from section 5, because child 1
    /// then holds the fixed head.
    /// </summary>
    private void UpdateSickHeads(bool happy = false)
    {
        if (happy)
        {
            for (int i = sectionId >= 5 ? 2 : 1; i < sicks.transform.childCount - 1; i++)
            {
                sicks.transform.GetChild(i).gameObject.SetActive(true);
                sicks.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = headSprites[sickHeadsIds[i] + 6];
            }
            sicks.transform.GetChild(3).gameObject.SetActive(true);
        } else
        {
            for (int i = sectionId >= 5 ? 2 : 1; i < sicks.transform.childCount - 1; i++)
            {
                sicks.transform.GetChild(i).gameObject.SetActive(true);

                sickHeadsIds[i] = Random.Range(0, 4);
                sicks.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = headSprites[sickHeadsIds[i]];
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Parts are 0 morning, 1 midday, 2 sunset and 3 night. Morning repositions the player after 5
    /// seconds, hides the nun and starts the workers' new day, but does not call
    /// rooms.ChangeDayTime. Sunset sends workers away and starts the nun cinematic unless
    /// disableNun is set. OnDayFinish also calls part 0 directly.
    /// </summary>
    private void OnPartOfDayFinish(int partOfDayToSet)
    {
        SoundManager.PlaySoundByName("UI_HourOclock");
        switch (partOfDayToSet)
        {
            case 0:
                Invoke(nameof(DelayForPlayerReposition), 5);
                SoundManager.PlaySoundByName("Effect_MorningRooster");
                uiGameplay.SetClockHand(dayTimeManager.morningTime);
                if (nun.activeInHierarchy)
                {
                    nun.SetActive(false);
                }

                MusicManager.PlayMusicByName("Ambience_EarlyNature", true);
                MusicManager.StopSoundByName("Ambience_NightNature");
                StartCoroutine(currentWorkerPool.SetOldWorkers());
                currentWorkerPool.ChangeDay();
                break;
            case 1:
                MusicManager.StopSoundByName("Ambience_EarlyNature");
                MusicManager.PlayMusicByName("Ambience_AfternoonNature", true);
                uiGameplay.SetClockHand(dayTimeManager.middleTime);

                rooms.ChangeDayTime(partOfDayToSet);
                break;
            case 2:
                uiGameplay.SetClockHand(dayTimeManager.sunsetTime);
                actionsUI.SetStatusWindow(false);

                currentWorkerPool.LeaveDoor();

                if (!disableNun)
                {
                    StartCoroutine(NunInDoorFade());
                }

                rooms.ChangeDayTime(partOfDayToSet);

                break;
            case 3:
                MusicManager.StopSoundByName("Ambience_AfternoonNature");
                MusicManager.PlayMusicByName("Ambience_NightNature", true);
                uiGameplay.SetClockHand(dayTimeManager.nightTime);
                rooms.ChangeDayTime(partOfDayToSet);
                break;
            default:
                break;
        }
    }

    private void DelayForPlayerReposition()
    {
        playerMove.BackToStartedPosition();
    }

    /// <summary>
    /// Money at or below zero loses first. Outside a tutorial each day lowers daysNumber, so a
    /// 3-day section reaches 0 after its third day. At 0, enough spirit closes the section and
    /// moves to the next one, and too little loses; while days remain, the section's WayToEndDay
    /// picks the transition.
    /// </summary>
    private void OnDayFinish()
    {
        if (money <= 0)
        {
            StartCoroutine(GameOver(WaysToLose.LoseForCash));
            return;
        }

        if (sectionId < sectionSettings.Length) // opción por si se acaba el juego
        {
            if (!inTutorial)
            {
                dayCount++;
                sectionSettings[sectionId].daysNumber--;
                OnPartOfDayFinish(0);
                dayTimeManager.NextDay();
            } else
            {
                tutorialProgress++;
            }

            if (sectionSettings[sectionId].daysNumber <= 0)
            {
                // Spirit must reach at least claritySpected; for example, 80 passes a target of
                // 80, and 79.9 loses.
                if (spiritAmount >= sectionSettings[sectionId].claritySpected)
                {
                    SetGastonLetter();
                    print("Acabo la seccion y acaba con " + sectionSettings[sectionId].FinalSectionEvent);

                    switch (sectionSettings[sectionId].FinalSectionEvent)
                    {
                        case Chapter2SectionSettings.FinalSectionEvents.JeanneFirstPregnant:
                            sceneToLoad = "TimeLaps";
                            if (Constants.IsSubtitlesActive && hasClosedCaptionComponent)
                            {
                                Debug.Log("Playin CLip:  Punto de control1_Capitulo_2");
                                StartCoroutine(ClosedCaption.PlayDialog(SoundManager.GetAudioSourceByName("Voice_Control1"), Resources.Load<AudioClip>("Chapter2/Dialogs/Punto de control1_Capitulo_2"), (float e, float l) => { ClosedCaption.Runtime(Language.Spanish, ChapterID.Control1_Cap2, e, l);  }));
                            }
                            // The condition reduces to hasClosedCaptionComponent being false,
                            // whatever the subtitle setting.
                            if (!Constants.IsSubtitlesActive && !hasClosedCaptionComponent || Constants.IsSubtitlesActive && !hasClosedCaptionComponent)
                            {
                                SoundManager.GetAudioSourceByName("Voice_Control1").clip = Resources.Load<AudioClip>("Chapter2/Dialogs/Punto de control1_Capitulo_2");
                                SoundManager.PlaySoundByName("Voice_Control1");
                            }
                            StartCoroutine(FadeForTimeLaps());
                            break;
                        case Chapter2SectionSettings.FinalSectionEvents.JeanneLostSon:
                            sceneToLoad = "C2_2";
                            StartCoroutine(FadeForCinematic());
                            break;
                        case Chapter2SectionSettings.FinalSectionEvents.JeanneAfterTwoSons:
                            sceneToLoad = "TimeLaps";
                            if (Constants.IsSubtitlesActive && hasClosedCaptionComponent)
                            {
                                Debug.Log("Playing Clip: Punto de control3_Capitulo_2");
                                StartCoroutine(ClosedCaption.PlayDialog(SoundManager.GetAudioSourceByName("Voice_Control3"), Resources.Load<AudioClip>("Chapter2/Dialogs/Punto de control3_Capitulo_2"), (float e, float l) => { ClosedCaption.Runtime(Language.Spanish, ChapterID.Control3_Cap2, e, l); }));                                
                            }
                            if (!Constants.IsSubtitlesActive && !hasClosedCaptionComponent || Constants.IsSubtitlesActive && !hasClosedCaptionComponent)
                            {
                                SoundManager.GetAudioSourceByName("Voice_Control3").clip = Resources.Load<AudioClip>("Chapter2/Dialogs/Punto de control3_Capitulo_2");
                                SoundManager.PlaySoundByName("Voice_Control3");
                            }
                            StartCoroutine(FadeForTimeLaps());
                            break;
                        case Chapter2SectionSettings.FinalSectionEvents.UncleDie:
                            sceneToLoad = "C2_3";
                            StartCoroutine(FadeForCinematic());
                            break;
                        case Chapter2SectionSettings.FinalSectionEvents.GastonSick:
                            print("Fade de gaston enfermo");
                            StartCoroutine(NormalFade());
                            break;
                        case Chapter2SectionSettings.FinalSectionEvents.FatherDie:
                            print("Fade de papa muerto");
                            StartCoroutine(NormalFade());
                            break;
                        case Chapter2SectionSettings.FinalSectionEvents.GastonDie:
                            print("GastonMuere");
                            StartCoroutine(NormalFade());
                            break;
                        default:
                            break;
                    }

                    // The fades started above pause 1 second before swapping the player state, so
                    // UpdatePlayerState in NormalFade or OnCinematicLoad already reads the
                    // incremented sectionId.
                    sectionId++;
                    print("Se va a empezar la seccion " + sectionId);

                    dayCount = 1;
                    // Stocks, spirit and trash start empty in every new section.
                    for (int i = 0; i < playerStocks.Length; i++)//vaciar los stocks
                    {
                        playerStocks[i] = Chapter2Resources.Nothing;
                    }
                    uiGameplay.SetStocks(playerStocks);

                    spiritAmount = 0;
                    trashAmount = 0;


                    if (sectionId == 4 || sectionId == 5)
                    {
                        girlsPlayingMusic.SetActive(true);
                        francois.SetActive(true);
                        francois.GetComponent<RestlessCharacter>().Initialize(new Vector3(-21, 27.8f), new Vector3(-7, 27.8f));
                    }
                    else
                    {
                        girlsPlayingMusic.SetActive(false);
                        francois.SetActive(false);
                    }

                    if (sectionId >= 4)
                    {
                        int childIndex = 1;
                        if (sectionId >= 5)
                        {
                            childIndex = 2;
                            sicks.transform.GetChild(1).gameObject.SetActive(true);
                            sicks.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = headSprites[4];
                        }

                        sicks.transform.GetChild(0).gameObject.SetActive(true);

                        if (!sicks.transform.GetChild(2).gameObject.activeInHierarchy)
                        {
                            for (int i = childIndex; i < sicks.transform.childCount - 1; i++)
                            {
                                sicks.transform.GetChild(i).gameObject.SetActive(true);

                                sickHeadsIds[i] = Random.Range(0, 4);
                                sicks.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = headSprites[sickHeadsIds[i]];
                            }
                        }
                    }

                    //Empezar siguiente seccion
                    workPlaces.EmptyAllWorkplaces();

                    // The incremented id is checked again, because the last section has no
                    // following entry to read.
                    if (sectionId < sectionSettings.Length)
                    {
                        maxDay = sectionSettings[sectionId].daysNumber;
                        money = sectionSettings[sectionId].startMoney;
                        uiGameplay.UpdateResources(money);

                        workPlaces.EmptyAllWorkplaces();

                        currentWorkerPool.SetAllHiredWorkersToHome();
                        currentWorkerPool.InteractingWithWorker -= OnInteractingWithWorker;
                        currentWorkerPool.WorkerInWorking -= OnWorkerInWorking;
                        currentWorkerPool.WorkerCancelWork -= OnWorkCancelWork;
                        currentWorkerPool.WorkerCompleteWork -= OnWorkerCompleteWork;

                        // Every pool under the same parent is deactivated, and the new one is
                        // found with includeInactive and then activated. Only section 4
                        // initializes its pool with false. The four events move from the old pool
                        // to the new one.
                        for (int i = 0; i < currentWorkerPool.transform.parent.childCount; i++)
                        {
                            currentWorkerPool.transform.parent.GetChild(i).gameObject.SetActive(false);
                        }

                        currentWorkerPool = workPool.GetComponentsInChildren<PoolWorkers>(true)[sectionId];
                        currentWorkerPool.gameObject.SetActive(true);
                        if (sectionId != 4)
                        {
                            currentWorkerPool.Initialized(playerMove, true);
                        } else
                        {
                            currentWorkerPool.Initialized(playerMove, false);
                        }

                        currentWorkerPool.InteractingWithWorker += OnInteractingWithWorker;
                        currentWorkerPool.WorkerInWorking += OnWorkerInWorking;
                        currentWorkerPool.WorkerCancelWork += OnWorkCancelWork;
                        currentWorkerPool.WorkerCompleteWork += OnWorkerCompleteWork;

                        // sectionId is now ahead of the saved section, so this call takes the save
                        // branch.
                        SaveOrLoad();
                    }
                    else
                    {
                        print("Se acabó el juego!");
                        // After the last section, sectionId is reset to 0 so a new play starts
                        // from the beginning, and the final scene loads.
                        saveManager.SaveProgress(3);
                        sectionId = 0;
                        SceneManager.LoadScene("C2_4");
                    }
                }
                else
                {
                    StartCoroutine(GameOver(WaysToLose.LoseForSpirit));
                }
            } else
            {
                // Days remain in the section, so the configured transition runs without changing
                // the section.
                switch (sectionSettings[sectionId].WayToEndDay)
                {
                    case Chapter2SectionSettings.WaysToEndDay.NormalFade:
                        StartCoroutine(NormalFade(true));
                        break;
                    case Chapter2SectionSettings.WaysToEndDay.GastonComes:
                        StartCoroutine(GastonInHomeFade());
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reapplies the section's movement settings and replaces the follower. The old one is removed
    /// from the player's followers and destroyed before the new prefab, if any, is spawned and
    /// wired.
    /// </summary>
    private void UpdatePlayerState()
    {
        PlayerConfiguration player = new();
        player.walkMinSpeed = jeanneStates[sectionId].walkspeed;
        player.runSpeedLimit = jeanneStates[sectionId].runSpeed;
        player.canRun = jeanneStates[sectionId].runSpeed > 0;
        playerMove.UpdateChapter2Section(player, jeanneStates[sectionId].jeanneCurrentState);

        if (currentFollower)
        {
            playerMove.ResetFollowers(currentFollower.GetComponent<FollowAI>());
            Destroy(currentFollower);
            currentFollower = null;
        }

        if (jeanneStates[sectionId].followerPrefab)
        {
            currentFollower = Instantiate(jeanneStates[sectionId].followerPrefab, null);
            currentFollower.transform.position = new Vector3(playerMove.transform.position.x + 2, playerMove.transform.position.y, playerMove.transform.position.z);
            currentFollower.GetComponent<FollowAI>().WarpNewPosition(new Vector3(64, 26.5f, -3));
            currentFollower.GetComponent<FollowAI>().SetMeInPlayer(playerMove);
            currentFollower.GetComponent<FollowAI>().Initialized(playerMove.transform, null, null, false);

            if (currentFollower.GetComponent<GastonAI>())
            {
                gaston = currentFollower.GetComponent<GastonAI>();
                gaston.TimeToGoBack += OnGastonTimeToGoBack;
                gaston.GiveToJeanne += OnGiveToJeanne;
                gaston.Initialized(gastonGoldTime, OnInteractingWithWorker);
            }
        }
    }

    /// <summary>
    /// Freezes the day and input, fades to a close-up under room child 5 and walks the nun from
    /// local y -37 to -32 over 3 seconds with cinematic bars. It then restores the cameras and UI.
    /// In a tutorial the tutorial advances instead of the day resuming.
    /// </summary>
    private IEnumerator NunInDoorFade()
    {
        dayTimeManager.continueDay = false;
        uiGameplay.PauseClock(true);
        playerMove.canMove = false;
        inputManager.cannotInteract = true;

        uiGameplay.SetFade(isEnabled: true, 10, false);

        yield return new WaitForSeconds(1);

        uiGameplay.gameObject.SetActive(false);
        rooms.DesactivateAllCameras();
        nunCinemachine.transform.parent.gameObject.SetActive(true);
        nunCinemachine.Follow = nun.transform;
        nunCinemachine.m_Lens.OrthographicSize = 3.5f;

        rooms.gameObject.transform.GetChild(5).Find("DayTime").transform.GetChild(2).gameObject.SetActive(true);

        nun.SetActive(true);
        nun.transform.GetChild(1).gameObject.SetActive(false);
        nun.transform.localPosition = new Vector3(8.5f, -37, -2.5f);
        nun.GetComponentInChildren<Animator>().SetBool("Walk", true);
        LeanTween.moveLocalY(nun, -32, 3);
        effects.CinematicBars(true, 0.75f);
        uiGameplay.SetFade(isEnabled: false, 10, true);

        yield return new WaitForSeconds(3);
        nun.transform.GetChild(1).gameObject.SetActive(true);
        nun.GetComponentInChildren<Animator>().SetBool("Walk", false);
        SoundManager.PlaySoundByName("UI_MustFeed");

        yield return new WaitForSeconds(1);
        uiGameplay.SetFade(isEnabled: true, 20, false);

        yield return new WaitForSeconds(1);

        rooms.gameObject.transform.GetChild(5).Find("DayTime").transform.GetChild(2).gameObject.SetActive(false);

        nunCinemachine.transform.parent.gameObject.SetActive(false);
        nunCinemachine.Follow = playerMove.transform;
        nunCinemachine.m_Lens.OrthographicSize = 5f;

        rooms.ActivateAllCameras();

        uiGameplay.gameObject.SetActive(true);

        yield return new WaitForSeconds(1);
        effects.CinematicBars(false, 0.75f);

        uiGameplay.SetFade(isEnabled: false, 10, true);

        yield return new WaitForSeconds(0.5f);
        playerMove.canMove = true;
        inputManager.cannotInteract = false;
        uiGameplay.PauseClock(false);
        if (inTutorial)
        {
            tutorial.AdvanceTutorialProgress();
        }
        else
        {
            dayTimeManager.continueDay = true;
        }
    }

    /// <summary>
    /// Grants nunSpirit, resets nunStocks and the three basket icons, and walks the nun back to y
    /// -37 before deactivating her 3 seconds later.
    /// </summary>
    private IEnumerator NunLeave()
    {
        print("Suma");
        spiritAmount += nunSpirit;

        SoundManager.PlaySoundByName("Nun_HelpMe");
        SoundManager.PlaySoundByName("UI_SoulAlert");
        nun.GetComponentInChildren<Animator>().SetBool("Walk", true);
        nunStocks = 0;
        for (int i = 0; i < 3; i++)
        {
            nun.GetComponentInChildren<Canvas>().transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_2");
        }

        LeanTween.moveLocalY(nun, -37, 3);
        nun.GetComponentInChildren<Canvas>().gameObject.SetActive(false);
        if (inTutorial)
        {
            tutorial.AdvanceTutorialProgress();
        }

        yield return new WaitForSeconds(3);
        nun.GetComponentInChildren<Animator>().SetBool("Walk", false);
        nun.SetActive(false);
    }

    /// <summary>
    /// Works only while the player can move. It scans the slots from last to first and removes
    /// baskets until the nun holds 3 in total across visits. For example, with baskets in slots 1,
    /// 3, 4 and 5 and nunStocks 0, slots 5, 4 and 3 are emptied and slot 1 is kept; reaching 3
    /// sends the nun away.
    /// </summary>
    private void SetResourcesToNun()
    {
        if(playerMove.canMove)
        {
            for (int i = 0; i < playerStocks.Length; i++)
            {
                if (playerStocks[(playerStocks.Length - 1) - i] == Chapter2Resources.FoodBasket && nunStocks < 3)
                {
                    playerStocks[(playerStocks.Length - 1) - i] = Chapter2Resources.Nothing;
                    nunStocks++;
                }
            }

            for (int i = 0; i < 3; i++)
            {
                if (nunStocks > i)
                {
                    nun.GetComponentInChildren<Canvas>().transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_basketicon");
                }
            }

            uiGameplay.SetStocks(playerStocks);

            if (nunStocks == 3)
            {
                StartCoroutine(NunLeave());
            }
        }
    }

    /// <summary>
    /// The player state is swapped while the screen is black. With justPassDay the normal
    /// day-change animation follows; otherwise a 7-second clock animation plays, and the day
    /// resumes only after it.
    /// </summary>
    private IEnumerator NormalFade(bool justPassDay = false)
    {
        MusicManager.StopAll();
        dayTimeManager.continueDay = false;
        uiGameplay.PauseClock(true);
        playerMove.canMove = false;
        inputManager.cannotInteract = true;

        uiGameplay.SetFade(isEnabled: true, 10, false);

        yield return new WaitForSeconds(1);

        UpdatePlayerState();
        rooms.ChangeDayTime((int)DayTimes.Morning);
        currentWorkerPool.WaitInDoor();
        uiGameplay.SetFade(isEnabled: false, 200, false);
        
        if (justPassDay)
        {
            ChangeNormalDay();
        } else
        {
            uiGameplay.SetPassDayClockAnimation();
            MusicManager.StopAll();
            MusicManager.PlayMusicByName("Clock_Night");
            yield return new WaitForSeconds(7);

            SetBackgroundMusic();
            uiGameplay.DisabledClockAnimation();
            playerMove.canMove = true;
            inputManager.cannotInteract = false;
            uiGameplay.PauseClock(false);
            dayTimeManager.continueDay = true;
            SetBackgroundMusic();
        }
    }

    /// <summary>
    /// After a 1-second fade, the scene is loaded additively, and the load and unload hooks restore
    /// gameplay around it.
    /// </summary>
    private IEnumerator FadeForTimeLaps()
    {
        MusicManager.StopAll();
        playerMove.canMove = false;

        uiGameplay.SetFade(isEnabled: true, 10, false);

        dayTimeManager.continueDay = false;
        uiGameplay.PauseClock(true);

        yield return new WaitForSeconds(1);

        SceneManager.sceneLoaded += OnCinematicLoad;
        SceneManager.sceneUnloaded += OnCinematicUnload;
        SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);

        MusicManager.ActiveMusicByName("Timelaps", true);
    }

    /// <summary>
    /// Same as FadeForTimeLaps, without switching the music.
    /// </summary>
    private IEnumerator FadeForCinematic()
    {
        MusicManager.StopAll();
        playerMove.canMove = false;

        uiGameplay.SetFade(isEnabled: true, 10, false);

        dayTimeManager.continueDay = false;
        uiGameplay.PauseClock(true);

        yield return new WaitForSeconds(1);

        SceneManager.sceneLoaded += OnCinematicLoad;
        SceneManager.sceneUnloaded += OnCinematicUnload;
        SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
    }

    /// <summary>
    /// Disables the input manager component itself, not only interaction, for as long as the
    /// cinematic lasts.
    /// </summary>
    private void OnCinematicTime(bool enabled)
    {
        inputManager.enabled = !enabled;
        effects.CinematicBars(enabled, 0.75f);
    }

    /// <summary>
    /// Unsubscribes at once so only the first scene load is handled. It hides the main camera's
    /// child 0, records the loaded build index in Constants and applies the new section's player
    /// state.
    /// </summary>
    private void OnCinematicLoad(Scene cinematicLoaded, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnCinematicLoad;
        Camera.main.transform.GetChild(0).gameObject.SetActive(false);
        uiGameplay.SetFade(isEnabled: false, 10, true);
        Constants.currentCinematicIndex = cinematicLoaded.buildIndex;
        uiGameplay.gameObject.SetActive(false);
        SetDialogs();
        UpdatePlayerState();
    }

    /// <summary>
    /// Any scene unload triggers this once, after which the handler removes itself. It gives
    /// control back, sets morning, checks for the sickness tutorial of the new section and sends
    /// workers to the door.
    /// </summary>
    private void OnCinematicUnload(Scene cinematicUnloaded)
    {
        Camera.main.transform.GetChild(0).gameObject.SetActive(true);
        SceneManager.sceneUnloaded -= OnCinematicUnload;
        uiGameplay.SetFade(isEnabled: false, 10, true);
        Cursor.visible = true;
        uiGameplay.gameObject.SetActive(true);
        playerMove.canMove = true;
        inputManager.cannotInteract = false;
        uiGameplay.PauseClock(false);
        dayTimeManager.continueDay = true;
        rooms.ChangeDayTime((int)DayTimes.Morning);
        SetForSicknessTutorial();
        currentWorkerPool.WaitInDoor();
        SetBackgroundMusic();
    }

    #endregion Private Methods

    /// <summary>
    /// Trash first clamps at 0 and then grows per second by worker band: below 5 workers (outside
    /// tutorials) 0.2, 5 to 9 gives 0.15, 10 to 14 gives 0.2, 15 to 20 gives 0.25, and above 20
    /// nothing. For example, 3 workers fill an empty bar in 500 seconds. Reaching 100 clamps the
    /// value and calls GameOver every frame, which the lose flag absorbs.
    /// </summary>
    private float GetDirtAmount()
    {
        if (trashAmount <= 0)
        {
            trashAmount = 0;
        }

        if (workersAmount < 5 && !inTutorial)
        {
            trashAmount += Time.deltaTime * 0.2f;
        }

        if (workersAmount < 10 && workersAmount >= 5)
        {
            trashAmount += Time.deltaTime * 0.15f;
        }

        if (workersAmount < 15 && workersAmount >= 10)
        {
            trashAmount += Time.deltaTime * 0.2f;
        }

        if (workersAmount <= 20 && workersAmount >= 15)
        {
            trashAmount += Time.deltaTime * 0.25f;
        }

        if (trashAmount >= 100)
        {
            trashAmount = 100;
            StartCoroutine(GameOver(WaysToLose.LoseForTrash));
        }

        return trashAmount;
    }

    /// <summary>
    /// Negative spirit, for example from tutorial subtractions, is raised to 0 before display.
    /// </summary>
    private float GetSpiritAmount()
    {
        if (spiritAmount <= 0)
        {
            spiritAmount = 0;
        }

        return spiritAmount;
    }

    /// <summary>
    /// The coroutine runs synchronously up to its first yield, so lose is set in the same frame and
    /// later calls do nothing. It freezes input and the day, silences all audio and waits the full
    /// game-over clip in scaled time before loading GameOver.
    /// </summary>
    private IEnumerator GameOver(WaysToLose wayToLose)
    {
        if (!lose)
        {
            OnCinematicTime(true);
            switch (wayToLose)
            {
                case WaysToLose.LoseForTrash:
                    lostCinematics[0].gameObject.SetActive(true);
                    lostCinematics[0].Play(OnCompleteLostCinematic);
                    LeanTween.move(uiGameplay.GetTutorialButtonReference(1).GetComponent<RectTransform>(), new Vector2(550, -400), 1);
                    break;
                case WaysToLose.LoseForSpirit:
                    lostCinematics[1].gameObject.SetActive(true);
                    lostCinematics[1].Play(OnCompleteLostCinematic);
                    LeanTween.move(uiGameplay.GetTutorialButtonReference(0).GetComponent<RectTransform>(), new Vector2(550, -400), 1);
                    break;
                case WaysToLose.LoseForCash:
                    lostCinematics[2].gameObject.SetActive(true);
                    lostCinematics[2].Play(OnCompleteLostCinematic);
                    LeanTween.move(uiGameplay.GetTutorialButtonReference(0).GetComponent<RectTransform>(), new Vector2(550, -400), 1);
                    break;
                default:
                    break;
            }
            playerMove.canMove = false;
            inputManager.cannotInteract = true;
            lose = true;
            dayTimeManager.continueDay = false;
            MusicManager.StopAll();
            SoundManager.StopAll();
            SoundManager.SilenceAll();
            MusicManager.PlayMusicByName("GameOver_Music");
            yield return new WaitForSeconds(MusicManager.GetAudioSourceByName("GameOver_Music").clip.length);
            SceneManager.LoadScene("GameOver");
        }
    }

    private void OnCompleteLostCinematic()
    {

    }

    #endregion
}
