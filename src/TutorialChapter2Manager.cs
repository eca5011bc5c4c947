/*
 * Runs a chapter of tutorials as a chain of numbered steps. tutorialState picks one of five
 * sub-tutorials, and tutorialID indexes the current step in that sub-tutorial's step enum.
 * UpdateCurrentSecuence sends control to the matching SetTutorial method, which casts tutorialID
 * to its enum and runs that step's setup once, such as opening a door, playing a timeline or
 * highlighting a worker. Steps advance when callbacks fire: timeline callbacks and action events,
 * the assistant's CompleteMovement, door crossings, worker collection, delayed Invoke calls, or
 * public methods called from other components. Initialized must run first to supply the scene
 * references, and CompleteSection resets tutorialID and moves to the next sub-tutorial.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class TutorialChapter2Manager : MonoBehaviour
{
    /// <summary>
    /// These public delegates are filled in by other components, and every call site uses ?.Invoke,
    /// so a step still runs with no listener attached; the step's side effects then just do not
    /// happen in those systems.
    /// </summary>
    public UnityAction CompleteTutorial;
    public UnityAction<DayTimes> ChangeTimeTutorial;
    public UnityAction<Places> CameraTransitionTime;
    /// <summary>
    /// The nullable float is passed as 5 when the camera follows a freshly sent worker and as null
    /// when it follows the happy timeline, so listeners must handle a missing value.
    /// </summary>
    public UnityAction<Transform, Places, float?> ChangeCameraTarget;
    public UnityAction CancelCameraTarget;
    public UnityAction<bool> CinematicTime;
    /// <summary>
    /// Called with an int selector and a float amount, for example (0, 10) in the spirit-bar step
    /// and (1, 99), (1, 0) and (1, 10) across the dirt steps; the meaning of each pair is up to the
    /// listener.
    /// </summary>
    public UnityAction<int, float> OnSetResourceForTutorial;
    public UnityAction TimeNunFade;
    public UnityAction TimeGastonFade;
    /// <summary>
    /// CompleteSection moves to the next sub-tutorial with tutorialState + 1, so the declaration
    /// order here is the play order; reordering or inserting a value changes which sub-tutorial
    /// follows which.
    /// </summary>
    public enum Tutorials
    {
        Harvest,
        Selling,
        CookingAndNun,
        Sweeping,
        Sickness
    }
    /// <summary>
    /// The steps index these arrays with fixed numbers: handsTutorial up to 3, highlights up to 6,
    /// cinematics up to 3 and spriteIndicators up to 4, so the inspector arrays need at least 4, 7,
    /// 4 and 5 entries, or the matching step throws IndexOutOfRangeException.
    /// </summary>
    [Header("Tutorial Elements")]
    [Tooltip("Las manos que van a aparecer en el tutorial")]
    [SerializeField]
    GameObject[] handsTutorial;
    [Tooltip("Elementos que van a resaltar")]
    [SerializeField]
    HighlightBase[] highlights;
    [Tooltip("Timelines que van a aparecer en el tutorial")]
    [SerializeField]
    TimelineInGameplay[] cinematics;
    [Tooltip("Sprites que van a mostrar los iconos guias")]
    [SerializeField]
    SpriteIndicatorComponent[] spriteIndicators;
    /// <summary>
    /// Static, so the flag belongs to the type rather than to one manager and keeps its value after
    /// this object is destroyed, for as long as the app domain lives; only the Sickness Finish step
    /// sets it.
    /// </summary>
    static bool completeSicknessTutorial;
    [Header("Current tutorial step")]
    [Tooltip("Paso actual del tutorial")]
    public Tutorials tutorialState;
    #region TutorialSteps
    HarvestTutorialStep currentHarvestStep;
    /// <summary>
    /// The numeric value of each member is the tutorialID that runs it, so order is meaningful:
    /// with 20 members, GastonTaskRequired is 0, ShowDoorInStudio is 8, AssistantMoveToVineyards is
    /// 9 and Finish is 19. Inserting a member shifts every later step by one.
    /// </summary>
    enum HarvestTutorialStep
    {
        GastonTaskRequired,
        ShowWorkerToHire,
        SetCollectorToHire,
        HireCollector,
        GastonShowsResource,
        ShowsRoom,
        AssistantAgree,
        AssistantLeaveRoom,
        ShowDoorInStudio,
        AssistantMoveToVineyards,
        ShowDoorInHallwayToVineyards,
        ShowTaskForCollector,
        ShowWorkerForTask,
        FadeToAfterSunset,
        CollectorReadyForRecollect,
        OnCollect,
        GastonHappy,
        FadeToNight,
        ChangeDayAnimation,
        Finish,
    }

    /// <summary>
    /// Same layout as the harvest steps, with the exit-castle door and a seller worker in place of
    /// the vineyard door and collector; Finish is again index 19.
    /// </summary>
    SellingTutorialStep currentSellStep;
    enum SellingTutorialStep
    {
        GastonTaskRequired,
        ShowWorkerToHire,
        SetSellerToHire,
        HireSeller,
        GastonShowsResource,
        ShowsRoom,
        AssistantAgree,
        AssistantLeaveRoom,
        ShowDoorInStudio,
        AssistantMoveToExitCastle,
        ShowDoorInHallwayToExitCastle,
        ShowTaskForSeller,
        ShowWorkerForTask,
        FadeToAfterSunset,
        SellerReadyForRecollect,
        OnCollect,
        GastonHappy,
        FadeToNight,
        ChangeDayAnimation,
        Finish,
    }

    CookAndNunTutorialStep currentCookStep;
    /// <summary>
    /// The longest sequence, with 29 members: after the chef's work it adds a nun visit, a second
    /// walk to the castle exit and three spirit-bar steps before the day ends.
    /// </summary>
    enum CookAndNunTutorialStep
    {
        GastonTaskRequired,
        ShowWorkerToHire,
        SetChefToHire,
        HireChefOne,
        GastonShowsResource,
        ShowsRoom,
        AssistantAgree,
        AssistantLeaveRoom,
        ShowDoorInStudio,
        AssistantMoveTokitchen,
        ShowDoorInHallwayToKitchen,
        ShowTaskForChefOne,
        ShowWorkerOneForTask,
        FadeToAfterSunset,
        ChefOneReadyForRecollect,
        NunComes,
        AssistantLeaveKitchen,
        ShowDoorInKitchen,
        AssistantMoveToExitCastle,
        ShowDoorInHallwayToExitCastle,
        ShowSpiritBar,
        ShowSpiritBarEmpty,
        ShowNunToDelivery,
        ShowSpiritBarFull,
        GastonHappy,
        FadeToNight,
        GastonComeHome,
        ChangeDayAnimation,
        Finish

    }

    DirtTutorialSteps currentDirtStep;
    /// <summary>
    /// Has no hiring steps; the dirt bar and an already hired worker are used instead, and Finish
    /// ends the whole chain through OnCompleteTutorial rather than CompleteSection.
    /// </summary>
    enum DirtTutorialSteps
    {
        GastonTaskRequired,
        ShowsDirty,
        CleanDirty,
        GastonShowsResource,
        ShowsRoom,
        AssistantAgree,
        AssistantLeaveRoom,
        ShowDoorStudio,
        AssistantMovesToKitchen,
        ShowDoorInHallwayToKitchen,
        ShowSecondWorkerToChangeWork,
        AssistantLeaveKitchen,
        ShowDoorKitchen,
        AssistantMoveToSweepingPoint,
        ShowSweepingTask,
        ShowWorkerToSet,
        ShowDirtBarEmpty,
        FadeToSunset,
        SetWorkerReady,
        ShowDirtBarFull,
        GastonHappy,
        FadeToNight,
        Finish
    }

    SicknessTutorialSteps currentSicknessStep;
    /// <summary>
    /// Ends at Finish right after GastonHappy, with no fade-to-night or day-change steps, and
    /// Finish calls OnCompleteTutorial.
    /// </summary>
    enum SicknessTutorialSteps
    {
        GastonTaskRequired,
        ShowWorkerToHire,
        SetNurseToHire,
        HireNurse,
        GastonShowsResource,
        ShowsRoom,
        AssistantAgree,
        AssistantLeaveRoom,
        ShowDoorInStudio,
        AssistantMoveToSicknessCare,
        ShowDoorInHallwayToSicknesscare,
        ShowTaskForNurse,
        ShowWorkerForTask,
        FadeToAfterSunset,
        NurseReadyForRecollect,
        OnCollect,
        GastonHappy,
        Finish,
    }
    #endregion

    /// <summary>
    /// Index of the current step within the active step enum; every advance path increments it by
    /// one, and CompleteSection resets it to 0 for the next sub-tutorial.
    /// </summary>
    int tutorialID;
    /// <summary>
    /// Remembers which door had OnCrossDoor attached in the last door step, so OnCrossDoor can
    /// detach from that same door when it fires.
    /// </summary>
    int currentDoorID;
    Transform assistant;
    Transform workPlaces;
    /// <summary>
    /// One-shot gate for OnRecollectWorker: a collection advances the tutorial only while this is
    /// true, and the call clears it. Later steps set it back to true to allow the next collection.
    /// </summary>
    bool canRecollect = true;
    PlayerAgentMovement player;
    GuideAI assistantGuide;
    DoorManager doors;
    CamerasManager cameraManager;
    UIGameplay uiGameplay;
    UIActionsManager uiAction;
    PickUpWorkerUI workersUISelection;
    PoolWorkers workers;
    WorkPlacesManager workPlacesManager;
    /// <summary>
    /// Gate for OnSetAssistantMap; that method advances only while this is true and clears it, so a
    /// single registered call moves the tutorial by exactly one step.
    /// </summary>
    bool assistantCallRegister;
    Material grayCameraEffect;
    DayTimeManager dayTimeManager;
    /// <summary>
    /// The worker-slot highlight found in each ShowWorkerForTask-style step; the following sunset
    /// step calls SetDisabled on it, so it must have been assigned by then.
    /// </summary>
    HighlightColor currentHighlightColor;
    /// <summary>
    /// Needs a camera tagged as main with a GrayEffect component, or this lookup throws a
    /// NullReferenceException when the object wakes.
    /// </summary>
    private void Awake()
    {
        grayCameraEffect = Camera.main.GetComponent<GrayEffect>().material;
    }
    /// <summary>
    /// Must be called once before any step runs. It stores the shared references, hands the current
    /// sub-tutorial to the guide, prepares the scene, and then runs the step at the current
    /// tutorialID, which is 0 on a fresh object.
    /// </summary>
    public void Initialized(PlayerAgentMovement player, Transform assistant, DoorManager doors, PoolWorkers workers, UIGameplay ui, UIActionsManager uiAction, Transform workPlaces, PickUpWorkerUI pickUpSettings, CamerasManager cameraManager, DayTimeManager dayTime)
    {
        this.player = player;
        this.assistant = assistant;
        this.doors = doors;
        this.workers = workers;
        this.uiAction = uiAction;
        this.workPlaces = workPlaces;
        this.cameraManager = cameraManager;
        this.dayTimeManager = dayTime;
        uiGameplay = ui;

        // The assistant transform must carry GuideAI, and workPlaces must carry WorkPlacesManager;
        // every later step dereferences these without null checks.
        assistantGuide = assistant.GetComponent<GuideAI>();
        assistantGuide.SetTutorialStep(tutorialState);

        workPlacesManager = workPlaces.GetComponent<WorkPlacesManager>();
        workersUISelection = pickUpSettings;

        // Scene preparation has to finish before the first step, because step 0 expects doors and
        // workers already disabled and the guide already initialized.
        SetForTutorial();
        UpdateCurrentSecuence();
    }

    /// <summary>
    /// Resets the scene to its tutorial state: hides the grey mask, switches the gameplay UI into
    /// tutorial mode 0, closes all doors, hides all workers, stops the assistant's follow behaviour
    /// and freezes the day clock.
    /// </summary>
    void SetForTutorial()
    {
        // A toggle of 0 switches the grey mask off, centred at (0.5, 0.5); the steps later toggle
        // it to 1 with other centres.
        SetGrayScreen(0, 0.0f, 0.5f, 0.5f);
        uiGameplay.SetForTutorial(0);
        // The assistant is deactivated, its FollowAI is disabled, and only then is it reactivated,
        // so FollowAI is already off when the object becomes active again.
        assistant.gameObject.SetActive(false);
        doors.DisableAllDoors();
        workers.DisableAllWorkers();
        assistant.GetComponent<FollowAI>().enabled = false;
        assistant.gameObject.SetActive(true);

        assistantGuide.Initialized(player);
        // continueDay is cleared here and again after each sunset or night change in the steps,
        // and only OnCompleteTutorial sets it back to true.
        dayTimeManager.InTutorial();
        dayTimeManager.continueDay = false;

    }
    #region Harvest
    /// <summary>
    /// Runs the setup of the harvest step whose index is tutorialID. Each case only prepares the
    /// scene and subscribes to whatever callback will later increment tutorialID, so no case loops
    /// or waits. Public, so other components can re-run the current harvest step directly.
    /// </summary>
    public void SetTutorialHarvest()
    {
        currentHarvestStep = (HarvestTutorialStep)tutorialID;
        print($"Entrando a paso del tutorial Harvest:{currentHarvestStep}");
        switch (currentHarvestStep)
        {
            // Opens the harvest: cinematics[0] plays with OnCompleteCinematic as its callback, and
            // its action events go to OnActionEvent, where ids 0 and 1 show sprite indicator
            // frames.
            case HarvestTutorialStep.GastonTaskRequired:
                CinematicTime?.Invoke(true);
                cinematics[0].gameObject.SetActive(true);
                cinematics[0].Play(OnCompleteCinematic);
                cinematics[0].ActionEvent += OnActionEvent;
                break;
            // Sends and shows worker 0 and points the camera at it with 5 as the optional value;
            // nothing in this case advances the step, so a later call must move to
            // SetCollectorToHire.
            case HarvestTutorialStep.ShowWorkerToHire:
                spriteIndicators[3].Show(0);
                workers.SendWorker(0);
                workers.EnableCustomWorker(0);
                ChangeCameraTarget?.Invoke(workers.GetCustomWorker(0).transform, Places.Studio, 5);
                break;
            // A tutorial hand is attached to the worker through FollowObject, and all workplaces
            // are disabled so that the player can only hire here.
            case HarvestTutorialStep.SetCollectorToHire:
                spriteIndicators[3].Hide();
                CinematicTime?.Invoke(false);
                handsTutorial[2].SetActive(true);
                handsTutorial[2].GetComponent<FollowObject>().target = workers.GetCustomWorker(0).transform;
                workPlacesManager.DisableAllWorkplaces();
                break;
            case HarvestTutorialStep.HireCollector:
                handsTutorial[2].SetActive(false);
                highlights[0].SetEnabled();
                break;
            // Resumes cinematics[0] and subscribes OnActionEvent again; in that handler, action id
            // 1 pauses the timeline and advances to ShowsRoom.
            case HarvestTutorialStep.GastonShowsResource:
                CinematicTime?.Invoke(true);
                cinematics[0].Resume();
                cinematics[0].ActionEvent += OnActionEvent;
                break;
            case HarvestTutorialStep.ShowsRoom:
                CameraTransitionTime?.Invoke(Places.Crops);
                break;
            // Resumes the paused timeline, so the flow continues through that timeline's callback.
            case HarvestTutorialStep.AssistantAgree:
                cinematics[0].Resume();
                break;
            // Ends the cinematic mode and starts the guide walking. WaitForAssistantMovement
            // attaches OnCompleteMovement, so the assistant's arrival advances to
            // ShowDoorInStudio.
            case HarvestTutorialStep.AssistantLeaveRoom:
                cinematics[1].gameObject.SetActive(false);
                highlights[0].SetDisabled();
                CinematicTime?.Invoke(false);
                assistantGuide.StartMovement();
                assistantGuide.myCurrentState = GuideAI.GuideStates.Walking;
                StartCoroutine(WaitForAssistantMovement());
                break;
            // Door steps share one pattern: enable a single door, force its icon on and
            // highlighted, attach OnCrossDoor and record its id in currentDoorID. Crossing it
            // advances one step after a 1 second delay, here from 8 to AssistantMoveToVineyards at
            // 9.
            case HarvestTutorialStep.ShowDoorInStudio:
                assistantGuide.AdvancePos();
                doors.EnableCustomDoor(9);
                doors.GetCustomDoor(9).alwaysIconOn = true;
                doors.GetCustomDoor(9).OnIsNear(true);
                doors.GetCustomDoor(9).EnabledHighlightIcon(true);
                doors.GetCustomDoor(9).CrossDoor += OnCrossDoor;
                currentDoorID = 9;
                break;
            // Starts the next walk and undoes the door 9 setup. DisableAllDoors runs before the
            // flags are reset, so the door stays closed whatever those resets do.
            case HarvestTutorialStep.AssistantMoveToVineyards:
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                doors.DisableAllDoors();
                doors.GetCustomDoor(9).alwaysIconOn = false;
                doors.GetCustomDoor(9).EnabledHighlightIcon(false);
                doors.GetCustomDoor(9).OnIsNear(false);
                break;
            case HarvestTutorialStep.ShowDoorInHallwayToVineyards:
                doors.EnableCustomDoor(2);
                doors.GetCustomDoor(2).alwaysIconOn = true;
                doors.GetCustomDoor(2).OnIsNear(true);
                doors.GetCustomDoor(2).EnabledHighlightIcon(true);
                doors.GetCustomDoor(2).CrossDoor += OnCrossDoor;
                currentDoorID = 2;
                break;
            // Closes the hallway door and opens only harvest workplace 3, with its icon forced on;
            // the guide moves on to its next position at the same time.
            case HarvestTutorialStep.ShowTaskForCollector:
                doors.DisableAllDoors();
                doors.GetCustomDoor(2).alwaysIconOn = false;
                doors.GetCustomDoor(2).EnabledHighlightIcon(false);
                doors.GetCustomDoor(2).OnIsNear(false);
                assistantGuide.AdvancePos();
                assistantGuide.StartMovement();
                workPlacesManager.EnabledCustomWorkplaces(Works.Harvest, 3);
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).alwaysIconOn = true;
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).OnIsNear(true);
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).EnabledHighlightIcon(true);
                break;
            // Highlights the first worker slot in the pick-up UI and dims the workplace icon;
            // assigning the worker is left to the player and to whoever advances the step.
            case HarvestTutorialStep.ShowWorkerForTask:
                currentHighlightColor = workersUISelection.GetCustomWorkerSlot(0).GetComponent<HighlightColor>();
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).EnabledHighlightIcon(false);
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).OnIsNear(false);
                currentHighlightColor.SetEnabled();
                break;
            // Clears the workplace icon, calls WorkBase.SetForTutorial(false, false) on worker 0,
            // removes the slot highlight, jumps the clock to sunset and keeps the day from
            // continuing.
            case HarvestTutorialStep.FadeToAfterSunset:
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).alwaysIconOn = false;
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).EnabledHighlightIcon(false);
                workPlacesManager.GetCustomWorkPlace(Works.Harvest, 3).OnIsNear(false);
                workers.GetCustomWorker(0).GetComponent<WorkBase>().SetForTutorial(false, false);
                currentHighlightColor.SetDisabled();
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                GetComponent<DayTimeManager>().continueDay = false;
                break;
            // WorkBase.SetForTutorial(true) is called on worker 0 and highlights[1] marks it; the
            // collection itself reaches OnRecollectWorker, which advances to OnCollect 2 seconds
            // later because canRecollect starts true.
            case HarvestTutorialStep.CollectorReadyForRecollect:
                workers.GetCustomWorker(0).GetComponent<WorkBase>().SetForTutorial(true);
                highlights[1].SetEnabled();
                break;
            // Hides every worker and jumps to night; canRecollect is now false after the
            // collection, so further collection calls are ignored until FadeToNight sets it again.
            case HarvestTutorialStep.OnCollect:
                workers.DisableAllWorkers();
                highlights[1].SetDisabled();
                handsTutorial[2].SetActive(false);
                ChangeTimeTutorial?.Invoke(DayTimes.Night);
                GetComponent<DayTimeManager>().continueDay = false;
                break;
            // cinematics[2] is shared by every sub-tutorial's happy scene, so its parent is moved
            // to a per-tutorial position, (0, 30, -4) here, before it is shown and played.
            case HarvestTutorialStep.GastonHappy:
                cinematics[2].transform.parent.position = new Vector3(0, 30, -4);
                CinematicTime?.Invoke(true);
                cinematics[2].gameObject.SetActive(true);
                cinematics[2].Play(OnCompleteCinematic);
                ChangeCameraTarget?.Invoke(cinematics[2].transform, Places.Crops, null);
                break;
            // Re-arms canRecollect and raises TimeGastonFade; advancing to ChangeDayAnimation
            // depends on an outside call.
            case HarvestTutorialStep.FadeToNight:
                cinematics[2].gameObject.SetActive(false);
                CinematicTime?.Invoke(false);
                canRecollect = true;
                TimeGastonFade?.Invoke();
                break;
            // The day-change animation gets AdvanceTutorialProgress as its callback, which moves
            // on to Finish.
            case HarvestTutorialStep.ChangeDayAnimation:
                uiGameplay.SetAnimationChangingDay(true, AdvanceTutorialProgress);
                break;
            // CompleteSection resets tutorialID and starts the Selling sub-tutorial at its first
            // step.
            case HarvestTutorialStep.Finish:
                CompleteSection();
                break;
            // Reached when tutorialID has passed the last member, for example 20 here, since the
            // cast accepts any int.
            default:
                Debug.LogError($"Parte del tutorial no reconocida:{currentHarvestStep}");
                break;
        }
    } 
    #endregion
    #region Sell
    /// <summary>
    /// Mirrors the harvest steps with worker 1, door 3 and selling workplace 2, but the seller's
    /// resource scene uses its own timeline, cinematics[1], instead of resuming cinematics[0].
    /// </summary>
    private void SetTutorialSell()
    {
        currentSellStep = (SellingTutorialStep)tutorialID;
        print($"Entrando a paso del tutorial Sell:{currentSellStep}");
        switch (currentSellStep)
        {
            case SellingTutorialStep.GastonTaskRequired:
                CinematicTime?.Invoke(true);
                cinematics[0].gameObject.SetActive(true);
                cinematics[0].Play(OnCompleteCinematic);
                cinematics[0].ActionEvent += OnActionEvent;
                break;
            case SellingTutorialStep.ShowWorkerToHire:
                cinematics[0].gameObject.SetActive(false);
                spriteIndicators[4].Show(0);
                workers.SendWorker(1);
                workers.EnableCustomWorker(1);
                ChangeCameraTarget?.Invoke(workers.GetCustomWorker(1).transform, Places.Studio, 5);
                break;
            case SellingTutorialStep.SetSellerToHire:
                CinematicTime?.Invoke(false);
                spriteIndicators[4].Hide();
                handsTutorial[2].SetActive(true);
                handsTutorial[2].GetComponent<FollowObject>().target = workers.GetCustomWorker(1).transform;
                workPlacesManager.DisableAllWorkplaces();
                // Besides disabling all workplaces, SetActiveAllWorkplaces(false, Works.Selling)
                // is also called for the selling ones before the one used here is re-enabled.
                workPlacesManager.SetActiveAllWorkplaces(false, Works.Selling);
                break;
            case SellingTutorialStep.HireSeller:
                handsTutorial[2].SetActive(false);
                highlights[0].SetEnabled();
                break;
            case SellingTutorialStep.GastonShowsResource:
                CinematicTime?.Invoke(true);
                cinematics[1].gameObject.SetActive(true);
                cinematics[1].Play(OnCompleteCinematic);
                cinematics[1].ActionEvent += OnActionEvent;

                break;
            case SellingTutorialStep.ShowsRoom:
                CameraTransitionTime?.Invoke(Places.CastleEntrance);
                break;
            case SellingTutorialStep.AssistantAgree:
                cinematics[1].Resume();
                break;
            case SellingTutorialStep.AssistantLeaveRoom:
                CinematicTime?.Invoke(false);
                cinematics[1].gameObject.SetActive(false);
                highlights[0].SetDisabled();
                assistantGuide.StartMovement();
                assistantGuide.myCurrentState = GuideAI.GuideStates.Walking;
                StartCoroutine(WaitForAssistantMovement());
                break;
            case SellingTutorialStep.ShowDoorInStudio:
                assistantGuide.AdvancePos();
                doors.EnableCustomDoor(9);
                doors.GetCustomDoor(9).alwaysIconOn = true;
                doors.GetCustomDoor(9).OnIsNear(true);
                doors.GetCustomDoor(9).EnabledHighlightIcon(true);
                doors.GetCustomDoor(9).CrossDoor += OnCrossDoor;
                currentDoorID = 9;
                break;
            case SellingTutorialStep.AssistantMoveToExitCastle:
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                doors.DisableAllDoors();
                doors.GetCustomDoor(9).alwaysIconOn = false;
                doors.GetCustomDoor(9).EnabledHighlightIcon(false);
                doors.GetCustomDoor(9).OnIsNear(false);
                break;
            case SellingTutorialStep.ShowDoorInHallwayToExitCastle:
                doors.EnableCustomDoor(3);
                doors.GetCustomDoor(3).alwaysIconOn = true;
                doors.GetCustomDoor(3).OnIsNear(true);
                doors.GetCustomDoor(3).EnabledHighlightIcon(true);
                doors.GetCustomDoor(3).CrossDoor += OnCrossDoor;
                currentDoorID = 3;
                break;
            case SellingTutorialStep.ShowTaskForSeller:
                doors.DisableAllDoors();
                doors.GetCustomDoor(3).alwaysIconOn = false;
                doors.GetCustomDoor(3).EnabledHighlightIcon(false);
                doors.GetCustomDoor(3).OnIsNear(false);
                assistantGuide.AdvancePos();
                assistantGuide.StartMovement();
                workPlacesManager.EnabledCustomWorkplaces(Works.Selling, 2);
                workPlacesManager.GetCustomWorkPlace(Works.Selling, 2).alwaysIconOn = true;
                workPlacesManager.GetCustomWorkPlace(Works.Selling, 2).OnIsNear(true);
                workPlacesManager.GetCustomWorkPlace(Works.Selling, 2).EnabledHighlightIcon(true);
                break;
            case SellingTutorialStep.ShowWorkerForTask:
                currentHighlightColor = workersUISelection.GetCustomWorkerSlot(0).GetComponent<HighlightColor>();
                workPlacesManager.GetCustomWorkPlace(Works.Selling, 2).EnabledHighlightIcon(false);
                currentHighlightColor.SetEnabled();
                break;
            case SellingTutorialStep.FadeToAfterSunset:
                workPlacesManager.GetCustomWorkPlace(Works.Selling, 2).alwaysIconOn = false;
                workPlacesManager.GetCustomWorkPlace(Works.Selling, 2).OnIsNear(false);
                workers.GetCustomWorker(1).GetComponent<WorkBase>().SetForTutorial(false, false);
                currentHighlightColor.SetDisabled();
                handsTutorial[3].SetActive(false);
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                GetComponent<DayTimeManager>().continueDay = false;
                break;
            case SellingTutorialStep.SellerReadyForRecollect:
                // Unlike the harvest version, SetForTutorial on the seller also receives selling
                // workplace 2.
                workers.GetCustomWorker(1).GetComponent<WorkBase>().SetForTutorial(true, false, workPlacesManager.GetCustomWorkPlace(Works.Selling, 2));
                highlights[2].SetEnabled();
                break;
            case SellingTutorialStep.OnCollect:
                workers.DisableAllWorkers();
                highlights[2].SetDisabled();
                ChangeTimeTutorial?.Invoke(DayTimes.Night);
                GetComponent<DayTimeManager>().continueDay = false;
                break;
            case SellingTutorialStep.GastonHappy:
                // Places the shared happy timeline at (0, -30, -4) for the castle entrance before
                // playing it.
                cinematics[2].transform.parent.position = new Vector3(0, -30, -4);
                CinematicTime?.Invoke(true);
                cinematics[2].gameObject.SetActive(true);
                cinematics[2].Play(OnCompleteCinematic);
                ChangeCameraTarget?.Invoke(cinematics[2].transform, Places.CastleEntrance, null);
                break;
            case SellingTutorialStep.FadeToNight:
                CinematicTime?.Invoke(false);
                cinematics[2].gameObject.SetActive(false);
                canRecollect = true;
                TimeGastonFade?.Invoke();
                break;
            case SellingTutorialStep.ChangeDayAnimation:
                uiGameplay.SetAnimationChangingDay(true, AdvanceTutorialProgress);
                break;
            case SellingTutorialStep.Finish:
                CompleteSection();
                break;
            default:
                Debug.LogError($"Parte del tutorial no reconocida:{currentSellStep}");
                break;
        }
    }
    #endregion
    #region Cook and nun
    /// <summary>
    /// Cook-and-nun sequence: the chef is worker 2 at collect-basket workplace 1. After collection
    /// the assistant leads through kitchen door 8 and exit door 3, then three timed spirit-bar
    /// steps use the grey mask and freeze the player before the happy scene.
    /// </summary>
    public void SetTutorialCookAndNun()
    {
        currentCookStep = (CookAndNunTutorialStep)tutorialID;
        print($"Entrando a paso del tutorial Cook:{currentCookStep}");
        switch (currentCookStep)
        {
            case CookAndNunTutorialStep.GastonTaskRequired:
                CinematicTime?.Invoke(true);
                cinematics[0].gameObject.SetActive(true);
                cinematics[0].Play(OnCompleteCinematic);
                cinematics[0].ActionEvent += OnActionEvent;
                break;
            case CookAndNunTutorialStep.ShowWorkerToHire:
                cinematics[0].gameObject.SetActive(false);
                spriteIndicators[4].Show(0);
                workers.SendWorker(2);
                workers.EnableCustomWorker(2);
                ChangeCameraTarget?.Invoke(workers.GetCustomWorker(2).transform, Places.Studio, 5);
                break;
            case CookAndNunTutorialStep.SetChefToHire:
                CinematicTime?.Invoke(false);
                handsTutorial[2].SetActive(true);
                handsTutorial[2].GetComponent<FollowObject>().target = workers.GetCustomWorker(2).transform;
                workPlacesManager.DisableAllWorkplaces();
                break;
            case CookAndNunTutorialStep.HireChefOne:
                handsTutorial[2].SetActive(false);
                highlights[0].SetEnabled();
                break;
            case CookAndNunTutorialStep.GastonShowsResource:
                CinematicTime?.Invoke(true);
                cinematics[1].gameObject.SetActive(true);
                cinematics[1].Play(OnCompleteCinematic);
                cinematics[1].ActionEvent += OnActionEvent;
                break;
            case CookAndNunTutorialStep.ShowsRoom:
                CameraTransitionTime?.Invoke(Places.Kitchen);
                break;
            case CookAndNunTutorialStep.AssistantAgree:
                cinematics[1].Resume();
                break;
            case CookAndNunTutorialStep.AssistantLeaveRoom:
                CinematicTime?.Invoke(false);
                cinematics[1].gameObject.SetActive(false);
                highlights[0].SetDisabled();
                assistantGuide.StartMovement();
                assistantGuide.myCurrentState = GuideAI.GuideStates.Walking;
                StartCoroutine(WaitForAssistantMovement());
                break;
            case CookAndNunTutorialStep.ShowDoorInStudio:
                assistantGuide.AdvancePos();
                doors.EnableCustomDoor(9);
                doors.GetCustomDoor(9).alwaysIconOn = true;
                doors.GetCustomDoor(9).OnIsNear(true);
                doors.GetCustomDoor(9).EnabledHighlightIcon(true);
                doors.GetCustomDoor(9).CrossDoor += OnCrossDoor;
                currentDoorID = 9;
                break;
            case CookAndNunTutorialStep.AssistantMoveTokitchen:
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                doors.DisableAllDoors();
                doors.GetCustomDoor(9).alwaysIconOn = false;
                doors.GetCustomDoor(9).EnabledHighlightIcon(false);
                doors.GetCustomDoor(9).OnIsNear(false);
                break;
            case CookAndNunTutorialStep.ShowDoorInHallwayToKitchen:
                doors.EnableCustomDoor(4);
                doors.GetCustomDoor(4).alwaysIconOn = true;
                doors.GetCustomDoor(4).OnIsNear(true);
                doors.GetCustomDoor(4).EnabledHighlightIcon(true);
                doors.GetCustomDoor(4).CrossDoor += OnCrossDoor;
                currentDoorID = 4;
                break;
            case CookAndNunTutorialStep.ShowTaskForChefOne:
                doors.DisableAllDoors();
                doors.GetCustomDoor(4).alwaysIconOn = false;
                doors.GetCustomDoor(4).EnabledHighlightIcon(false);
                doors.GetCustomDoor(4).OnIsNear(false);
                assistantGuide.AdvancePos();
                workPlacesManager.EnabledCustomWorkplaces(Works.CollectBasket, 1);
                workPlacesManager.GetCustomWorkPlace(Works.CollectBasket, 1).alwaysIconOn = true;
                workPlacesManager.GetCustomWorkPlace(Works.CollectBasket, 1).OnIsNear(true);
                workPlacesManager.GetCustomWorkPlace(Works.CollectBasket, 1).EnabledHighlightIcon(true);
                break;
            case CookAndNunTutorialStep.ShowWorkerOneForTask:
                workPlacesManager.GetCustomWorkPlace(Works.CollectBasket, 1).EnabledHighlightIcon(false);
                currentHighlightColor =workersUISelection.GetCustomWorkerSlot(0).GetComponent<HighlightColor>();
                currentHighlightColor.SetEnabled();
                break;
            case CookAndNunTutorialStep.FadeToAfterSunset:
                workPlacesManager.GetCustomWorkPlace(Works.CollectBasket, 1).alwaysIconOn = false;
                workPlacesManager.GetCustomWorkPlace(Works.CollectBasket, 1).OnIsNear(false);
                workers.GetCustomWorker(2).GetComponent<WorkBase>().SetForTutorial(false, false);
                // The guide starts moving here without WaitForAssistantMovement, so its arrival
                // does not advance the tutorial.
                assistantGuide.StartMovement();
                currentHighlightColor.SetDisabled();
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                GetComponent<DayTimeManager>().continueDay = false;
                break;
            // Disables all workers and workplaces, then re-enables worker 2 alone, so only the
            // chef stays visible for collection under highlights[3].
            case CookAndNunTutorialStep.ChefOneReadyForRecollect:
                workPlacesManager.DisableAllWorkplaces();
                workers.GetCustomWorker(2).GetComponent<WorkBase>().SetForTutorial(true);
                workers.DisableAllWorkers();
                workers.EnableCustomWorker(2);
                highlights[3].SetEnabled();
                break;
            // Re-arms canRecollect right after the collection and raises TimeNunFade; the next
            // advance depends on an outside call.
            case CookAndNunTutorialStep.NunComes:
                highlights[3].SetDisabled();
                workers.DisableAllWorkers();

                canRecollect = true;
                TimeNunFade?.Invoke();
                break;
            // This step and the next each call AdvancePos once, so the guide is two positions
            // further on before door 8 opens.
            case CookAndNunTutorialStep.AssistantLeaveKitchen:
                assistantGuide.AdvancePos();
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                break;
            case CookAndNunTutorialStep.ShowDoorInKitchen:
                assistantGuide.AdvancePos();
                doors.EnableCustomDoor(8);
                doors.GetCustomDoor(8).alwaysIconOn = true;
                doors.GetCustomDoor(8).OnIsNear(true);
                doors.GetCustomDoor(8).EnabledHighlightIcon(true);
                doors.GetCustomDoor(8).CrossDoor += OnCrossDoor;
                currentDoorID = 8;
                break;
            case CookAndNunTutorialStep.AssistantMoveToExitCastle:

                doors.DisableAllDoors();
                doors.GetCustomDoor(8).alwaysIconOn = false;
                doors.GetCustomDoor(8).EnabledHighlightIcon(false);
                doors.GetCustomDoor(8).OnIsNear(false);
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                break;
            case CookAndNunTutorialStep.ShowDoorInHallwayToExitCastle:
                doors.EnableCustomDoor(3);
                doors.GetCustomDoor(3).alwaysIconOn = true;
                doors.GetCustomDoor(3).OnIsNear(true);
                doors.GetCustomDoor(3).EnabledHighlightIcon(true);
                doors.GetCustomDoor(3).CrossDoor += OnCrossDoor;
                currentDoorID = 3;
                workPlacesManager.DisableAllWorkplaces();
                break;
            // Closes the exit door and, after 1 second, runs ShowSpiritBarEmpty with no player
            // input.
            case CookAndNunTutorialStep.ShowSpiritBar:
                doors.DisableAllDoors();
                doors.GetCustomDoor(3).alwaysIconOn = false;
                doors.GetCustomDoor(3).EnabledHighlightIcon(false);
                doors.GetCustomDoor(3).OnIsNear(false);
                AdvanceWithDelay(1.0f);
                break;
            // Sets resource 0 to 10, switches the UI to tutorial mode 1, freezes the player and
            // turns the grey mask on at (0.16, 0.86). After 2 seconds it moves to
            // ShowNunToDelivery.
            case CookAndNunTutorialStep.ShowSpiritBarEmpty:
                assistantGuide.AdvancePos();
                assistantGuide.StartMovement();
                OnSetResourceForTutorial?.Invoke(0, 10);
                handsTutorial[1].SetActive(false);
                uiGameplay.SetForTutorial(1);
                player.canMove = false;
                SetGrayScreen(1.0f, 0.0f, 0.16f, 0.86f);
                AdvanceWithDelay(2.0f);
                break;
            // Gives movement back and hides the mask; highlights[4] marks what comes next, and the
            // advance from here is left to an outside call.
            case CookAndNunTutorialStep.ShowNunToDelivery:
                player.canMove = true;
                SetGrayScreen(0, 0.0f, 0.5f, 0.5f);
                highlights[4].SetEnabled();
                break;
            case CookAndNunTutorialStep.ShowSpiritBarFull:
                player.canMove = false;
                highlights[4].SetDisabled();
                SetGrayScreen(1.0f, 0.0f, 0.16f, 0.86f);
                // Invoke of AdvanceTutorialProgress increments tutorialID only when the 2 seconds
                // end, while AdvanceWithDelay increments at once and delays only the step setup.
                Invoke(nameof(AdvanceTutorialProgress), 2f);
                break;


            // The mask is turned off with a new centre of (0.26, 0.86), and the happy timeline is
            // placed at the castle entrance like the selling one.
            case CookAndNunTutorialStep.GastonHappy:
                SetGrayScreen(0, 0.0f, 0.26f, 0.86f);

                cinematics[2].transform.parent.position = new Vector3(0, -30, -4);
                CinematicTime?.Invoke(true);
                cinematics[2].gameObject.SetActive(true);
                cinematics[2].Play(OnCompleteCinematic);
                ChangeCameraTarget?.Invoke(cinematics[2].transform, Places.CastleEntrance, null);
                break;
            // Keeps cinematic mode on, hides workers, jumps to night and re-arms canRecollect; the
            // move to GastonComeHome depends on an outside call.
            case CookAndNunTutorialStep.FadeToNight:
                cinematics[2].gameObject.SetActive(false);
                CinematicTime?.Invoke(true);
                workers.DisableAllWorkers();
                ChangeTimeTutorial?.Invoke(DayTimes.Night);
                GetComponent<DayTimeManager>().continueDay = false;
                canRecollect = true;


                break;
            case CookAndNunTutorialStep.GastonComeHome:
                TimeGastonFade?.Invoke();
                break;
            case CookAndNunTutorialStep.ChangeDayAnimation:
                uiGameplay.SetAnimationChangingDay(true, AdvanceTutorialProgress);
                break;
            case CookAndNunTutorialStep.Finish:
                CompleteSection();
                break;
            default:
                Debug.LogError($"Parte del tutorial no reconocida:{currentCookStep}");
                break;
        }
    }
    #endregion
    #region Clean Dirty
    /// <summary>
    /// Sweeping sequence: cinematics[3] introduces the dirt bar, the assistant leads through doors
    /// 9, 4 and 8 to housekeeping workplace 2, and worker 2 is reused. The switch has no default,
    /// so an out-of-range tutorialID does nothing here.
    /// </summary>
    private void SetTutorialDirty()
    {
        currentDirtStep = (DirtTutorialSteps)tutorialID;
        print($"Entrando a paso del tutorial Dirt:{currentDirtStep}");
        switch (currentDirtStep)
        {
            case DirtTutorialSteps.GastonTaskRequired:
                CinematicTime?.Invoke(true);
                cinematics[3].gameObject.SetActive(true);
                cinematics[3].Play(OnCompleteCinematic);
                cinematics[3].ActionEvent += OnActionEvent;
                break;
            case DirtTutorialSteps.ShowsDirty:
                // Fills resource 1 to 99 and moves tutorial button 2 to (550, -400) over 1 second;
                // after 3 seconds CleanDirty runs and empties the same resource.
                OnSetResourceForTutorial?.Invoke(1, 99);
                LeanTween.move(uiGameplay.GetTutorialButtonReference(2).GetComponent<RectTransform>(), new Vector2(550, -400), 1.0f);
                AdvanceWithDelay(3f);
                break;
            // cinematics[3] was paused by action id 0 in OnActionEvent, and resuming it here lets
            // its own callback advance to GastonShowsResource.
            case DirtTutorialSteps.CleanDirty:
                OnSetResourceForTutorial?.Invoke(1, 0);
                cinematics[3].Resume();
                break;
            case DirtTutorialSteps.GastonShowsResource:
                // Moves button 2 back to (98, 0), sets resource 1 to 10, closes the dirt timeline
                // and starts cinematics[1] as the resource scene.
                LeanTween.move(uiGameplay.GetTutorialButtonReference(2).GetComponent<RectTransform>(), new Vector2(98, 0), 1.0f);
                cinematics[3].gameObject.SetActive(false);
                OnSetResourceForTutorial?.Invoke(1, 10);
                cinematics[1].gameObject.SetActive(true);
                cinematics[1].Play(OnCompleteCinematic);
                cinematics[1].ActionEvent += OnActionEvent;
                break;
            case DirtTutorialSteps.ShowsRoom:
                CameraTransitionTime?.Invoke(Places.Hallway);
                break;
            case DirtTutorialSteps.AssistantAgree:
                cinematics[1].Resume();
                break;
            case DirtTutorialSteps.AssistantLeaveRoom:
                cinematics[1].gameObject.SetActive(false);
                CinematicTime?.Invoke(false);
                assistantGuide.StartMovement();
                assistantGuide.myCurrentState = GuideAI.GuideStates.Walking;
                StartCoroutine(WaitForAssistantMovement());
                workPlacesManager.DisableAllWorkplaces();
                break;
            case DirtTutorialSteps.ShowDoorStudio:
                assistantGuide.AdvancePos();
                doors.EnableCustomDoor(9);
                doors.GetCustomDoor(9).alwaysIconOn = true;
                doors.GetCustomDoor(9).OnIsNear(true);
                doors.GetCustomDoor(9).EnabledHighlightIcon(true);
                doors.GetCustomDoor(9).CrossDoor += OnCrossDoor;
                currentDoorID = 9;
                break;
            case DirtTutorialSteps.AssistantMovesToKitchen:
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                doors.DisableAllDoors();
                doors.GetCustomDoor(9).alwaysIconOn = false;
                doors.GetCustomDoor(9).EnabledHighlightIcon(false);
                doors.GetCustomDoor(9).OnIsNear(false);
                break;
            case DirtTutorialSteps.ShowDoorInHallwayToKitchen:
                assistantGuide.AdvancePos();
                doors.EnableCustomDoor(4);
                doors.GetCustomDoor(4).alwaysIconOn = true;
                doors.GetCustomDoor(4).OnIsNear(true);
                doors.GetCustomDoor(4).EnabledHighlightIcon(true);
                doors.GetCustomDoor(4).CrossDoor += OnCrossDoor;
                currentDoorID = 4;
                break;
            // Shows only worker 2 and highlights it through highlights[5]; the second argument of
            // EnableCustomWorker is passed only here.
            case DirtTutorialSteps.ShowSecondWorkerToChangeWork:
                doors.DisableAllDoors();
                doors.GetCustomDoor(4).alwaysIconOn = false;
                doors.GetCustomDoor(4).EnabledHighlightIcon(false);
                doors.GetCustomDoor(4).OnIsNear(false);
                workers.DisableAllWorkers();
                workers.EnableCustomWorker(2, true);
                highlights[5].SetEnabled();
                break;
            // Advances to ShowDoorKitchen after 1 second, so the kitchen door opens without
            // waiting for the assistant.
            case DirtTutorialSteps.AssistantLeaveKitchen:
                highlights[5].SetDisabled();
                workPlacesManager.DisableAllWorkplaces();
                assistantGuide.AdvancePos();
                AdvanceWithDelay(1f);
                break;
            case DirtTutorialSteps.ShowDoorKitchen:
                doors.EnableCustomDoor(8);
                doors.GetCustomDoor(8).alwaysIconOn = true;
                doors.GetCustomDoor(8).OnIsNear(true);
                doors.GetCustomDoor(8).EnabledHighlightIcon(true);
                doors.GetCustomDoor(8).CrossDoor += OnCrossDoor;
                currentDoorID = 8;
                workPlacesManager.DisableAllWorkplaces();
                break;
            case DirtTutorialSteps.AssistantMoveToSweepingPoint:
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                break;
            case DirtTutorialSteps.ShowSweepingTask:
                workPlacesManager.EnabledCustomWorkplaces(Works.HouseKeeping, 2);
                workPlacesManager.GetCustomWorkPlace(Works.HouseKeeping, 2).alwaysIconOn = true;
                workPlacesManager.GetCustomWorkPlace(Works.HouseKeeping, 2).OnIsNear(true);
                workPlacesManager.GetCustomWorkPlace(Works.HouseKeeping, 2).EnabledHighlightIcon(true);
                break;
            case DirtTutorialSteps.ShowWorkerToSet:
                currentHighlightColor = workersUISelection.GetCustomWorkerSlot(0).GetComponent<HighlightColor>();
                workPlacesManager.GetCustomWorkPlace(Works.HouseKeeping, 2).EnabledHighlightIcon(false);
                currentHighlightColor.SetEnabled();
                break;
            // Freezes the player, switches the UI to tutorial mode 3 and shows the grey mask at
            // (0.26, 0.86); 4 seconds later AdvanceTutorialProgress moves to FadeToSunset.
            case DirtTutorialSteps.ShowDirtBarEmpty:
                workPlacesManager.GetCustomWorkPlace(Works.HouseKeeping, 2).alwaysIconOn = false;
                workPlacesManager.GetCustomWorkPlace(Works.HouseKeeping, 2).OnIsNear(false);
                player.canMove = false;
                uiGameplay.SetForTutorial(3);
                SetGrayScreen(1.0f, 0.0f, 0.26f, 0.86f);
                Invoke(nameof(AdvanceTutorialProgress), 4.0f);
                break;
            case DirtTutorialSteps.FadeToSunset:
                SetGrayScreen(0, 0.0f, 0.16f, 0.86f);
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                GetComponent<DayTimeManager>().continueDay = false;
                workPlacesManager.GetCustomWorkPlace(Works.HouseKeeping, 2).alwaysIconOn = false;
                break;
            // Like the chef collection, only worker 2 is shown and highlighted; canRecollect is
            // false at this point from the earlier collection, so OnRecollectWorker ignores calls
            // until ShowDirtBarFull re-arms it.
            case DirtTutorialSteps.SetWorkerReady:
                SetGrayScreen(0, 0.0f, 0.26f, 0.86f);
                workPlacesManager.DisableAllWorkplaces();
                workers.GetCustomWorker(2).GetComponent<WorkBase>().SetForTutorial(true);
                workers.EnableCustomWorker(2);
                highlights[3].SetEnabled();
                break;
            // Freezes the player and shows the mask again; 3.5 seconds later the happy scene
            // starts.
            case DirtTutorialSteps.ShowDirtBarFull:
                highlights[3].SetDisabled();
                canRecollect = true;

                player.canMove = false;
                SetGrayScreen(1.0f, 0.0f, 0.26f, 0.86f);
                AdvanceWithDelay(3.5f);
                break;

            case DirtTutorialSteps.GastonHappy:
                SetGrayScreen(0, 0.0f, 0.26f, 0.86f);
                cinematics[2].transform.parent.position = new Vector3(0, 0, -4);
                CinematicTime?.Invoke(true);
                cinematics[2].gameObject.SetActive(true);
                cinematics[2].Play(OnCompleteCinematic);
                ChangeCameraTarget?.Invoke(cinematics[2].transform, Places.Hallway, null);
                break;
            case DirtTutorialSteps.FadeToNight:
                CinematicTime?.Invoke(false);
                cinematics[2].gameObject.SetActive(false);
                SetGrayScreen(0, 0.0f, 0.5f, 0.5f);
                ChangeTimeTutorial?.Invoke(DayTimes.Night);
                GetComponent<DayTimeManager>().continueDay = false;

                break;

            // Ends the chain from the sweeping steps; tutorialState is not advanced here, unlike
            // the steps that end with CompleteSection.
            case DirtTutorialSteps.Finish:
                OnCompleteTutorial();
                break;
        }
    }
    #endregion
    #region Sickness
    /// <summary>
    /// Sickness sequence: it reuses worker 0, opens door 9 and then door 1 to sickness-care
    /// workplace 1, and highlights[6] marks the nurse during collection.
    /// </summary>
    private void SetTutorialSickness()
    {
        currentSicknessStep = (SicknessTutorialSteps)tutorialID;
        print($"Entrando a paso del tutorial Harvest:{currentSicknessStep}");
        switch (currentSicknessStep)
        {
            case SicknessTutorialSteps.GastonTaskRequired:
                CinematicTime?.Invoke(true);
                cinematics[0].gameObject.SetActive(true);
                cinematics[0].Play(OnCompleteCinematic);
                cinematics[0].ActionEvent += OnActionEvent;
                break;
            case SicknessTutorialSteps.ShowWorkerToHire:
                cinematics[0].gameObject.SetActive(false);
                spriteIndicators[3].Show(0);
                workers.SendWorker(0);
                workers.EnableCustomWorker(0);
                ChangeCameraTarget?.Invoke(workers.GetCustomWorker(0).transform, Places.Studio, 5);
                break;
            case SicknessTutorialSteps.SetNurseToHire:
                CinematicTime?.Invoke(false);
                spriteIndicators[3].Hide();
                handsTutorial[2].SetActive(true);
                handsTutorial[2].GetComponent<FollowObject>().target = workers.GetCustomWorker(0).transform;
                workPlacesManager.DisableAllWorkplaces();
                break;
            case SicknessTutorialSteps.HireNurse:
                handsTutorial[2].SetActive(false);
                highlights[0].SetEnabled();
                break;
            case SicknessTutorialSteps.GastonShowsResource:
                CinematicTime?.Invoke(true);
                cinematics[1].gameObject.SetActive(true);
                cinematics[1].Play(OnCompleteCinematic);
                cinematics[1].ActionEvent += OnActionEvent;
                break;
            case SicknessTutorialSteps.ShowsRoom:
                CameraTransitionTime?.Invoke(Places.SickRooms);
                break;
            case SicknessTutorialSteps.AssistantAgree:
                cinematics[1].Resume();
                break;
            case SicknessTutorialSteps.AssistantLeaveRoom:
                CinematicTime?.Invoke(false);
                cinematics[1].gameObject.SetActive(false);
                highlights[0].SetDisabled();
                CinematicTime?.Invoke(false);
                assistantGuide.StartMovement();
                assistantGuide.myCurrentState = GuideAI.GuideStates.Walking;
                StartCoroutine(WaitForAssistantMovement());
                break;
            case SicknessTutorialSteps.ShowDoorInStudio:
                assistantGuide.AdvancePos();
                doors.EnableCustomDoor(9);
                doors.GetCustomDoor(9).alwaysIconOn = true;
                doors.GetCustomDoor(9).OnIsNear(true);
                doors.GetCustomDoor(9).EnabledHighlightIcon(true);
                doors.GetCustomDoor(9).CrossDoor += OnCrossDoor;
                currentDoorID = 9;
                break;
            case SicknessTutorialSteps.AssistantMoveToSicknessCare:
                assistantGuide.StartMovement();
                StartCoroutine(WaitForAssistantMovement());
                doors.DisableAllDoors();
                doors.GetCustomDoor(9).alwaysIconOn = false;
                doors.GetCustomDoor(9).EnabledHighlightIcon(false);
                doors.GetCustomDoor(9).OnIsNear(false);
                break;
            case SicknessTutorialSteps.ShowDoorInHallwayToSicknesscare:
                doors.EnableCustomDoor(1);
                doors.GetCustomDoor(1).alwaysIconOn = true;
                doors.GetCustomDoor(1).OnIsNear(true);
                doors.GetCustomDoor(1).EnabledHighlightIcon(true);
                doors.GetCustomDoor(1).CrossDoor += OnCrossDoor;
                currentDoorID = 1;
                break;
            case SicknessTutorialSteps.ShowTaskForNurse:
                doors.DisableAllDoors();
                doors.GetCustomDoor(1).alwaysIconOn = false;
                doors.GetCustomDoor(1).EnabledHighlightIcon(false);
                doors.GetCustomDoor(1).OnIsNear(false);
                assistantGuide.AdvancePos();
                assistantGuide.StartMovement();
                workPlacesManager.EnabledCustomWorkplaces(Works.SicknessCare, 1);
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).alwaysIconOn = true;
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).OnIsNear(true);
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).EnabledHighlightIcon(true);
                break;
            case SicknessTutorialSteps.ShowWorkerForTask:
                currentHighlightColor= workersUISelection.GetCustomWorkerSlot(0).GetComponent<HighlightColor>();
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).EnabledHighlightIcon(false);
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).OnIsNear(false);
                currentHighlightColor.SetEnabled();
                break;
            case SicknessTutorialSteps.FadeToAfterSunset:
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).alwaysIconOn = false;
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).EnabledHighlightIcon(false);
                workPlacesManager.GetCustomWorkPlace(Works.SicknessCare, 1).OnIsNear(false);
                workers.GetCustomWorker(0).GetComponent<WorkBase>().SetForTutorial(false, false);
                currentHighlightColor.SetDisabled();
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                GetComponent<DayTimeManager>().continueDay = false;
                break;
            case SicknessTutorialSteps.NurseReadyForRecollect:
                workers.GetCustomWorker(0).GetComponent<WorkBase>().SetForTutorial(true);
                highlights[6].SetEnabled();
                break;
            case SicknessTutorialSteps.OnCollect:
                workers.DisableAllWorkers();
                highlights[6].SetDisabled();
                ChangeTimeTutorial?.Invoke(DayTimes.Night);
                GetComponent<DayTimeManager>().continueDay = false;
                break;
            case SicknessTutorialSteps.GastonHappy:
                // Places the shared happy timeline at (-65, 0, -4), next to the sick rooms.
                cinematics[2].transform.parent.position = new Vector3(-65, 0, -4);
                CinematicTime?.Invoke(true);
                cinematics[2].gameObject.SetActive(true);
                cinematics[2].Play(OnCompleteCinematic);
                ChangeCameraTarget?.Invoke(cinematics[2].transform, Places.SickRooms, null);
                break;
            // Finishes the chain and then sets the static flag that
            // CheckForCompleteSicknessTutorial reports.
            case SicknessTutorialSteps.Finish:
                OnCompleteTutorial();
                completeSicknessTutorial = true;
                break;
            default:
                Debug.LogError($"Parte del tutorial no reconocida:{currentSicknessStep}");
                break;
        }
    }
    #endregion

    /// <summary>
    /// Single dispatch point for every advance path; it only reads tutorialState, and each
    /// SetTutorial method reads tutorialID, so both must be updated before it is called. A
    /// tutorialState beyond Sickness falls through and runs nothing.
    /// </summary>
    void UpdateCurrentSecuence()
    {
        switch (tutorialState)
        {
            case Tutorials.Harvest:
                SetTutorialHarvest();
                break;
            case Tutorials.Selling:
                SetTutorialSell();
                break;
            case Tutorials.CookingAndNun:
                SetTutorialCookAndNun();
                break;
            case Tutorials.Sweeping:
                SetTutorialDirty();
                break;
            case Tutorials.Sickness:
                SetTutorialSickness();
                break;
            default:
                break;
        }
    }
    #region CheckFinalTutorial
    /// <summary>
    /// Reports the static flag, so the result stays true for any later manager instance once one
    /// manager has finished the sickness steps.
    /// </summary>
    public bool CheckForCompleteSicknessTutorial()
    {
        return completeSicknessTutorial;
    }

    /// <summary>
    /// Receives numbered action events from the subscribed timelines and reacts only in the two
    /// cinematic steps of each sub-tutorial. In the task step, ids show sprite indicator frames; in
    /// the resource step, id 1 pauses the timeline and advances to ShowsRoom. Any other step or id
    /// is ignored.
    /// </summary>
    void OnActionEvent(int id)
    {
        switch (tutorialState)
        {
            case Tutorials.Harvest:
                switch (currentHarvestStep)
                {
                    case HarvestTutorialStep.GastonTaskRequired:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[0].Show(0, 2);
                                break;
                            case 1:
                                spriteIndicators[0].Show(1, 2);
                                break;
                            default:
                                break;
                        }
                        break;
                    case HarvestTutorialStep.GastonShowsResource:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[0].Show(0, 2);
                                break;
                            case 1:
                                cinematics[0].Pause();
                                AdvanceTutorialProgress();
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }

                break;
            case Tutorials.Selling:
                switch (currentSellStep)
                {
                    case SellingTutorialStep.GastonTaskRequired:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[0].Show(0, 2);
                                break;
                            case 1:
                                spriteIndicators[0].Show(1, 2);
                                break;
                            default:
                                break;
                        }
                        break;
                    case SellingTutorialStep.GastonShowsResource:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[1].Show(0, 2);
                                break;
                            case 1:
                                cinematics[1].Pause();
                                AdvanceTutorialProgress();
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }

                break;
            case Tutorials.CookingAndNun:
                switch (currentCookStep)
                {
                    case CookAndNunTutorialStep.GastonTaskRequired:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[0].Show(0, 2);
                                break;
                            case 1:
                                spriteIndicators[0].Show(1, 2);
                                break;
                            default:
                                break;
                        }
                        break;
                    case CookAndNunTutorialStep.GastonShowsResource:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[1].Show(0, 2);
                                break;
                            case 1:
                                cinematics[1].Pause();
                                AdvanceTutorialProgress();
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }

                break;
            case Tutorials.Sweeping:
                switch (currentDirtStep)
                {
                    case DirtTutorialSteps.GastonTaskRequired:
                        switch (id)
                        {
                            // In the sweeping intro, id 0 switches the UI to mode 3, pauses
                            // cinematics[3] and advances to ShowsDirty after 1 second, so the dirt
                            // bar is shown mid-timeline.
                            case 0:
                                uiGameplay.SetForTutorial(3);
                                cinematics[3].Pause();
                                AdvanceWithDelay(1.0f);
                                break;
                            case 1:
                                spriteIndicators[0].Show(1, 2);
                                break;
                            default:
                                break;
                        }
                        break;
                    case DirtTutorialSteps.GastonShowsResource:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[1].Show(0, 2);
                                break;
                            case 1:
                                cinematics[1].Pause();
                                AdvanceTutorialProgress();
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }

                break;
            case Tutorials.Sickness:
                switch (currentSicknessStep)
                {
                    case SicknessTutorialSteps.GastonTaskRequired:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[0].Show(0, 2);
                                break;
                            case 1:
                                spriteIndicators[0].Show(1, 2);
                                break;
                            default:
                                break;
                        }
                        break;
                    case SicknessTutorialSteps.GastonShowsResource:
                        switch (id)
                        {
                            case 0:
                                spriteIndicators[1].Show(0, 2);
                                break;
                            case 1:
                                cinematics[1].Pause();
                                AdvanceTutorialProgress();
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }
    #endregion
    #region Actions
    /// <summary>
    /// Passed to every Play call: it releases any camera target set by ChangeCameraTarget and then
    /// advances one step at once.
    /// </summary>
    void OnCompleteCinematic()
    {
        CancelCameraTarget?.Invoke();
        AdvanceTutorialProgress();
    }

    /// <summary>
    /// Fades the UI with 10 as its value, sets tutorialID to 0 and increments tutorialState, for
    /// example Harvest Finish at 19 becomes Selling step 0. It detaches OnActionEvent from each
    /// timeline, updates the guide, resets the player and runs the new first step.
    /// </summary>
    void CompleteSection()
    {
        uiGameplay.SetFade(false, 10.0f);
        tutorialID = 0;
        tutorialState = tutorialState + 1;


        // Removes one OnActionEvent subscription per timeline, so the next sub-tutorial's
        // subscriptions start from fewer leftover handlers.
        for (int i = 0; i < cinematics.Length; i++)
        {
            cinematics[i].ActionEvent -= OnActionEvent;
        }

        assistantGuide.SetTutorialStep(tutorialState);

        player.BackToStartedPosition();
        // Runs the next sub-tutorial's GastonTaskRequired step immediately, in the same call as
        // the fade.
        UpdateCurrentSecuence();
    }

    /// <summary>
    /// Writes global shader floats, so every shader reading these names is affected at once.
    /// Falloff 1.5, a 16:9 aspect and mask size 0.8 are fixed; the arguments set the mask toggle,
    /// the hide value and the mask centre in screen terms.
    /// </summary>
    void SetGrayScreen(float toogleMaks, float hideMask, float screenX, float screenY)
    {
        Shader.SetGlobalFloat("_maskFalloff", 1.5f);
        Shader.SetGlobalFloat("_aspectRatio", 16.0f / 9.0f);
        Shader.SetGlobalFloat("_maskSize", 0.8f);

        Shader.SetGlobalFloat("_toggleMask", toogleMaks);
        Shader.SetGlobalFloat("_hideMask", hideMask);

        Shader.SetGlobalFloat("_screenX", screenX);
        Shader.SetGlobalFloat("_screenY", screenY);
    }

    /// <summary>
    /// Detaches itself first, so one assistant arrival advances exactly one step even if
    /// CompleteMovement fires again; the int argument is ignored.
    /// </summary>
    void OnCompleteMovement(int walkProcess)
    {
        assistantGuide.CompleteMovement -= OnCompleteMovement;
        tutorialID++;
        UpdateCurrentSecuence();
    }

    /// <summary>
    /// Detaches from the door saved in currentDoorID instead of the door passed in, so
    /// currentDoorID must still name the door that was subscribed.
    /// </summary>
    void OnCrossDoor(DoorBehaviour door)
    {
        doors.GetCustomDoor(currentDoorID).CrossDoor -= OnCrossDoor;
        AdvanceWithDelay(1.0f);
    }

    /// <summary>
    /// Advances at once: the next step's setup runs inside this call, before the caller continues.
    /// </summary>
    public void AdvanceTutorialProgress()
    {
        tutorialID++;
        UpdateCurrentSecuence();
    }
    /// <summary>
    /// Increments tutorialID immediately but runs the step later; a second advance during the delay
    /// raises tutorialID again, so the pending Invoke runs the later step and the skipped step's
    /// setup never runs.
    /// </summary>
    public void AdvanceWithDelay(float delay)
    {
        tutorialID++;
        Invoke(nameof(UpdateCurrentSecuence), delay);
    }

    /// <summary>
    /// Each collection after re-arming moves one step, with its setup 2 seconds later; further
    /// calls are dropped until a step sets canRecollect to true again.
    /// </summary>
    public void OnRecollectWorker()
    {
        if (canRecollect)
        {
            tutorialID++;
            // The method name is passed as a string here, so renaming UpdateCurrentSecuence also
            // requires updating this literal.
            Invoke("UpdateCurrentSecuence", 2.0f);
            canRecollect = false;
        }
    }
    /// <summary>
    /// Advances only if assistantCallRegister is true, and clears it first, so repeated calls
    /// advance at most once per registration.
    /// </summary>
    public void OnSetAssistantMap()
    {
        if (assistantCallRegister)
        {
            assistantCallRegister = false;
            tutorialID++;
            UpdateCurrentSecuence();
        }
    }
    /// <summary>
    /// Lets the day clock run again and calls SetForTutorial(false, true) on the WorkBase of
    /// workers 0 to 3 that have one. It then raises CompleteTutorial; GetCustomWorker must return
    /// an object for each of those four indices.
    /// </summary>
    void OnCompleteTutorial()
    {
        GetComponent<DayTimeManager>().continueDay= true;
        for (int i = 0; i < 4; i++)
        {
            if (workers.GetCustomWorker(i).GetComponent<WorkBase>())
            {
                workers.GetCustomWorker(i).GetComponent<WorkBase>().SetForTutorial(false,true);
            }
        }
        CompleteTutorial?.Invoke();
    }
    /// <summary>
    /// Drops any earlier OnCompleteMovement subscription so it is never attached twice, then waits
    /// for the end of the frame before subscribing. A CompleteMovement raised earlier in this frame
    /// therefore does not advance the tutorial. The guide state is set to Walking again after the
    /// wait.
    /// </summary>
    IEnumerator WaitForAssistantMovement()
    {
        assistantGuide.CompleteMovement -= OnCompleteMovement;
        yield return new WaitForEndOfFrame();
        assistantGuide.CompleteMovement += OnCompleteMovement;
        assistantGuide.myCurrentState = GuideAI.GuideStates.Walking;
    }
    #endregion
}
