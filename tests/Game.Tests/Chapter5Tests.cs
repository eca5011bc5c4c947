using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

/// <summary>
/// Opens chapter 5's school as the program's start registers it, and plays what the tests need of the input and of
/// the physics the stand-in has none of: the clicks the input manager raises for a hit, and the trigger messages.
/// </summary>
static class School
{
    public static Chapter5GameManager Game => Object.FindObjectOfType<Chapter5GameManager>();
    public static TeacherBehavior Teacher(int i) => Object.FindObjectOfType<AvatarManager>().teachers[i];
    public static TeacherBehavior Jeanne => Teacher(0);
    public static StudentBehavior Student(int i) => Find<StudentBehavior>("Student" + i);

    /// <summary>
    /// A fresh PlayerPrefs file holding the given save; the school is loaded, its day phases set to the given
    /// seconds, and started.
    /// </summary>
    public static Chapter5GameManager Open(bool tutorial = false, string save = null, float phase = 60)
    {
        Fresh();
        Host.FrameSeconds = 0.05f;
        Constants.IsTutorialsActive = tutorial;
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        Level1Manager.playerLevel = 1;
        Level1Manager.playerProcess = 0;
        if (save != null)
        {
            PlayerPrefs.SetString("Chapter5SectionSettings", save);
            PlayerPrefs.SetString("Chapter5Students", "0|0|NotRecluted");
        }
        Program.Register();
        SceneManager.LoadScene("C5_1");
        foreach (string field in new[] { "morning", "midday", "sunset", "night" })
            Host.SetField(Game.GetComponent<DayTimeController>(), field, phase);
        Host.Step(2);
        return Game;
    }

    public static int StudentsAmount => Get<int>(Game, "studentsAmount");

    // What the input manager does when the click hits a student: the manager hears of it and the teacher goes to talk.
    public static void Click(StudentBehavior student)
    {
        MouseInputManager input = Object.FindObjectOfType<MouseInputManager>();
        Get<UnityEngine.Events.UnityAction<Transform>>(input, "PressingElement")(student.transform);
        input.teach.Interaction(student.CurrentStudentState == StudentState.Call ? InteractionTeacherType.Call : InteractionTeacherType.Talkk, student);
        student.BoxCollider.enabled = false;
        student.ActiveMovement += input.teach.MovementActivated;
    }

    // The teacher walks to a door she clicked, touches it and comes out of its pair into its room; then she walks
    // on until her followers have come through after her.
    public static void Cross(int door)
    {
        PlayerAgentMovement player = Get<PlayerAgentMovement>(Game, "currentPlayer");
        DoorBehaviour from = Object.FindObjectOfType<DoorManager>().GetCustomDoor(door), to = from.doorToGo.GetComponent<DoorBehaviour>();
        Assert.True(Until(() => player.canMove));
        player.MoveTowards(from.transform, from);
        Assert.True(Until(() => !player.Agent.hasPath && Vector3.Distance(player.transform.position, from.transform.position) < 1));
        Touch(player, from);
        Assert.True(Until(() => player.transform.position == to.transform.position));
        from.playerClose = false;
        Touch(player, Object.FindObjectsOfType<RoomController>().OrderBy(r => Vector3.Distance(r.transform.position, to.transform.position)).First());
        Assert.True(Until(() => Get<bool>(from, "canCross")));
        player.Movement(to.transform.position + (to.myDoorType == DoorTransitionType.Left ? Vector3.right : Vector3.left) * 8);
        Assert.True(Until(() => player.GetComponent<Followable>().followers.All(f => f.inSameRoom)));
    }

