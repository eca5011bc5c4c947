// Chapter 3's scenes, loaded by name: the horse pursuit (HorseGameplay; as Horse it is also chapter 1's horse
// minigame), the runner (RunnerGameplay), the convent (Convent) and the dream (Yomotsu), the cinematics C3_1 to C3_4
// that lead from one to the next, and the prefabs their managers load. Each holds the plainest objects its managers
// need, with the fields set as the inspector sets them.
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;
using RunnerType = RunnerGameManager.TypeOfRunner;

public static class Chapter3Scenes
{
    // The convent's days, each with the spirituality and health it starts from.
    const int ConventDays = 7;

    public static void Register()
    {
        Host.RegisterScene("Horse", () => BuildRunner(RunnerType.Chapter1Horse));
        Host.RegisterScene("HorseGameplay", () => BuildRunner(RunnerType.Chapter3Pursuit));
        Host.RegisterScene("RunnerGameplay", () => BuildRunner(RunnerType.JeannetRunner));
        Host.RegisterScene("Convent", BuildConvent);
        Host.RegisterScene("Yomotsu", BuildDream);
        string[] next = { "HorseGameplay", "Convent", "Yomotsu", "Main" };
        for (int i = 0; i < next.Length; i++)
        {
            string scene = next[i], name = "C3_" + (i + 1);
            Host.RegisterScene(name, () => Cinematic(name, () => SceneManager.LoadScene(scene)));
        }

        Host.RegisterPrefab("Chapter3/Prefabs/Ground", () => Tile<HorseGroundController>("Ground", null, 0));
        Host.RegisterPrefab("Chapter3/Prefabs/Background", () => Tile<HorseBackgroundController>("Background", null, 0));
        for (int type = 1; type <= 4; type++)
        {
            string name = "Obstacle" + type;
            Host.RegisterPrefab("Chapter3/Prefabs/" + name, () => Obstacle(name, false));
            Host.RegisterPrefab("Chapter3/Prefabs/Runner" + name, () => Obstacle(name, true));
        }
        Host.RegisterPrefab("Chapter3/Prefabs/ChangeDayCinematic", () =>
            Timeline(Go("ChangeDayCinematic", null, typeof(CinematicFinished), typeof(WakeUp)), 2).gameObject);
    }

    static GameObject[] Inactives(string name, Transform parent, int count) => Enumerable.Range(0, count).Select(i => Inactive(Go(name + i, parent))).ToArray();

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    static Slider Bar(string name, Transform parent, float min, float max)
    {
        Slider slider = Add<Slider>(name, parent);
        slider.maxValue = max;
        slider.minValue = min;
        return slider;
    }

    // The main camera, behind the scene, with the UI camera under it, the event system that takes the clicks and the
    // scene's music.
    static Camera CameraAndMusic(params string[] tracks)
    {
        GameObject camera = MainCamera();
        Events();
        Music(4, tracks);
        return Add<Camera>("UI Camera", camera.transform);
    }

    // An obstacle: the runner's in 3D, a unit wide and two high; the horses' in 2D, a fence a quarter wide and 0.6
    // high standing on the ground that their horses' boxes stand on (1.5 below the horse's centre).
    static GameObject Obstacle(string name, bool runner)
    {
        GameObject obstacle = Go(name, null, runner ? typeof(BoxCollider) : typeof(BoxCollider2D), typeof(Animator), typeof(HorseObstaculeController));
        if (runner) obstacle.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        else Box2D(obstacle, new Vector2(0.25f, 0.6f), new Vector2(0, -1.2f));
        return obstacle;
    }

    static void Box2D(GameObject go, Vector2 size, Vector2 offset)
    {
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        box.size = size;
        box.offset = offset;
    }

    // A scrolling tile that reports, at x 0, that the next one has to be spawned.
    static GameObject Tile<T>(string name, Transform parent, float x) where T : HorseMovingBase
    {
        GameObject tile = Go(name, parent, typeof(T));
        tile.transform.localPosition = new Vector3(x, 0, 0);
        Set(tile.GetComponent<T>(), typeof(T) == typeof(HorseGroundController) ? "posXToAppear" : "posXToInstantiate", 0f);
        return tile;
    }

