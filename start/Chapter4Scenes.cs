// The host's part of chapter 4: registers its scenes (the intro C4_1(Intro), the plague city Chapter4 with its
// founders, citizens, shelters and their doors, lords, compass, tutorial and HUD; the outro C4_2(Outro); its
// GameOver is shared), with the plainest objects their managers need and the fields set as the inspector sets them.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Puppet2D;
using SpriteParticleEmitter;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;
using Type = Destination.Type;

public static class Chapter4Scenes
{
    // The shelters: their door at the back of the street and where it leads inside, in front. The way out is at the back
    // of the shelter, 5 units left of the inside point, and leads back in front of the street door.
    public static readonly (DoorType type, Vector3 door, Vector3 inside)[] Shelters =
    {
        (DoorType.Orphanage, new Vector3(-20, 5, 0), new Vector3(-20, 100, 0)),
        (DoorType.Refuge, new Vector3(20, 5, 0), new Vector3(20, 200, 0)),
        (DoorType.Nursery, new Vector3(40, 5, 0), new Vector3(40, 300, 0)),
    };
    // How far the doors stand behind the line the founders walk on: one walking past a door keeps beyond the step that
    // takes her through it (half its trigger's radius), and steps up to it to go in.
    static readonly Vector3 Back = Vector3.up * 5;

    // The care tasks in the order PlacesInsideManager indexes their icons, each in its shelter.
    public static readonly (PlaceInsideAction action, int shelter)[] Tasks =
    {
        (PlaceInsideAction.FeedOrphan, 0), (PlaceInsideAction.FeedHomeless, 1), (PlaceInsideAction.FeedSick_0, 2), (PlaceInsideAction.FeedSick_1, 2),
        (PlaceInsideAction.FeedSick_2, 2), (PlaceInsideAction.TakeCareSick_0, 2), (PlaceInsideAction.TakeCareSick_1, 2), (PlaceInsideAction.TakeCareSick_2, 2),
    };

    public static readonly Vector3 Supplier = new Vector3(60, 0, 0);
    // Where the founders first stand: the one played in the street's middle, the one to recruit where the tutorial's
    // camera shows her.
    public static readonly Vector3[] Founders = { Vector3.zero, new Vector3(-145, 0, 0) };
    static readonly CitizenType[] Layers = { CitizenType.Homeless, CitizenType.Orphan, CitizenType.Sick };

