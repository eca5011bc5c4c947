using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

/// <summary>
/// Opens chapter 5's school from the menu as the program's start registers it, and plays it as a player does: clicks
/// on the floor, the characters, the doors and the buttons; the physics sends the trigger messages where the
/// teachers' colliders meet the rooms', the doors' and the classrooms'.
/// </summary>
static class School
{
    public static Chapter5GameManager Game => Object.FindObjectOfType<Chapter5GameManager>();
    public static TeacherBehavior Teacher(int i) => Object.FindObjectOfType<AvatarManager>().teachers[i];
    public static TeacherBehavior Jeanne => Teacher(0);
    public static StudentBehavior Student(int i) => Find<StudentBehavior>("Student" + i);
    // The teacher the player leads.
    public static TeacherBehavior Chosen => Object.FindObjectOfType<MouseInputManager>().teach;
    public static int StudentsAmount => Get<int>(Game, "studentsAmount");
    public static int Day => Get<int>(Game, "currentDay");

    /// <summary>
    /// Chapter 5 reached, with the given save ("day|section|students" and the teachers' states, Jeanne selected and the
    /// others not come yet unless given): from the menu, play starts it afresh, continue resumes the save.
    /// </summary>
    public static Chapter5GameManager Open(bool tutorial = false, string save = null, string teachers = null)
    {
        Fresh();
        // The teachers are who walk; the registration outlasts Menu's reset.
        Collide("OnTrigger", Awake<TeacherBehavior>(() => Object.FindObjectOfType<MouseInputManager>()?.teach));
        Host.FrameSeconds = 0.05f;
        Constants.IsTutorialsActive = tutorial;
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        // Chapter 1's level and process, which the doors read, as the program starts with them.
        Level1Manager.playerLevel = 1;
        Level1Manager.playerProcess = 0;
        PlayerPrefs.SetInt("ChapterProcess", 5);
        if (save != null)
        {
            PlayerPrefs.SetString("Chapter5SectionSettings", save);
            PlayerPrefs.SetString("AvatarsConfig", teachers ?? "5,3,3,3,3");
        }
        Menu(save == null ? "play" : "continue");
        return Game;
    }

    // Back to the menu with what is saved, and a press of its button.
    public static void Menu(string button)
    {
        PlayerPrefs.Save();
        Host.Reset();
        Program.Register();
        SceneManager.LoadScene("Main");
        Host.Step();
        Program.Press(button);
        Assert.True(Until(() => Game != null, 30));
        Host.Step(2);
    }

    // Clicks on the floor, each where the player sees it, until the chosen teacher stands at the point.
    public static void Walk(Vector3 to)
    {
        Transform teacher = Chosen.transform;
        // Half a unit from her, the floor is where she stands.
        while (Vector3.Distance(teacher.position, to) >= 0.5f)
        {
            Assert.True(Until(() => teacher.GetComponent<PlayerAgentMovement>().canMove));
            // The floor is clicked where it faces the camera, at depth 0.
            Vector3 step = Vector3.MoveTowards(new Vector3(teacher.position.x, teacher.position.y), to, 15);
            Click(step);
            Assert.True(Until(() => !teacher.GetComponent<PlayerAgentMovement>().Agent.hasPath && Vector3.Distance(teacher.position, step) < 0.1f, 20));
        }
    }

    public static UnityEngine.UI.Button Button(string path) => Object.FindObjectOfType<UIManagerChapter5>().transform.Find(path).GetComponent<UnityEngine.UI.Button>();

    public static string Counter => Object.FindObjectOfType<UIManagerChapter5>().transform.Find("StudentsCounter/Text").GetComponent<UnityEngine.UI.Text>().text;

    // Jeanne walks up to a teacher on the street and clicks her; they talk and the teacher joins the school.
    public static void Recruit(int teacher)
    {
        PlayerController avatar = Teacher(teacher).GetComponent<PlayerController>();
        Walk(avatar.transform.position + Vector3.left * 2);
        Click(avatar);
        Assert.True(Until(() => avatar.currentWorkState == PlayerState.Available, 10));
    }

