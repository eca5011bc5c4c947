using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

/// <summary>
/// Plays chapter 4's plague city as the program's start registers it, with its tutorial as a new game has it: clicks as
/// a player makes them, and the trigger messages the physics would send where the founders' colliders meet others,
/// which the stand-in does not simulate.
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
        Collide("OnTrigger", Awake<Founder>(() => Avatars?.CurrentPlayerSelected));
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
    }

    // The city opened and its tutorial played through to the first day of play.
    public static void Tutored(Action<SaveManager> save = null, string menu = null)
    {
        Open(save, menu);
        PlayTutorial();
        Assert.True(Until(() => Recruitable == 3));
    }

    // A wait through a day's time, with nothing to do but watch, at a slower frame rate; the day's end may have moved
    // the founders.
    public static bool Later(Func<bool> condition)
    {
        Host.FrameSeconds = 0.5f;
        bool met = Until(condition, 400);
        Host.FrameSeconds = 0.05f;
        return met;
    }

    public static IconBehaviour Icon(PlaceInsideAction action) =>
        Get<IconBehaviour[]>(Object.FindObjectOfType<PlacesInsideManager>(), "actionIcons").First(i => i.name == "Icon_" + action);

    // A walk by clicks on the floor, in even legs each no farther ahead than the camera shows and no lower than it shows.
    public static void Walk(Vector3 to)
    {
        Transform founder = Played.transform;
        Vector3 leg;
        do
        {
            Camera camera = Camera.main;
            int legs = (int)Math.Ceiling(Math.Abs(to.x - founder.position.x) / (camera.orthographicSize * Screen.width / Screen.height - 1));
            leg = new Vector3(legs > 1 ? founder.position.x + (to.x - founder.position.x) / legs : to.x,
                Math.Max(to.y, camera.transform.position.y - camera.orthographicSize + 0.5f), to.z);
            Assert.True(Until(() => Input.enabled && !Input.cannotInteract && Played.GetComponent<PlayerAgentMovement>().canMove));
            Click(leg);
            Assert.True(Until(() => Vector3.Distance(founder.position, leg) < 0.1f && !Played.GetComponent<PlayerAgentMovement>().Agent.hasPath));
        } while (leg.x != to.x);
    }

    // The founder walks up to someone, who shows her talk icon, and clicks it; she steps to her place to talk.
    public static void Talk(CitizenController citizen)
    {
        Walk(new Vector3(citizen.transform.position.x + 4, citizen.transform.position.y, 0));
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

    // The destination the compass points to for a type, if any.
    public static DestinationData Pointed(Destination.Type type) =>
        Get<List<DestinationData>>(Object.FindObjectOfType<SmartCompassController>(), "DestinationData").FirstOrDefault(d => d.Type == type);

    // A click on the compass that points to a destination, once it shows on screen.
    public static void Compass(DestinationData destination)
    {
        InteractableCompass compass = Object.FindObjectsOfType<InteractableCompass>().First(c => c.gameObject.GetInstanceID() == destination.ID);
        Assert.True(Until(() => compass.GetComponent<CanvasGroup>().interactable));
        Click(compass);
    }

    // The founder stands in front of the door of the follower's shelter, on the line she walks on, clicks the compass that
    // points there and, her follower taken in, walks out of the door's reach, as the door takes her through only once she
    // has left it. The door sees her follower only as she comes into its reach, so she comes from outside it.
    public static void Deliver(string door)
    {
        Vector3 front = Find<Door>(door).transform.position + new Vector3(0, -5, 0);
        Walk(front + Vector3.right * 6);
        Walk(front + Vector3.right);
        Compass(Founder.CurrentDestinationData);
        Assert.True(Until(() => !Founder.HasFollower && Founder.Agent.isActiveAndEnabled));
        Walk(front + Vector3.right * 6);
    }

    // The founder walks in front of a door and up to it, and it takes her to its other side behind the fade.
    public static void Cross(string name)
    {
        Door door = Find<Door>(name);
        Walk(door.transform.position + new Vector3(3, -5, 0));
        Click(door.transform.position + Vector3.right);
        Assert.True(Until(() => Get<bool>(door, "teleportOnce")));
        Assert.True(Until(() => Played.GetComponent<PlayerAgentMovement>().canMove));
    }

    // A click on a care task's icon; the founder walks to it and does the task.
    public static void Care(PlaceInsideAction action)
    {
        Click(Icon(action));
        Assert.True(Until(() => !Played.GetComponent<PlayerAgentMovement>().canMove));
        Assert.True(Until(() => Played.GetComponent<PlayerAgentMovement>().canMove));
    }

    /// <summary>
    /// The tutorial as a new player plays it: each kind of citizen taken to her shelter, the first by way of another
    /// shelter, which does not take her in, and cared for there; then the second founder recruited by a click on her.
    /// </summary>
    public static void PlayTutorial()
    {
        foreach ((CitizenType type, string shelter, PlaceInsideAction task, string wrong) in new[]
        {
            (CitizenType.Sick, "Nursery", PlaceInsideAction.FeedSick_0, "Refuge"), (CitizenType.Orphan, "Orphanage", PlaceInsideAction.FeedOrphan, null),
            (CitizenType.Homeless, "Refuge", PlaceInsideAction.FeedHomeless, null),
        })
        {
            Assert.True(Until(() => Input.enabled && Recruitable == 1));
            Recruit(type);
            // The homeless waits inside the refuge.
            if (Played.transform.position.y > 100) Cross(shelter + "Exit");
            if (wrong != null)
            {
                Cross(wrong + "Door");
                Cross(wrong + "Exit");
            }
            Deliver(shelter + "Door");
            Cross(shelter + "Door");
            Assert.True(Until(() => Icon(task).gameObject.activeSelf));
            Care(task);
            Cross(shelter + "Exit");
        }
        Assert.True(Until(() => !Input.cannotInteract && Input.enabled));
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
        Assert.Equal(PlayerState.Available, City.Avatars.avatars[1].currentWorkState);
        foreach (string shelter in new[] { "Orphanage", "Refuge", "Nursery" })
            Assert.Single(Find<Room>(shelter + "Door").folk, e => e.entity.activeSelf);
        Assert.Equal(500 + 3 * (10 + 10 + 30), City.Life);

        Assert.True(Until(() => City.Recruitable == 3 && !Object.FindObjectOfType<TutorialManagerChapter4Deluxe>()));
        Assert.Equal(0, City.Day.CurrentDay);
        Assert.True(Until(() => City.Icon(PlaceInsideAction.FeedOrphan).gameObject.activeSelf));
    }

    [Fact]
    public void ADayRunsItsSectionsAndSavesTheNextUntilThePlagueEndsTheChapter()
    {
        City.Tutored(s => (s.Chapter4CurrentDay, s.Chapter4CurrentLife) = (2, 100));
        Material night = Get<Material>(Object.FindObjectOfType<RoomManager>(), "nightMaterial");
        Assert.Equal((2, 100 + 150), (City.Day.CurrentDay, City.Life));
        Assert.InRange(Object.FindObjectOfType<UIManagerChapter4>().transform.Find("ClockHand").eulerAngles.z, 80, 90);
        Assert.True(City.Later(() => night.GetFloat("_Night_Switch") == 1));
        Assert.True(Until(() => Object.FindObjectOfType<CorpseCollector>() != null));
        Assert.True(Until(() => City.Day.CurrentDay == 0));
        Assert.Equal((0, 250 - 100 - 3 * 10), (new SaveManager().Chapter4CurrentDay, new SaveManager().Chapter4CurrentLife));
        Assert.True(Until(() => night.GetFloat("_Night_Switch") == 0 && City.Recruitable == 3));
        Assert.True(City.Later(() => SceneManager.GetActiveScene().name == "GameOver"));
    }

    [Fact]
    public void ACareTaskEndingWhileTheCorpseCartGoesWinsTheChapterWithTheDayLeftAtItsReset()
    {
        City.Tutored(s => (s.Chapter4CurrentDay, s.Chapter4CurrentLife) = (0, 780));
        foreach ((CitizenType type, string shelter) in new[] { (CitizenType.Orphan, "Orphanage"), (CitizenType.Homeless, "Refuge"), (CitizenType.Sick, "Nursery") })
        {
            City.Recruit(type);
            City.Deliver(shelter + "Door");
        }
        City.Cross("OrphanageDoor");
        Assert.True(Until(() => City.Icon(PlaceInsideAction.FeedOrphan).gameObject.activeSelf));
        DayController day = City.Day;
        Transform hand = Object.FindObjectOfType<UIManagerChapter4>().transform.Find("ClockHand");
        Assert.True(City.Later(() => Get<Material>(Object.FindObjectOfType<RoomManager>(), "nightMaterial").GetFloat("_Night_Switch") == 1));
        Assert.Equal(990, City.Life);
        // The night's last moment: the task ends, and the chapter is won, once the cart has set off.
        Assert.True(Until(() => hand.eulerAngles.z <= 90 + 3 * 0.6f));
        Click(City.Icon(PlaceInsideAction.FeedOrphan));
        Assert.True(Until(() => Object.FindObjectOfType<CorpseCollector>() != null));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C4_2(Outro)"));
        Assert.Equal((0, 0), (day.CurrentDay, new SaveManager().Chapter4CurrentDay));
    }

    [Fact]
    public void ContinueResumesTheSavedDayWhoseLordWinsTheChapterAndLeadsToChapterFive()
    {
        City.Tutored(s => (s.Chapter4CurrentDay, s.Chapter4CurrentLife) = (1, 800), "continue");
        Assert.Equal((1, 800 + 150), (City.Day.CurrentDay, City.Life));
        City.Walk(new Vector3(63, 0, 0));
        Click(GameObject.Find("Lord1").transform);
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C4_2(Outro)"));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Main"));
        Program.Press("play");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C5_1"));
    }

    [Fact]
    public void ACareTaskInsideAShelterIsDoneOnceADay()
    {
        City.Tutored();
        IconBehaviour feed = City.Icon(PlaceInsideAction.FeedOrphan);
        City.Cross("OrphanageDoor");
        Assert.True(Until(() => feed.gameObject.activeSelf));
        float shown = Time.time;
        int life = City.Life;
        City.Care(PlaceInsideAction.FeedOrphan);
        Assert.Equal(life + 30, City.Life);
        Assert.Equal(50 - 2.5f, PlacesInsideManager.OrphanagePlace.Progress);
        Host.StepSeconds(5);
        Assert.True(Time.time - shown < 12, "the morning's schedule still names the task");
        Assert.False(feed.gameObject.activeSelf);
        Assert.True(City.Later(() => City.Day.CurrentDay == 1 && feed.gameObject.activeSelf));
    }

    [Fact]
    public void AFollowerIsTakenInOnlyAtHerOwnShelter()
    {
        City.Tutored();
        CitizenController orphan = City.Recruit(CitizenType.Orphan);
        City.Cross("RefugeDoor");
        Assert.True(Until(() => Vector3.Distance(orphan.transform.position, City.Played.transform.position) <= 5));
        Assert.True(City.Founder.HasFollower);
        Assert.Single(Find<Room>("RefugeDoor").folk, e => e.entity.activeSelf);
    }

    [Fact]
    public void ACompassPointedAnewThroughADoorStillStopsItsArrowWhenItsTargetIsReached()
    {
        // A compass leads the tutorial's first follower to her shelter, pointed anew at each door her founder goes
        // through. Once the follower is taken in, the compass goes back to the pool and its arrow stops.
        City.Open();
        Assert.True(Until(() => City.Input.enabled && City.Recruitable == 1));
        City.Recruit(CitizenType.Sick);
        CompassBehaviour compass = Object.FindObjectsOfType<CompassBehaviour>().First(c => c.gameObject.GetInstanceID() == City.Founder.CurrentDestinationData.ID);
        GameObject arrow = Get<GameObject>(compass, "arrow");
        City.Cross("RefugeDoor");
        City.Cross("RefugeExit");
        Assert.True(LeanTween.isTweening(arrow));
        City.Deliver("NurseryDoor");
        Assert.False(LeanTween.isTweening(arrow));
    }

    [Fact]
    public void AShelterLowOnSuppliesIsResuppliedFromTheSupplierTheCompassLeadsTo()
    {
        City.Tutored(s => (s.Chapter4CurrentDay, s.Chapter4CurrentLife, s.Chapter4CurrentOrphans) = (0, 500, new[] { 0, 1, 2 }));
        for (int day = 0; day < 2; day++)
        {
            Assert.True(City.Later(() => City.Icon(PlaceInsideAction.FeedOrphan).gameObject.activeSelf));
            if (City.Played.transform.position.y < 50) City.Cross("OrphanageDoor");
            City.Care(PlaceInsideAction.FeedOrphan);
        }
        Assert.Equal(30, PlacesInsideManager.OrphanagePlace.Progress);
        Assert.True(PlacesInsideManager.OrphanagePlace.FoodAlert);

        City.Cross("OrphanageExit");
        City.Walk(new Vector3(45, 0, 0));
        City.Compass(City.Pointed(Destination.Type.Supplier_Enter));
        Assert.True(Until(() => Mathf.Abs(City.Played.transform.position.x - 60) < 0.5f));
        City.Talk(Find<CitizenController>("Supplier"));
        InventoryController inventory = City.Played.GetComponent<InventoryController>();
        Assert.True(Until(() => inventory.IsCarrying));
        Assert.Equal(new[] { PlayerInventoryItems.OrphanResupplies }, inventory.currentItems);
        Assert.True(City.Pointed(Destination.Type.Supplier_Enter) == null && City.Pointed(Destination.Type.Orphanage_Receiver) != null);
        City.Cross("OrphanageDoor");
        City.Talk(Find<CitizenController>("OrphanageSuppliesReceiver"));
        Assert.True(Until(() => !inventory.IsCarrying));
        Assert.Equal(100, PlacesInsideManager.OrphanagePlace.Progress);
        Assert.False(PlacesInsideManager.OrphanagePlace.FoodAlert || City.Pointed(Destination.Type.Orphanage_Receiver) != null);
    }

    [Fact]
    public void ALordPausesTheClockWhileVisitedAndRewardsTheCityOnceADay()
    {
        City.Tutored();
        Transform hand = Object.FindObjectOfType<UIManagerChapter4>().transform.Find("ClockHand");
        City.Walk(new Vector3(58, 0, 0));
        int life = City.Life;
        Click(GameObject.Find("Lord0").transform);
        float angle = hand.eulerAngles.z;
        Assert.True(Until(() => !City.Played.GetComponent<PlayerAgentMovement>().canMove));
        Assert.Equal(angle, hand.eulerAngles.z);
        Assert.True(Until(() => City.Life == life + 50));
        Host.Step();
        Assert.NotEqual(angle, hand.eulerAngles.z);
        Assert.Equal((false, true, false), (GameObject.Find("Background_FirstPart").GetComponent<AudioSource>().mute,
            GameObject.Find("Background_SecondPart").GetComponent<AudioSource>().mute, GameObject.Find("Background_ThirdPart").GetComponent<AudioSource>().mute));
        Click(GameObject.Find("Lord0").transform);
        Host.StepSeconds(10);
        Assert.Equal(life + 50, City.Life);
    }

    [Fact]
    public void TheRecruitedFounderIsPlayedFromHerPortraitAndTheRoomsFollowHer()
    {
        City.Tutored();
        PlayerController recruit = City.Avatars.avatars[1];
        Click(GameObject.Find("Founder1Button").transform);
        Assert.Equal(recruit, City.Played);
        Assert.Equal((true, false), (recruit.GetComponent<Founder>().IsActive, City.Avatars.avatars[0].GetComponent<Founder>().IsActive));
        City.Walk(new Vector3(-110, 0, 0));
        RoomController room = Object.FindObjectsOfType<RoomController>().First(r => r.transform.parent.name == "Harbour6");
        Assert.Equal(room, recruit.currentRoom);
        Assert.Equal((-110f, 0f), (Camera.main.transform.position.x, Camera.main.transform.position.y));
        Assert.True(room.night.transform.Find("Morning").gameObject.activeSelf);
    }
}