    /// <summary>
    /// Registers chapter 4's scenes.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("C4_1(Intro)", () => Cinematic("C4_1(Intro)", () => SceneManager.LoadScene("Chapter4")));
        Host.RegisterScene("Chapter4", BuildChapter4);
        Host.RegisterScene("C4_2(Outro)", () => Cinematic("C4_2(Outro)", () => SceneManager.LoadScene("Main")));
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    // The plague city of chapter 4.
    static void BuildChapter4()
    {
        // The main camera behind the city, where the room the played founder stands in puts it.
        GameObject mainCamera = MainCamera(typeof(CinemachineBrain));
        mainCamera.GetComponent<Camera>().orthographic = true;
        Events();
        Music(60, "Background_FirstPart", "Background_SecondPart", "Background_ThirdPart", "Ambience_EarlyNature", "Ambience_AfternoonNature", "Ambience_NightNature");

        // The founders come first, so they are awake before the avatar manager hides the ones not yet in play.
        PlayerController[] founders = Founders.Select((at, i) => BuildFounder("Founder" + i, at, i == 0 ? "Player" : "Worker")).ToArray();

        Transform managers = new GameObject("Managers").transform;
        GameObject game = Go("GameManager", managers, typeof(SetEffects), typeof(GameplayManager), typeof(Chapter4GameManager));
        GameplayManager gameplay = game.GetComponent<GameplayManager>();
        Set(game.GetComponent<SetEffects>(), "barsInterpolation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        MouseInputManager input = Set(Go("InputManager", managers, typeof(MouseInputManager)).GetComponent<MouseInputManager>(),
            "cursors", new[] { new Texture2D { name = "Cursor0" }, new Texture2D { name = "Cursor1" } }, "holdParticle", new GameObject("HoldParticle"),
            "clickParticle", new GameObject("ClickParticle", typeof(Animator)));
        CamerasManager cameras = Set(Go("CamerasManager", managers, typeof(CamerasManager)).GetComponent<CamerasManager>(),
            "perspectiveCamera", Go("PerspectiveCamera", managers, typeof(Camera)).GetComponent<Camera>(),
            "orthographicCamera", Go("OrthographicCamera", managers, typeof(Camera)).GetComponent<Camera>(),
            "uiCamera", Go("UICamera", managers, typeof(Camera)).GetComponent<Camera>());
        cameras.targetObject = Go("CameraTarget", managers).transform;

        // The street's harbour rooms, numbered from its east end, and a room in each shelter; a room's camera is on while
        // a founder stands in it. The floors are what a click walks on.
        RoomManager rooms = Set(Go("Rooms", null, typeof(RoomManager)).GetComponent<RoomManager>(), "nightMaterial", new Material { name = "Night" });
        for (int i = 0; i < 8; i++)
            CityRoom("Harbour" + i, Places.Harbour, new Vector3(120 - 40 * i, 0, 0), new Vector3(40, 20, 20), rooms.transform);
        foreach ((DoorType type, Vector3 _, Vector3 inside) in Shelters)
            CityRoom(type + "Room", Places.Hallway, inside + Vector3.left * 25, new Vector3(110, 20, 20), rooms.transform);
        Floor("StreetFloor", null, new Vector3(-20, 2.5f, 0), new Vector3(360, 7, 0));
        foreach ((DoorType type, Vector3 _, Vector3 inside) in Shelters)
            Floor(type + "Floor", null, inside + new Vector3(-25, 2.5f, 0), new Vector3(110, 7, 0));

        UIManagerChapter4 ui = BuildHud();
        DestinationManager destinations = Go("DestinationManager", managers, typeof(DestinationManager)).GetComponent<DestinationManager>();
        CompassController compass = BuildCompass(gameplay);
        SmartCompassController smartCompass = BuildSmartCompass(managers);

        PlacesInsideManager placesInside = Go("PlacesInside", managers, typeof(PlacesInsideManager)).GetComponent<PlacesInsideManager>();
        Set(placesInside, "actionIcons", Tasks.Select((t, i) => BuildIcon(t.action, Shelters[t.shelter].inside + new Vector3(2 + i, 0, 0), placesInside)).ToArray(),
            "schedule", new[]
            {
                Schedule(DaySection.Morning, (PlaceInsideAction.FeedOrphan, 3), (PlaceInsideAction.FeedHomeless, 5), (PlaceInsideAction.FeedSick_0, 7)),
                Schedule(DaySection.Midday, (PlaceInsideAction.TakeCareSick_0, 5)),
                Schedule(DaySection.Sunset),
            });
        PlacesOutsideManager placesOutside = Set(Go("PlacesOutside", managers, typeof(PlacesOutsideManager)).GetComponent<PlacesOutsideManager>(),
            "actionPackage", Enumerable.Range(0, 3).Select(d => new ActionPackage
            {
                actions = new[] { PlaceOutsideAction.PickHomeless, PlaceOutsideAction.PickOrphan, PlaceOutsideAction.PickSick }.Select(a => new FounderAction { type = a }).ToArray()
            }).ToArray());

        DoorsManagerDeluxe doors = BuildDoors(ui);
        BuildSuppliers(placesInside);
        LordsManager lords = Set(Go("Lords", managers, typeof(LordsManager)).GetComponent<LordsManager>(), "lords", new[]
        {
            new LordInfo { go = BuildLord("Lord0", new Vector3(70, 0, 0)), dayToAppear = 0, icon = Sprite("Lord_0") },
            new LordInfo { go = BuildLord("Lord1", new Vector3(75, 0, 0)), dayToAppear = 1, icon = Sprite("Lord_1") },
        });

        AvatarManager avatars = BuildAvatars(founders, gameplay, managers);
        CitizenPoolController citizens = BuildCitizens(managers);
        DayTimeController day = Set(Go("DayTime", managers, typeof(DayTimeController)).GetComponent<DayTimeController>(), "morning", 120f, "midday", 120f, "sunset", 120f, "night", 30f);
        CorpseCollector corpse = Go("CorpseCollector", null, typeof(PlayableDirector), typeof(CorpseCollector)).GetComponent<CorpseCollector>();
        Set(corpse, "timeline", Timeline(corpse.gameObject, 3, null, new[] { 2.5f }, i => corpse.OnTimelineSignal()));
        TutorialManagerChapter4Deluxe tutorial = BuildTutorial();

        Set(gameplay, "roomManager", rooms, "lordsManager", lords, "camerasManager", cameras, "inputManager", input, "doorsManager", doors,
            "placesInsideManager", placesInside, "walkSpeed", 5f, "runSpeed", 10f, "avatarManager", avatars,
            "currentPlayer", founders[0].GetComponent<PlayerAgentMovement>(), "founders", founders.Select(f => f.GetComponent<Founder>()).ToArray(),
            "smartCompassController", smartCompass, "compassController", compass, "destinationManager", destinations);
        Set(game.GetComponent<Chapter4GameManager>(), "plagueLife", 1000, "uiManager", ui, "tutorialManager", tutorial, "dayTimeController", day,
            "citizenPoolController", citizens, "corpseCollector", corpse, "placesOutsideManager", placesOutside, "workTimePerDay", new[] { 3f });
    }

