using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

/// <summary>
/// Opens chapter 4's plague city as the program's start registers it, and plays what the tests need of the input
/// and of the physics the stand-in has none of: a click on an element, and the trigger messages of two touching
/// colliders.
/// </summary>
static class City
{
    public static Chapter4GameManager Game => Object.FindObjectOfType<Chapter4GameManager>();
    public static Founder Founder => Object.FindObjectOfType<AvatarManager>().CurrentPlayerSelected.GetComponent<Founder>();
    public static DayController Day => Get<DayController>(Game, "dayController");
    public static int Life => Get<int>(Get<PlagueController>(Game, "plagueController"), "currentLife");

    /// <summary>
    /// A PlayerPrefs file holding what save writes; the city is loaded, set as the inspector would (the tutorial off
    /// unless asked, each part of the day lasting the given seconds), then started.
    /// </summary>
    public static void Open(bool tutorial = false, float section = 60, Action<SaveManager> save = null, Action inspector = null)
    {
        Fresh();
        Host.FrameSeconds = 0.05f;
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        save?.Invoke(new SaveManager());
        Program.Register();
        SceneManager.LoadScene("Chapter4");
        Host.SetField(Game, "disableTutorial", !tutorial);
        foreach (string part in new[] { "morning", "midday", "sunset", "night" })
            Host.SetField(Object.FindObjectOfType<DayTimeController>(), part, section);
        inspector?.Invoke();
        Host.Step();
    }

    public static IconBehaviour Icon(PlaceInsideAction action) => Get<IconBehaviour[]>(Object.FindObjectOfType<PlacesInsideManager>(), "actionIcons").First(i => i.name == "Icon_" + action);


    // What the input manager raises for a clicked element.
    public static void Press(Component element) => Get<UnityEngine.Events.UnityAction<Transform>>(Object.FindObjectOfType<MouseInputManager>(), "PressingElement")(element.transform);

    // A click on the ground: the founder walks there.
    public static void Walk(Vector3 to)
    {
        PlayerAgentMovement founder = Founder.GetComponent<PlayerAgentMovement>();
        founder.Movement(to);
        Assert.True(Until(() => Vector3.Distance(founder.transform.position, to) < 0.1f));
    }

    // The founder walks up to someone, who talks to her, and clicks them.
    public static void Talk(CitizenController citizen)
    {
        Walk(citizen.transform.position + Vector3.right * 4);
        Touch(Founder, citizen);
        citizen.CitizenBehaviour.OnPointerClick(null);
    }

    // The founder talks to a citizen of the type on the street, who then follows her.
    public static CitizenController Recruit(CitizenType type)
    {
        CitizenController citizen = Object.FindObjectsOfType<CitizenController>().First(c => c.Type == type);
        Talk(citizen);
        Assert.True(Until(() => Founder.HasFollower));
        return citizen;
    }

    public static InteractableCompass Compass(DestinationData destination) =>
        Object.FindObjectsOfType<InteractableCompass>().First(c => c.gameObject.GetInstanceID() == destination.ID);

    // The founder stands on the door of the follower's shelter and clicks the compass that points there.
    public static void Deliver(string door)
    {
        Door shelter = Find<Door>(door);
        Walk(shelter.transform.position + Vector3.right);
        Touch(Founder, shelter);
        Compass(Founder.CurrentDestinationData).OnPointerClick(null);
        Assert.True(Until(() => !Founder.HasFollower && Founder.Agent.isActiveAndEnabled));
        Touch(Founder, shelter, "OnTriggerExit");
    }

    // The founder walks up to a door, which takes her to its other side behind the fade.
    public static void Cross(string name)
    {
        Door door = Find<Door>(name);
        Host.Step();
        Walk(door.transform.position + Vector3.right);
        Touch(Founder, door);
        Assert.True(Until(() => !Get<bool>(door, "teleportOnce")));
        Touch(Founder, door, "OnTriggerExit");
    }