    // The chosen teacher walks up to the students and gets them through their parents, one after the other.
    public static void Gather(params StudentBehavior[] students)
    {
        TeacherBehavior teacher = Chosen;
        foreach (StudentBehavior student in students)
        {
            Walk(new Vector3(student.transform.position.x + 3, -7));
            Click(student);
            Assert.True(Until(() => teacher.Students.Contains(student), 30));
        }
    }

    // The chosen teacher walks to the door and clicks it, reaches it and comes out of its pair into the next room;
    // then she walks on until her followers have come through after her.
    public static void Cross(int door)
    {
        PlayerAgentMovement player = Chosen.GetComponent<PlayerAgentMovement>();
        DoorBehaviour from = Object.FindObjectOfType<DoorManager>().GetCustomDoor(door), to = from.doorToGo.GetComponent<DoorBehaviour>();
        Walk(from.transform.position + new Vector3(from.myDoorType == DoorTransitionType.Left ? 3 : -3, -7, 0));
        Click(from);
        Assert.True(Until(() => !player.Agent.hasPath && Vector3.Distance(player.transform.position, from.transform.position) < 1));
        Assert.True(Until(() => player.transform.position == to.transform.position));
        Assert.True(Until(() => Get<bool>(from, "canCross")));
        Walk(to.transform.position + new Vector3(to.myDoorType == DoorTransitionType.Left ? 8 : -8, -7, 0));
        Assert.True(Until(() => player.GetComponent<Followable>().followers.All(f => f.inSameRoom)));
    }

    // The chosen teacher walks up to a classroom's door, on the floor below it, and clicks it.
    public static ClassRoomController Enter(int classRoom)
    {
        TeacherBehavior teacher = Chosen;
        ClassRoomController room = Find<ClassRoomController>("Classroom" + classRoom);
        Walk(room.transform.position + new Vector3(0, -3, 0));
        Click(room);
        Assert.True(Until(() => room.CurrentTeacherInRoom == teacher, 2));
        return room;
    }

    // The chosen teacher gets the student through its parent, takes it into the school and teaches it a class there.
    public static void Teach(StudentBehavior student, int classRoom)
    {
        Gather(student);
        Cross(1);
        ClassRoomController room = Enter(classRoom);
        Assert.True(Until(() => room.CurrentTeacherInRoom == null, 30));
    }
}

public class Chapter5Tests : LogChecked
{
    [Fact]
    public void AParentWhoAcceptsSendsTheStudentAfterTheTeacherThroughADoor()
    {
        School.Open();
        School.Cross(0);
        StudentBehavior student = School.Student(0);
        School.Gather(student);
        Assert.Equal(1, School.StudentsAmount);
        Assert.Equal(StudentState.Student, student.CurrentStudentState);
        Assert.Contains(student.GetComponent<Follower>(), School.Jeanne.Followable.followers);
        School.Cross(1);
        Assert.True(student.transform.position.x > 90);
    }

    [Fact]
    public void AParentRefusesWhileTheSchoolHasTooFewStudents()
    {
        School.Open();
        School.Cross(0);
        StudentBehavior student = School.Student(3);
        School.Walk(new Vector3(17, -7));
        Click(student);
        Assert.True(Until(() => student.IsAsked, 30));
        Assert.True(Until(() => !student.IsAsked && student.BoxCollider.enabled, 10));
        Host.StepSeconds(5);
        Assert.Equal(0, School.StudentsAmount);
        Assert.Empty(School.Jeanne.Students);
        Assert.True(School.Jeanne.CanMove);
    }