    // The three runners: the horse, its obstacles coming from the right along x, the scrolling grounds and
    // backgrounds, the force and jump bars; the pursuits add their cinematics, the horse pursuit its progress bar.
    static void BuildRunner(RunnerType type)
    {
        bool runner = type == RunnerType.JeannetRunner;
        CameraAndMusic("Horse_Music", "EffectWin");
        Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;
        HorseUIManager ui = Add<HorseUIManager>("HorseUI", canvas);
        Slider force = Bar("ForceSlider", ui.transform, 250, 400);
        Add<Image>("Fill", force.transform);
        Set(ui, "forceSlider", force, "forceIndicators", Inactives("ForceIndicator", ui.transform, 3), "handTutorial", Inactive(Go("HandTutorial", ui.transform)));

        HorseObstaculesManager obstacles = Add<HorseObstaculesManager>("Obstacles", null);
        Set(obstacles, "obstaculesPrefabs", Enumerable.Range(1, 4).Select(t => Resources.Load<GameObject>($"Chapter3/Prefabs/{(runner ? "Runner" : "")}Obstacle{t}")).ToArray(),
            "obstaclesLv1CustomPrefabs", new GameObject[0], "obstaclesLv2CustomPrefabs", new GameObject[0], "obstaclesLv3CustomPrefabs", new GameObject[0],
            "obstaclesLv4CustomPrefabs", new GameObject[0], "customObstacleSpawnPoint", new Vector3[0]);

        GameObject horse = Go("Horse", null, runner ? typeof(Rigidbody) : typeof(Rigidbody2D), runner ? typeof(BoxCollider) : typeof(BoxCollider2D));
        horse.transform.position = new Vector3(-3, 0, 0);
        // The horse's box, three high: two wide, as the pursuit keeps it on the ground (its jumps reshape it); in
        // chapter 1's Horse, where nothing reshapes it, its legs' half unit, as far behind its centre as the pursuit's.
        if (runner) horse.GetComponent<BoxCollider>().size = new Vector3(2, 3, 1);
        else if (type == RunnerType.Chapter3Pursuit) horse.GetComponent<BoxCollider2D>().size = new Vector2(2, 3);
        else Box2D(horse, new Vector2(0.5f, 3), new Vector2(-0.2f, 0));
        Go("Rider", horse.transform, typeof(Animator), typeof(HorseAnimatorController));
        Transform bars = Go("PlayerCanvas", horse.transform, typeof(Canvas)).transform;
        HorsePlayerController player = Set(horse.AddComponent<HorsePlayerController>(), "jumpIndicators", Inactives("JumpIndicator", bars, 3).Select(i => i.AddComponent<Image>()).ToArray(),
            "jumpSlider", Bar("JumpSlider", bars, 250, 400), "correctSignals", Inactives("Signal", bars, 2), "jeanneDifferentFaces", Inactives("Face", bars, 2),
            "jeanneFace", Go("JeanneFace", bars));
        // The runner's button counts a tap on each click; the horses' jump button charges while pressed and jumps when
        // let go.
        if (runner)
        {
            Button tap = UI<Button>("TapButton", bars, typeof(Image));
            tap.onClick.AddListener(player.OnUnpressjumpButton);
            Sprite[] sprites = Sprites("Button", "ButtonPressed");
            tap.image.sprite = sprites[0];
            Set(player, "buttonImage", tap.image, "buttonSprites", sprites);
        }
        else
        {
            EventTrigger jump = UI<EventTrigger>("JumpButton", canvas, typeof(Image));
            foreach ((EventTriggerType id, UnityAction action) in new (EventTriggerType, UnityAction)[] { (EventTriggerType.PointerDown, player.OnPressjumpButton), (EventTriggerType.PointerUp, player.OnUnpressjumpButton) })
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddListener(e => action());
                jump.triggers.Add(entry);
            }
        }