    public static void Press(string button) => Object.FindObjectOfType<UIManagerChapter5>().transform.Find("Gameplay/" + button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    public static string Counter => Object.FindObjectOfType<UIManagerChapter5>().transform.Find("Gameplay/StudentsCounter/Text").GetComponent<UnityEngine.UI.Text>().text;

    // Jeanne walks up to a teacher on the street, the input manager reports the click and she talks her into the school.
    public static void Recruit(int teacher)
    {
        PlayerController avatar = Teacher(teacher).GetComponent<PlayerController>();
        Jeanne.GetComponent<PlayerAgentMovement>().Movement(avatar.transform.position + Vector3.left * 2);
        Assert.True(Until(() => Vector3.Distance(Jeanne.transform.position, avatar.transform.position) < 2.5f, 10));
        MouseInputManager input = Object.FindObjectOfType<MouseInputManager>();
        Get<UnityEngine.Events.UnityAction<Transform>>(input, "PressingElement")(avatar.transform);
        input.OnInteractWithTeacher?.Invoke();
        Assert.True(Until(() => avatar.currentWorkState == PlayerState.Available, 10));
    }

    // The teacher chosen gets the students through their parents, one after the other.
    public static void Gather(params StudentBehavior[] students)
    {
        TeacherBehavior teacher = Object.FindObjectOfType<MouseInputManager>().teach;
        foreach (StudentBehavior student in students)
        {
            Assert.True(Until(() => teacher.GetComponent<PlayerAgentMovement>().canMove));
            Click(student);
            Assert.True(Until(() => teacher.Students.Contains(student), 30));
        }
    }

    // The teacher chosen walks to a classroom door and clicks it.
    public static ClassRoomController Enter(int classRoom)
    {
        TeacherBehavior teacher = Object.FindObjectOfType<MouseInputManager>().teach;
        ClassRoomController room = Find<ClassRoomController>("Classroom" + classRoom);
        teacher.GetComponent<PlayerAgentMovement>().Movement(room.transform.position);
        Assert.True(Until(() => Vector3.Distance(teacher.transform.position, room.transform.position) < 1));
        Click(room);
        Assert.True(Until(() => room.CurrentTeacherInRoom == teacher, 2));
        return room;
    }

    // Jeanne gets the student through its parent, takes it into the school and teaches it a class there.
    public static void Teach(StudentBehavior student, int classRoom)
    {
        Gather(student);
        Cross(1);
        ClassRoomController room = Enter(classRoom);
        Assert.True(Until(() => room.CurrentTeacherInRoom == null, 30));
    }

    // What the input manager does when the click is let go over a classroom door the teacher is near.
    public static void Click(ClassRoomController classRoom)
    {
        TeacherBehavior teacher = Object.FindObjectOfType<MouseInputManager>().teach;
        Touch(teacher, classRoom);
        Assert.True(teacher.CanMove);
        classRoom.CurrentTeacher(teacher);
    }
}

public class Chapter5Tests : LogChecked
{
    [Fact]
    public void AParentWhoAcceptsSendsTheStudentAfterTheTeacher()
    {
        School.Open();
        StudentBehavior student = School.Student(0);
        School.Gather(student);
        Assert.Equal(1, School.StudentsAmount);
        Assert.Equal(StudentState.Student, student.CurrentStudentState);
        Assert.Contains(student.GetComponent<Follower>(), School.Jeanne.Followable.followers);
    }

    [Fact]
    public void AParentRefusesWhileTheSchoolHasTooFewStudents()
    {
        School.Open();
        StudentBehavior student = School.Student(9);
        School.Click(student);
        Assert.True(Until(() => student.IsAsked, 30));
        Assert.True(Until(() => !student.IsAsked && student.BoxCollider.enabled, 10));
        Host.StepSeconds(5);
        Assert.Equal(0, School.StudentsAmount);
        Assert.Empty(School.Jeanne.Students);
        Assert.True(School.Jeanne.CanMove);
    }

    [Fact]
    public void StudentsFollowTheirTeacherThroughADoor()
    {
        School.Open();
        StudentBehavior student = School.Student(0);
        School.Gather(student);
        School.Cross(1);
        Assert.True(student.transform.position.x > 90);
    }

    [Fact]
    public void AClassBanksItsExperienceOnceAndLevelsTheTeacherUp()
    {
        School.Open(phase: 30);
        StudentBehavior first = School.Student(0), second = School.Student(1);
        School.Teach(first, 0);
        Assert.Equal(10, School.Jeanne.ExperienceManager.baseExperience);
        Assert.Equal(CurrentLevels.Level_1, School.Jeanne.currentLevel);
        Assert.True(first.AlreadyStudied);
        Assert.Empty(School.Jeanne.Students);

        // The next day the recruited student goes straight into the school, and a second class levels Jeanne up.
        Assert.True(Until(() => Get<int>(School.Game, "currentDay") == 1 && first.gameObject.activeSelf, 120));
        Host.StepSeconds(5);
        Assert.False(first.transform.Find("Body").gameObject.activeSelf);
        Assert.True(second.transform.Find("Body").gameObject.activeSelf);
        second.StudentCurrentXP = 5;
        School.Teach(second, 0);
        Assert.Equal(CurrentLevels.Level_2, School.Jeanne.currentLevel);
        Assert.Equal(2, School.Jeanne.AvailableStudentsToTeach);
        Assert.Equal(2, School.Jeanne.Followable.FollowersCapacity);
        Assert.Equal(12, School.Jeanne.ExperienceManager.baseExperience);
        Host.Step();
        Assert.True(second.CanTeach);
    }

    [Fact]
    public void JeanneRecruitsATeacherWhoLeadsChildrenOnceChosen()
    {
        School.Open(save: "1|0|0");
        School.Recruit(1);
        AvatarManager avatars = Object.FindObjectOfType<AvatarManager>();
        Assert.Equal(2, avatars.charactersAvailable.Count);
        Assert.Equal("Player", School.Teacher(1).tag);
        avatars.SelectedAvatar(1);
        Assert.Same(School.Teacher(1), Object.FindObjectOfType<MouseInputManager>().teach);
        School.Gather(School.Student(0));
        Assert.Single(School.Teacher(1).Students);
    }