    static void CityRoom(string name, Places place, Vector3 at, Vector3 size, Transform parent)
    {
        RoomController room = Room(name, place, at, size, parent);
        room.myCamera.SetActive(false);
    }

    // A standing body's collider, tagged as a click on it is taken.
    static GameObject Body(GameObject go, string tag)
    {
        Clickable(go, tag, new Vector3(2, 4, 1)).GetComponent<BoxCollider>().center = Vector3.up * 2;
        return go;
    }

    // A founder: her model, whose clips the animator keeps, the signals over her head and the three care tasks.
    static PlayerController BuildFounder(string name, Vector3 at, string tag)
    {
        GameObject founder = Body(At(new GameObject(name, typeof(NavMeshAgent), typeof(NavMeshObstacle), typeof(PlayerController),
            typeof(PlayerAgentMovement), typeof(PlayerUISignals), typeof(PlayerFlip), typeof(PlayerAnimator), typeof(Founder), typeof(InventoryController),
            typeof(ActionHomelessController), typeof(ActionOrphansController), typeof(ActionSickController)), at), tag);
        Blinking(Go("Model", founder.transform, typeof(Animator), typeof(MyCharacterController), typeof(BlinkController)));
        PlayerSignals(founder, new Sprite[0]);
        founder.GetComponent<InventoryController>().currentItems = new List<PlayerInventoryItems>();
        return founder.GetComponent<PlayerController>();
    }

    // The HUD: the plague bar with its particles, the clock, the task counters, the shelters' supplies and the
    // lord's reward.
    static UIManagerChapter4 BuildHud()
    {
        Transform hud = new GameObject("HUD", typeof(RectTransform), typeof(Canvas)).transform;
        UIManagerChapter4 ui = hud.gameObject.AddComponent<UIManagerChapter4>();
        CanvasGroup Group(string name) => UI<CanvasGroup>(name, hud);
        UIParticleRenderer Particle(string name) => UI<UIParticleRenderer>(name, hud, typeof(ParticleSystem));
        CanvasGroup lord = Group("Lord");
        Set(ui, "frequentlyHideables", Group("Frequent"), "unfrequentlyHideables", Group("Unfrequent"), "ClockGroup", Group("ClockGroup"),
            "clockHand", UI<Image>("ClockHand", hud).gameObject, "plagueLifeSlider", UI<Slider>("PlagueLife", hud), "halo", Particle("Halo"), "death", Particle("Death"),
            "actionContainers", new[] { "Homeless", "Orphans", "Sick" }.Select(n => new ActionContainer
            {
                check = UI<Image>("Check", UI<Image>(n + "Task", hud).transform),
                info = UI<TextMeshPro>(n + "Count", hud),
            }).ToArray(),
            "orphansRefuge", UI<Image>("Orphanage", hud), "homelessRefuge", UI<Image>("Refuge", hud), "nurseryRefuge", UI<Image>("Nursery", hud), "state", new Gradient(),
            "group", lord, "icon", UI<Image>("LordIcon", lord.transform), "multiplier", UI<Text>("Multiplier", lord.transform), "pop", LeanTweenType.easeInOutBack,
            "clock", Group("Clock"), "life", Group("Life"), "pause", Group("Pause"), "switcher", Group("Switcher"),
            "sickTask", Group("SickTask"), "orphanTask", Group("OrphanTask"), "homelessTask", Group("HomelessTask"));
        return ui;
    }

