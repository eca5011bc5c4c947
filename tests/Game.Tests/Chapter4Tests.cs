using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

/// <summary>
/// Plays chapter 4's plague city as the program's start registers it, with its tutorial as a new game has it: clicks as
/// a player makes them, and the trigger messages the physics would send as the played founder moves, which the
/// stand-in does not simulate.
/// </summary>
static class City
{
    public static Chapter4GameManager Game => Object.FindObjectOfType<Chapter4GameManager>();
    public static AvatarManager Avatars => Object.FindObjectOfType<AvatarManager>();
    public static PlayerController Played => Avatars.CurrentPlayerSelected;
    public static Founder Founder => Played.GetComponent<Founder>();
    public static DayController Day => Get<DayController>(Game, "dayController");
    public static int Life => Get<int>(Get<PlagueController>(Game, "plagueController"), "currentLife");
    public static MouseInputManager Input => Object.FindObjectOfType<MouseInputManager>();
    public static int Recruitable => Object.FindObjectsOfType<CitizenController>().Count(c => c.Recruitable);

    /// <summary>
    /// A PlayerPrefs file holding what save writes; the city is loaded as the start registers it, from the menu's
    /// button when one is given.
    /// </summary>
    public static void Open(Action<SaveManager> save = null, string menu = null)
    {
        Fresh();
        Host.FrameSeconds = 0.05f;
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        save?.Invoke(new SaveManager());
        Program.Register();
        if (menu == null)
            SceneManager.LoadScene("Chapter4");
        else
        {
            PlayerPrefs.SetInt("ChapterProcess", 4);
            SceneManager.LoadScene("Main");
            Host.Step();
            Program.Press(menu);
            Assert.True(Until(() => Game));
        }
        Host.Step();
        Settle();
    }

    // The city opened and its tutorial played through to the first day of play.
    public static void Tutored(Action<SaveManager> save = null, string menu = null)
    {
        Open(save, menu);
        PlayTutorial();
        Assert.True(Until(() => Recruitable == 3));
    }

    public static IconBehaviour Icon(PlaceInsideAction action) =>
        Get<IconBehaviour[]>(Object.FindObjectOfType<PlacesInsideManager>(), "actionIcons").First(i => i.name == "Icon_" + action);

    static bool Inside(RoomController room, Vector3 point)
    {
        BoxCollider box = room.GetComponent<BoxCollider>();
        Vector3 d = point - room.transform.TransformPoint(box.center);
        return Mathf.Abs(d.x) <= box.size.x / 2 && Mathf.Abs(d.y) <= box.size.y / 2 && Mathf.Abs(d.z) <= box.size.z / 2;
    }

    /// <summary>
    /// What the physics sends the rooms about the played founder: leaving the one she left, entering and staying in
    /// the one she stands in.
    /// </summary>
    public static void Settle()
    {
        RoomController room = Object.FindObjectsOfType<RoomController>().First(r => Inside(r, Played.transform.position));
        if (Played.currentRoom != room)
        {
            if (Played.currentRoom) Touch(Played, Played.currentRoom, "OnTriggerExit");
            Touch(Played, room);
        }
        Touch(Played, room, "OnTriggerStay");
        Host.Step();
    }

    // A walk by clicks on the floor, each as far ahead as the camera shows, the rooms told as she goes.
    public static void Walk(Vector3 to)
    {
        Transform founder = Played.transform;
        do
        {
            Vector3 leg = new Vector3(founder.position.x + Mathf.Clamp(to.x - founder.position.x, -12, 12), to.y, to.z);
            Assert.True(Until(() => Input.enabled && !Input.cannotInteract && Played.GetComponent<PlayerAgentMovement>().canMove));
            Click(leg);
            Assert.True(Until(() => Vector3.Distance(founder.position, leg) < 0.1f));
            Settle();
        } while (Vector3.Distance(founder.position, to) >= 0.1f);
    }

    // The founder walks up to someone, who shows her talk icon, and clicks it.
    public static void Talk(CitizenController citizen)
    {
        Walk(new Vector3(citizen.transform.position.x + 4, citizen.transform.position.y, 0));
        Touch(Founder, citizen);
        Click(citizen.CitizenBehaviour);
    }