    [Fact]
    public void EnoughStudentsAndTeachersEndTheSectionWithItsCinematic()
    {
        Chapter5GameManager game = School.Open(save: "4|0|5", phase: 15);
        for (int i = 1; i < Chapter5Scenes.Teachers; i++)
            School.Recruit(i);
        Assert.True(Until(() => SceneManager.GetSceneByName("C5_2").isLoaded, 60));
        Assert.True(Until(() => game.sectionId == 1, 10));
        Assert.False(SceneManager.GetSceneByName("C5_2").isLoaded);
        Assert.Equal(4, Get<int>(game, "currentDay"));
        Assert.True(School.Jeanne.transform.Find("Body/Nun").gameObject.activeSelf);
    }

    [Fact]
    public void TheDaySavedAtItsEndIsWhatContinueResumes()
    {
        School.Open(phase: 5);
        School.Click(School.Student(0));
        Assert.True(Until(() => Get<int>(School.Game, "currentDay") == 1, 60));
        Assert.Equal("1|0|1", PlayerPrefs.GetString("Chapter5SectionSettings"));

        PlayerPrefs.SetInt("ChapterProcess", 5);
        PlayerPrefs.Save();
        Host.Reset();
        Program.Register();
        SceneManager.LoadScene("Main");
        Host.Step();
        Program.Press("continue");
        Assert.True(Until(() => School.Game != null, 30));
        Host.Step(2);
        Assert.Equal(1, Get<int>(School.Game, "currentDay"));
        Assert.Equal(1, School.StudentsAmount);
    }

    [Fact]
    public void TheProcessionSpendsTheStudentsEachRegionAsksFor()
    {
        School.Open(save: "0|1|7");
        School.Press("GoToProcession");
        Assert.Equal("7", School.Counter);
        for (int region = 1; region <= 3; region++)
            School.Press($"Regions/Region{region}/Button");
        Assert.Equal("1", School.Counter);
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(1, 3).Select(i => Object.FindObjectOfType<ProcessionManager>().procession.transform.Find("Region" + i).gameObject.activeSelf));
        Assert.Equal("1/6", Object.FindObjectOfType<UIManagerChapter5>().transform.Find("Gameplay/Regions/Region3/Text").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TheWholeProcessionEndsTheChapterAndStoppingItPutsItBack()
    {
        School.Open(save: "0|1|30");
        Transform procession = Object.FindObjectOfType<ProcessionManager>().procession.transform;
        Vector3 start = procession.localPosition;
        School.Press("GoToProcession");
        for (int region = 1; region <= 5; region++)
            School.Press($"Regions/Region{region}/Button");
        Assert.Equal("0", School.Counter);
        Host.StepSeconds(2);
        Assert.NotEqual(start, procession.localPosition);
        School.Press("ExitProcession");
        Assert.Equal(start, procession.localPosition);

        School.Press("GoToProcession");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C3_2", 20));
        Assert.Equal(5, PlayerPrefs.GetInt("ChapterProcess"));
    }

    [Fact]
    public void PauseStopsTheSchoolUntilResumedOrLeftForTheMenu()
    {
        School.Open();
        School.Press("Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(School.Jeanne.GetComponent<PlayerAgentMovement>().canMove);
        Object.FindObjectOfType<PauseScreen>().GetPauseButtons(false).onClick.Invoke();
        Assert.Equal(1, Time.timeScale);
        Host.Step();
        School.Press("Pause");
        Object.FindObjectOfType<PauseScreen>().GetPauseButtons(true).onClick.Invoke();
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Main", 1));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheTutorialWalksJeanneThroughHerFirstDaysAndIsNotShownAgain()
    {
        School.Open(tutorial: true);
        StudentBehavior[] children = Object.FindObjectOfType<TutorialChildrenManager>().tutorialChildren;
        Assert.True(Until(() => GameObject.Find("Arrow3") != null, 10));
        School.Gather(children[0]);
        School.Cross(1);
        School.Enter(1);
        Assert.True(Until(() => Get<int>(School.Game, "currentDay") == 1 && School.Jeanne.currentLevel == CurrentLevels.Level_4, 60));
        Host.StepSeconds(20);
        School.Cross(0);
        School.Recruit(1);
        Assert.True(Until(() => Object.FindObjectOfType<StudentPool>().gameObject.activeSelf, 10));
        School.Gather(School.Student(0), School.Student(1), School.Student(2), School.Student(3));
        School.Cross(1);
        School.Enter(1);
        Assert.True(Until(() => Object.FindObjectOfType<MouseInputManager>().teach == School.Teacher(1), 10));
        School.Gather(School.Student(4), School.Student(5));
        School.Cross(1);
        School.Enter(2);
        Assert.True(Until(() => PlayerPrefs.GetInt("TutorialChapter5Complete") == 1, 60));
        PlayerPrefs.Save();
        Host.Reset();
        Program.Register();
        SceneManager.LoadScene("C5_1");
        Host.Step(2);
        Assert.False(Get<bool>(School.Game, "inTutorial"));
    }
}