    [Fact]
    public void AClassBanksItsExperienceOnceAndLevelsTheTeacherUp()
    {
        School.Open();
        School.Cross(0);
        StudentBehavior first = School.Student(0), second = School.Student(1);
        School.Teach(first, 0);
        Assert.Equal(10, School.Jeanne.ExperienceManager.baseExperience);
        Assert.Equal(CurrentLevels.Level_1, School.Jeanne.currentLevel);
        Assert.True(first.AlreadyStudied);
        Assert.True(first.CanTeach);
        // Its experience past the students' threshold, it is a mentor now.
        Assert.Equal(StudentState.Mentor, first.CurrentStudentState);
        Assert.Empty(School.Jeanne.Students);
        // Back from class, she blinks again.
        GameObject eyes = School.Jeanne.transform.Find("Body/Civil/ClosedEyes").gameObject;
        Assert.True(Until(() => eyes.activeSelf, 6));

        // The next day the mentor stands in the school, where mentors are seen, and a second class levels Jeanne up.
        Assert.True(Until(() => School.Day == 1 && first.gameObject.activeSelf, 240));
        Host.StepSeconds(5);
        Assert.True(first.transform.position.x >= 100);
        Assert.True(first.transform.Find("Body").gameObject.activeSelf);
        Assert.True(second.transform.Find("Body").gameObject.activeSelf);
        School.Cross(0);
        School.Teach(second, 0);
        Assert.Equal(CurrentLevels.Level_2, School.Jeanne.currentLevel);
        Assert.Equal(2, School.Jeanne.AvailableStudentsToTeach);
        Assert.Equal(2, School.Jeanne.Followable.FollowersCapacity);
        Assert.Equal(12, School.Jeanne.ExperienceManager.baseExperience);
    }

    [Fact]
    public void AMentorBroughtBackToClassTakesTheStudentAdmittedAsItsPupil()
    {
        // Saved with a teacher come to teach beside Jeanne and a mentor in the school, and resumed.
        School.Open(save: "1|0|1", teachers: "5,0,3,3,3");
        PlayerPrefs.SetString("Chapter5Students", $"0|0|{StudentState.Mentor}");
        School.Menu("continue");
        StudentBehavior mentor = School.Student(0), student = School.Student(1);
        // Jeanne goes out to the teacher, who brings a student from the street into the school; Jeanne comes back in,
        // and the teacher gets the mentor too and fills her classroom with the two.
        School.Cross(0);
        Click(Find<AvatarsUIsSettings>("Avatar1"));
        School.Gather(student);
        School.Cross(1);
        Click(Find<AvatarsUIsSettings>("Avatar0"));
        School.Cross(1);
        Click(Find<AvatarsUIsSettings>("Avatar1"));
        School.Gather(mentor);
        ClassRoomController room = School.Enter(0);

        // Jeanne, chosen when the class has begun, brings herself to the full classroom's door.
        Assert.True(Until(() => School.Chosen == School.Jeanne, 10));
        School.Walk(room.transform.position + new Vector3(0, -3, 0));
        Click(room);
        Assert.True(Until(() => mentor.Pupil != null, 2));
        Assert.Same(student, mentor.Pupil);
    }

    [Fact]
    public void JeanneRecruitsATeacherWhoLeadsChildrenOnceChosen()
    {
        School.Open(save: "1|0|0");
        School.Cross(0);
        School.Recruit(1);
        Assert.Equal(2, Object.FindObjectOfType<AvatarManager>().charactersAvailable.Count);
        Assert.Equal("Player", School.Teacher(1).tag);
        Click(Find<AvatarsUIsSettings>("Avatar1"));
        Assert.Same(School.Teacher(1), School.Chosen);
        School.Gather(School.Student(0));
        Assert.Single(School.Teacher(1).Students);
    }

    [Fact]
    public void EnoughStudentsAndTheFiveTeachersSavedEndTheSectionWithItsCinematic()
    {
        Chapter5GameManager game = School.Open(save: "4|0|5", teachers: "5,0,0,0,0");
        Assert.Equal(5, Object.FindObjectOfType<AvatarManager>().charactersAvailable.Count);
        Assert.True(Until(() => SceneManager.GetSceneByName("C5_2").isLoaded, 200));
        Assert.True(Until(() => game.sectionId == 1, 10));
        Assert.False(SceneManager.GetSceneByName("C5_2").isLoaded);
        Assert.Equal(4, School.Day);
        Assert.True(School.Jeanne.transform.Find("Body/Nun").gameObject.activeSelf);
    }

