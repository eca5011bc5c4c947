/*
 * Drives a chapter tutorial as a step machine keyed on one integer, tutorialID. Initialized stores
 * the scene services and starts the first step through TutorialState, then pauses the day clock,
 * hides the student pool and sets the first teacher's starting level. Each step either schedules
 * the next one with AdvanceWithDelay, or subscribes a handler to a door, classroom, student,
 * teacher or input event. AdvanceWithDelay increments tutorialID and calls the named part method
 * back through Unity's Invoke. Each handler unsubscribes and then advances. The last step of each
 * part sets teacher levels and runs OnCompleteTutorial, which raises CompleteTutorial.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

public class TutorialChapter5Manager : MonoBehaviour
{
    public UnityAction CompleteTutorial;
    public UnityAction CompleteTutorialPart;
    public UnityAction<DayTimes> ChangeTimeTutorial;
    public UnityAction<bool> CinematicTime;
    public UnityAction<Places> CameraTransitionTime;

    [SerializeField] Animator doorFlicker;
    bool isBlinking;
    float interval = 1f;

    float startDelay = 0.5f;

    /// <summary>
    /// Name of the part method that AdvanceWithDelay calls back through Invoke; the event handlers
    /// reuse it, so they resume whichever part last stored it.
    /// </summary>
    string tutorialName;
    
    [SerializeField] GameObject streenIndicator;
    [SerializeField] GameObject go;
    [SerializeField] GameObject[] arrowToGuide;
    public Transform[] pointsGuide;

    //Cinematics
    [Header("Cinematics")]
    [Tooltip("Cinemática del cardenal mostrandote la escuelita")]
    [SerializeField]
    TimelineInGameplay cardenalShowingSchool;
    [SerializeField] TeacherBehavior[] teacher;
    TutorialSteps tutorialSteps;
    TutorialTest tutorialTest;
    TutorialP1 tutorialP1;
    TutorialP2 tutorialP2;
    TutorialP3 tutorialP3;
    /// <summary>
    /// tutorialID is the one step counter shared by all three parts and read as an ordinal of the
    /// part enums; currentDoorID records which door's CrossDoor holds OnCrossDoor, so that handler
    /// can unsubscribe from the same door.
    /// </summary>
    int tutorialID, currentDoorID;

    AvatarManager helperTeachers;
    PlayerAgentMovement playerAgent;
    ClassRoomManager classRoom;
    DoorManager doorManager;
    StudentPool students;
    TutorialChildrenManager tutorialStudent;
    MouseInputManager inputManager;
    DayTimeController dayTimeManager;
    CinemachineVirtualCamera bordeauxCinemachine;
    SetEffects effects;
    CamerasManager cameras;
    StudentsManager studentsManager;
    UIManagerChapter5 uiGameplay;


    /// <summary>
    /// TutorialState casts tutorialID to this enum, so a part is chosen only while tutorialID is 0,
    /// 1 or 2.
    /// </summary>
    enum TutorialSteps
    {
        TutorialP1,
        TutorialP2,
        TutorialP3
    }

    /// <summary>
    /// Member order is the step order: TutorialPart1 casts tutorialID straight to this enum, so
    /// inserting or reordering members shifts every later step. Example: tutorialID 4 selects
    /// DoorToGoShine.
    /// </summary>
    enum TutorialP1
    {
        CinematicStart,
        KidAndParent,
        JeanneAsk,
        CinematicSchool,
        DoorToGoShine,
        ClassRoomToGo,
        AdvanceToAfternoon,
        FinishClass,
        FinishDay,
        GoOutOfSchool,
        FounderAppears,
        JeanneAndFounderTalk,
        TeacherUITurnOn,
        StockCinematic,
        ChildrenToLookForJeanne,
        SchoolCinematicJeanne,
        SchoolDoorIndicatorJeanne,
        ClassRoomToEnterJeanne,
        ChildrenToLookForFounder,
        SchoolCinematicFounder,
        SchoolDoorIndicatorFounder,
        ClassRoomToEnterFounder,
        AdvanceToAfternoonTwo,
        FinishClassTwo,
        FinishDayTwo,
        CompleteTutorial,
    }

    /// <summary>
    /// Read the same way by TutorialPart2 from the shared counter: step n runs when tutorialID
    /// equals n.
    /// </summary>
    enum TutorialP2
    {
        CinematicFounderStock,
        ChildrenToLookForFounder,
        SchoolCinematicFounder,
        SchoolDoorIndicatorFounder,
        ClassRoomIndicatorFounder,
        ChildrenToLookForJeanne,
        SchoolCinematicJeanne,
        SchoolDoorIndicatorJeanne,
        ClassRoomIndicatorJeanne,
        AdvanceToAfternoon,
        ClassOver,
        JeanneRecluteFounder,
        ClassToGoWithFounder,
        NightClass,
        FinishDay,
        CinematicFounderStockTwo,
        CompleteTutorial,
    }

    enum TutorialP3
    {
        CinematicChildrenEvolve,
        CompleteTutorial,
    }

    enum TutorialTest
    {
        StartTutorial,
        CameraClose,
        CameraBack,
        ShowFirstParent,
        ClickResponseNo,
        ShowSecondParent,
        ClickResponseYes,
        GoToSchoolFirst,
        EnterClassRoomFirst,
        AdvanteToSunset,
        FinishClassAfternoonFirst,
        FinishDayFirst,
        GoOutOfSchoolSecond,
        ShowTeacher,
        ClickTeacherHelp,
        ShowStudentAlone,
        ClickStudentFirst,
        GoToSchoolSecond,
        StartClass,
        ClickStudentWithParent,
        GoToSchoolFourth,
        ClickJeanneClassRoom,
        AdvanteToSunsetSecond,
        FinishClassAfternoonSecond,
        CompleteTutorial,
    }

    /// <summary>
    /// Must run before any step, since every step uses these references. TutorialState runs while
    /// tutorialID is still 0, which starts the opening cinematic, and the clock is paused
    /// afterwards. The last call gives teacher 0 level 1 and room for one student.
    /// </summary>
    public void Initialized(PlayerAgentMovement player, ClassRoomManager classRoom, StudentPool student, UIManagerChapter5 ui, DoorManager door, TutorialChildrenManager tutorialChildren, AvatarManager avatarManager, MouseInputManager inputManager, DayTimeController dayTimeController,
        CinemachineVirtualCamera bordeuxCamera, SetEffects effects, CamerasManager cameras, StudentsManager managerStudent)
    {
        playerAgent = player;
        this.classRoom = classRoom;
        this.students = student;
        doorManager = door;
        tutorialStudent = tutorialChildren;
        helperTeachers = avatarManager;
        this.inputManager = inputManager;
        dayTimeManager = dayTimeController;
        bordeauxCinemachine = bordeuxCamera;
        this.effects = effects;
        this.cameras = cameras;
        this.studentsManager = managerStudent;
        uiGameplay = ui;
        
        TutorialState();

        dayTimeManager.Pause();

        students.gameObject.SetActive(false);

        TeacherLevelManagementForTutorial(0, 1, CurrentLevels.Level_1);
    }

    /// <summary>
    /// Picks the part from tutorialID. Initialized calls it once; later steps come back through
    /// Invoke on the part methods instead.
    /// </summary>
    public void TutorialState()
    {
        tutorialSteps = (TutorialSteps)tutorialID;
        switch (tutorialSteps)
        {
            case TutorialSteps.TutorialP1:
                TutorialPart1();
                break;

            case TutorialSteps.TutorialP2:
                TutorialPart2();
                break;

            case TutorialSteps.TutorialP3:
                TutorialPart3();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Runs the step for the current tutorialID. It stores tutorialName so the event handlers
    /// resume here. It also hides streenIndicator on every step until OnCompleteTutorial shows it
    /// again.
    /// </summary>
    void TutorialPart1()
    {
        tutorialP1 = (TutorialP1)tutorialID;
        tutorialName = "TutorialPart1";
        streenIndicator.gameObject.SetActive(false);
        switch (tutorialP1)
        {
            case TutorialP1.CinematicStart:
                // Listeners are told cinematic mode is on; the timeline's completion callback,
                // OnCompleteCinematic, moves to KidAndParent after one second.
                CinematicTime?.Invoke(true);
                cardenalShowingSchool.gameObject.SetActive(true);
                cardenalShowingSchool.Play(OnCompleteCinematic);
                cardenalShowingSchool.ActionEvent += OnCinematicActionTime;
                //Desactivar alumnos
                tutorialStudent.tutorialChildren[1].gameObject.SetActive(false);

                // Teacher 0 is warped to guide point 3 and the follow camera tracks it; doors and
                // classrooms stay locked while the cinematic plays.
                teacher[0].MeshAgent.Warp(pointsGuide[3].position);
                cameras.SetPerspectiveCamera();
                bordeauxCinemachine.Follow = teacher[0].transform;
                DoorActivation(false);
                classRoom.DisableAllClassrooms();
                break;

            case TutorialP1.KidAndParent:
                CinematicTime?.Invoke(false);

                arrowToGuide[2].SetActive(false);
                tutorialStudent.tutorialChildren[0].StudentNeeded = 0;
                AdvanceWithDelay(tutorialName, 1f);
              break;

            case TutorialP1.JeanneAsk:
                arrowToGuide[3].SetActive(true);
                // The arrow follows the first tutorial child's parent, and the step waits for that
                // child to raise OnInteractedWith.
                arrowToGuide[3].GetComponent<FollowObject>().target = tutorialStudent.tutorialChildren[0].Parent.transform;
                tutorialStudent.tutorialChildren[0].OnInteractedWith += OnInteractWithParent;
                break;

            case TutorialP1.CinematicSchool:
                // Nothing in this step schedules the next one; it stays here until
                // AdvanceTutorialProgress or AdvanceWithDelay is called.
                cameras.SetOrtographicCamera();
                CameraTransitionTime?.Invoke(Places.Studio);
                break;

            case TutorialP1.DoorToGoShine:
                cameras.SetPerspectiveCamera();
                // Door 1 is highlighted and subscribed, and currentDoorID is set to 1 so
                // OnCrossDoor removes itself from that same door.
                SetHighlight(true, doorManager.GetCustomDoor(1));
                DoorActivation(true);
                doorManager.GetCustomDoor(1).CrossDoor += OnCrossDoor;
                currentDoorID = 1;
                break;

            case TutorialP1.ClassRoomToGo:
                DoorActivation(false);
                // After all doors are locked, only classroom door 1 is enabled and the arrow
                // points at guide point 2. Entering classroom 1 runs OnEnterClassroom, which waits
                // five seconds before the next step.
                classRoom.EnableCustomDoor(1);
                SetHighlight(false , doorManager.GetCustomDoor(1));
                arrowToGuide[2].SetActive(true);
                arrowToGuide[2].GetComponent<FollowObject>().target = pointsGuide[2];
                classRoom.currentClassRooms[1].OnEnterClass += OnEnterClassroom;
                break;

            case TutorialP1.AdvanceToAfternoon:
                // Listeners are asked to switch to sunset, and the next step follows four seconds
                // later.
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                AdvanceWithDelay(tutorialName, 4f);
                break;

            case TutorialP1.FinishClass:
                arrowToGuide[2].SetActive(false);
                classRoom.currentClassRooms[1].ClassTime(0);
                AdvanceWithDelay(tutorialName, 1.5f);
                break;

            case TutorialP1.FinishDay:
                // Raises DayEnded, lifts teacher 0 to level 4 with capacity 4 and locks every
                // classroom; GoOutOfSchool follows after fourteen seconds.
                dayTimeManager.DayEnded?.Invoke();
                

                TeacherLevelManagementForTutorial(0, 4, CurrentLevels.Level_4);

                classRoom.DisableAllClassrooms();
                AdvanceWithDelay(tutorialName, 14f); 
                break;

            case TutorialP1.GoOutOfSchool:
                DoorActivation(true);

                // Avatars are reset and the tutorial children container is hidden; the arrow
                // guides to door 0, and crossing it advances the tutorial.
                helperTeachers.ResetPosition();
                tutorialStudent.gameObject.SetActive(false);
                

                arrowToGuide[2].SetActive(true);
                arrowToGuide[2].GetComponent<FollowObject>().target = doorManager.GetCustomDoor(0).transform;
                doorManager.GetCustomDoor(0).CrossDoor += OnCrossDoor;
                currentDoorID = 0;
                break;

            case TutorialP1.FounderAppears:
                // Turns off the first tutorial child's collider and points arrow 5 at the second
                // avatar, then moves on to JeanneAndFounderTalk after one second.
                tutorialStudent.tutorialChildren[0].BoxCollider.enabled = false;
                arrowToGuide[2].SetActive(false);
                arrowToGuide[5].SetActive(true);
                arrowToGuide[5].GetComponent<FollowObject>().target = helperTeachers.avatars[1].transform;
                AdvanceWithDelay(tutorialName, 1f);
                break;

            case TutorialP1.JeanneAndFounderTalk:
                // Waits for the input manager's teacher interaction; OnInteractWithTeacher
                // unsubscribes and advances.
                inputManager.OnInteractWithTeacher += OnInteractWithTeacher;
                break;

            case TutorialP1.TeacherUITurnOn:
                AdvanceWithDelay(tutorialName, 1f);
                break;

            case TutorialP1.StockCinematic:
                AdvanceWithDelay(tutorialName, 1f);
                break;

            case TutorialP1.ChildrenToLookForJeanne:
                // Swaps the tutorial children for the pooled students and locks the doors; teacher
                // 0 must gather four students, reported through OnStudentsNeeded.
                ActivateStudentPool();
                DoorActivation(false);
                teacher[0].NeededStudent = 4;
                teacher[0].NeededStudents += OnStudentsNeeded;
                break;

            case TutorialP1.SchoolCinematicJeanne:
                AdvanceWithDelay(tutorialName, 1f);
                break;

            case TutorialP1.SchoolDoorIndicatorJeanne:
                SetHighlight(true, doorManager.GetCustomDoor(1));
                DoorActivation(true);
                doorManager.GetCustomDoor(1).CrossDoor += OnCrossDoor;
                currentDoorID = 1;
                break;
            case TutorialP1.ClassRoomToEnterJeanne:
                DoorActivation(false);
                classRoom.EnableCustomDoor(1);
                SetHighlight(false, doorManager.GetCustomDoor(1));
                arrowToGuide[2].SetActive(true);
                arrowToGuide[2].GetComponent<FollowObject>().target = pointsGuide[2];
                classRoom.currentClassRooms[1].OnEnterClass += OnEnterClassroom;
                break;

            case TutorialP1.ChildrenToLookForFounder:
                // Teacher 1 is set to level 2 with capacity 2, matching the two students it then
                // needs.
                TeacherLevelManagementForTutorial(1, 2, CurrentLevels.Level_2);
                teacher[1].NeededStudent = 2;
                teacher[1].NeededStudents += OnStudentsNeeded;
                break;

            case TutorialP1.SchoolCinematicFounder:
                AdvanceWithDelay(tutorialName, 1f);
                break;

            case TutorialP1.SchoolDoorIndicatorFounder:
                SetHighlight(true, doorManager.GetCustomDoor(1));
                DoorActivation(true);
                doorManager.GetCustomDoor(1).CrossDoor += OnCrossDoor;
                currentDoorID = 1;
                break;

            case TutorialP1.ClassRoomToEnterFounder:
                DoorActivation(false);
                // Unlike the Jeanne branch, this enables classroom door 2, points the arrow at
                // guide point 8 and waits on classroom 2.
                classRoom.EnableCustomDoor(2);
                SetHighlight(false, doorManager.GetCustomDoor(1));
                arrowToGuide[2].SetActive(true);
                arrowToGuide[2].GetComponent<FollowObject>().target = pointsGuide[8];
                classRoom.currentClassRooms[2].OnEnterClass += OnEnterClassroom;
                break;

            case TutorialP1.AdvanceToAfternoonTwo:
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                AdvanceWithDelay(tutorialName, 4f);
                break;

            case TutorialP1.FinishClassTwo:
                arrowToGuide[2].SetActive(false);
                // Both classrooms used this day get ClassTime(0) before the final fourteen-second
                // stretch.
                classRoom.currentClassRooms[1].ClassTime(0);
                classRoom.currentClassRooms[2].ClassTime(0);
                AdvanceWithDelay(tutorialName, 1.5f);
                break;

            case TutorialP1.FinishDayTwo:
                AdvanceWithDelay(tutorialName, 14f);
                break;

            case TutorialP1.CompleteTutorial:
                DoorActivation(true);

                // Writes levels for teachers 0 to 4 directly, so the serialized teacher array
                // needs at least five entries; the capacities stay as the earlier steps set them.
                teacher[0].currentLevel = CurrentLevels.Level_4;
                teacher[1].currentLevel = CurrentLevels.Level_2;
                teacher[2].currentLevel = CurrentLevels.Level_2;
                teacher[3].currentLevel = CurrentLevels.Level_2;
                teacher[4].currentLevel = CurrentLevels.Level_2;
                OnCompleteTutorial();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same scheme as TutorialPart1. Each timed step passes "TutorialPart2" to AdvanceWithDelay,
    /// which also stores it in tutorialName for the event handlers.
    /// </summary>
    void TutorialPart2()
    {
        tutorialP2 = (TutorialP2)tutorialID;
        switch (tutorialP2)
        {
            case TutorialP2.CinematicFounderStock:
                AdvanceWithDelay("TutorialPart2", 1f);
                break;

            case TutorialP2.ChildrenToLookForFounder:
                teacher[1].NeededStudent = 2;
                teacher[1].NeededStudents += OnStudentsNeeded;
                break;

            case TutorialP2.SchoolCinematicFounder:
                AdvanceWithDelay("TutorialPart2", 1f);
                break;

            case TutorialP2.SchoolDoorIndicatorFounder:
                SetHighlight(true, doorManager.GetCustomDoor(1));
                DoorActivation(true);
                doorManager.GetCustomDoor(1).CrossDoor += OnCrossDoor;
                currentDoorID = 1;
                break;

            case TutorialP2.ClassRoomIndicatorFounder:
                // Locks every door through the door manager, and the arrow guides to classroom 2
                // at guide point 8.
                doorManager.DisableAllDoors();
                SetHighlight(false, doorManager.GetCustomDoor(1));
                arrowToGuide[2].SetActive(true);
                arrowToGuide[2].GetComponent<FollowObject>().target = pointsGuide[8];
                classRoom.currentClassRooms[2].OnEnterClass += OnEnterClassroom;
                break;

            case TutorialP2.ChildrenToLookForJeanne:
                // Teacher 0 needs only one student in this part, against four in part 1.
                teacher[0].NeededStudent = 1;
                teacher[0].NeededStudents += OnStudentsNeeded;
                break;

            case TutorialP2.SchoolCinematicJeanne:
                AdvanceWithDelay("TutorialPart2", 1f);
                break;

            case TutorialP2.SchoolDoorIndicatorJeanne:
                SetHighlight(true, doorManager.GetCustomDoor(1));
                DoorActivation(true);
                doorManager.GetCustomDoor(1).CrossDoor += OnCrossDoor;
                currentDoorID = 1;
                break;

            case TutorialP2.ClassRoomIndicatorJeanne:
                doorManager.DisableAllDoors();
                SetHighlight(false, doorManager.GetCustomDoor(1));
                arrowToGuide[2].SetActive(true);
                arrowToGuide[2].GetComponent<FollowObject>().target = pointsGuide[8];
                classRoom.currentClassRooms[2].OnEnterClass += OnEnterClassroom;
                break;

            case TutorialP2.AdvanceToAfternoon:
                ChangeTimeTutorial?.Invoke(DayTimes.Sunset);
                AdvanceWithDelay("TutorialPart2", 4f);
                break;

            case TutorialP2.ClassOver:
                arrowToGuide[2].SetActive(false);
                // Classroom 2 ends here, the one this part sends the pupils to.
                classRoom.currentClassRooms[2].ClassTime(0);
                AdvanceWithDelay("TutorialPart2", 3f);
                break;

            case TutorialP2.JeanneRecluteFounder:
                AdvanceWithDelay("TutorialPart2", 1f);
                break;

            case TutorialP2.ClassToGoWithFounder:
                doorManager.DisableAllDoors();
                arrowToGuide[2].SetActive(true);
                arrowToGuide[2].GetComponent<FollowObject>().target = pointsGuide[8];
                classRoom.currentClassRooms[2].OnEnterClass += OnEnterClassroom;
                break;

            case TutorialP2.NightClass:
                AdvanceWithDelay("TutorialPart2", 1f);
                break;

            case TutorialP2.FinishDay:
                // DayEnded is raised here, and the next step follows after fourteen seconds.
                dayTimeManager.DayEnded?.Invoke();
                AdvanceWithDelay("TutorialPart2", 14f);
                break;
            case TutorialP2.CinematicFounderStockTwo:
                AdvanceWithDelay("TutorialPart2", 1f);
                break;

            case TutorialP2.CompleteTutorial:
                teacher[0].currentLevel = CurrentLevels.Level_4;
                // Part 2 leaves teacher 1 at level 3, where part 1 ends it at level 2.
                teacher[1].currentLevel = CurrentLevels.Level_3;
                teacher[2].currentLevel = CurrentLevels.Level_2;
                teacher[3].currentLevel = CurrentLevels.Level_2;
                teacher[4].currentLevel = CurrentLevels.Level_2;
                OnCompleteTutorial();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only CompleteTutorial is handled: tutorialID 1 reaches it, while 0 (CinematicChildrenEvolve)
    /// and every other value fall to default and do nothing.
    /// </summary>
    void TutorialPart3()
    {
        tutorialP3 = (TutorialP3)tutorialID;
        switch (tutorialP3)
        {
            case TutorialP3.CompleteTutorial:
                // All five teachers are set to level 6 before completion.
                teacher[0].currentLevel = CurrentLevels.Level_6;
                teacher[1].currentLevel = CurrentLevels.Level_6;
                teacher[2].currentLevel = CurrentLevels.Level_6;
                teacher[3].currentLevel = CurrentLevels.Level_6;
                teacher[4].currentLevel = CurrentLevels.Level_6;
                OnCompleteTutorial();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Passes the teacher's level from before the change to the UI feedback, then applies the new
    /// level. One number is used for maximum capacity, available students and followers capacity.
    /// Example: (1, 2, Level_2) gives teacher 1 level 2 and a limit of 2 in all three.
    /// </summary>
    void TeacherLevelManagementForTutorial(int teacherID, int currentVariableLevel, CurrentLevels currentLevels)
    {
        uiGameplay.CanvasFeedback(teacher[teacherID], (int)teacher[teacherID].currentLevel);
        teacher[teacherID].currentLevel = currentLevels;
        teacher[teacherID].MaxCapacityStudents = currentVariableLevel;
        teacher[teacherID].AvailableStudentsToTeach = currentVariableLevel;
        teacher[teacherID].Followable.FollowersCapacity = currentVariableLevel;
    }

    void SetHighlight(bool enable, InteractuableObjectBase currentObject)
    {
        currentObject.EnableHighlightColor(enable);
    }

    void SetIconHighlight(bool enable, UIManagerChapter5 uIManager)
    {
        uIManager.EnabledHighlightIcon(enable);
    }

    /// <summary>
    /// Ignores its door argument and unsubscribes from the door at currentDoorID, so each step that
    /// subscribes must set currentDoorID to the same door.
    /// </summary>
    void OnCrossDoor(DoorBehaviour doors)
    {
        doorManager.GetCustomDoor(currentDoorID).CrossDoor -= OnCrossDoor;
        AdvanceWithDelay(tutorialName, 1f);
    }

    void OnInteractWithParent(StudentBehavior student)
    {
        // Only child 0 is subscribed, but the loop removes the handler from every tutorial child;
        // removing a delegate that was never added does nothing.
        for (int i = 0; i < tutorialStudent.tutorialChildren.Length; i++)
        {
            tutorialStudent.tutorialChildren[i].OnInteractedWith -= OnInteractWithParent;
        }
        arrowToGuide[5].SetActive(false);
        arrowToGuide[3].SetActive(false);
        arrowToGuide[1].SetActive(false);
        AdvanceWithDelay(tutorialName, 1f);
        SoundManager.PlaySoundByName("UI_Okay", false);
    }

    void OnEnterClassroom(ClassRoomController classRoomController)
    {
        // Removes itself from the classroom that raised the event, so each classroom subscription
        // fires once; the next step follows five seconds later.
        classRoomController.OnEnterClass -= OnEnterClassroom;
        arrowToGuide[2].SetActive(false);

        AdvanceWithDelay(tutorialName, 5f);
        SoundManager.PlaySoundByName("UI_Okay", false);
    }
    void OnInteractWithTeacher()
    {
        inputManager.OnInteractWithTeacher -= OnInteractWithTeacher;
        arrowToGuide[5].SetActive(false);
        AdvanceWithDelay(tutorialName, 1f);
    }

    void OnStudentsNeeded(bool complete)
    {
        // Each step subscribes one teacher, and this loop clears the handler from whichever one
        // that was.
        for (int i = 0; i < teacher.Length; i++)
        {
            teacher[i].NeededStudents -= OnStudentsNeeded;
        }

        // A false result leaves no subscription behind and schedules nothing, so the tutorial
        // stays on the current step.
        if(complete)
            AdvanceWithDelay(tutorialName, 1f);
    }

    void ActivateStudentPool()
    {
        // Hides each tutorial child before showing the pool and calling LoadStudent on it.
        for (int i = 0; i < tutorialStudent.tutorialChildren.Length; i++)
        {
            tutorialStudent.tutorialChildren[i].gameObject.SetActive(false);
        }

        students.gameObject.SetActive(true);
        students.LoadStudent();
    }

    void DoorActivation(bool active)
    {
        if (active)
        {
            // Activate doors
            doorManager.ActivateAllDoors();
        }
        else
        {
            // Disable doors
            doorManager.DisableAllDoors();
        }
    }

    /// <summary>
    /// Writes global shader properties that any shader reading them will use; three are fixed and
    /// four come from the arguments.
    /// </summary>
    void SetGrayScreen(float toogleMask, float hideMask, float screenX, float screenY)
    {
        Shader.SetGlobalFloat("_maskFalloff", 1.5f);
        Shader.SetGlobalFloat("_aspectRatio", 1.777778f);
        Shader.SetGlobalFloat("_maskSize", 0.8f);
        Shader.SetGlobalFloat("_toggleMask", toogleMask);
        Shader.SetGlobalFloat("_hideMask", hideMask);
        Shader.SetGlobalFloat("_screenX", screenX);
        Shader.SetGlobalFloat("_screenY", screenY);
    }

    /// <summary>
    /// Subscribed to the opening cinematic's ActionEvent; it takes the event id and does nothing
    /// with it.
    /// </summary>
    void OnCinematicActionTime(int cinematicId)
    {
    }

    void OnCompleteCinematic()
    {
        AdvanceWithDelay("TutorialPart1", 1f);
    }

    /// <summary>
    /// Public entry that advances part 1 at once; a zero delay still goes through Invoke rather
    /// than calling the method directly.
    /// </summary>
    public void AdvanceTutorialProgress()
    {
        AdvanceWithDelay("TutorialPart1", 0f);
    }

    /// <summary>
    /// Increments tutorialID straight away, before the wait; after delay seconds Invoke calls the
    /// method named by tutorialNames, which then reads the new id. Example: from KidAndParent (1),
    /// AdvanceWithDelay("TutorialPart1", 1f) sets tutorialID to 2, and one second later
    /// TutorialPart1 runs JeanneAsk. The name must match a method on this component. Two calls
    /// before the first one fires raise the id twice.
    /// </summary>
    public void AdvanceWithDelay(string tutorialNames, float delay)
    {
        tutorialID++;
        tutorialName = tutorialNames;
        Invoke(tutorialNames, delay);
    }

    void OnCompleteTutorial()
    {
        // Hides the tutorial children, shows the student pool, enables all classrooms and shows
        // the indicator, then tells listeners the tutorial is complete.
        for (int i = 0; i < tutorialStudent.tutorialChildren.Length; i++)
        {
            tutorialStudent.tutorialChildren[i].gameObject.SetActive(false);
        }


        students.gameObject.SetActive(true);
        classRoom.ActiveAllClassrooms();

        if (!streenIndicator.gameObject.activeInHierarchy)
        {
            streenIndicator.gameObject.SetActive(true);
        }

        CompleteTutorial?.Invoke();
    }
}