    // The founder talks to a citizen of the type on the street, who then follows her.
    public static CitizenController Recruit(CitizenType type)
    {
        CitizenController citizen = Object.FindObjectsOfType<CitizenController>().First(c => c.Type == type && c.Recruitable);
        Talk(citizen);
        Assert.True(Until(() => Founder.HasFollower));
        return citizen;
    }

    // A click on the compass that points to a destination, once it shows on screen.
    public static void Compass(DestinationData destination)
    {
        InteractableCompass compass = Object.FindObjectsOfType<InteractableCompass>().First(c => c.gameObject.GetInstanceID() == destination.ID);
        Assert.True(Until(() => compass.GetComponent<CanvasGroup>().interactable));
        Click(compass);
    }

    // The founder stands on the door of the follower's shelter and clicks the compass that points there.
    public static void Deliver(string door)
    {
        Door shelter = Find<Door>(door);
        Walk(shelter.transform.position + Vector3.right);
        Touch(Founder, shelter);
        Compass(Founder.CurrentDestinationData);
        Assert.True(Until(() => !Founder.HasFollower && Founder.Agent.isActiveAndEnabled));
        Touch(Founder, shelter, "OnTriggerExit");
    }

    // The founder walks up to a door, which takes her to its other side behind the fade.
    public static void Cross(string name)
    {
        Door door = Find<Door>(name);
        Walk(door.transform.position + Vector3.right);
        Touch(Founder, door);
        Assert.True(Until(() => !Get<bool>(door, "teleportOnce")));
        Touch(Founder, door, "OnTriggerExit");
        Settle();
    }

    // A click on a care task's icon; the founder walks to it and does the task.
    public static void Care(PlaceInsideAction action)
    {
        Click(Icon(action));
        Assert.True(Until(() => !Played.GetComponent<PlayerAgentMovement>().canMove));
        Assert.True(Until(() => Played.GetComponent<PlayerAgentMovement>().canMove));
    }

    /// <summary>
    /// The tutorial as a new player plays it: each kind of citizen taken to her shelter and cared for there, then the
    /// second founder recruited by a click on her.
    /// </summary>
    public static void PlayTutorial()
    {
        foreach ((CitizenType type, string shelter, PlaceInsideAction task) in new[]
        {
            (CitizenType.Sick, "Nursery", PlaceInsideAction.FeedSick_0), (CitizenType.Orphan, "Orphanage", PlaceInsideAction.FeedOrphan),
            (CitizenType.Homeless, "Refuge", PlaceInsideAction.FeedHomeless),
        })
        {
            Assert.True(Until(() => Input.enabled && Recruitable == 1));
            Settle();
            Recruit(type);
            if (Played.transform.position.y > 100) Cross(shelter + "Exit");
            Deliver(shelter + "Door");
            Cross(shelter + "Door");
            Assert.True(Until(() => Icon(task).gameObject.activeSelf));
            Care(task);
            Cross(shelter + "Exit");
        }
        Assert.True(Until(() => !Input.cannotInteract && Input.enabled));
        Settle();
        Click(Avatars.avatars[1]);
        Assert.True(Until(() => Chapter4GameManager.TutorialCompleted));
    }
}

public class Chapter4Tests : LogChecked
{
    [Fact]
    public void TheTutorialTakesANewGameFromTheMenuToTheFirstDayWithItsTasks()
    {
        City.Open(menu: "play");
        City.PlayTutorial();
        Assert.True(Time.time < 360, "the tutorial fits in its day");
        Assert.Equal(PlayerState.Available, City.Avatars.avatars[1].currentWorkState);
        foreach (string shelter in new[] { "Orphanage", "Refuge", "Nursery" })
            Assert.Single(Find<Room>(shelter + "Door").folk, e => e.entity.activeSelf);
        Assert.Equal(500 + 3 * (10 + 10 + 30), City.Life);

        Assert.True(Until(() => City.Recruitable == 3 && !Object.FindObjectOfType<TutorialManagerChapter4Deluxe>()));
        Assert.Equal(0, City.Day.CurrentDay);
        Assert.True(Until(() => City.Icon(PlaceInsideAction.FeedOrphan).gameObject.activeSelf));
    }
}
