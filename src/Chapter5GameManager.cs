/*
 * Runs one chapter's gameplay loop. In Start it saves or loads progress, subscribes to events from
 * the day clock, doors, rooms, input, avatar switching, teachers and students, and then either
 * starts the tutorial with the clock paused or sets the clock running. Day sections switch music,
 * class time and student loading. When a day ends, OnDayFinish compares studentsAmount with the
 * current section's threshold: a pass loads an additive cinematic scene, whose unload raises
 * sectionId and starts a new day, and a miss plays the students-go-home sequence, which raises
 * currentDay, saves and fades into the next day. currentPlayer, currentTeacher, currentRoom,
 * sectionId, currentDay and studentsAmount are shared by every handler, and the player and teacher
 * fields are replaced on each avatar switch.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public sealed class Chapter5GameManager : MonoBehaviour
{
    /// <summary>
    /// Start resets this public flag to false, and nothing in this class sets it to true.
    /// </summary>
    public bool hasInteractedOnce = false;

    [Header("Section settings")]
    [Tooltip("Se configuran las condiciones de cada seccion")]
    [SerializeField] private Chapter5SectionSettings[] sectionSettings;
    /// <summary>
    /// Indexes sectionSettings. It is loaded in SaveOrLoad and raised by one each time a cinematic
    /// scene unloads. OnDayFinish and UpdatePlayerState check it against sectionSettings.Length
    /// before indexing. The tutorial can start only while it is 0, and the procession setup needs
    /// it to be at least 1.
    /// </summary>
    [SerializeField] public int sectionId = 0;

    [Header("Testing")]
    [Tooltip("Si se activa se deshabilita el guardado y cargado")]
    [SerializeField] private bool disableSaveAndLoad;
    [Tooltip("Si se activa se deshabilita el tutorial")]
    [SerializeField] private bool disableTutorial;

    [Header("Main Components")] 
    [SerializeField] private PlayerAgentMovement currentPlayer;
    [SerializeField] private TeacherBehavior currentTeacher;
    [SerializeField] private StudentPool studentPool;
    [SerializeField] private PlayerController playerInfo;

    [Header("Managers")] 
    [SerializeField] private StudentsManager studentsManager;
    [SerializeField] private UIManagerChapter5 uiGameplay;
    [SerializeField] private RoomManager rooms;
    [SerializeField] private DoorManager doors;
    [SerializeField] private DoorsManagerDeluxe doors3D;
    [SerializeField] private ClassRoomManager classRoom;
    [SerializeField] private MouseInputManager inputManager;
    [SerializeField] private AvatarManager avatarManager;
    [SerializeField] private ProcessionManager processionManager;
    [SerializeField] private CamerasManager camerasManager;
    [SerializeField] private TutorialChildrenManager tutorialStudents;

    [Header("Cinema")] 
    [SerializeField] private CinemachineVirtualCamera classCinemachine;
    [SerializeField] private CinemachineVirtualCamera bordeauxCinemachine;

    [Header("Gameobjects Cinema")]
    [SerializeField] private GameObject childrenInClass;
    [SerializeField] private GameObject childrenFinishingClass;

    [Header("PlayerData")] 
    [SerializeField] private RoomController currentRoom;
    [SerializeField] private Places currentPlace;
    [SerializeField] private float walkSpeed;
    [SerializeField] private float runSpeed;

    [Header("Current datas")] 
    [Tooltip("Cantidad de gente que esta estudianto en tu escuela")]
    [SerializeField] private  int studentsAmount;
    [Tooltip("Dia actual")]
    [SerializeField] private int currentDay;

    [SerializeField] private CompassController compassController;
    [SerializeField] private DestinationManager destinationManager;

    [Header("Gameplay State")]
    [SerializeField] private Chapter5GameplayPart chapter5GameplayState;
    
    private int? indicatorId;
    private Vector3 pointVector;
    private Sprite currentIcon;

    private Localization localization;

    /// <summary>
    /// Index of the next follower to be warped through lastDoor. 0 means no follower transfer is
    /// running.
    /// </summary>
    private int peopleToCrossDoor = 0;
    /// <summary>
    /// The door the player arrives at after a crossing, which is the doorToGo of the door crossed.
    /// Followers are warped to its position.
    /// </summary>
    private DoorBehaviour lastDoor;
    /// <summary>
    /// Remembers the door whose CanCross event is subscribed. If the player crosses again before
    /// every follower has arrived, the handler can then be moved to the new door.
    /// </summary>
    private DoorBehaviour beforeDoor;
    private DayTimeController dayTimeController;
    /// <summary>
    /// A copy of the classroom array taken in Start. The element at index 1 is the one switched in
    /// and out of tutorial mode.
    /// </summary>
    [HideInInspector] public List<ClassRoomController> currentClassRoom = new List<ClassRoomController>();
    private GastonAI gaston;

    private SetEffects effects;

    private PauseScreen currentPauseScreen;
    
    private Material dirtMaterial;

    [Header("Variables Management")] 
    public StudentBehavior[] students;
    public int[] teachersXpToLvl;
    public int studentsXpToLvl;
    /// <summary>
    /// Start copies this value into every classroom's ClassTimeController.
    /// </summary>
    public int classTimeController;
    private SaveManager saveManager;
    
    /// <summary>
    /// SaveOrLoad runs again at every day rollover. This flag makes the procession setup and its
    /// ProcessionComplete subscription happen only once per manager.
    /// </summary>
    private bool processActive = false;
    private Fade fade;
    private TutorialChapter5Manager tutorial;

    /// <summary>
    /// While true, the clock stays paused at StartDay and after the cinematic timelines, and no
    /// students are loaded at the morning section.
    /// </summary>
    private bool inTutorial = false; 

    private void Awake()
    {
        // Every Animator found at Awake is set to cull completely, so it stops updating while none
        // of its renderers are visible. FindObjectsOfType returns only active objects, so
        // Animators on objects that are inactive at this point keep their own mode.
        Animator[] animators = FindObjectsOfType<Animator>();

        foreach (Animator anim in animators)
        {
            anim.cullingMode = AnimatorCullingMode.CullCompletely;
        }
    }

    private void Start()
    {
        hasInteractedOnce = false;
        // OnDestroy cleans up this fade helper. ChangeSceneFade uses it for the final transition.
        fade = new Fade(gameObject, new[] { "_radialFadeScreen", "_inkFadeScreen" });

        // GameplayState runs before the tutorial component is fetched a few lines below. This only
        // works because the Part_1 case does nothing.
        chapter5GameplayState = Chapter5GameplayPart.Part_1;
        GameplayState();
        // saveManager has to exist before SaveOrLoad and before StartGameplay, which loads the
        // avatar configuration.
        saveManager = new SaveManager();

        localization = new Localization();
        localization.LoadLocalizationXML();

        dayTimeController = GetComponent<DayTimeController>();
        tutorial = GetComponent<TutorialChapter5Manager>();
        effects = GetComponent<SetEffects>();
        
        // Runs before StartGameplay, so the loaded currentDay and sectionId are the values used
        // for the avatars' day and dress.
        SaveOrLoad();
      
        // Throws if the main camera has no GrayEffect component.
        dirtMaterial = Camera.main.GetComponent<GrayEffect>().material;
       
        dayTimeController.Sections += OnDaySectionBegan;
        dayTimeController.DayEnded += OnDayFinish;
        
        doors.CrossDoor += OnCrossDoor;
        rooms.EnterRoom += OnEnterRoom;
        
        inputManager.PressingElement += OnPressingElement;
        avatarManager.SwitchAvatar += OnSwitchAvatar;
        
        // DoorFadeTime is a static event, so it outlives this instance. OnDisable removes this
        // handler.
        DoorBehaviour.DoorFadeTime += OnDoorFade;
        // Until a door is crossed, door 0 counts as the last one.
        lastDoor = doors.GetCustomDoor(0);
        
        inputManager.Initialized(currentPlayer);
        
        inputManager.Initialize(currentTeacher);
        
        inputManager.InfoInitialized(playerInfo);

        compassController.Init();
        currentTeacher.GotChildren += OnGotChildren;
        currentTeacher.HasSpaceForStudents += OnChildrenFull;
        
        classRoom.Initilized(currentPlayer, avatarManager);
        
        currentTeacher.Init(disableTutorial);
        // The other teachers fetch their components as well, so each can lead children once chosen.
        for (int i = 0; i < avatarManager.teachers.Length; i++)
        {
            if (avatarManager.teachers[i] != currentTeacher) avatarManager.teachers[i].Init(disableTutorial);
        }

        // The day clock starts here. The tutorial branch below then pauses it again, and the other
        // branch resumes it.
        StartGameplay();

        // The tutorial starts only when all of these hold: it is not disabled, this is the first
        // section, the "TutorialChapter5Complete" preference is missing or 0, and the global
        // tutorial switch is on. OnCompleteTutorial writes 1 to that preference, so later sessions
        // go to the else branch.
        if (!disableTutorial && sectionId == 0 && (!PlayerPrefs.HasKey("TutorialChapter5Complete") || PlayerPrefs.GetInt("TutorialChapter5Complete") == 0)
        && Constants.IsTutorialsActive == true)
        {
           
            inTutorial = true;
            
            // The tutorial events are subscribed only in this branch. OnCompleteTutorial later
            // removes only the CompleteTutorial handler.
            tutorial.CompleteTutorial += OnCompleteTutorial;
            tutorial.ChangeTimeTutorial += OnChangeTimeTutorial;
            tutorial.CinematicTime += OnCinematicTime;
            tutorial.CameraTransitionTime += OnRoomTransitionForTutorial;
            
            tutorial.Initialized(currentPlayer, classRoom, studentPool, uiGameplay, doors, tutorialStudents, avatarManager, inputManager,
                dayTimeController, bordeauxCinemachine, effects, camerasManager, studentsManager);
            // Needs at least two classrooms, because index 1 is the one put into tutorial mode.
            classRoom.currentClassRooms[1].InTutorial(true);
            dayTimeController.Pause();
            uiGameplay.PauseClock(true);
        }
        else
        {
            // Without the tutorial, the screen fades in, the tutorial children are hidden and the
            // clock runs right away.
            uiGameplay.SetFade(true, 10, true);
            
            tutorialStudents.TurnOffChildren();
            dayTimeController.Resume();
            uiGameplay.PauseClock(false);
        }

        localization.LoadLocalizationXML();
        
        // ToList builds a separate list, so classrooms added to the manager later are not
        // subscribed here.
        currentClassRoom = classRoom.currentClassRooms.ToList();
        for (int i = 0; i < currentClassRoom.Count; i ++)
        {
            currentClassRoom[i].ClassTimeController = classTimeController;
            // When a classroom raises GirlsInClass, OnStartClassCinematic starts the class
            // timeline.
            currentClassRoom[i].GirlsInClass += OnStartClassCinematic;
            currentClassRoom[i].Initializate(avatarManager, uiGameplay);
        }
        
        for (int i = 0; i < students.Length; i++)
        {
            // Each AddedStudent event calls OnAddStudent, which raises studentsAmount and may
            // unlock the next procession region.
            students[i].AddedStudent += OnAddStudent;
            students[i].Initialize();
        }
        
        // Both cinematic groups stay hidden until ClassStartTimeline or StudentsGoHomeTimeline
        // turns them on.
        childrenFinishingClass.SetActive(false);
        childrenInClass.SetActive(false);

        uiGameplay.CanvasFeedback(currentTeacher, (int) currentTeacher.currentLevel);
        uiGameplay.EnabledHighlightIcon(true);
    }

    private void OnDisable()
    {
        DoorBehaviour.DoorFadeTime -= OnDoorFade;
    }

    private void OnDestroy()
    {
        fade.Clean();
    }

    private void OnChildrenFull(bool active)
    {
        uiGameplay.GoToSchoolCanvas(active);
    }
    
    private void SetForProcession()
    {
        // Runs only from section 1 onward and only once. Because of this, ProcessionComplete is
        // never subscribed twice and ChangeSceneFade cannot start twice from one completion.
        if (sectionId >= 1 && processActive == false)
        {
            processActive = true;
            processionManager.Initialize(uiGameplay);
            processionManager.ProcessionComplete += OnCompleteProcession;
            
            uiGameplay.ShowGoToProcessionBtn(true);
        }
    }

    private void SaveOrLoad()
    {
        // A missing save key means save. Otherwise the stored record has the form
        // day|section|students. For example, "3|1|12" with currentDay 4 gives 3 < 4, so it saves.
        // With currentDay 3 it loads day 3, section 1 and 12 students.
        bool save = false;

        string[] chapterSettingsToLoad = null;
        string[] studentsSettingstToLoad = null;
        
        if (!disableSaveAndLoad)
        {
            if (!PlayerPrefs.HasKey("Chapter5SectionSettings"))
            {
                save = true;
            }
            else
            {
                 chapterSettingsToLoad = saveManager.LoadChapter5SectionSettings().Split('|');
                 // The comparison is strict. An equal stored day loads, and a stored day ahead of
                 // currentDay also loads and replaces currentDay. int.Parse throws if the first
                 // field is not a number.
                 save = int.Parse(chapterSettingsToLoad[0]) < currentDay;
            }

            if (save)
            {
                print("Guardar");
                // Shows the saving canvas for 3 seconds under this object.
                UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/CanvasSaving"), transform).SetLifeTime(3f, false, null);
                // The current day is stored with the section and student count. Because
                // StudentsGoHomeTimeline raises currentDay first, each day rollover produces a
                // save.
                saveManager.SaveChapter5SectionSettings(currentDay, sectionId, studentsAmount);
                saveManager.SaveAvatarConfig(avatarManager.GetAvatarsConfigToSave());

                for (int i = 0; i < students.Length; i++)
                {
                    saveManager.SaveStudents(students[i].studentSettings.studentID,
                        students[i].studentSettings.studentQuantityNeed,
                        students[i].studentSettings.student);
                }
            }
            else
            {
                print("Cargar");
                
                if (chapterSettingsToLoad == null)
                {
                    chapterSettingsToLoad = saveManager.LoadChapter5SectionSettings().Split('|');
                }

                currentDay = int.Parse(chapterSettingsToLoad[0]);
                sectionId = int.Parse(chapterSettingsToLoad[1]);
                studentsAmount = int.Parse(chapterSettingsToLoad[2]);

                // Every student receives its own three stored fields: ID, quantity needed, and a
                // StudentState name, which it takes as its state when it wakes. Enum.Parse throws
                // if the third field is not a member name of StudentState.
                for (int i = 0; i < students.Length; i++)
                {
                    // Each student's record is looked up by the ID the student has before loading,
                    // and then its fields are overwritten from that record.
                    studentsSettingstToLoad = saveManager.LoadStudents(students[i].studentSettings.studentID).Split('|');
                    students[i].studentSettings.studentID = int.Parse(studentsSettingstToLoad[0]);
                    students[i].studentSettings.studentQuantityNeed = int.Parse(studentsSettingstToLoad[1]);
                    students[i].studentSettings.student = (StudentState)System.Enum.Parse(typeof(StudentState), studentsSettingstToLoad[2]);
                }
            }
        }
        
        // Runs whether or not saving and loading are disabled.
        SetForProcession();
    }
    
    private void StartGameplay()
    {
        Cursor.visible = true;

        // The day clock is driven by the clock hand taken from the gameplay UI.
        dayTimeController.StartDay(uiGameplay.GetClockHand());
        doors.Initilized(currentPlayer);
        // Avatars are created from the loaded configuration before UpdateDayTime and
        // UpdatePlayerState apply the day and the section's dress to them.
        avatarManager.Initialized(saveManager.LoadAvatarConfig(disableSaveAndLoad), null);
        avatarManager.UpdateDayTime(currentDay);
        UpdatePlayerState();
       
        // Invoke finds the method by its name, so renaming InitializedWithDelay would stop rooms
        // from being initialized, with no compile error. Rooms are set up one second after the
        // rest.
        Invoke ("InitializedWithDelay", 1f);
    }

    private void InitializedWithDelay()
    {
        rooms.Initialized(currentPlayer);
    }
    
    public void PauseButton()
    {
        // The pause screen is created once and then reused, and its button listeners are added
        // only when it is created, so they never pile up.
        if (currentPauseScreen == null)
        {
            currentPauseScreen = UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/PauseScreen"), transform.parent).GetComponent<PauseScreen>();
            currentPauseScreen.GetPauseButtons(false).onClick.AddListener(ResumeButton);
            currentPauseScreen.GetPauseButtons(true).onClick.AddListener(BackToMainButton);
        }

        currentPlayer.StopPlayerMovement();
        // A timeScale of 0 also stops every WaitForSeconds in the coroutines of this class until
        // ResumeButton sets it back to 1.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Cierra la pausa.
    /// </summary>
    public void ResumeButton()
    {
        // Desactiva el UI si es que existe el GameObject.
        if (currentPauseScreen != null)
        {
            currentPauseScreen.SetLifeTime(0f);
        }

        // Gives back the movement that PauseButton stopped.
        currentPlayer.canMove = true;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Vuelve al menú principal de los capters.
    /// </summary>
    public void BackToMainButton()
    {
        if (currentPauseScreen != null)
        {
            currentPauseScreen.SetLifeTime(0f);
        }
        
        // timeScale carries over between scenes, so it is reset before the main scene loads.
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
    }

    #region PressElementMethods

    /// <summary>
    /// Comparamos con las etiquetas de los elementos que pueden tener interaccion.
    /// </summary>
    /// <param name="pressedElement"></param>
    private void OnPressingElement(Transform pressedElement)
    {
        // Chooses the interaction by the clicked object's tag. Tags not listed here are ignored.
        switch (pressedElement.tag)
        {
            case "Worker":
                // Switching to the clicked worker goes through avatarManager by its playerID. The
                // speeds and dress are then applied again for the current section.
                avatarManager.InteractWithCharacter(pressedElement.GetComponent<PlayerController>().playerID);
                UpdatePlayerState();
                break;

            case "AI_Advice":
                StartCoroutine(currentPlayer.PauseMovement());
                break;
            
            case "Follower":
                // Only followers without a StudentBehavior attach directly. The == false
                // comparison uses Unity's object-to-bool conversion, so it is true when the
                // component is missing.
                if (currentPlayer.GetComponent<Followable>() != null && pressedElement.GetComponent<Follower>() != null && pressedElement.GetComponent<StudentBehavior>() == false)
                {
                    currentPlayer.GetComponent<Followable>().NewFollower(pressedElement.GetComponent<Follower>());
                }
                break;
            
            case "Student":
                if (pressedElement.TryGetComponent(out StudentBehavior studentBehavior))
                {
                    // A student is handled only when the current player is a teacher that can lead
                    // followers and the student is neither following nor already studied.
                    if (currentPlayer.GetComponent<Followable>() != null && currentPlayer.GetComponent<TeacherBehavior>() != null 
                        && !studentBehavior.IsFollowing && !studentBehavior.AlreadyStudied)
                    {
                        // Sets the student's IsGoingToAccept from the student count and the
                        // teacher's free slots. FollowStudent reads that value after its wait.
                        ParentInteraction(studentBehavior);
                        if (pressedElement.GetComponent<Follower>() != null && studentBehavior.CanStudy
                            && !studentBehavior.IsAsked)
                        {
                            StartCoroutine(FollowStudent(pressedElement));
                        }
                        break;
                    }
                }
                break;
        }
    }

    private IEnumerator FollowStudent(Transform press)
    {
        // Waits 13 seconds of scaled time, so a pause stretches this wait. After the wait it reads
        // the player current at that moment, so a switch of avatar during the wait attaches the
        // student to the new avatar.
        yield return new WaitForSeconds(13f);
        if (press.GetComponent<StudentBehavior>().IsGoingToAccept ) 
        {
            Debug.Log("Entra despues del tuto aqui");
            inputManager.cannotInteract = false;
            currentTeacher.CanMove = true;
            // Attaches the student as a follower, registers it with the teacher on the current
            // player, and marks it as following. The IsFollowing check in OnPressingElement then
            // blocks a second click.
            currentPlayer.GetComponent<Followable>().NewFollower(press.GetComponent<Follower>());
            currentPlayer.GetComponent<TeacherBehavior>().NewStudent(press.GetComponent<StudentBehavior>());
            press.GetComponent<StudentBehavior>().IsFollowing = true;
        }
    }

    #endregion

    #region Tutorial

    #region TimelineMethdos

    /// <summary>
    /// Guarda los dias a modificar y carga una sección
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    private IEnumerator WaitForChangeDayTimeForTutorial(DayTimes day)
    {
        // After 3 seconds, Sunset sets the rooms to day time 2 and Night sets them to 3, the same
        // ids OnDaySectionBegan uses for those sections. Any other DayTimes value changes nothing.
        yield return new WaitForSeconds(3);
        switch (day)
        {
            case DayTimes.Sunset:
                
                uiGameplay.DisabledClockAnimation();
                rooms.ChangeDayTime(2);
                yield return new WaitForSeconds(1);
                break;
            
            case DayTimes.Night:

                uiGameplay.DisabledClockAnimation();
                rooms.ChangeDayTime(3);
                yield return new WaitForSeconds(1);
                break;
        }
    }

    /// <summary>
    /// Codigo para cambio de hora en el tutorial 
    /// </summary>
    /// <param name="day"></param>
    private void OnChangeTimeTutorial(DayTimes day)
    {
        uiGameplay.SetClockAnimationForTutorial(day);
        uiGameplay.SetClockHandForTutorial(day);
        StartCoroutine(WaitForChangeDayTimeForTutorial(day));
    }
    private void OnCompleteTutorial()
    {
        // inTutorial is cleared and the clock is resumed before OnDayFinish is called directly.
        // The tutorial day therefore ends as a normal Part_1 day, and the timeline it starts can
        // resume the clock afterwards.
        tutorial.CompleteTutorial -= OnCompleteTutorial;
        
        uiGameplay.CanvasFeedback(currentTeacher, (int) currentTeacher.currentLevel);
        uiGameplay.EnabledHighlightIcon(true);
        inTutorial = false;
        PlayerPrefs.SetInt("TutorialChapter5Complete", 1);
        uiGameplay.PauseClock(false);
        dayTimeController.Resume();
        OnDayFinish();
        // Takes the classroom at index 1 out of the tutorial mode that Start gave it.
        currentClassRoom[1].InTutorial(false);
        tutorialStudents.TurnOffChildren();
        
    }

    #endregion
    
    private void OnCinematicTime(bool enabled)
    {
        // During a cinematic the whole input manager component is disabled, not only its
        // interaction flag, and cinematic bars are shown with 0.75 as the argument.
        inputManager.enabled = !enabled;
        effects.CinematicBars(enabled, 0.75f);
    }

    #endregion

    #region DoorInteractions

    public void OnDoorFade(bool fadeIn)
    {
        // The fade direction is passed to the gameplay UI fade at speed 10. The third argument is
        // true only when fading out.
        if (fadeIn)
        {
            uiGameplay.SetFade( true, 10, false);
        }
        else
        {
            uiGameplay.SetFade( false, 10, true);
        }
    }
    
    /// <summary>
    /// Llama a coprobar si se tienen seguidores y se llama a un evento si tiene hijos
    /// </summary>
    /// <param name="crossedDoor"></param>
    private void OnCrossDoor(DoorBehaviour crossedDoor)
    {
        // lastDoor becomes the destination door, because that is where the player stands and where
        // followers will be warped.
        lastDoor = crossedDoor.doorToGo.GetComponent<DoorBehaviour>();
        CheckIfPlayerHasFollowers();
        OnGotChildren();
    }

    /// <summary>
    /// Comprobamos si el player del manager activo esta siguiendo a alguien
    /// </summary>
    private void CheckIfPlayerHasFollowers()
    {
        // Has two mutually exclusive cases. A first crossing with followers and no transfer
        // running starts a transfer at lastDoor. A crossing while a transfer is still running
        // moves the transfer to the new door.
        if (currentPlayer.TryGetComponent(out Followable followable))
        {
            List<Follower> followers = followable.followers;

            if (followers.Count > 0 && peopleToCrossDoor == 0)
            {
                beforeDoor = lastDoor;
                lastDoor.LastDoorCrossed(currentPlayer.transform);
                // From now on, each CanCross event from this door moves one more follower through
                // it.
                lastDoor.CanCross += OnCanCrossDoorFollowers;
                for (int  i = 0; i < followers.Count; i ++)
                {
                    followers[i].inSameRoom = false;
                }
            }

            if (peopleToCrossDoor > 0)
            {
                lastDoor.LastDoorCrossed(currentPlayer.transform);
                // The handler is removed from the old door before it is added to the new one, so
                // only one door drives the transfer.
                beforeDoor.CanCross -= OnCanCrossDoorFollowers;
                lastDoor.CanCross += OnCanCrossDoorFollowers;
                
                peopleToCrossDoor = 0;
                
                for (int  i = 0; i < followers.Count; i++)
                {
                    followers[i].WarpNewPosition(beforeDoor.transform.position);
                    followers[i].inSameRoom = false;
                }
                
                beforeDoor = lastDoor;
            }
        }
    }

    /// <summary>
    /// Evento del manager para comprobar si los followers atraviezaron una puerta
    /// </summary>
    /// <param name="lastFollowerCrossed"></param>
    private void OnCanCrossDoorFollowers(Transform lastFollowerCrossed)
    {
        if (currentPlayer.TryGetComponent(out Followable followable))
        {
            
            List<Follower> followers = followable.followers;

            // Each event warps at most one follower, the one at index peopleToCrossDoor. With 2
            // followers, the first event warps follower 0 and the second warps follower 1. After
            // that the count equals the follower total, so later events do nothing.
            if (followers.Count > peopleToCrossDoor)
            {
                if (followers[peopleToCrossDoor].GetComponent<Follower>())
                {
                    // A follower is warped only if it is still marked outside the player's room.
                    // Finding one that is already inside ends the transfer and unsubscribes from
                    // the door.
                    if (peopleToCrossDoor < followers.Count  && !followers[peopleToCrossDoor].inSameRoom)
                    {
                        lastDoor.LastDoorCrossed(followers[peopleToCrossDoor].transform);
                        followers[peopleToCrossDoor].WarpNewPosition(lastDoor.transform.position);
                        followers[peopleToCrossDoor].inSameRoom = true;
                        peopleToCrossDoor++;
                    }
                    else
                    {
                        lastDoor.CanCross -= OnCanCrossDoorFollowers;
                        peopleToCrossDoor = 0;
                    }
                }
                else if(peopleToCrossDoor < followers.Count && !followers[peopleToCrossDoor].inSameRoom)
                {
                    lastDoor.LastDoorCrossed(followers[peopleToCrossDoor].transform);
                    followers[peopleToCrossDoor].WarpNewPosition(lastDoor.transform.position);
                    followers[peopleToCrossDoor].inSameRoom = true;
                    peopleToCrossDoor++;
                }
                else
                {
                    lastDoor.CanCross -= OnCanCrossDoorFollowers;
                    peopleToCrossDoor = 0;
                }
            }
        }
    }

    /// <summary>
    /// Evento disparado al cambiar de habitacion al atravezar una puerta
    /// </summary>
    private void OnGotChildren()
    {
    }

    #endregion

    #region RoomsMethods

    /// <summary>
    /// Evento de la camara para que se focalice en explicar en el tutorial
    /// </summary>
    /// <param name="placeToMakeTransition"></param>
    private void OnRoomTransitionForTutorial(Places placeToMakeTransition)
    {
        // The target room's virtual camera is looked up including inactive children, because all
        // room cameras are turned off just after.
        RoomController roomTransition = rooms.GetCustomRoom(placeToMakeTransition);
        CameraTransitionSettings cameraTransitionSettings = new CameraTransitionSettings();
        cameraTransitionSettings.cameraToInteract = roomTransition.myCamera.GetComponentInChildren<CinemachineVirtualCamera>(true);
        cameraTransitionSettings.CallbackOnComplete = OnCompleteRoomCameraTransition;

        rooms.DesactivateAllCameras();

        // Only the Studio place sets up a transition. OnCompleteRoomCameraTransition, which turns
        // the cameras back on and moves the tutorial forward, runs only through that transition's
        // callback.
        if (placeToMakeTransition == Places.Studio)
        {
            camerasManager.SetCameraTarget(roomTransition.myCamera.transform, camerasManager.targetObject);
            // The Studio move goes from x 480 to x 415 at y 330, with a transition time of 5.
            cameraTransitionSettings.originPoint = new Vector3(480, 330, 0);
            cameraTransitionSettings.destinyPoint = new Vector3(415, 330, 0);
            cameraTransitionSettings.transitionTime = 5;
            camerasManager.SetCameraTransition(cameraTransitionSettings);
        }
    }

    /// <summary>
    /// Evento de la camara para continuar con el flujo de la explicacion del tutorial
    /// </summary>
    private void OnCompleteRoomCameraTransition()
    {
        rooms.ActivateAllCameras();
        tutorial.AdvanceTutorialProgress();
    }
    
    private void OnEnterRoom(RoomController currentRoom, bool firstTime, Places currentPlace)
    {
        // All room ambience and work loops stop first, so after the switch below only the new
        // room's ambience is playing.
        MusicManager.StopSoundByName("Ambience_Kitchen");
        MusicManager.StopSoundByName("Ambience_Market");
        SoundManager.StopSoundByName("Working_Sweeping", true);
        SoundManager.StopSoundByName("Working_Harvest", true);
     
        // Each room chooses an orthographic or perspective camera before the camera is moved to
        // it.
        if (currentRoom.Othographic)
        {
            camerasManager.SetOrtographicCamera();
        }
        else
        {
            camerasManager.SetPerspectiveCamera();
        }
        this.currentPlace = currentPlace;

        this.currentRoom = currentRoom;

        // Cases match the parent object's name in the scene hierarchy, so renaming those objects
        // changes the behavior. SickRooms and unknown names leave the music and floor type as they
        // were.
        switch (currentRoom.transform.parent.name)
        {
            case "Level_Kitchen":
                MusicManager.PlayMusicByName("Ambience_Kitchen", true);
                currentPlayer.UpdateFloorInfo(TypesOfFloors.NormalFloor);
                break;

            case "CastleEntrance":
                MusicManager.PlayMusicByName("Ambience_Market", true);
                currentPlayer.UpdateFloorInfo(TypesOfFloors.NormalFloor);
                break;
            
            case "Level_Hallway":
                currentPlayer.UpdateFloorInfo(TypesOfFloors.NormalFloor);
                break;
            
            case "Vineyards":
                currentPlayer.UpdateFloorInfo(TypesOfFloors.Sleeve);
                break;

            case "SickRooms":
                break;
        }

        print($"Ese man llego como {currentPlayer.name} en el cuarto {currentRoom.name}");
        
        // Moves the camera to the room just entered, following the active player.
        camerasManager.UpdateCameraRoom(currentRoom, currentPlayer);
    }

    #endregion

    #region DaySections

    private void StartDay()
    {
        // In the tutorial the clock is paused rather than restarted. Otherwise the rooms go back
        // to day time 0 and the clock starts a new day from the UI clock hand.
        if (inTutorial)
        {
            dayTimeController.Pause();
        }
        else
        {
            rooms.ChangeDayTime(0);
            dayTimeController.StartDay(uiGameplay.GetClockHand());
        }
       
        MusicManager.StopSoundByName("Background_Sick");
        MusicManager.PlayMusicByName("Background_Normal", true);
        // After the clock, avatars go back to their start positions and take the current day and
        // the section's dress, and the current teacher's day data is reset.
        avatarManager.ResetPosition();
        avatarManager.UpdateDayTime(currentDay);
        UpdatePlayerState();
        BeginDay();
        currentTeacher.Test();
    }
    
    /// <summary>
    /// Evento que controla las secciones de APERTURA, MEDIO DIA, TARDE Y NOCHE
    /// </summary>
    /// <param name="dayTimeID"></param>
    private void OnDaySectionBegan(int dayTimeID)
    {
        // Section ids 0 to 3 are handled. Class time is turned on at 0 and off at 2. Case 0 leaves
        // room lighting alone, because StartDay and NormalFade already set day time 0.
        SoundManager.PlaySoundByName("UI_HourOclock", false);
        switch (dayTimeID)
        {
            case 0:
                SoundManager.PlaySoundByName("Effect_MorningRooster", false);
                MusicManager.PlayMusicByName("Background_Normal", true);
                MusicManager.PlayMusicByName("Ambience_EarlyNature", true);
                MusicManager.StopSoundByName("Ambience_NightNature");
                uiGameplay.CanvasFeedback(currentTeacher, (int) currentTeacher.currentLevel);
                uiGameplay.EnabledHighlightIcon(true);
                classRoom.TimeOfClass(true);

                if (!inTutorial)
                {
                    // Students are loaded from the pool each morning, except during the tutorial.
                    studentPool.LoadStudent();
                }
                break;
            
            case 1:
                MusicManager.StopSoundByName("Ambience_EarlyNature");
                MusicManager.PlayMusicByName("Ambience_AfternoonNature", true);
                rooms.ChangeDayTime(dayTimeID);
                break;
            
            case 2:
                classRoom.TimeOfClass(false);
                rooms.ChangeDayTime(dayTimeID);
                break;
            
            case 3:
                MusicManager.StopSoundByName("Ambience_AfternoonNature");
                MusicManager.PlayMusicByName("Ambience_NightNature", true);
                rooms.ChangeDayTime(dayTimeID);
                break;
        }
    }
    
    /// <summary>
    /// Termina el dia y chequea el exito
    /// </summary>
    private void OnDayFinish()
    {
        MusicManager.StopSoundByName("Background_Normal");
        MusicManager.PlayMusicByName("Background_Sick", true);
        
        // Every part needs sectionId inside sectionSettings and studentsAmount at or above the
        // section's threshold. Part_1 also needs exactly 5 available characters. Example:
        // threshold 10, 12 students and 5 characters load the cinematic, while 9 students send
        // everyone home. Once sectionId passes the last section, the result is always the go-home
        // sequence.
        if (chapter5GameplayState == Chapter5GameplayPart.Part_1)
        {
            if (sectionId < sectionSettings.Length && sectionSettings[sectionId].currentStudentAmountToAdvance <= studentsAmount && avatarManager.charactersAvailable.Count == 5)
        
            {
                StartCoroutine(FadeForCinematic());
                GameplayState();
            }
            else
            {
                StartCoroutine(StudentsGoHomeTimeline());
            }
        }
        else if (chapter5GameplayState == Chapter5GameplayPart.Part_2)
        {
            // One teacher at Level_6 is enough; either way a single cutscene starts.
            if (sectionId < sectionSettings.Length && sectionSettings[sectionId].currentStudentAmountToAdvance <= studentsAmount && avatarManager.teachers.Any(teacher => teacher.currentLevel == CurrentLevels.Level_6))
            {
                StartCoroutine(FadeForCinematic());
                GameplayState();
            }
            else
            {
                StartCoroutine(StudentsGoHomeTimeline());
            } 
        }
        else if (chapter5GameplayState == Chapter5GameplayPart.Part_3)
        {
            if (sectionId < sectionSettings.Length && sectionSettings[sectionId].currentStudentAmountToAdvance <= studentsAmount )
                
            {
                // In Part_3 a pass loads the cinematic without calling GameplayState.
                StartCoroutine(FadeForCinematic());
            }
            
            else
            {
                StartCoroutine(StudentsGoHomeTimeline());
            }    
        }
        
        // These steps run at once, while the coroutine started above is still in its first wait.
        if (studentPool)
        {
            studentPool.UnloadStudent();
        }
        else
        {
            Debug.LogError("No hay pool de estudiantes");
        }
        
        for (int i = 0; i < studentsManager.qtyStudents.Length; i++)
        {
            // Every student known to studentsManager is told it can be asked again the next day.
            studentsManager.qtyStudents[i].OnAskAgain();
        }

        classRoom.RestartDayClassRooms();
    }
    
    
    #endregion

    #region UI + CHEATS

    private void GameplayState()
    {
        // Part_2 and Part_3 turn on tutorial mode and call the tutorial's TutorialState.
        // inTutorial then keeps the clock paused at StartDay.
        switch (chapter5GameplayState)
        {
            case Chapter5GameplayPart.Part_1:
                break;
            
            case Chapter5GameplayPart.Part_2:
                inTutorial = true;
                tutorial.TutorialState();
                break;
            
            case Chapter5GameplayPart.Part_3:
                inTutorial = true;
                tutorial.TutorialState();
                break;
        }
    }
   
    private void UpdatePlayerState()
    {
        // Applies the walk and run speeds and the section's dress to all avatars. Past the last
        // section, nothing is changed.
        if (sectionId < sectionSettings.Length)
        {
            avatarManager.Update5AllAvatars(walkSpeed, runSpeed, sectionSettings[sectionId].currentDress);
        }
    }

    #endregion

    #region CINEMATIC_METHODS

    private void UpdateGameManagerSection()
    {
    }

    /// <summary>
    /// The player is frozen for about 8 seconds: 1 second of fade, then 7 seconds of the
    /// day-passing clock animation. After that StartDay begins the new day.
    /// </summary>
    private IEnumerator NormalFade()
    {
        MusicManager.StopAll();
        uiGameplay.PauseClock(true);
        currentPlayer.canMove = false;
        uiGameplay.SetFade(true, 10);
        yield return new WaitForSeconds(1f);
        UpdatePlayerState();
        // Room lighting goes back to morning while the screen is covered.
        rooms.ChangeDayTime(0);
        uiGameplay.SetFade(false, 200);
        uiGameplay.SetPassDayClockAnimation();
        MusicManager.StopAll();
        MusicManager.PlayMusicByName("Clock_Night", false);
        yield return new WaitForSeconds(7f);
        uiGameplay.DisabledClockAnimation();
        currentPlayer.canMove = true;
        uiGameplay.PauseClock(false);
        StartDay();
    }

    public void OnGoToProcessionBtnPressed()
    {
        inputManager.cannotInteract = true;
        rooms.DesactivateAllCameras();
        // Needs the tutorial component and at least seven guide points, because point 6 is the
        // camera target, used with 25 as the third argument.
        camerasManager.SetCameraTarget(processionManager.camera, tutorial.pointsGuide[6].transform, 25);
        AvatarsConfig[] data = new AvatarsConfig[4];
        for (int i = 0; i < data.Length; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so each of the four
            // configurations gets a state of 0 or 1.
            data[i].currentState = Random.Range(0, 2);
        }
        processionManager.Initialize(uiGameplay);
        // The procession is started from the current student count and the four random
        // configurations.
        processionManager.StartProcession(studentsAmount, data);
        uiGameplay.ShowGoToProcessionUI(false);
    }

    public void OnExitOfProccesionBtnPressed()
    {
        inputManager.cannotInteract = false;
        processionManager.StopProcession();
        // Sets the procession camera's lens back to 5.3, then returns the view to the current room
        // following the player.
        processionManager.camera.m_Lens.OrthographicSize = 5.3f;
        rooms.DesactivateAllCameras();
        camerasManager.SetCameraTarget(currentRoom.myCamera.transform, currentPlayer.transform);
    }
    
    #endregion
    
    #region Teacher method cinematic

    private void OnAddStudent()
    {
        studentsAmount++;
        UpdateChildAmountInProssesion();
        print("Añadir estudiante");
    }

    private void UpdateChildAmountInProssesion()
    {
        // Each added student may unlock the next procession region. When it does, the button and
        // the procession are turned on.
        if (processionManager.CanShowNextRegion(studentsAmount))
        {
            processionManager.Initialize(uiGameplay);
            uiGameplay.ShowGoToProcessionBtn(true);
            processionManager.ActiveProcession(true);
        }
    }
    
    private void ParentInteraction(StudentBehavior student)
    {
        // Example: a student needing 5 with only 4 enrolled refuses. With 6 enrolled, a teacher
        // with 2 of 3 slots used accepts, and at 3 of 3 the student refuses.
        if (studentsAmount >= student.GetComponent<StudentBehavior>().StudentNeeded)
        {
           if (currentTeacher.ActiveStudents < currentTeacher.AvailableStudentsToTeach)
           {
               student.GetComponent<StudentBehavior>().IsGoingToAccept = true;
           }
           else
           {
              student.GetComponent<StudentBehavior>().IsGoingToAccept = false;
           }
        }
        else
        {
            student.GetComponent<StudentBehavior>().IsGoingToAccept = false;
        }
    }

    #endregion

    private void OnSwitchAvatar(PlayerController playerChanged)
    {
        // The player and teacher fields are both taken from the new controller, so later handlers
        // act on the new avatar.
        currentPlayer = playerChanged.GetComponent<PlayerAgentMovement>();
        currentTeacher = playerChanged.GetComponent<TeacherBehavior>();
        
        uiGameplay.CanvasFeedback(currentTeacher, (int) currentTeacher.currentLevel);
        
        currentTeacher.Test();
        doors.UpdatePlayer(currentPlayer);
        doors3D.UpdatePlayer(currentPlayer);
        inputManager.UpdatePlayer(playerChanged);
        inputManager.UpdateTeacher(playerChanged);
        // The camera changes room only when the new avatar has a known room that differs from the
        // current one. The old room's camera is switched off before the new one is switched on.
        if (playerChanged.currentRoom && currentRoom != playerChanged.currentRoom)
        {
            currentRoom.myCamera.SetActive(false);

            currentRoom = playerChanged.currentRoom;

            currentRoom.myCamera.SetActive(true);
        }

        // The go-to-school canvas is shown only when the teacher's slots are exactly full and
        // hidden when slots are free. If ActiveStudents is above AvailableStudentsToTeach, neither
        // branch runs and the canvas keeps its last state.
        if (currentTeacher.ActiveStudents < currentTeacher.AvailableStudentsToTeach)
        {
            uiGameplay.GoToSchoolCanvas(false);
            Debug.Log("goto false");
        }
        else if (currentTeacher.ActiveStudents == currentTeacher.AvailableStudentsToTeach)
        {
            uiGameplay.GoToSchoolCanvas(true);
            Debug.Log("goto true" + currentTeacher.ActiveStudents + currentTeacher.AvailableStudentsToTeach);
        }

        // currentRoom must already be set here, either from the Inspector, OnEnterRoom or the room
        // swap above.
        camerasManager.SetCameraTarget(currentRoom.myCamera.transform, currentPlayer.transform);
       
        if (currentRoom.Othographic)
        {
            camerasManager.SetOrtographicCamera();
        }
        else
        {
            camerasManager.SetPerspectiveCamera();
        }

        UpdatePlayerState();
    }

    private void OnAvatarStartWorking()
    {
        // Marks the worker of the current player as busy, looked up by playerID.
        avatarManager.SetWorkerBusy(currentPlayer.GetComponent<PlayerController>().playerID);
    }
    
    private void OnAvatarFinishWork(PlayerController currentPlayer)
    {
        // The parameter has the same name as the field and hides it, so the worker marked
        // available is the one passed in.
        avatarManager.SetWorkerAvailable(currentPlayer.playerID);
    }
    
    /// <summary>
    /// Rellenar todos los estudiantes
    /// </summary>
    private void ManagerXP()
    {
        // Called every frame from Update. It keeps the students array equal to the manager's array
        // and sets each student's XP threshold again.
        students = studentsManager.qtyStudents;
       
        for (int i = 0; i < students.Length; i++)
        {
            students[i].XpToLvl = studentsXpToLvl;
        }

    }

    /// <summary>
    /// Reactiva la informacion de los teachers
    /// </summary>
    private void BeginDay()
    {
        currentTeacher.DayRestart();
    }
    
    private void SetDialogs()
    {
        string _currentLangFolder = sectionSettings[sectionId].finalCinematicToLoad.ToString();
    }

    #region ClassTimelineMethods
    private void OnStartClassCinematic()
    {
        StartCoroutine(ClassStartTimeline());
    }

    /// <summary>
    /// Takes about 6.5 seconds of scaled time: fade 1, class shot 3, fade 1, bars 1, input 0.5.
    /// Input and the clock are blocked throughout.
    /// </summary>
    private IEnumerator ClassStartTimeline()
    {
        dayTimeController.Pause();
        uiGameplay.PauseClock(true);
        inputManager.cannotInteract = true;
        uiGameplay.SetFade(true, 10);
        yield return new WaitForSeconds(1f);
        effects.CinematicBars(true);
        camerasManager.SetOrtographicCamera();
        uiGameplay.gameObject.SetActive(false);
        rooms.DesactivateAllCameras();
        
        childrenInClass.SetActive(true);
        childrenInClass.transform.GetChild(0).gameObject.SetActive(true);
        classCinemachine.transform.parent.gameObject.SetActive(true);
        // The class shot follows guide point 7, so the tutorial needs at least eight guide points.
        classCinemachine.Follow = tutorial.pointsGuide[7].transform;
        classCinemachine.m_Lens.OrthographicSize = 5.35f;
        
        RoomController roomController = rooms.GetCustomRoom(Places.Hallway);

        uiGameplay.SetFade(false, 10, true);
        yield return new WaitForSeconds(3f);
        uiGameplay.SetFade(true, 20);
        yield return new WaitForSeconds(1f);
        
        childrenFinishingClass.transform.GetChild(0).gameObject.SetActive(false);
        classCinemachine.transform.parent.gameObject.SetActive(false);
        // The camera mode is restored from the tag on the player's room. A room with neither tag
        // leaves the class camera following the guide point.
        if (playerInfo.currentRoom.CompareTag("Perspective"))
        {
            camerasManager.SetPerspectiveCamera();
            classCinemachine.Follow = currentTeacher.transform;
            classCinemachine.m_Lens.FieldOfView = 58.4f;
        }
        else if (playerInfo.currentRoom.CompareTag("Orthographic"))
        {
            classCinemachine.Follow = currentTeacher.transform;
            classCinemachine.m_Lens.OrthographicSize = 5.35f;
        }

        rooms.ActivateAllCameras();
        
        uiGameplay.gameObject.SetActive(true);
        
        yield return new WaitForSeconds(1f);
        effects.CinematicBars(false);
       
        uiGameplay.SetFade(false, 10, true);
        yield return new WaitForSeconds(0.5f);
        inputManager.cannotInteract = false;
        uiGameplay.PauseClock(false);
        
        // In the tutorial the clock stays paused after the cinematic.
        if (!inTutorial)
        {
            dayTimeController.Resume();
        }
    }
    #endregion

    #region FinalStudentTimeLine
   /// <summary>
   /// Plays the children leaving with a perspective shot for 3 seconds, then a 9-second fade, then
   /// moves to the next day.
   /// </summary>
   private IEnumerator StudentsGoHomeTimeline()
    {
        dayTimeController.Pause();
        uiGameplay.PauseClock(true);
        currentTeacher.CanMove = false;
        inputManager.cannotInteract = true;
        uiGameplay.SetFade(true, 10);
        yield return new WaitForSeconds(1f);
        effects.CinematicBars(true);
        uiGameplay.gameObject.SetActive(false);
        rooms.DesactivateAllCameras();       
        childrenFinishingClass.SetActive(true);
        childrenFinishingClass.transform.GetChild(0).gameObject.SetActive(true);
        camerasManager.SetPerspectiveCamera();
        bordeauxCinemachine.transform.parent.gameObject.SetActive(true);
        bordeauxCinemachine.Follow = childrenFinishingClass.transform.GetChild(0).transform;
        bordeauxCinemachine.m_Lens.FieldOfView = 53.4f;
        
        RoomController roomController = rooms.GetCustomRoom(Places.Hallway);
        
        uiGameplay.SetFade(false, 10, true);
        yield return new WaitForSeconds(3f);
        uiGameplay.SetFade(true, 20);
        yield return new WaitForSeconds(9f);
        childrenFinishingClass.transform.GetChild(0).gameObject.SetActive(false);
        rooms.ActivateAllCameras();
        uiGameplay.gameObject.SetActive(true);
        // The increment has to come before NormalFade, because StartDay reads currentDay for the
        // avatars, and before the save, so the day saved is the one that begins.
        currentDay ++;
        SaveOrLoad();
        // NormalFade runs beside this coroutine. This one finishes 2.5 seconds later, but
        // NormalFade calls StartDay only after its own 8 seconds, so StartDay is the last to run.
        StartCoroutine(NormalFade());
        yield return new WaitForSeconds(0.5f);
        currentTeacher.CanMove = true;
        inputManager.cannotInteract = false;
        uiGameplay.PauseClock(false);
        yield return new WaitForSeconds(2f);
        effects.CinematicBars(false);
        uiGameplay.SetFade(false, 10, true);
        // The bordeaux camera is turned off and reset according to the tag on the player's room. A
        // room with neither tag leaves it active.
        if (playerInfo.currentRoom.CompareTag("Perspective"))
        {
            bordeauxCinemachine.transform.parent.gameObject.SetActive(false);
            bordeauxCinemachine.Follow = currentTeacher.transform;
            bordeauxCinemachine.m_Lens.FieldOfView = 58.4f;
        }
        else if (playerInfo.currentRoom.CompareTag("Orthographic"))
        {
            bordeauxCinemachine.transform.parent.gameObject.SetActive(false);
            camerasManager.SetOrtographicCamera();
            bordeauxCinemachine.Follow = currentTeacher.transform;
            bordeauxCinemachine.m_Lens.OrthographicSize = 5.35f;
        }
        
        if (!inTutorial)
        {
            dayTimeController.Resume();
        }
    }
    #endregion
    
    #region Chapter Cinematic
    private IEnumerator FadeForCinematic()
    {
        // After a one-second fade, the scene named by the section's finalCinematicToLoad loads on
        // top of the gameplay scene.
        inputManager.cannotInteract = true;
        MusicManager.StopAll();
        currentPlayer.canMove = false;
        uiGameplay.SetFade(true, 10);
        dayTimeController.Pause();
        uiGameplay.PauseClock(true);
        yield return new WaitForSeconds(1);
        // Both handlers remove themselves when they first run, so each cinematic triggers them
        // once. They react to the next scene loaded or unloaded, whatever it is.
        SceneManager.sceneLoaded += OnCinematicLoad;
        SceneManager.sceneUnloaded += OnCinematicUnload;
    
        SceneManager.LoadSceneAsync($"{sectionSettings[sectionId].finalCinematicToLoad}", LoadSceneMode.Additive);
    }
    
    void OnCinematicLoad(Scene cinematicLoaded, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnCinematicLoad;
        // Hides the main camera's first child while the cinematic plays and stores the cinematic's
        // build index in Constants.currentCinematicIndex.
        Camera.main.transform.GetChild(0).gameObject.SetActive(false);
        uiGameplay.SetFade(false, 10, true);
        Constants.currentCinematicIndex = cinematicLoaded.buildIndex;
        uiGameplay.gameObject.SetActive(false);
        SetDialogs();
        UpdatePlayerState();
    }
    
    void OnCinematicUnload(Scene cinematicUnloaded)
    {
        // Unloading the cinematic moves play to the next section. StartDay below and the next
        // day's check then read the new sectionId.
        sectionId ++;
        print($"Se va a empezar la seccion {sectionId}");
        Camera.main.transform.GetChild(0).gameObject.SetActive(true);
        SceneManager.sceneUnloaded -= OnCinematicUnload;
        uiGameplay.SetFade(false, 10, true);
        Cursor.visible = true;
        uiGameplay.gameObject.SetActive(true);
        currentPlayer.canMove = true;
        uiGameplay.PauseClock(false);
        inputManager.cannotInteract = false;
        UpdateGameManagerSection();
        StartDay();
    }
    
    private void OnCompleteProcession()
    {
        Debug.Log("Termino esta wea");
        StartCoroutine(ChangeSceneFade());
    }
    
        private IEnumerator ChangeSceneFade()
    {
        // Starts the fade, saves progress with the value 5 and shows the saving canvas. After 3
        // seconds the scene "C3_2" is loaded in place of this one.
        fade.Begin(Fade.Type.In, 2, 1);
        saveManager.SaveProgress(5);

        UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/CanvasSaving"), transform).SetLifeTime(3f, false, null);

        uiGameplay.ShowGameplayUI(false);
        processionManager.ActiveProcession(false);
        SoundManager.SilenceAll();
        MusicManager.SilenceAll();

        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("C3_2");
    }

    #endregion

    private void Update()
    {
        // Runs ManagerXP every frame.
        ManagerXP();
    }
}