    // A click on a care task's icon; the founder walks to it and does the task.
    public static void Care(PlaceInsideAction action)
    {
        Icon(action).OnPointerClick(null);
        Assert.True(Until(() => Get<float>(Founder.GetComponent<ActionOrphansController>(), "workMax") > 0 || Get<float>(Founder.GetComponent<ActionSickController>(), "workMax") > 0
            || Get<float>(Founder.GetComponent<ActionHomelessController>(), "workMax") > 0));
        Assert.True(Until(() => Founder.GetComponent<PlayerAgentMovement>().canMove));
    }
}

public class Chapter4Tests : LogChecked
{
    [Fact]
    public void ADayRunsItsSectionsPopulatesTheStreetAndEndsOnThePlagueMeter()
    {
        City.Open(section: 4);
        Material night = Get<Material>(Object.FindObjectOfType<RoomManager>(), "nightMaterial");
        Assert.Equal(3, Object.FindObjectsOfType<CitizenController>().Count(c => c.Recruitable));
        Assert.InRange(Object.FindObjectOfType<UIManagerChapter4>().transform.Find("ClockHand").eulerAngles.z, 80, 90);
        Host.StepSeconds(2);
        Assert.True(City.Icon(PlaceInsideAction.FeedOrphan).gameObject.activeSelf);
        Host.StepSeconds(11);
        Assert.Equal(1, night.GetFloat("_Night_Switch"));
        Assert.True(Until(() => Object.FindObjectOfType<CorpseCollector>() != null));
        Assert.True(Until(() => City.Day.CurrentDay == 1));
        Assert.Equal(500 - 100 - 3 * 10, City.Life);
        Assert.True(Until(() => night.GetFloat("_Night_Switch") == 0 && Object.FindObjectsOfType<CitizenController>().Count(c => c.Recruitable) == 3));
    }

