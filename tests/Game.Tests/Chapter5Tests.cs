using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using Xunit.Abstractions;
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
    public static StringWriter Log;

    /// <summary>
    /// A fresh PlayerPrefs file holding the given save; the school is loaded, its day phases set to the given
    /// seconds, and started.
    /// </summary>
    public static Chapter5GameManager Open(bool tutorial = false, string save = null, float phase = 60, Action<Chapter5GameManager> inspector = null)
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Host.Reset();
        Host.Log = Log = new StringWriter();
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
        Chapter5Scenes.Register();
        SceneManager.LoadScene("C5_1");
        foreach (string field in new[] { "morning", "midday", "sunset", "night" })
            Host.SetField(Game.GetComponent<DayTimeController>(), field, phase);
        inspector?.Invoke(Game);
        Host.Step(2);
        return Game;
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                return (T)f.GetValue(target);
        throw new MissingFieldException(field);
    }

    public static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == name);

    public static int StudentsAmount => Get<int>(Game, "studentsAmount");

    public static bool Until(Func<bool> condition, float seconds = 60) => Host.StepUntil(condition, (int)(seconds / Host.FrameSeconds));

    // What the input manager does when the click hits a student: the manager hears of it and the teacher goes to talk.
    public static void Click(StudentBehavior student)
    {
        MouseInputManager input = Object.FindObjectOfType<MouseInputManager>();
        Get<UnityEngine.Events.UnityAction<Transform>>(input, "PressingElement")(student.transform);
        input.teach.Interaction(student.CurrentStudentState == StudentState.Call ? InteractionTeacherType.Call : InteractionTeacherType.Talkk, student);
        student.BoxCollider.enabled = false;
        student.ActiveMovement += input.teach.MovementActivated;
    }
    // What the physics raises on two touching colliders: each one's scripts get the other's collider.
    public static void Touch(Component a, Component b, string message = "OnTriggerEnter")
    {
        foreach ((Component self, Component other) in new[] { (a, b), (b, a) })
            foreach (MonoBehaviour script in self.GetComponents<MonoBehaviour>())
                for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    if (t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is MethodInfo m)
                    {
                        m.Invoke(script, new object[] { other.GetComponent<Collider>() });
                        break;
                    }
    }

    // The teacher walks to a door she clicked, touches it and comes out of its pair into its room; then she walks
    // on until her followers have come through after her.
    public static void Cross(int door)
    {
        PlayerAgentMovement player = Game.GetComponent<Chapter5GameManager>() ? Get<PlayerAgentMovement>(Game, "currentPlayer") : null;
        DoorBehaviour from = Object.FindObjectOfType<DoorManager>().GetCustomDoor(door), to = from.doorToGo.GetComponent<DoorBehaviour>();
        Assert.True(Until(() => player.canMove));
        player.MoveTowards(from.transform, from);
        bool ok = Until(() => !player.Agent.hasPath && Vector3.Distance(player.transform.position, from.transform.position) < 1);
        Assert.True(ok, $"{player.transform.position} {player.canMove} {player.Agent.hasPath} {player.Agent.destination} {player.Agent.speed} {player.Agent.enabled}");
        Touch(player, from);
        Assert.True(Until(() => player.transform.position == to.transform.position));
        from.playerClose = false;
        Touch(player, Object.FindObjectsOfType<RoomController>().OrderBy(r => Vector3.Distance(r.transform.position, to.transform.position)).First());
        Assert.True(Until(() => player.canMove));
        player.Movement(to.transform.position + (to.myDoorType == DoorTransitionType.Left ? Vector3.right : Vector3.left) * 8);
        Assert.True(Until(() => player.GetComponent<Followable>().followers.All(f => f.inSameRoom)));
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

public class Chapter5Tests : IDisposable
{
    readonly ITestOutputHelper output;
    public Chapter5Tests(ITestOutputHelper output) { this.output = output; }
    public void Dispose() { Host.FrameSeconds = 1f / 60f; output.WriteLine(School.Log.ToString().Substring(0, Math.Min(30000, School.Log.ToString().Length))); }

    [Fact]
    public void AParentWhoAcceptsSendsTheStudentAfterTheTeacher()
    {
        School.Open();
        StudentBehavior student = School.Student(0);
        School.Click(student);
        Assert.True(School.Until(() => School.Jeanne.Students.Contains(student), 30));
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
        Assert.True(School.Until(() => student.IsAsked, 30));
        Assert.True(School.Until(() => !student.IsAsked && student.BoxCollider.enabled, 10));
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
        School.Click(student);
        Assert.True(School.Until(() => School.Jeanne.Students.Contains(student), 30));
        School.Cross(1);
        Assert.True(student.transform.position.x > 90);
    }

    [Fact]
    public void AClassBanksItsExperienceOnceAndLevelsTheTeacherUp()
    {
        School.Open(phase: 15);
        StudentBehavior student = School.Student(0);
        School.Click(student);
        Assert.True(School.Until(() => School.Jeanne.Students.Contains(student), 30));
        School.Cross(1);
        ClassRoomController classRoom = School.Find<ClassRoomController>("Classroom0");
        School.Jeanne.GetComponent<PlayerAgentMovement>().Movement(classRoom.transform.position);
        PlayerAgentMovement p = School.Jeanne.GetComponent<PlayerAgentMovement>();
        Assert.True(School.Until(() => Vector3.Distance(School.Jeanne.transform.position, classRoom.transform.position) < 1, 10), $"{p.transform.position} {p.canMove} {p.Agent.hasPath} {p.Agent.destination} {p.Agent.speed} {p.Agent.enabled}");
        School.Click(classRoom);
        Assert.True(School.Until(() => classRoom.CurrentTeacherInRoom == School.Jeanne, 2));
        Assert.True(School.Until(() => School.Jeanne.HasEnteredClass, 30));
        Assert.Equal(10, School.Jeanne.ExperienceManager.baseExperience);
        Assert.Equal(CurrentLevels.Level_4, School.Jeanne.currentLevel);
        Assert.True(student.AlreadyStudied);
        Assert.Empty(School.Jeanne.Students);
    }
}