    [Fact]
    public void TheDaySavedAtItsEndIsWhatContinueResumes()
    {
        School.Open(save: "1|0|0");
        School.Cross(0);
        School.Recruit(1);
        School.Gather(School.Student(0));
        Assert.True(Until(() => School.Day == 2, 240));
        Assert.Equal("2|0|1", PlayerPrefs.GetString("Chapter5SectionSettings"));
        // The go-home cutscene hands the camera back to the teacher's room, and its own is off again.
        CinemachineVirtualCamera goHome = Get<CinemachineVirtualCamera>(School.Game, "bordeauxCinemachine");
        Assert.True(Until(() => goHome.Follow == Get<TeacherBehavior>(School.Game, "currentTeacher").transform, 10));
        Assert.False(goHome.transform.parent.gameObject.activeSelf);

        School.Menu("continue");
        Assert.Equal(2, School.Day);
        Assert.Equal(1, School.StudentsAmount);
        Assert.Equal(PlayerState.Available, School.Teacher(1).GetComponent<PlayerController>().currentWorkState);
        Assert.Equal("Player", School.Teacher(1).tag);
        Assert.Equal(StudentState.Student, School.Student(0).CurrentStudentState);
        Assert.False(School.Student(0).BoxCollider.enabled);
        Assert.Equal(StudentState.NotRecluted, School.Student(1).CurrentStudentState);
    }

    [Fact]
    public void TheWholeProcessionEndsTheChapterAndStoppingItPutsItBack()
    {
        School.Open(save: "0|1|30");
        Transform procession = Object.FindObjectOfType<ProcessionManager>().procession.transform;
        Vector3 start = procession.localPosition;
        Click(School.Button("GoToProcession"));
        Assert.Equal("30", School.Counter);
        for (int region = 1; region <= 5; region++)
            Click(School.Button($"Regions/Region{region}/Button"));
        Assert.Equal("0", School.Counter);
        Host.StepSeconds(2);
        Assert.NotEqual(start, procession.localPosition);
        Click(School.Button("ExitProcession"));
        Assert.Equal(start, procession.localPosition);

        // Left, it is offered again when the school is next opened, and walks on to its end.
        School.Menu("continue");
        Click(School.Button("GoToProcession"));
        for (int region = 1; region <= 5; region++)
            Click(School.Button($"Regions/Region{region}/Button"));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C3_2", 20));
        Assert.Equal(5, PlayerPrefs.GetInt("ChapterProcess"));
    }

    [Fact]
    public void PauseStopsTheSchoolUntilResumedOrLeftForTheMenu()
    {
        School.Open();
        Click(School.Button("Pause"));
        Assert.Equal(0, Time.timeScale);
        Click(Object.FindObjectOfType<PauseScreen>().GetPauseButtons(false));
        Assert.Equal(1, Time.timeScale);
        Click(School.Button("Pause"));
        Click(Object.FindObjectOfType<PauseScreen>().GetPauseButtons(true));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Main", 1));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheTutorialWalksJeanneThroughHerFirstDaysAndIsNeitherReplayedNorShownAgain()
    {
        School.Open(tutorial: true);
        StudentBehavior[] children = Object.FindObjectOfType<TutorialChildrenManager>().tutorialChildren;
        Assert.True(Until(() => GameObject.Find("Arrow3") != null, 10));
        School.Gather(children[0]);
        School.Cross(1);
        School.Enter(1);
        Assert.True(Until(() => School.Day == 1 && School.Jeanne.currentLevel == CurrentLevels.Level_4, 60));
        Host.StepSeconds(20);
        School.Cross(0);
        School.Recruit(1);
        Assert.True(Until(() => Object.FindObjectOfType<StudentPool>().gameObject.activeSelf, 10));
        School.Gather(School.Student(0), School.Student(1), School.Student(2), School.Student(3));
        School.Cross(1);
        School.Enter(1);
        Assert.True(Until(() => School.Chosen == School.Teacher(1), 10));
        School.Gather(School.Student(4), School.Student(5));
        School.Cross(1);
        School.Enter(2);
        Assert.True(Until(() => PlayerPrefs.GetInt("TutorialChapter5Complete") == 1, 60));

        // The first class in classroom 2 after the tutorial plays no step of it again.
        GameObject indicator = GameObject.Find("StreetIndicator");
        Assert.True(Until(() => School.Day == 2, 60));
        Host.StepSeconds(20);
        School.Cross(0);
        School.Gather(School.Student(6));
        School.Cross(1);
        School.Enter(2);
        Host.StepSeconds(10);
        Assert.True(indicator.activeSelf);

        School.Menu("continue");
        Assert.False(Get<bool>(School.Game, "inTutorial"));
    }
}
