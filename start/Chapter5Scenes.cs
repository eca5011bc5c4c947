// The host's part of chapter 5: registers its scenes (the school C5_1 with the street, the hallway and its
// classrooms, the five teachers, the pooled students with their parents, the tutorial children, the procession
// and the HUD; the additive cinematics that end a section), with the plainest objects their managers need and
// what a click needs: the event system, the floors, and the colliders and tags the input manager looks for.
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;

public static class Chapter5Scenes
{
    // The rooms: the street the parents bring their children to, the school's hallway with its classrooms, and
    // the studio the tutorial shows; the manager picks the floor and the ambience by the root's name. Each has a
    // floor to walk on, its center and size.
    static readonly (string name, Places place, Vector3 at, Vector3 floor, Vector3 size)[] Rooms =
    {
        ("CastleEntrance", Places.CastleEntrance, new Vector3(0, 0, 0), new Vector3(25, 1, 2), new Vector3(90, 18, 4)),
        ("Level_Hallway", Places.Hallway, new Vector3(100, 0, 0), new Vector3(120, 0, 2), new Vector3(60, 16, 4)),
        ("Level_Studio", Places.Studio, new Vector3(200, 0, 0), new Vector3(200, 0, 2), new Vector3(30, 16, 4)),
    };

    public const int Students = 30, Teachers = 5;

    // The sections: how many students take the chapter to the next one, the cinematic that ends it and the dress.
    static readonly (int students, Chapter5FinalCinematic cinematic, Chapter5Dresses dress)[] Sections =
    {
        (5, Chapter5FinalCinematic.C5_2, Chapter5Dresses.Civil), (10, Chapter5FinalCinematic.C5_3, Chapter5Dresses.Nun),
        (20, Chapter5FinalCinematic.C5_4, Chapter5Dresses.Nun),
    };