        HorseGroundManager grounds = Set(Add<HorseGroundManager>("Grounds", null), "groundPrefab", Resources.Load<GameObject>("Chapter3/Prefabs/Ground"), "distanceToInstantiate", 20f);
        HorseBackgroundsManager[] backgrounds = (type == RunnerType.Chapter3Pursuit ? new[] { "Backgrounds", "Clouds" } : new[] { "Backgrounds" }).Select(n =>
            Set(Add<HorseBackgroundsManager>(n, null), "backgroundPrefab", Resources.Load<GameObject>("Chapter3/Prefabs/Background"), "distanceToInstantiate", 20f)).ToArray();
        for (int i = 0; i < 2; i++)
        {
            Tile<HorseGroundController>("Ground" + i, grounds.transform, 20 * i);
            foreach (HorseBackgroundsManager layer in backgrounds) Tile<HorseBackgroundController>("Background" + i, layer.transform, 20 * i);
        }

        GameObject game = Go("RunnerGameManager", Go("Managers", null).transform, typeof(HorseTimerManager), typeof(RunnerTimelineManager), typeof(RunnerGameManager));
        RunnerGameManager manager = game.GetComponent<RunnerGameManager>();
        RunnerTimelineManager timelines = game.GetComponent<RunnerTimelineManager>();
        UnityAction timelineEnd = runner ? manager.OnCompleteJeannePursuit : timelines.Advance;
        Set(timelines, "timelineIntroDirector", Timeline(Inactive(Go("IntroTimeline", null)), 2, timelineEnd),
            "timelineFinalDirector", Timeline(Inactive(Go("FinalTimeline", null)), 2, timelineEnd));
        RunnerProcessController process = null;
        if (type == RunnerType.Chapter3Pursuit)
            process = Set(Add<RunnerProcessController>("Process", canvas), "progressBar", Bar("ProgressBar", canvas, 0, 1));
        Set(manager, "currentRunnerType", type, "backgrounds", backgrounds[0], "grounds", grounds, "player", player, "obstacules", obstacles,
            "aditionalsBackgrounds", backgrounds.Skip(1).ToArray(),
            "currentGameState", DemoOptions.NoDemo, "uiManager", ui, "stopSlowCameraAfterJump", true, "tapsForObstacle", new[] { 3, 4, 5, 4 }, "process", process);
    }

    static Work_Convent Work(Works_Convent_Type type, int spirituality, int health, params ItemsType[] items) => new Work_Convent
    {
        Works_Convent = type, SpiritualityPoints = spirituality, HealthPoints = health,
        Order = items.Select(i => new ItemsNeed { Item = i }).ToArray(),
    };

    static CycleDay Part(int seconds, params Work_Convent[] works) => Set(new CycleDay(), "time", seconds, "works", works);

    // Every morning asks for two pails of water, from day 3 also a wash and from day 5 a prayer, but the mornings of
    // the tutorials (days 0, 3 and 5) ask only for the chore the tutorial leads to; the other parts ask for one pail.
    static Day ConventDay(int day)
    {
        Work_Convent wash = Work(Works_Convent_Type.Wash, 3, 2, ItemsType.No_Need), pray = Work(Works_Convent_Type.Pray, 3, 2, ItemsType.No_Need);
        Work_Convent[] morning = day == 0 ? new[] { Work(Works_Convent_Type.Collect, 4, 3, ItemsType.Water) } : day == 3 ? new[] { wash } : day == 5 ? new[] { pray }
            : new[] { Work(Works_Convent_Type.Collect, 4, 3, ItemsType.Water, ItemsType.Water) }.Concat(day >= 3 ? new[] { wash } : new Work_Convent[0])
                .Concat(day >= 5 ? new[] { pray } : new Work_Convent[0]).ToArray();
        Work_Convent pail = Work(Works_Convent_Type.Collect, 2, 2, ItemsType.Water);
        return Set(new Day(), "morning", Part(40, morning), "midday", Part(20, pail), "sunset", Part(20, pail), "night", Part(10, pail));
    }

    static CheckPointsConvent CheckPoint(int spirituality, int health)
    {
        object checkPoint = new CheckPointsConvent();
        Set(checkPoint, "spirituality", spirituality, "health", health);
        return (CheckPointsConvent)checkPoint;
    }

    // The convent's rooms in a row, each with its floor: the bedroom where Jeanne wakes, the hallway with the laundry,
    // the corridor and the stairs to the patio's well, the passage to the kitchen's nun, and the chapel.
    static readonly (string name, float x)[] Rooms = { ("Bedroom", 0), ("Hallway", 21), ("Corridor", 40), ("Stairs", 60), ("Patio", 80), ("Passage", 97), ("Kitchen", 120), ("Chapel", 140) };

    // Where each door stands in its room, its box two wide and three high (clicked, and the trigger she walks into);
    // door i leads to door i ^ 1.
    static readonly float[] DoorsAt = { 136, 26, 16, 36, 76, 64, 98, 116, 4, 20, 56, 44, 96, 83 };

    // A chore's spot, two wide (clicked, and the trigger she walks into): its icon, and the PopUp over it, clicked to
    // send Jeanne there.
    static Works_Interactable WorkSpot(string name, Transform parent, float x, Works_Convent_Type type, ItemsType item, AnimationConvent animation, NunReciever nun = null)
    {
        GameObject spot = Clickable(At(Go(name, parent, typeof(Works_Interactable)), new Vector3(x, 0, -3)), "WorkConvent", new Vector3(2, 2, 1));
        Clickable(At(Go("PopUp", Go("UI", spot.transform).transform), new Vector3(x, 2, -3)), "PopUp", Vector3.one);
        return Set(spot.GetComponent<Works_Interactable>(), "typeWork", type, "item", item, "animC", animation, "icon", Go("Icon", spot.transform), "nun", nun);
    }

    // Jeanne in her habit, her box a unit wide and two high: the model whose clips end the chores' animations, her basket
    // and the signals over her head.
    static PlayerAgentMovement BuildJeanne(Vector3 at)
    {
        GameObject jeanne = Go("Jeanne", null, typeof(BoxCollider), typeof(NavMeshAgent), typeof(PlayerController), typeof(PlayerAgentMovement),
            typeof(PlayerUISignals), typeof(PlayerFlip), typeof(PlayerAnimator), typeof(Player_Works), typeof(InventoryConvent));
        jeanne.tag = "Player";
        jeanne.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        jeanne.transform.position = at;
        Clips(Blinking(Go("Model", jeanne.transform, typeof(Animator), typeof(MyCharacterController), typeof(BlinkController))), 2, ("Gather", "Gather"), ("Wash", "CompleteWork"), ("Pray", "CompleteWork"), ("Leave", "Deliver"));
        jeanne.GetComponent<InventoryConvent>().basket = Inactive(Go("Basket", jeanne.transform));
        PlayerSignals(jeanne, Sprites(Enumerable.Range(0, 15).Select(i => "Signal" + i).ToArray()));
        return jeanne.GetComponent<PlayerAgentMovement>();
    }

    // The HUD: spirituality and health bars, the basket's three slots, and the task cards with their four slots.
    static Hud_View BuildHud(out Works_Manager works)
    {
        Hud_View hud = Add<Hud_View>("Hud", null);
        hud.gameObject.AddComponent<Canvas>();
        Transform root = hud.transform;
        PoolPositions positions = Add<PoolPositions>("TaskSlots", root);
        for (int i = 0; i < 4; i++) Add<PosWorksUI>("Slot" + i, positions.transform).transform.position = new Vector3(100 + 150 * i, 500, 0);
        works = Add<Works_Manager>("Tasks", root);
        for (int i = 0; i < 4; i++)
        {
            Work_Info card = Add<Work_Info>("Task" + i, works.transform);
            GameObject[] items = Enumerable.Range(0, 3).Select(s => Go("Item" + s, card.transform, typeof(Image))).ToArray();
            foreach (GameObject item in items) Add<Image>("Sprite", item.transform);
            Set(card, "itemsNeed", new[] { new ItemsNeed(), new ItemsNeed(), new ItemsNeed() }, "itemsIMG", items, "typeActionIMG", Add<Image>("Type", card.transform),
                "winColor", Color.green, "loseColor", Color.red);
        }
        Canvas tutorialFrame = Add<Canvas>("TutorialFrame", root);
        tutorialFrame.enabled = false;
        Set(hud, "spiritAura", Add<Image>("SpiritAura", root), "spiritAuraIndicator", Go("SpiritAuraIndicator", root, typeof(Image), typeof(CanvasGroup)).GetComponent<Image>(),
            "spiritSlider", Bar("Spirit", root, 0, 1), "goodColor", Color.white, "badColor", Color.black, "spiritJeanne", Add<Image>("SpiritJeanne", root),
            "tutorialCanvas", tutorialFrame, "healhtBar", Bar("Health", root, 0, 1), "juanaFace", Sprites("FaceNormal", "FaceCool", "FaceHeat"),
            "imgInventory", Enumerable.Range(0, 3).Select(i => Add<Image>("Basket" + i, root)).ToArray(), "healhtImg", Add<Image>("HealthFace", root));
        return hud;
    }

    // The convent: Jeanne, the HUD with its pause button, the clock, its rooms, the chores' spots (wash, chapel, well
    // and the nun's basket in the kitchen), fourteen doors in pairs, the guide and compass of the tutorials, and its
    // days; the room's camera follows Jeanne.
    static void BuildConvent()
    {
        Camera uiCamera = CameraAndMusic("Convent_Gameplay", "Convent_Gameplay_Cool", "Convent_Gameplay_Heat", "Ambience_EarlyNature", "Ambience_AfternoonNature", "Ambience_NightNature");
        uiCamera.transform.parent.gameObject.AddComponent<CinemachineBrain>();
        Transform spawn = Go("Spawn", null).transform;
        spawn.position = new Vector3(0, 0, -3);
        PlayerAgentMovement jeanne = BuildJeanne(spawn.position);
        Hud_View hud = BuildHud(out Works_Manager works);
        Set(Add<SpritePool>("SpritePool", null), "sprites", Sprites("No_Need", "Water"));
        RoomManager rooms = Set(Add<RoomManager>("Rooms", null), "nightMaterial", new Material { name = "Night" });
        foreach ((string name, float x) in Rooms) Floor("Floor", Go(name, rooms.transform).transform, new Vector3(x, 0, -3), new Vector3(12, 1, 0.1f));

        GameObject nun = At(Go("Nun", null, typeof(Animator), typeof(NunReciever)), new Vector3(117, 0, -3));
        Set(nun.GetComponent<NunReciever>(), "basket", Go("Basket", nun.transform));
        ManagerWorksLocations spots = Add<ManagerWorksLocations>("WorkSpots", null);
        WorkSpot("Laundry", spots.transform, 23, Works_Convent_Type.Wash, ItemsType.No_Need, AnimationConvent.Wash);
        WorkSpot("Chapel", spots.transform, 140, Works_Convent_Type.Pray, ItemsType.No_Need, AnimationConvent.Pray);
        WorkSpot("Well", spots.transform, 80, Works_Convent_Type.Collect, ItemsType.Water, AnimationConvent.Gather);
        WorkSpot("NunBasket", spots.transform, 118, Works_Convent_Type.Collect, ItemsType.No_Need, AnimationConvent.Leave, nun.GetComponent<NunReciever>());

        DoorManager doors = Add<DoorManager>("Doors", null);
        DoorBehaviour[] all = Enumerable.Range(0, 14).Select(i =>
        {
            GameObject door = Clickable(At(Go("Door" + i, doors.transform, typeof(DoorBehaviour)), new Vector3(DoorsAt[i], 0, -3)), "Door", new Vector3(2, 3, 1));
            return Set(door.GetComponent<DoorBehaviour>(), "spriteDoortransitions", new Sprite[0], "tweensDoor", new DoorBehaviour[0]);
        }).ToArray();
        for (int i = 0; i < all.Length; i++) all[i].doorToGo = all[i ^ 1].transform;

        GameObject guide = Go("Guide", null, typeof(NavMeshAgent), typeof(GuideAI));
        Go("Model", guide.transform, typeof(Animator), typeof(AnimatorAI));
        Set(guide.GetComponent<GuideAI>(), "informationTutorialSection", new AssistantTutorialSettings[0]);
        Transform compasses = Go("Compasses", null, typeof(Canvas)).transform;
        Go("Compass", compasses, typeof(CanvasGroup), typeof(CompassBehaviour));
        CompassController compass = Set(Add<CompassController>("Compass", null), "comapassesContainer", compasses);

        Transform managers = Go("Managers", null).transform;
        Clock clock = Set(Add<Clock>("Clock", hud.transform), "clockHand", Go("ClockHand", hud.transform));
        SetEffects effects = Set(Add<SetEffects>("Effects", managers), "barsInterpolation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        MouseInputManager input = Set(Add<MouseInputManager>("Input", managers), "cursors", new[] { new Texture2D(), new Texture2D() },
            "holdParticle", Go("HoldParticle", managers), "clickParticle", Go("ClickParticle", managers, typeof(Animator)), "playerWorks", jeanne.GetComponent<Player_Works>());
        Convent_Tutorial tutorial = Set(Add<Convent_Tutorial>("Tutorial", managers), "posAI", Enumerable.Range(0, 15).Select(i => Go("GuidePoint" + i, managers).transform).ToArray(),
            "guide", guide.GetComponent<GuideAI>(), "doorManager", doors, "playerWorks", jeanne.GetComponent<Player_Works>(), "inventory", jeanne.GetComponent<InventoryConvent>(),
            "managerWorks", spots, "compassController", compass);

        CinemachineVirtualCamera roomCamera = Add<CinemachineVirtualCamera>("RoomCamera", null);
        roomCamera.Follow = jeanne.transform;
        Convent_Manager manager = Set(Add<Convent_Manager>("ConventManager", managers), "playerMove", jeanne, "player_Works", jeanne.GetComponent<Player_Works>(),
            "player_myCharacter", jeanne.GetComponentInChildren<MyCharacterController>(), "hud", hud, "clock", clock, "inventory", jeanne.GetComponent<InventoryConvent>(),
            "poolPos", hud.GetComponentInChildren<PoolPositions>(), "posSpawn", spawn, "managersEffects", effects, "UICamera", uiCamera,
            "conventTutorial", tutorial, "nun", nun.GetComponent<NunReciever>(), "inputManager", input, "doorManager", doors, "works_Manager", works, "roomManager", rooms,
            "worksLocationManager", spots, "changeDayCinematic", Resources.Load<GameObject>("Chapter3/Prefabs/ChangeDayCinematic"),
            "roomVirtualCamera", roomCamera, "days", Enumerable.Range(0, ConventDays).Select(ConventDay).ToArray(),
            "checkPoints", Enumerable.Range(0, ConventDays).Select(d => CheckPoint(5 * d + 4, 20)).ToArray(), "health", 20f, "spirituality", 40f);
        UI<Button>("Pause", hud.transform, typeof(Image)).onClick.AddListener(manager.PauseButton);
    }

    // The dream: its two timelines stop at their prompts, whose buttons the player presses to go on.
    static void BuildDream()
    {
        CameraAndMusic();
        GameObject managerObject = Go("CisterDreamManager", null);
        CisterDreamManager manager = managerObject.AddComponent<CisterDreamManager>();
        DreamUIManager ui = Add<DreamUIManager>("DreamUI", null);
        Canvas Actions(string name)
        {
            Canvas canvas = Add<Canvas>(name, ui.transform);
            for (int i = 0; i < 2; i++)
            {
                int id = i;
                UI("Action" + i, canvas.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => manager.PressInteractionButton(id));
            }
            return canvas;
        }
        Set(ui, "firstActionsCanvas", Actions("FirstActions"), "SecondActionsCanvas", Actions("SecondActions"));
        Set(manager, "timelineIntroDirector", Timeline(Go("IntroTimeline", null), 6, () => manager.OnCompleteTimeline(0), new[] { 2f, 4f }, manager.PauseTimeline, true),
            "timelineFinalDirector", Timeline(Go("RescueTimeline", null), 6, () => manager.OnCompleteTimeline(1), new[] { 2f, 4f }, manager.PauseTimeline),
            "uiManager", ui, "charactersToInteract", new GameObject[0]);
    }

    /// <summary>
    /// The change-day cinematic: it plays when it appears, and its last signal calls CinematicFinished.FireSignal.
    /// </summary>
    public class WakeUp : MonoBehaviour
    {
        void Start()
        {
            PlayableDirector director = GetComponent<PlayableDirector>();
            director.stopped += d => GetComponent<CinematicFinished>().FireSignal();
            director.Play();
        }
    }
}