    // The compass's indicators; a click on one walks the founder toward its target.
    static CompassController BuildCompass(GameplayManager gameplay)
    {
        Transform canvas = new GameObject("Compasses", typeof(RectTransform), typeof(Canvas), typeof(CompassController)).transform;
        for (int i = 0; i < 4; i++)
        {
            CompassBehaviour compass = UI<CompassBehaviour>("Compass" + i, canvas, typeof(CanvasGroup), typeof(InteractableCompass));
            GameObject pivot = Go("Pivot", compass.transform, typeof(RectTransform));
            Set(compass, "arrow", Go("Arrow", pivot.transform, typeof(RectTransform)), "pivot", pivot, "icon", UI<Image>("Icon", compass.transform), "from", 0f, "to", 10f);
            IndicatorClicked clicked = new IndicatorClicked();
            clicked.AddListener(gameplay.OnIconClickedMovement);
            Set(compass.GetComponent<InteractableCompass>(), "OnClicked", clicked);
        }
        return Set(canvas.GetComponent<CompassController>(), "comapassesContainer", canvas, "padding", new Vector2(0.05f, 0.05f));
    }

    // Where each compass target is: the shelters' doors, their tasks and receivers, the supplier and the ways
    // between the street and the shelters.
    static SmartCompassController BuildSmartCompass(Transform parent)
    {
        Transform points = new GameObject("CompassPoints").transform;
        Transform[] Points(string name, params Vector3[] at) => at.Select(p => At(Go(name, points), p).transform).ToArray();
        Vector3[] doors = Shelters.Select(s => s.door).ToArray(), exits = Shelters.Select(s => s.inside + Vector3.left * 5 + Back).ToArray();
        List<Destination> destinations = new List<Destination>();
        foreach (Type type in Enum.GetValues(typeof(Type)))
        {
            string name = type.ToString();
            int shelter = name.StartsWith("Orphanage") ? 0 : name.StartsWith("Refuge") ? 1 : 2;
            Vector3[] at = name.EndsWith("_Enter") && type != Type.Street_Enter && type != Type.Supplier_Enter ? new[] { Shelters[shelter].door }
                : name.EndsWith("_Inside") ? new[] { Shelters[shelter].inside + new Vector3(2 + (name.StartsWith("Nursery") ? 2 + name[8] - '0' : shelter), 0, 0) }
                : name.EndsWith("_Receiver") ? new[] { Shelters[shelter].inside + Vector3.left * 8 }
                : type == Type.Supplier_Enter ? new[] { Supplier } : type == Type.Street_Enter ? doors : exits;
            destinations.Add(new Destination { type = type, icon = Sprite(name), points = Points(name, at) });
        }
        return Set(Go("SmartCompass", parent, typeof(SmartCompassController)).GetComponent<SmartCompassController>(), "destinations", destinations.ToArray());
    }

    static InsideActionPackage Schedule(DaySection section, params (PlaceInsideAction action, int priority)[] actions) =>
        new InsideActionPackage { daySection = section, schedule = actions.Select(a => new ActionSchedule { action = a.action, priority = a.priority }).ToArray() };

    // A task's icon inside its shelter, on a canvas in the world; a click on it sends the founder to the task.
    static IconBehaviour BuildIcon(PlaceInsideAction action, Vector3 at, PlacesInsideManager places)
    {
        IconBehaviour icon = At(UI("Icon_" + action, null, typeof(Canvas), typeof(IconBehaviour)), at).GetComponent<IconBehaviour>();
        InteractionInsideAction clicked = new InteractionInsideAction();
        clicked.AddListener(places.ExecuteAction);
        return Set(icon, "insideAction", action, "animate", Go("Bubble", icon.transform).transform, "animation", IconBehaviour.Animation.Jumping,
            "interactable", true, "OnInteractionInsideAction", clicked);
    }