    /// <summary>
    /// Registers chapter 5's scenes.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("C5_1", BuildSchool);
        foreach (string cinematic in Enum.GetNames(typeof(Chapter5FinalCinematic)))
            Host.RegisterScene(cinematic, () => Cinematic(cinematic, () => SceneManager.UnloadSceneAsync(Constants.currentCinematicIndex), true));
    }

    static Image[] Images(string name, Transform parent, int count) => Enumerable.Range(0, count).Select(i => UI<Image>(name + i, parent)).ToArray();

    static Transform[] Points(string name, Transform parent, int count, Func<int, Vector3> at) => Enumerable.Range(0, count).Select(i => At(Go(name + i, parent), at(i)).transform).ToArray();

    // Where the teachers wait on the street, in a row below the parents and their children.
    static Vector3 TeacherAt(int i) => new Vector3(5 + 4 * i, -4, 0);

    // The school of chapter 5.
    static void BuildSchool()
    {
        Camera uiCamera = GrayCamera();
        Events();

        Music(4, "Background_Normal", "Background_Sick", "Ambience_Kitchen", "Ambience_Market", "Ambience_EarlyNature",
            "Ambience_AfternoonNature", "Ambience_NightNature", "Clock_Night", "Stealth");

        Transform level = new GameObject("Level").transform;
        RoomManager rooms = Go("Rooms", level, typeof(RoomManager)).GetComponent<RoomManager>();
        Host.SetField(rooms, "nightMaterial", new Material { name = "Night" });
        RoomController[] roomControllers = Rooms.Select(r => Room(r.name, r.place, r.at, r.size, rooms.transform)).ToArray();
        // Each room's floor, its trigger over it where the players walk; its camera is off until the manager or the
        // player standing in it turns it on. Each room is tagged with its projection (orthographic, as none is set),
        // which the cutscenes read to give the camera back.
        for (int i = 0; i < Rooms.Length; i++)
        {
            Floor("Floor", roomControllers[i].transform.parent, Rooms[i].floor, Rooms[i].size);
            roomControllers[i].GetComponent<BoxCollider>().center = Rooms[i].floor - Rooms[i].at;
            roomControllers[i].myCamera.SetActive(false);
            roomControllers[i].tag = "Orthographic";
        }

        // Door 0 takes the hallway out to the street, door 1 the street into the school.
        DoorManager doorManager = Go("Doors", level, typeof(DoorManager)).GetComponent<DoorManager>();
        DoorBehaviour[] doors = { BuildDoor("DoorFrom_School_to_Street", new Vector3(95, 0, 0), DoorTransitionType.Left, doorManager.transform),
            BuildDoor("DoorFrom_Street_to_School", new Vector3(45, 0, 0), DoorTransitionType.Right, doorManager.transform) };
        doors[0].doorToGo = doors[1].transform;
        doors[1].doorToGo = doors[0].transform;
        GameObject doors3D = Go("Doors3D", level, typeof(DoorIcons), typeof(DoorsManagerDeluxe));

        ClassRoomManager classRooms = Go("Classrooms", level, typeof(ClassRoomManager)).GetComponent<ClassRoomManager>();
        for (int i = 0; i < 3; i++)
            BuildClassRoom(i, new Vector3(110 + 10 * i, 0, 0), classRooms.transform);

        Transform hud = new GameObject("HUD", typeof(Canvas)).transform;
        UIManagerChapter5 ui = BuildHud(hud);

        // The children walk out of the classroom to this point when their class is over.
        GameObject classExit = At(Go("ClassExit", level, typeof(Followable)), new Vector3(140, 0, 0));
        GameObject pool = new GameObject("Students", typeof(StudentsManager), typeof(StudentPool));
        pool.GetComponent<StudentsManager>().qtyStudents = new StudentBehavior[0];
        Transform allTypes = Go("AllTypes", pool.transform).transform;
        StudentBehavior[] students = Enumerable.Range(0, Students).Select(i => BuildStudent("Student" + i, i, i / 3, allTypes, classExit.transform, false)).ToArray();
        StudentPool studentPool = pool.GetComponent<StudentPool>();
        Host.SetField(studentPool, "studentType", new[] { StudentPoolType.AllTypes });
        Host.SetField(studentPool, "parent", pool.transform);
        // The parents wait with their children in three rows of ten on the street.
        Host.SetField(studentPool, "unenrollement", Points("Unenrolled", level, Students, i => new Vector3(2 + 4 * (i % 10), 3 * (i / 10), 2)));
        Host.SetField(studentPool, "enrollement", Points("Enrolled", level, Students, i => new Vector3(100 + i, -4, 2)));
        TutorialChildrenManager tutorialChildren = new GameObject("TutorialChildren", typeof(TutorialChildrenManager)).GetComponent<TutorialChildrenManager>();
        for (int i = 0; i < 2; i++)
            At(BuildStudent("TutorialChild" + i, Students + i, 0, tutorialChildren.transform, classExit.transform, true).gameObject, new Vector3(30 + 3 * i, 0, 0));

        Transform managers = new GameObject("Managers").transform;
        MouseInputManager input = Go("InputManager", managers, typeof(MouseInputManager)).GetComponent<MouseInputManager>();
        Host.SetField(input, "cursors", new[] { new Texture2D { name = "Cursor0" }, new Texture2D { name = "Cursor1" }, new Texture2D { name = "Cursor2" } });
        Host.SetField(input, "holdParticle", new GameObject("HoldParticle"));
        Host.SetField(input, "clickParticle", new GameObject("ClickParticle", typeof(Animator)));
        CamerasManager cameras = Go("CamerasManager", managers, typeof(CamerasManager)).GetComponent<CamerasManager>();
        Host.SetField(cameras, "uiCamera", uiCamera);
        Host.SetField(cameras, "perspectiveCamera", Go("PerspectiveCamera", managers, typeof(Camera)).GetComponent<Camera>());
        Host.SetField(cameras, "orthographicCamera", Go("OrthographicCamera", managers, typeof(Camera)).GetComponent<Camera>());
        cameras.targetObject = Go("CameraTarget", managers).transform;
        CompassController compass = Go("Compass", managers, typeof(CompassController)).GetComponent<CompassController>();
        Host.SetField(compass, "comapassesContainer", Go("Compasses", compass.transform).transform);

        // Jeanne and the four teachers who come to the street one a day from the first day on.
        TeacherBehavior[] teachers = Enumerable.Range(0, Teachers).Select(i => BuildTeacher(i, TeacherAt(i), ui)).ToArray();
        teachers[0].GetComponent<PlayerController>().currentRoom = roomControllers[0];
        // The rooms' cameras follow Jeanne until the manager points them at the teacher chosen.
        foreach (RoomController room in roomControllers)
            room.myCamera.GetComponentInChildren<CinemachineVirtualCamera>(true).Follow = teachers[0].transform;
        AvatarManager avatars = Go("AvatarManager", managers, typeof(AvatarManager)).GetComponent<AvatarManager>();
        avatars.teachers = teachers;
        Host.SetField(avatars, "avatars", teachers.Select(t => t.GetComponent<PlayerController>()).ToArray());
        Transform buttons = UI("Avatars", hud).transform;
        // Each teacher's portrait is a button that chooses her.
        Host.SetField(avatars, "avatarsButtons", Enumerable.Range(0, Teachers).Select(i =>
        {
            AvatarsUIsSettings portrait = AvatarButton("Avatar" + i, buttons);
            portrait.gameObject.AddComponent<Button>().onClick.AddListener(() => avatars.SelectedAvatar(i));
            return portrait;
        }).ToArray());
        Host.SetField(avatars, "avatarSelectedWindow", UI("SelectedWindow", buttons).transform);
        Host.SetField(avatars, "avatarSpawnConfigs", Enumerable.Range(1, Teachers - 1).Select(i => new AvatarSpawnConfig { daysToAppear = i, avatarId = i }).ToArray());
        // Each morning Jeanne starts in the school, the others on the street.
        Host.SetField(avatars, "spawnPoints", Points("Spawn", level, Teachers, i => i == 0 ? new Vector3(103, -7, 0) : TeacherAt(i)));
        Host.SetField(avatars, "selectedSpawnPoints", Points("SelectedSpawn", level, Teachers, i => i == 0 ? new Vector3(103, -7, 0) : TeacherAt(i)));

        ProcessionManager procession = BuildProcession(managers);

        GameObject gameManager = Go("GameManager", managers, typeof(DayTimeController), typeof(SetEffects), typeof(TutorialChapter5Manager), typeof(Chapter5GameManager));
        foreach ((string field, float seconds) in new[] { ("morning", 60f), ("midday", 60f), ("sunset", 45f), ("night", 15f) })
            Host.SetField(gameManager.GetComponent<DayTimeController>(), field, seconds);
        Host.SetField(gameManager.GetComponent<SetEffects>(), "barsInterpolation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        TutorialChapter5Manager tutorial = gameManager.GetComponent<TutorialChapter5Manager>();
        Transform guide = Go("Tutorial", managers).transform;
        foreach ((string field, object value) in new (string, object)[]
        {
            ("doorFlicker", Go("DoorFlicker", guide, typeof(Animator)).GetComponent<Animator>()), ("streenIndicator", Go("StreetIndicator", guide)), ("go", Go("Go", guide)),
            ("arrowToGuide", Enumerable.Range(0, 6).Select(i => { GameObject arrow = Go("Arrow" + i, guide, typeof(FollowObject)); arrow.SetActive(false); return arrow; }).ToArray()),
            ("pointsGuide", Points("Guide", guide, 9, i => i < 4 ? new Vector3(5 + 10 * i, 0, 0) : new Vector3(100 + 5 * i, 0, 0))),
            ("cardenalShowingSchool", BuildCinematic("CardenalShowingSchool", guide)), ("teacher", teachers),
        })
            Host.SetField(tutorial, field, value);

        Transform cinema = Go("Cinema", managers).transform;
        GameObject childrenInClass = Go("ChildrenInClass", cinema), childrenFinishingClass = Go("ChildrenFinishingClass", cinema);
        Go("Children", childrenInClass.transform);
        Go("Children", childrenFinishingClass.transform);
        Chapter5GameManager manager = gameManager.GetComponent<Chapter5GameManager>();
        foreach ((string field, object value) in new (string, object)[]
        {
            ("sectionSettings", Sections.Select(s => new Chapter5SectionSettings { currentStudentAmountToAdvance = s.students, finalCinematicToLoad = s.cinematic, currentDress = s.dress }).ToArray()),
            ("currentPlayer", teachers[0].GetComponent<PlayerAgentMovement>()), ("currentTeacher", teachers[0]), ("studentPool", studentPool),
            ("playerInfo", teachers[0].GetComponent<PlayerController>()), ("studentsManager", pool.GetComponent<StudentsManager>()), ("uiGameplay", ui),
            ("rooms", rooms), ("doors", doorManager), ("doors3D", doors3D.GetComponent<DoorsManagerDeluxe>()), ("classRoom", classRooms), ("inputManager", input),
            ("avatarManager", avatars), ("processionManager", procession), ("camerasManager", cameras), ("tutorialStudents", tutorialChildren),
            ("classCinemachine", VirtualCamera("ClassCamera", cinema)), ("bordeauxCinemachine", VirtualCamera("BordeauxCamera", cinema)),
            ("childrenInClass", childrenInClass), ("childrenFinishingClass", childrenFinishingClass), ("currentRoom", roomControllers[0]),
            ("currentPlace", Places.CastleEntrance), ("walkSpeed", 3f), ("runSpeed", 5f), ("compassController", compass), ("students", students),
            ("teachersXpToLvl", new[] { 8, 8, 8, 8, 8 }), ("studentsXpToLvl", 3), ("classTimeController", 20),
        })
            Host.SetField(manager, field, value);

        // The HUD's buttons call what their OnClick calls in the inspector.
        Button Button(string path) => ui.transform.Find(path).GetComponent<Button>();
        Button("GoToProcession").onClick.AddListener(manager.OnGoToProcessionBtnPressed);
        Button("ExitProcession").onClick.AddListener(manager.OnExitOfProccesionBtnPressed);
        Button("Pause").onClick.AddListener(manager.PauseButton);
        for (int i = 1; i <= 5; i++)
        {
            int region = i;
            Button($"Regions/Region{i}/Button").onClick.AddListener(() => procession.OnRegionBtnPressed(region));
        }
    }

    static DoorBehaviour BuildDoor(string name, Vector3 at, DoorTransitionType type, Transform parent)
    {
        GameObject door = Clickable(At(Go(name, parent, typeof(DoorBehaviour)), at), "Door", new Vector3(2, 4, 1));
        DoorBehaviour behaviour = door.GetComponent<DoorBehaviour>();
        behaviour.myDoorType = type;
        Host.SetField(behaviour, "spriteDoortransitions", new Sprite[0]);
        Host.SetField(behaviour, "tweensDoor", new DoorBehaviour[0]);
        return behaviour;
    }

    // A classroom's door: its slots for the teacher's face and for her students and their pupils.
    static void BuildClassRoom(int index, Vector3 at, Transform parent)
    {
        GameObject door = Clickable(At(Go("Classroom" + index, parent, typeof(ClassRoomController)), at), "Classroom", new Vector3(2, 4, 1));
        ClassRoomController classRoom = door.GetComponent<ClassRoomController>();
        Transform canvas = UI("Slots", door.transform, typeof(Canvas)).transform;
        foreach ((string field, int count) in new[] { ("currentTeacherSlot", Teachers), ("currentTeacherFace", Teachers), ("studentsSlots", 8), ("occupiedSlot", 8), ("pupilSlot", 8), ("occupiedPupilSlot", 8) })
            Host.SetField(classRoom, field, Images(field, canvas, count));
    }

    // A student with the parent who brings it, the parent's answer bubbles and the point it speaks from; one
    // collider takes the clicks on both.
    static StudentBehavior BuildStudent(string name, int id, int studentsNeeded, Transform parent, Transform classExit, bool active)
    {
        GameObject go = Clickable(Go(name, parent, typeof(NavMeshAgent), typeof(Follower), typeof(StudentBehavior)), "Student", new Vector3(3.5f, 2.5f, 1));
        go.GetComponent<BoxCollider>().center = new Vector3(0.75f, 0, 0);
        StudentBehavior student = go.GetComponent<StudentBehavior>();
        Transform canvas = UI("Bubbles", go.transform, typeof(Canvas)).transform;
        student.parent = At(Go("Parent", go.transform, typeof(Animator), typeof(AnimatorAI), typeof(Puppet2D.Puppet2D_GlobalControl), typeof(NavMeshAgent)), new Vector3(1.5f, 0, 0));
        student.pointToSpeak = Go("PointToSpeak", go.transform).transform;
        student.studentSettings = new StudentSettings { studentID = id };
        foreach ((string field, object value) in new (string, object)[]
        {
            ("studentBody", Go("Body", go.transform, typeof(SpriteRenderer))), ("positiveResponse", UI<Image>("Yes", canvas)), ("negativeResponse", UI<Image>("No", canvas)),
            ("speak", new[] { UI<Image>("Speak", canvas) }), ("pointToMove", classExit), ("studentsNeeded", studentsNeeded), ("experienceManagement", new ExperienceManagement()),
        })
            Host.SetField(student, field, value);
        go.SetActive(active);
        return student;
    }

    // A teacher, Jeanne the first: her two dresses, the signals over her head, her bubbles and her followers.
    static TeacherBehavior BuildTeacher(int index, Vector3 at, UIManagerChapter5 ui)
    {
        GameObject teacher = Clickable(At(new GameObject(index == 0 ? "Jeanne" : "Teacher" + index, typeof(NavMeshAgent), typeof(PlayerController), typeof(PlayerAgentMovement),
            typeof(PlayerUISignals), typeof(PlayerFlip), typeof(PlayerAnimator), typeof(Followable), typeof(Follower), typeof(TeacherBehavior)), at), index == 0 ? "Player" : "Worker", new Vector3(1.5f, 3, 1));
        Host.SetField(teacher.GetComponent<PlayerController>(), "playerComponents", new PlayerComponents());
        Host.SetField(teacher.GetComponent<PlayerController>(), "playerData", new PlayerData());
        GameObject body = Go("Body", teacher.transform);
        foreach (string dress in Enum.GetNames(typeof(Chapter5Dresses)))
            Blinking(Go(dress, body.transform, typeof(Animator), typeof(MyCharacterController), typeof(BlinkController)));
        Transform canvas = PlayerSignals(teacher, new Sprite[15]);
        TeacherBehavior behaviour = teacher.GetComponent<TeacherBehavior>();
        foreach ((string field, object value) in new (string, object)[]
        {
            ("experienceManagement", new ExperienceManagement { experienceLeft = 8, incrementExperience = 1.5f }), ("canMove", true), ("isJeanne", index == 0),
            ("currentTeacherNumber", (Teachers)index), ("teachBubble", UI<Image>("Teach", canvas)), ("learnBubble", UI<Image>("Learn", canvas)),
            ("lookForChildren", UI<Image>("LookForChildren", canvas)), ("body", body), ("uIManagerChapter5", ui),
        })
            Host.SetField(behaviour, field, value);
        return behaviour;
    }

    // The HUD: the clock and the level panel with the student slots under the gameplay group, which the procession
    // hides and which lets clicks through to the world; the pause, the procession's buttons and its counter beside it.
    static UIManagerChapter5 BuildHud(Transform hud)
    {
        UIManagerChapter5 ui = UI<UIManagerChapter5>("UIGameplay", hud);
        Transform gameplay = UI("Gameplay", ui.transform, typeof(CanvasGroup)).transform;
        Transform regions = UI("Regions", ui.transform).transform;
        GameObject counter = UI("StudentsCounter", ui.transform);
        UI("Pause", ui.transform, typeof(Image), typeof(Button));
        foreach ((string field, object value) in new (string, object)[]
        {
            ("clockHand", UI("ClockHand", UI("Clock", gameplay).transform, typeof(Image))), ("clockHandAnimation", UI("ClockHandAnimation", gameplay, typeof(Image))),
            ("loseCanvas", UI<Canvas>("LoseCanvas", ui.transform)), ("clockCanvas", UI<Canvas>("ClockCanvas", ui.transform)),
            ("goToProcessionBtn", UI<Button>("GoToProcession", ui.transform, typeof(Image), typeof(CanvasGroup))), ("exitProcessionBtn", UI<Button>("ExitProcession", ui.transform, typeof(Image))),
            ("processionRegionsButtons", Enumerable.Range(1, 5).Select(i =>
            {
                GameObject button = UI("Region" + i, regions, typeof(ProcessionType));
                button.GetComponent<ProcessionType>().region = (ProcessionRegionType)i;
                UI("Text", button.transform, typeof(Text));
                UI("Button", button.transform, typeof(Image), typeof(Button));
                return button;
            }).ToArray()),
            ("studentsCounterContainer", counter), ("studentsCounterTxt", UI<Text>("Text", counter.transform)), ("studentSlotsUI", Images("Slot", gameplay, 6)),
            ("studentFacesUI", Images("Face", gameplay, 6)), ("goToSchool", UI<Image>("GoToSchool", gameplay)), ("levelText", UI<Text>("Level", gameplay)),
        })
            Host.SetField(ui, field, value);
        return ui;
    }

    // The procession: its five regions, each asking for two students more than the last, the four avatars who
    // join it, and the timeline that plays while it walks.
    static ProcessionManager BuildProcession(Transform parent)
    {
        ProcessionManager manager = Go("ProcessionManager", parent, typeof(ProcessionManager)).GetComponent<ProcessionManager>();
        GameObject procession = At(Go("Procession", manager.transform, typeof(PlayableDirector)), new Vector3(-50, 0, 0));
        procession.GetComponent<PlayableDirector>().playableAsset = new TimelineAsset { name = "Procession", duration = 10 };
        manager.procession = procession;
        manager.camera = VirtualCamera("ProcessionCamera", manager.transform);
        Host.SetField(manager, "regions", Enumerable.Range(1, 5).Select(i =>
        {
            GameObject region = Go("Region" + i, procession.transform, typeof(ProcessionType));
            region.GetComponent<ProcessionType>().region = (ProcessionRegionType)i;
            region.GetComponent<ProcessionType>().studentsRequired = 2 * i;
            region.SetActive(false);
            return region.GetComponent<ProcessionType>();
        }).ToArray());
        Host.SetField(manager, "avatars", Enumerable.Range(0, 4).Select(i => { GameObject avatar = Go("Avatar" + i, procession.transform); avatar.SetActive(false); return avatar; }).ToArray());
        Host.SetField(manager, "processionSpeed", 10);
        return manager;
    }

    static TimelineInGameplay BuildCinematic(string name, Transform parent)
    {
        GameObject cinematic = Go(name, parent, typeof(PlayableDirector), typeof(TimelineInGameplay));
        Timeline(cinematic, 4);
        cinematic.SetActive(false);
        return cinematic.GetComponent<TimelineInGameplay>();
    }
}