    [Fact]
    public void ThePlagueBoundsEndTheChapterInGameOverOrTheOutro()
    {
        City.Open(section: 2, inspector: () => Host.SetField(City.Game, "plagueLife", 200));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "GameOver"));

        City.Open(inspector: () => Host.SetField(City.Game, "plagueLife", 100));
        Object.FindObjectOfType<MouseInputManager>().LordClicked(GameObject.Find("Lord0"));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C4_2(Outro)"));
    }

    [Fact]
    public void TheFounderWalksWhereSheIsClickedAndWhereTheCompassSendsHer()
    {
        City.Open();
        City.Walk(new Vector3(-8, 0, 0));
        Vector3 to = new Vector3(10, 0, 0);
        Object.FindObjectOfType<GameplayManager>().OnIconClickedMovement(to);
        Assert.True(Until(() => City.Founder.transform.position == to));
    }

    [Fact]
    public void ATalkedCitizenFollowsTheFounderToHerShelterThroughItsDoorAndTheCompass()
    {
        City.Open();
        CitizenController orphan = City.Recruit(CitizenType.Orphan);
        Assert.Equal(3.5f, Mathf.Abs(City.Founder.transform.position.x - orphan.transform.position.x), 2);
        Assert.NotNull(City.Founder.CurrentDestinationData.ID);
        City.Walk(orphan.transform.position + Vector3.left * 20);
        Assert.True(Until(() => Vector3.Distance(orphan.transform.position, City.Founder.transform.position) <= 5));

        City.Deliver("OrphanageDoor");
        Assert.Single(Find<Room>("OrphanageDoor").folk, e => e.entity.activeSelf);
        Assert.True(PlacesOutsideManager.Package.actions.Single(a => a.type == PlaceOutsideAction.PickOrphan).Complete);
        Assert.True(Until(() => City.Life == 500 + 10 + 10));
        Assert.False(orphan.gameObject.activeSelf);
        Assert.Equal("1/1", Object.FindObjectOfType<UIManagerChapter4>().transform.Find("OrphansCount").GetComponent<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void AFollowerIsTakenInOnlyAtHerOwnShelter()
    {
        City.Open();
        CitizenController orphan = City.Recruit(CitizenType.Orphan);
        City.Cross("RefugeDoor");
        Assert.True(Until(() => Vector3.Distance(orphan.transform.position, City.Founder.transform.position) <= 5));
        Assert.True(City.Founder.HasFollower);
        Assert.DoesNotContain(Find<Room>("RefugeDoor").folk, e => e.entity.activeSelf);
    }

    [Fact]
    public void ADoorTakesTheFounderIntoHerShelterAndBackToTheStreet()
    {
        City.Open();
        SmartCompassController compass = Object.FindObjectOfType<SmartCompassController>();
        City.Cross("OrphanageDoor");
        Assert.Equal(new Vector3(-20, 100, 0), City.Founder.transform.position);
        Assert.Equal((SmartCompassController.Environment.Indoor, DoorType.Orphanage), (compass.CurrentEnvironment, compass.CurrentDoorType));
        City.Cross("OrphanageExit");
        Assert.Equal(new Vector3(-16, 0, 0), City.Founder.transform.position);
        Assert.Equal(SmartCompassController.Environment.Outdoor, compass.CurrentEnvironment);
    }

    [Fact]
    public void ACareTaskInsideAShelterIsDoneOnceADay()
    {
        City.Open(section: 8);
        IconBehaviour feed = City.Icon(PlaceInsideAction.FeedOrphan);
        Assert.True(Until(() => feed.gameObject.activeSelf));
        City.Cross("OrphanageDoor");
        City.Care(PlaceInsideAction.FeedOrphan);
        Assert.Equal(500 + 30, City.Life);
        Assert.Equal(47.5f, PlacesInsideManager.OrphanagePlace.Progress);
        Object.FindObjectOfType<PlacesInsideManager>().FireAction(PlaceInsideAction.FeedOrphan);
        Assert.False(feed.gameObject.activeSelf);
        Assert.True(Until(() => City.Day.CurrentDay == 1 && feed.gameObject.activeSelf));
    }

    [Fact]
    public void AShelterLowOnSuppliesIsResuppliedFromTheSupplier()
    {
        City.Open(save: s => (s.Chapter4CurrentDay, s.Chapter4CurrentLife, s.Chapter4CurrentOrphans) = (0, 500, new[] { 0, 1 }));
        City.Recruit(CitizenType.Orphan);
        City.Deliver("OrphanageDoor");
        Assert.Equal(3, Find<Room>("OrphanageDoor").folk.Count(e => e.entity.activeSelf));
        Assert.Equal(new[] { 0, 1, 2 }, new SaveManager().Chapter4CurrentOrphans);
        PlacesInsideManager places = Object.FindObjectOfType<PlacesInsideManager>();
        for (int i = 0; i < 3; i++)
            places.InsideActionCompleted(PlaceInsideAction.FeedOrphan);
        Assert.Equal(27.5f, PlacesInsideManager.OrphanagePlace.Progress);
        Assert.True(PlacesInsideManager.OrphanagePlace.FoodAlert);

        City.Talk(Find<CitizenController>("Supplier"));
        InventoryController inventory = City.Founder.GetComponent<InventoryController>();
        Assert.True(Until(() => inventory.IsCarrying));
        Assert.Equal(new[] { PlayerInventoryItems.OrphanResupplies }, inventory.currentItems);
        City.Cross("OrphanageDoor");
        City.Talk(Find<CitizenController>("OrphanageSuppliesReceiver"));
        Assert.True(Until(() => !inventory.IsCarrying));
        Assert.Equal(100, PlacesInsideManager.OrphanagePlace.Progress);
        Assert.False(PlacesInsideManager.OrphanagePlace.FoodAlert);
    }

    [Fact]
    public void ALordPausesTheClockWhileVisitedAndRewardsTheCityOnceADay()
    {
        City.Open();
        Transform hand = Object.FindObjectOfType<UIManagerChapter4>().transform.Find("ClockHand");
        MouseInputManager input = Object.FindObjectOfType<MouseInputManager>();
        input.LordClicked(GameObject.Find("Lord0"));
        Assert.True(Until(() => !City.Founder.GetComponent<PlayerAgentMovement>().canMove));
        float angle = hand.eulerAngles.z;
        Host.StepSeconds(2);
        Assert.Equal(angle, hand.eulerAngles.z);
        Assert.True(Until(() => City.Life == 550));
        Assert.NotEqual(angle, hand.eulerAngles.z);
        Assert.Equal((false, true, false), (GameObject.Find("Background_FirstPart").GetComponent<AudioSource>().mute,
            GameObject.Find("Background_SecondPart").GetComponent<AudioSource>().mute, GameObject.Find("Background_ThirdPart").GetComponent<AudioSource>().mute));
        input.LordClicked(GameObject.Find("Lord0"));
        Host.StepSeconds(10);
        Assert.Equal(550, City.Life);
    }

    [Fact]
    public void AFounderIsRecruitedByTalkingToHerAndThenPlayed()
    {
        City.Open();
        AvatarManager avatars = Object.FindObjectOfType<AvatarManager>();
        PlayerController recruit = avatars.avatars[1];
        Assert.Equal(PlayerState.NotRecluted, recruit.currentWorkState);
        City.Press(recruit);
        Assert.True(Until(() => recruit.currentWorkState == PlayerState.Available));
        Assert.Equal("Player", recruit.tag);

        Touch(recruit, Object.FindObjectsOfType<RoomController>().First());
        avatars.SelectedAvatar(1);
        Assert.Equal(recruit.GetComponent<Founder>(), City.Founder);
        Assert.Equal((true, false), (recruit.GetComponent<Founder>().IsActive, avatars.avatars[0].GetComponent<Founder>().IsActive));
        City.Walk(recruit.transform.position + Vector3.right * 5);
    }

    [Fact]
    public void TheTutorialShowsEachShelterAndTheRecruitThenStartsThePlay()
    {
        City.Open(tutorial: true, section: 200);
        TutorialManagerChapter4Deluxe tutorial = Object.FindObjectOfType<TutorialManagerChapter4Deluxe>();
        foreach ((CitizenType type, string shelter, PlaceInsideAction task) in new[]
        {
            (CitizenType.Sick, "Nursery", PlaceInsideAction.FeedSick_0), (CitizenType.Orphan, "Orphanage", PlaceInsideAction.FeedOrphan),
            (CitizenType.Homeless, "Refuge", PlaceInsideAction.FeedHomeless),
        })
        {
            Assert.True(Until(() => Object.FindObjectsOfType<CitizenController>().Any(c => c.Type == type && c.Recruitable)));
            Assert.True(Until(() => Object.FindObjectOfType<MouseInputManager>().enabled));
            City.Recruit(type);
            City.Deliver(shelter + "Door");
            City.Cross(shelter + "Door");
            Assert.True(Until(() => City.Icon(task).gameObject.activeSelf));
            City.Care(task);
            City.Cross(shelter + "Exit");
        }
        PlayerController recruit = Object.FindObjectOfType<AvatarManager>().avatars[1];
        Assert.True(Until(() => !Object.FindObjectOfType<MouseInputManager>().cannotInteract && Object.FindObjectOfType<MouseInputManager>().enabled));
        City.Press(recruit);
        Assert.True(Until(() => Chapter4GameManager.TutorialCompleted));
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.True(Until(() => Object.FindObjectsOfType<CitizenController>().Count(c => c.Recruitable) == 3));
    }

    [Fact]
    public void TheDaysSaveLetsContinueResumeTheChapter()
    {
        City.Open(save: s => s.Chapter4CurrentOrphans = new[] { 0 });
        Assert.DoesNotContain(Find<Room>("OrphanageDoor").folk, e => e.entity.activeSelf);
        Assert.False(PlayerPrefs.HasKey("C4_CurrentOrphans"));

        City.Open(section: 2);
        Assert.True(Until(() => City.Day.CurrentDay == 2));
        (int day, int life) = (new SaveManager().Chapter4CurrentDay, new SaveManager().Chapter4CurrentLife);
        Assert.Equal((1, 500 - 2 * 130), (day, life));

        PlayerPrefs.SetInt("ChapterProcess", 4);
        SceneManager.sceneLoaded += SkipTutorial;
        SceneManager.LoadScene("Main");
        Host.Step();
        Program.Press("continue");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Chapter4" && City.Game && City.Day != null));
        SceneManager.sceneLoaded -= SkipTutorial;
        Assert.Equal((day, life), (City.Day.CurrentDay, City.Life));
    }

    // The inspector's debug setting that skips the tutorial in the scene the menu loads.
    static void SkipTutorial(Scene scene, LoadSceneMode mode)
    {
        if (City.Game) Host.SetField(City.Game, "disableTutorial", true);
    }
}