    // Each shelter's door on the street, with the room whose residents show inside, and its way back out.
    static DoorsManagerDeluxe BuildDoors(UIManagerChapter4 ui)
    {
        GameObject manager = new GameObject("Doors", typeof(DoorIcons), typeof(DoorsManagerDeluxe));
        Set(manager.GetComponent<DoorIcons>(), "pool", Go("DoorIconsPool", manager.transform).transform, "doorTypes", new DoorType[0]);
        CrossingDoorEvent crossing = new CrossingDoorEvent();
        crossing.AddListener(ui.SetActiveAllWhenCrossingDoor);
        Set(manager.GetComponent<DoorsManagerDeluxe>(), "OnCrossingDoor", crossing, "distanceCalculation", DistanceCalculation.World);
        foreach ((DoorType type, Vector3 door, Vector3 inside) in Shelters)
        {
            GameObject inDoor = At(Go(type + "Door", manager.transform, typeof(SphereCollider), typeof(Door), typeof(Room)), door);
            Door(inDoor, type, 0, At(Go("Inside", inDoor.transform), inside).transform);
            GameObject residents = At(new GameObject(type + "Residents"), inside + Vector3.right * 10);
            inDoor.GetComponent<Room>().folk = Enumerable.Range(0, 4).Select(i => new RoomEntity { entity = Go("Resident" + i, residents.transform) }).ToList();
            GameObject outDoor = At(Go(type + "Exit", manager.transform, typeof(SphereCollider), typeof(Door)), inside + Vector3.left * 5 + Back);
            Door(outDoor, type, 1, At(Go("Street", outDoor.transform), door - Back).transform);
        }
        return manager.GetComponent<DoorsManagerDeluxe>();
    }

    static void Door(GameObject door, DoorType type, int behaviour, Transform destination) =>
        Set(door.GetComponent<Door>(), "type", type, "behaviour", behaviour, "projection", 1, "destination", destination, "radius", 4f);

    // The supplier on the street and the receivers of supplies inside each shelter; a receiver's talk delivers.
    static void BuildSuppliers(PlacesInsideManager places)
    {
        BuildCitizen("Supplier", CitizenType.Supplier, null).transform.position = Supplier;
        foreach ((CitizenType type, int shelter) in new[] { (CitizenType.OrphanageSuppliesReceiver, 0), (CitizenType.RefugeSuppliesReceiver, 1), (CitizenType.NurserySuppliesReceiver, 2) })
        {
            CitizenController receiver = BuildCitizen(type.ToString(), type, null);
            receiver.transform.position = Shelters[shelter].inside + Vector3.left * 8;
            CitizenEvents.AfterTalk talked = new CitizenEvents.AfterTalk();
            talked.AddListener(places.SuppliesDelivered);
            Set(receiver, "OnTalkCompleted", talked);
        }
    }

    // A citizen: its trigger, as wide as a founder comes to talk and as deep as from where it stands to where the founders
    // walk, its model, its rig and its talk icons; the ones that follow a founder walk on an agent.
    static CitizenController BuildCitizen(string name, CitizenType type, Transform parent)
    {
        bool recruitable = Layers.Contains(type);
        GameObject citizen = Go(name, parent, typeof(BoxCollider), typeof(DestinationReachedController));
        citizen.GetComponent<BoxCollider>().center = Vector3.up * 2;
        citizen.GetComponent<BoxCollider>().size = new Vector3(8, 4, 14);
        if (recruitable)
            citizen.AddComponent<NavMeshAgent>().enabled = false;
        Go("Model", citizen.transform, typeof(Animator), typeof(Puppet2D_GlobalControl));
        CitizenBehaviour behaviour = Go("Icons", citizen.transform, typeof(RectTransform), typeof(Canvas), typeof(CitizenBehaviour)).GetComponent<CitizenBehaviour>();
        Set(behaviour, "talk", UI<Image>("Talk", behaviour.transform), "type", UI<Image>("Type", behaviour.transform), "destination", UI<Image>("Destination", behaviour.transform),
            "icons", Enum.GetValues(typeof(CitizenType)).Cast<int>().Select(i => new CitizenIconDestination { type = Sprite("Type" + i), destination = Sprite("Destination" + i) }).ToArray());
        CitizenController controller = citizen.AddComponent<CitizenController>();
        return Set(controller, "type", type, "recruitable", recruitable, "OnInteract", new CitizenEvents.Interact(), "OnTalkCompleted", new CitizenEvents.AfterTalk());
    }

    static GameObject BuildLord(string name, Vector3 at)
    {
        GameObject lord = Body(At(new GameObject(name), at), "Lord");
        Go("Model", lord.transform, typeof(Animator), typeof(Puppet2D_GlobalControl));
        return lord;
    }

    // The founders' portraits; choosing one plays her, and the gameplay follows her.
    static AvatarManager BuildAvatars(PlayerController[] founders, GameplayManager gameplay, Transform parent)
    {
        Transform window = new GameObject("Avatars", typeof(RectTransform), typeof(Canvas)).transform;
        AvatarManager avatars = Go("AvatarManager", parent, typeof(AvatarManager)).GetComponent<AvatarManager>();
        AvatarsUIsSettings[] buttons = founders.Select((f, i) =>
        {
            AvatarsUIsSettings button = AvatarButton(f.name + "Button", window);
            button.gameObject.AddComponent<Button>().onClick.AddListener(() => avatars.SelectedAvatar(i));
            return button;
        }).ToArray();
        CurrentAvatarEvent changed = new CurrentAvatarEvent();
        changed.AddListener(gameplay.OnFounderChange);
        return Set(avatars, "avatarsButtons", buttons,
            "avatarSelectedWindow", Go("Selected", window, typeof(RectTransform)).transform, "OnAvatarChange", changed, "OnAvatarPlayerInfoChange", new CurrentPlayerInfoEvent(),
            "avatars", founders, "avatarSpawnConfigs", new[] { new AvatarSpawnConfig { daysToAppear = 0, avatarId = 1 } },
            "spawnPoints", Founders.Select((p, i) => At(Go("Spawn" + i, parent), p).transform).ToArray(),
            "selectedSpawnPoints", Founders.Select((p, i) => At(Go("SelectedSpawn" + i, parent), p).transform).ToArray(), "teachers", new TeacherBehavior[0]);
    }

    // The citizens of each day: a pooled one of each kind, and the street points they stand at.
    static CitizenPoolController BuildCitizens(Transform parent)
    {
        CitizenPoolController pool = Go("Citizens", parent, typeof(CitizenPoolController)).GetComponent<CitizenPoolController>();
        Transform layers = Go("Layers", null).transform, spawns = Go("SpawnPoints", null).transform;
        foreach (CitizenType type in Layers)
            BuildCitizen(type.ToString(), type, Go(type + "Layer", layers).transform).gameObject.SetActive(false);
        foreach (float x in new[] { -12f, -6f, 6f, 12f, 30f, 50f })
            At(Go("Spawn", spawns), new Vector3(x, 0, 0));
        return Set(pool, "layersContainer", layers, "layers", Layers, "spawnPointsContainer", spawns,
            "daySettings", Enumerable.Range(0, 3).Select(d => new DaySettings { citizens = new[] { CitizenType.Orphan, CitizenType.Homeless, CitizenType.Sick } }).ToArray());
    }

    // The tutorial: the guide, whose body a founder touches when it waits for her, with the points it shows the way from,
    // and the cinematic it plays where each section begins.
    static TutorialManagerChapter4Deluxe BuildTutorial()
    {
        GameObject guide = Body(At(new GameObject("Guide", typeof(NavMeshAgent), typeof(GuideAIChapter4)), new Vector3(56, 0, 0)), "Untagged");
        Go("Model", guide.transform, typeof(Animator), typeof(AnimatorAI), typeof(Puppet2D_GlobalControl));
        guide.GetComponent<GuideAIChapter4>().followDistance = 1;
        Set(guide.GetComponent<GuideAIChapter4>(), "points", Enumerable.Range(0, 14).Select(i => At(Go("GuidePoint" + i, null), new Vector3(-130 + 14 * i, 0, 0)).transform).ToArray());
        TutorialCinematic cinematic = new GameObject("TutorialCinematic", typeof(TutorialCinematic)).GetComponent<TutorialCinematic>();
        TimelineInGameplay timeline = Go("Cinematic", cinematic.transform, typeof(PlayableDirector), typeof(TimelineInGameplay)).GetComponent<TimelineInGameplay>();
        Timeline(timeline.gameObject, 3, null, new[] { 0.4f, 0.8f, 1.2f, 1.6f }, timeline.OnActionTimeline);
        Set(cinematic, "cinematics", new[] { timeline });
        SpriteIndicatorComponent indicator = Go("GuideIndicator", guide.transform, typeof(SpriteRenderer), typeof(SpriteIndicatorComponent)).GetComponent<SpriteIndicatorComponent>();
        Set(indicator, "indicatorSpriteRenderer", indicator.GetComponent<SpriteRenderer>(), "spritesToShow", Enumerable.Range(0, 6).Select(i => Sprite("Place" + i)).ToArray());
        return Set(new GameObject("Tutorial", typeof(TutorialManagerChapter4Deluxe)).GetComponent<TutorialManagerChapter4Deluxe>(),
            "guide", guide.GetComponent<GuideAIChapter4>(), "cinematic", cinematic, "guideIndicatorShowingPlace", indicator);
    }
}
