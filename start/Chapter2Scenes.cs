// The host's part of chapter 2: registers its scenes (the intro C2_1, the castle Chapter2 with its rooms and their
// floors, doors, workplaces, section pools of workers, Gaston, the nun, the HUD with its buttons joined and the event
// system; the additive TimeLaps, C2_2 and C2_3; the end C2_4 and GameOver) and the prefabs they load, with the plainest
// objects their managers need.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;

public static class Chapter2Scenes
{
    // The rooms in the order the managers index them: 0 is where the house keepers work, 2 the studio the day
    // starts in, 5 the castle entrance the nun comes to.
    static readonly (string name, Places place, Vector3 at)[] Rooms =
    {
        ("Level_Hallway", Places.Hallway, new Vector3(0, 0, -3)),
        ("Vineyards", Places.Crops, new Vector3(0, 30, -3)),
        ("Level_Studio", Places.Studio, new Vector3(70, 25, -4)),
        ("Level_Kitchen", Places.Kitchen, new Vector3(60, 0, -3)),
        ("SickRooms", Places.SickRooms, new Vector3(-70, 0, -3)),
        ("CastleEntrance", Places.CastleEntrance, new Vector3(0, -30, -3)),
    };

    // Doors 0..9 as the managers index them, each leading to its pair: the studio (9) and the hallway (0), the
    // hallway and the sick rooms (1, 6), the vineyards (2, 5), the castle entrance (3, 7) and the kitchen (4, 8).
    static readonly (string name, int room, float x, int to)[] Doors =
    {
        ("DoorFrom_Living_to_Studio", 0, 0, 9), ("DoorFrom_Living_to_SickRoom", 0, -20, 6), ("DoorFrom_Living_to_Vineyards", 0, -10, 5),
        ("DoorFrom_Living_to_Castle", 0, 10, 7), ("DoorFrom_Living_to_Kitchen", 0, 20, 8), ("DoorFrom_Vineyards_to_Living", 1, -10, 2),
        ("DoorFrom_SickRoom_to_Living", 4, 10, 1), ("DoorFrom_Castle_to_Living", 5, 10, 3), ("DoorFrom_Kitchen_to_Living", 3, -10, 4),
        ("DoorFrom_Studio_to_Living", 2, -10, 0),
    };

    // The workplaces of each job, in the room where it is done; selling posts keep a store of grapes.
    static readonly (Works work, int count, int room)[] WorkPlaces =
    {
        (Works.Harvest, 4, 1), (Works.CollectBasket, 2, 3), (Works.HouseKeeping, 3, 0), (Works.Selling, 3, 5), (Works.SicknessCare, 2, 4),
    };

    // What ends each section, and Jeanne in it; the follower of sections 0 to 4 is Gaston, whose homecoming ends their days.
    static readonly Chapter2SectionSettings.FinalSectionEvents[] SectionEvents =
    {
        Chapter2SectionSettings.FinalSectionEvents.JeanneFirstPregnant, Chapter2SectionSettings.FinalSectionEvents.JeanneLostSon,
        Chapter2SectionSettings.FinalSectionEvents.JeanneAfterTwoSons, Chapter2SectionSettings.FinalSectionEvents.UncleDie,
        Chapter2SectionSettings.FinalSectionEvents.GastonSick, Chapter2SectionSettings.FinalSectionEvents.GastonDie,
    };
    static readonly JeanneChapter2States.JeanneState[] SectionStates =
    {
        JeanneChapter2States.JeanneState.Normal, JeanneChapter2States.JeanneState.Pregnant, JeanneChapter2States.JeanneState.Normal20s,
        JeanneChapter2States.JeanneState.PregnantAndSon, JeanneChapter2States.JeanneState.Normal30s, JeanneChapter2States.JeanneState.Normal36years,
    };

    const int Skins = 6;

    // The colliders as the sprites are drawn, standing on their object's point: a person's (Jeanne, the workers, Gaston)
    // from the feet to under the canvas over the head; a door's, on the floor's middle where Jeanne stops to go through.
    static readonly Vector3 Person = new Vector3(2, 4, 1), DoorSize = new Vector3(3, 4, 1);

    /// <summary>
    /// Registers chapter 2's scenes and the prefabs they load.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("C2_1", () => SceneKit.Cinematic("C2_1", () => SceneManager.LoadScene("Chapter2")));
        Host.RegisterScene("Chapter2", BuildChapter2);
        Host.RegisterScene("TimeLaps", BuildTimeLaps);
        Host.RegisterScene("C2_2", () => SceneKit.Cinematic("C2_2", () => SceneManager.UnloadSceneAsync(Constants.currentCinematicIndex), true));
        Host.RegisterScene("C2_3", () => SceneKit.Cinematic("C2_3", () => SceneManager.UnloadSceneAsync(Constants.currentCinematicIndex), true));
        Host.RegisterScene("C2_4", () => SceneKit.Cinematic("C2_4", () => SceneManager.LoadScene("Main")));

        Host.RegisterPrefab("Chapter2/Characters/Gaston", BuildGaston);
        Host.RegisterPrefab("Chapter2/Particles/Puff", () => new GameObject("Puff", typeof(ParticleSystem)));
        for (int skin = 1; skin <= Skins; skin++)
        {
            string beggar = "Beggar0" + skin, worker = "Worker" + skin;
            Host.RegisterPrefab("Chapter2/Characters/" + beggar, () => new GameObject(beggar, typeof(Animator), typeof(AnimatorAI)));
            Host.RegisterPrefab("Chapter2/Characters/" + worker, () => new GameObject(worker, typeof(Animator), typeof(AnimatorAI)));
        }
    }

    // The object's box collider of the size given, standing on its position.
    static GameObject Standing(GameObject go, Vector3 size)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        box.size = size;
        box.center = new Vector3(0, size.y / 2, 0);
        return go;
    }

    static Sprite Art(string name) => Resources.Load<Sprite>("Chapter2/2D/" + name);

    static Sprite[] Arts(string name, int count) => Enumerable.Range(0, count).Select(i => Art(name + i)).ToArray();

    static T[] Children<T>(string name, Transform parent, int count, params Type[] components) where T : Component =>
        Enumerable.Range(0, count).Select(i => UI<T>(name + i, parent, components)).ToArray();

    // An animator whose clip, once the parameter is set, raises its end after the given seconds.
    static GameObject Clip(GameObject go, string parameter, string clip, float seconds, bool consume)
    {
        ClipEvents events = go.AddComponent<ClipEvents>();
        events.parameter = parameter;
        events.clip = clip;
        events.seconds = seconds;
        events.consume = consume;
        return go;
    }

    // Gaston: his model, whose canvas above his head holds his three collection points and the Wait button pressed as
    // "Gaston".
    static GameObject BuildGaston()
    {
        GameObject gaston = Standing(new GameObject("Gaston", typeof(NavMeshAgent), typeof(BoxCollider), typeof(FollowAI), typeof(GastonAI)), Person);
        gaston.tag = "Follower";
        GameObject model = Go("Model", gaston.transform, typeof(Animator), typeof(AnimatorAI));
        Transform canvas = UI("Canvas", model.transform, typeof(Canvas)).transform;
        canvas.localPosition = new Vector3(0, 5, 0);
        Children<Image>("Point", UI("Points", canvas).transform, 3);
        GameObject wait = UI("Wait", canvas, typeof(Image), typeof(Button));
        UI("Gaston", wait.transform, typeof(Image), typeof(BoxCollider)).tag = "AI_Advice";
        return gaston;
    }

    // The castle of chapter 2.
    static void BuildChapter2()
    {
        Camera uiCamera = GrayCamera();
        Events();

        // The music the game waits on and the voices whose clips it sets; other sounds it names are not in the scene.
        Music(4, "Background_Normal", "GameOver_Music");
        GameObject voices = new GameObject("Voices");
        foreach (string voice in new[] { "Voice_Control1", "Voice_Control3" })
            Go(voice, voices.transform, typeof(AudioSource));

        Transform level = new GameObject("Level").transform;
        RoomManager rooms = Go("Rooms", level, typeof(RoomManager)).GetComponent<RoomManager>();
        Host.SetField(rooms, "nightMaterial", new Material { name = "Night" });
        foreach ((string name, Places place, Vector3 at) in Rooms)
        {
            // Its trigger covers the room where Jeanne and the workers walk, and the floor a click walks on; only the room
            // Jeanne starts in has its camera on, as each room's camera goes on while she stays in it.
            RoomController room = Room(name, place, at, new Vector3(50, 20, 10), rooms.transform);
            Floor("Floor", room.transform.parent, at, new Vector3(50, 2, 0.1f));
            room.myCamera.SetActive(place == Places.Studio);
        }

        DoorManager doorManager = Go("Doors", level, typeof(DoorManager)).GetComponent<DoorManager>();
        DoorBehaviour[] doors = Doors.Select(d =>
        {
            GameObject door = At(Standing(Go(d.name, doorManager.transform, typeof(BoxCollider), typeof(DoorBehaviour)), DoorSize), Rooms[d.room].at + new Vector3(d.x, 0, 0));
            door.tag = "Door";
            return door.GetComponent<DoorBehaviour>();
        }).ToArray();
        for (int i = 0; i < doors.Length; i++)
        {
            doors[i].doorToGo = doors[Doors[i].to].transform;
            doors[i].myDoorType = Doors[i].x < 0 ? DoorTransitionType.Left : DoorTransitionType.Right;
            Host.SetField(doors[i], "spriteDoortransitions", new Sprite[0]);
            Host.SetField(doors[i], "tweensDoor", new DoorBehaviour[0]);
        }

        WorkPlacesManager workPlaces = Go("WorkPlaces", level, typeof(WorkPlacesManager)).GetComponent<WorkPlacesManager>();
        foreach ((Works work, int count, int room) in WorkPlaces)
            for (int i = 0; i < count; i++)
                BuildWorkPlace(work, i, Rooms[room].at + new Vector3(4 * i + 2, 2, 0), workPlaces.transform);

        SearchPlaceManager searchPlaces = Go("SearchPlaces", level, typeof(SearchPlaceManager)).GetComponent<SearchPlaceManager>();
        for (int i = 0; i < Rooms.Length; i++)
        {
            GameObject place = At(Go("SearchPlace_" + Rooms[i].name, searchPlaces.transform, typeof(BoxCollider), typeof(SearchPlace)), Rooms[i].at + new Vector3(-4, 2, 0));
            place.tag = "Search";
            Go("NearTrigger", place.transform, typeof(BoxCollider), typeof(NearObjectTrigger));
        }

        Transform hud = new GameObject("HUD", typeof(Canvas)).transform;
        UIGameplay ui = BuildHud(hud);
        UIActionsManager actions = BuildActionsWindow(hud);
        PickUpWorkerUI selector = UI<PickUpWorkerUI>("WorkerSelector", hud);
        Host.SetField(selector, "workersSlots", Enumerable.Range(0, 4).Select(i => Slot("Slot" + i, selector.transform, typeof(HighlightColor), typeof(Button))).ToArray());

        PlayerAgentMovement player = BuildPlayer(new Vector3(69, 25, -4));
        GameObject assistantPoint = At(new GameObject("AssistantPoint"), new Vector3(72, 25, -4));
        FollowAI assistant = BuildAssistant(new Vector3(73, 25, -4));

        GameObject workPool = new GameObject("WorkPool");
        for (int section = 0; section < SectionEvents.Length; section++)
            BuildPool(section, workPool.transform, player);

        GameObject nun = At(new GameObject("Nun"), new Vector3(8.5f, -37, -2.5f));
        Go("Body", nun.transform, typeof(Animator));
        Transform nunCanvas = UI("Canvas", nun.transform, typeof(Canvas)).transform;
        UI("Nun", nunCanvas, typeof(Image), typeof(BoxCollider)).tag = "AI_Advice";
        Children<Image>("Basket", UI("Baskets", nunCanvas).transform, 3);
        nun.SetActive(false);

        GameObject sicks = new GameObject("Sicks");
        for (int i = 0; i < 4; i++)
            At(Go("Sick" + i, sicks.transform, typeof(SpriteRenderer)), Rooms[4].at + new Vector3(3 * i, 1, 0)).SetActive(false);
        GameObject gastonInHome = new GameObject("GastonInHome");
        Go("Model", gastonInHome.transform, typeof(Animator));
        gastonInHome.SetActive(false);
        GameObject francois = new GameObject("Francois", typeof(RestlessCharacter));
        GameObject girls = new GameObject("GirlsPlayingMusic");

        Transform managers = new GameObject("Managers").transform;
        MouseInputManager input = Go("InputManager", managers, typeof(MouseInputManager)).GetComponent<MouseInputManager>();
        Set(input, "cursors", new[] { new Texture2D { name = "Cursor0" }, new Texture2D { name = "Cursor1" } }, "holdParticle", Go("HoldParticle", managers),
            "clickParticle", Go("ClickParticle", managers, typeof(Animator)));
        CamerasManager cameras = Go("CamerasManager", managers, typeof(CamerasManager)).GetComponent<CamerasManager>();
        Host.SetField(cameras, "uiCamera", uiCamera);
        cameras.targetObject = Go("CameraTarget", managers).transform;

        GameObject gameManager = Go("GameManager", managers, typeof(DayTimeManager), typeof(SetEffects), typeof(TutorialChapter2Manager), typeof(GameManagerChapter2));
        Host.SetField(gameManager.GetComponent<SetEffects>(), "barsInterpolation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        DayTimeManager day = gameManager.GetComponent<DayTimeManager>();
        day.morningTime = 60;
        day.middleTime = 60;
        day.sunsetTime = 45;
        day.nightTime = 15;
        TutorialChapter2Manager tutorial = BuildTutorial(gameManager.GetComponent<TutorialChapter2Manager>(), managers);

        GameObject gaston = Resources.Load<GameObject>("Chapter2/Characters/Gaston");
        GameManagerChapter2 manager = gameManager.GetComponent<GameManagerChapter2>();
        Host.SetField(manager, "jeanneStates", SectionStates.Select((s, i) => new JeanneChapter2States { jeanneCurrentState = s, walkspeed = 2, runSpeed = s == JeanneChapter2States.JeanneState.Normal ? 5 : 3, followerPrefab = i < 5 ? gaston : null }).ToArray());
        Host.SetField(manager, "sectionSettings", SectionEvents.Select((e, i) => new Chapter2SectionSettings { daysNumber = 3, FinalSectionEvent = e, WayToEndDay = i < 5 ? Chapter2SectionSettings.WaysToEndDay.GastonComes : Chapter2SectionSettings.WaysToEndDay.NormalFade, startMoney = 300, claritySpected = 100 }).ToArray());
        foreach ((string field, object value) in new (string, object)[]
        {
            ("resoursesSelling", 60), ("resoursesSweeping", 30f), ("resoursesHealing", 40f), ("limitOfWorkers", 4), ("salaryHarvest", 20), ("salaryRecollect", 20),
            ("salaryHouseKeeper", 15), ("salaryNurse", 25), ("salarySellers", 10), ("basketsForNun", 3), ("nunSpirit", 50), ("gastonGold", 50), ("gastonGoldTime", 30f),
            ("daysLeftToShowSpiritAlert", 1), ("amountToShowTrashAlert", 70f), ("currentPlace", Places.Studio),
            ("actionsUI", actions), ("rooms", rooms), ("doors", doorManager), ("workPlaces", workPlaces), ("inputManager", input), ("searchPlaces", searchPlaces),
            ("playerMove", player), ("uiGameplay", ui), ("assistant", assistant), ("sicks", sicks), ("gastonInHome", gastonInHome), ("nun", nun),
            ("assistantPoint", assistantPoint), ("workPool", workPool), ("girlsPlayingMusic", girls), ("francois", francois),
            ("puffParticle", Resources.Load<GameObject>("Chapter2/Particles/Puff")), ("workerSelector", selector), ("tutorial", tutorial),
            ("gastonCinemachine", VirtualCamera("GastonCamera", managers)), ("nunCinemachine", VirtualCamera("NunCamera", managers)),
            ("headSprites", Arts("UI/SP_SickHead", 10)), ("camerasManager", cameras),
            ("lostCinematics", new[] { "LoseForTrash", "LoseForSpirit", "LoseForCash" }.Select(n => Cinematic(n, managers)).ToArray()),
        })
            Host.SetField(manager, field, value);

        // The buttons, joined as the inspector joins them.
        void Join(Transform parent, string path, UnityAction click) => parent.Find(path).GetComponent<Button>().onClick.AddListener(click);
        Join(actions.transform, "Hire", actions.HireButton);
        Join(actions.transform, "Fire", actions.FireButton);
        Join(actions.transform, "Exit", actions.ExitButton);
        Join(ui.transform, "AssistantButton", manager.AssistantCall);
        Join(ui.transform, "Map/Close", manager.AssistantClose);
        Join(ui.transform, "Pause", manager.PauseButton);
        for (int i = 0; i < 5; i++)
        {
            int id = i;
            Join(actions.transform, "Work" + id, () => actions.PressOfficeButton(id));
            Join(ui.transform, "GastonWork/Office" + id, () => ui.SetOfficeToCheck(id));
        }
        for (int i = 0; i < 4; i++)
        {
            int id = i;
            Join(selector.transform, "Slot" + id, () => selector.SelectWorker(id));
            Join(ui.transform, "WorkerSlot" + id, () => manager.ButtonWorker(id));
        }
    }

    // A timeline paused in the scene, two markers into its four seconds; a hidden one is shown when it plays.
    static TimelineInGameplay Cinematic(string name, Transform parent, bool shown = false)
    {
        GameObject cinematic = Go(name, Go(name + "Holder", parent).transform, typeof(PlayableDirector), typeof(TimelineInGameplay));
        Timeline(cinematic, 4, null, new[] { 1f, 2f }, cinematic.GetComponent<TimelineInGameplay>().OnActionTimeline);
        cinematic.SetActive(shown);
        return cinematic.GetComponent<TimelineInGameplay>();
    }

    // A workplace, its collider as wide as drawn around the spot its worker stands on: its icon, the PopUp above it
    // pressed to send a worker and, for a selling post, the shop beside it that takes goods and its store of them.
    static void BuildWorkPlace(Works work, int index, Vector3 at, Transform parent)
    {
        GameObject place = At(Go(work + "_" + index, parent, typeof(BoxCollider), typeof(WorkPlace)), at);
        place.tag = "WorkPlace";
        place.GetComponent<BoxCollider>().size = new Vector3(3, 2, 1);
        WorkPlace workPlace = place.GetComponent<WorkPlace>();
        workPlace.workPlaceType = work;
        GameObject icon = Go("Icon", place.transform, typeof(Animator), typeof(SpriteRenderer), typeof(SpriteIcon));
        Go("Sprite", icon.transform, typeof(SpriteRenderer));
        Transform ui = Go("UI", place.transform).transform;
        At(Go("PopUp", ui, typeof(BoxCollider)), at + new Vector3(0, 3, 0)).tag = "PopUp";
        if (work != Works.Selling)
            return;
        At(Go("Shop", ui, typeof(BoxCollider)), at + new Vector3(2, 0, 0)).tag = "Hide";
        Transform canvas = UI("Stocks", place.transform, typeof(Canvas)).transform;
        UI("Title", canvas, typeof(Image));
        Children<Image>("Slot", UI("Slots", canvas).transform, 3);
        GameObject store = Go("Store", place.transform);
        foreach (string part in new[] { "Signs", "Goods" })
        {
            Transform group = Go(part, store.transform).transform;
            Go("Baskets", group);
            Go("Grapes", group);
        }
        Host.SetField(workPlace, "store", store);
        Host.SetField(workPlace, "storeType", Chapter2Resources.Grapes);
    }

    // A section's pool: its workers wait to be sent to the castle door, two on the first day and one a day after; each has
    // his advice and the button that calls him back from a job above his head.
    static void BuildPool(int section, Transform parent, PlayerAgentMovement player)
    {
        PoolWorkers pool = Go("Pool_Section" + section, parent, typeof(PoolWorkers)).GetComponent<PoolWorkers>();
        pool.player = player;
        Host.SetField(pool, "mySymbols", Arts("UI/SP_Symbol", 9));
        Host.SetField(pool, "hirePoint", At(Go("HirePoint", pool.transform), new Vector3(75, 25, -3)).transform);
        Host.SetField(pool, "daysSendWorkers", new[] { 2, 1, 1, 1 });
        for (int i = 0; i < Skins; i++)
        {
            GameObject go = At(Standing(Go("Worker" + i, pool.transform, typeof(NavMeshAgent), typeof(BoxCollider), typeof(Worker), typeof(FollowAI)), Person), new Vector3(79, 27, -3.5f));
            go.tag = "Worker";
            Worker worker = go.GetComponent<Worker>();
            worker.skin = i + 1;
            worker.harvestStatus = worker.collectBasketStatus = worker.sicknessStatus = worker.housekeepingStatus = worker.sellingStatus = 50 + 10 * i;
            Transform ui = UI("UI", go.transform, typeof(Canvas)).transform;
            ui.localPosition = new Vector3(0, 5, 0);
            GameObject advice = UI("Advice", ui, typeof(Image), typeof(BoxCollider));
            advice.tag = "AI_Advice";
            UI("Progress", advice.transform, typeof(Image));
            UI("Symbol", advice.transform, typeof(Image));
            Children<Image>("Stock", UI("Stocks", ui).transform, 3);
            GameObject cancel = UI("Button_Cancel", ui, typeof(Image), typeof(Button), typeof(BoxCollider));
            cancel.transform.localPosition = new Vector3(1.5f, 0, 0);
            cancel.tag = "AI_Advice";
            Host.SetField(worker, "cancelWorkButton", cancel.GetComponent<Button>());
        }
    }

    // Jeanne: her three models (young, pregnant, aged), whose clips end the animations the game waits for, and the
    // signals over her head.
    static PlayerAgentMovement BuildPlayer(Vector3 at)
    {
        GameObject player = At(Standing(new GameObject("Jeanne", typeof(BoxCollider), typeof(NavMeshAgent), typeof(PlayerController), typeof(PlayerAgentMovement),
            typeof(PlayerUISignals), typeof(PlayerFlip), typeof(PlayerAnimator)), Person), at);
        player.tag = "Player";
        foreach (string model in new[] { "Jeanne", "JeannePregnant", "JeanneAged" })
        {
            GameObject go = Blinking(Go(model, player.transform, typeof(Animator), typeof(MyCharacterController), typeof(BlinkController)));
            foreach (string clip in new[] { "Letter", "Contraction", "Listen", "Son_Mom" })
                Clip(go, clip, clip, 2, true);
            if (model == "JeanneAged")
                Host.SetField(go.AddComponent<JeanneAgeController>(), "faces", new[] { Go("Face20", go.transform), Go("Face30", go.transform), Go("Face36", go.transform) });
        }
        PlayerSignals(player, Arts("UI/SP_Signal", 15));
        return player.GetComponent<PlayerAgentMovement>();
    }

    // The assistant: she follows Jeanne, or guides her through the tutorial from these points.
    static FollowAI BuildAssistant(Vector3 at)
    {
        GameObject assistant = At(new GameObject("Assistant", typeof(NavMeshAgent), typeof(FollowAI), typeof(GuideAI)), at);
        Go("Model", assistant.transform, typeof(Animator), typeof(AnimatorAI));
        Vector3[] points = { new Vector3(73, 25, -4), new Vector3(61, 25, -4), new Vector3(2, 0, -3), new Vector3(-8, 0, -3), new Vector3(12, 0, -3), new Vector3(18, 0, -3) };
        Host.SetField(assistant.GetComponent<GuideAI>(), "informationTutorialSection", Enum.GetValues(typeof(TutorialChapter2Manager.Tutorials)).Cast<TutorialChapter2Manager.Tutorials>()
            .Select(t => new AssistantTutorialSettings { tutorialSection = t, posToAppear = points, posToGo = points.Skip(1).Concat(points.Take(1)).ToArray() }).ToArray());
        return assistant.GetComponent<FollowAI>();
    }

    static TutorialChapter2Manager BuildTutorial(TutorialChapter2Manager tutorial, Transform parent)
    {
        Transform holder = Go("Tutorial", parent).transform;
        Host.SetField(tutorial, "handsTutorial", Enumerable.Range(0, 4).Select(i => { GameObject hand = Go("Hand" + i, holder, typeof(FollowObject)); hand.SetActive(false); return hand; }).ToArray());
        Host.SetField(tutorial, "highlights", Enumerable.Range(0, 7).Select(i =>
        {
            GameObject highlight = Go("Highlight" + i, holder, typeof(SpriteRenderer), typeof(HighlightBase));
            highlight.GetComponent<SpriteRenderer>().sharedMaterial = new Material { name = "Highlight" };
            return highlight.GetComponent<HighlightBase>();
        }).ToArray());
        Host.SetField(tutorial, "cinematics", new[] { "GastonTask", "GastonShowsResource", "GastonHappy", "Dirt" }.Select(n => Cinematic(n, holder, true)).ToArray());
        Host.SetField(tutorial, "spriteIndicators", Enumerable.Range(0, 5).Select(i =>
        {
            SpriteIndicatorComponent indicator = Go("Indicator" + i, holder, typeof(SpriteRenderer), typeof(SpriteIndicatorComponent)).GetComponent<SpriteIndicatorComponent>();
            Host.SetField(indicator, "indicatorSpriteRenderer", indicator.GetComponent<SpriteRenderer>());
            Host.SetField(indicator, "spritesToShow", Arts("UI/SP_Indicator", 2));
            return indicator;
        }).ToArray());
        return tutorial;
    }

    // A slot the player clicks, with the head of the worker it stands for.
    static GameObject Slot(string name, Transform parent, params Type[] components)
    {
        GameObject slot = UI(name, parent, new[] { typeof(Image) }.Concat(components).ToArray());
        UI(name + "Head", slot.transform, typeof(Image));
        slot.SetActive(false);
        return slot;
    }

    // The map row of a job: its slots, each with a head and three stock pips.
    static Image[] MapRow(string name, Transform map, int count) => Enumerable.Range(0, count).Select(i =>
    {
        Image slot = UI<Image>(name + i, map);
        Children<Image>("Pip", slot.transform, 3);
        UI("Image_Head", slot.transform, typeof(Image));
        return slot;
    }).ToArray();

    // Gaston's office: a button for each job he can collect from, in the order his office numbers them.
    static Canvas Offices(Canvas office)
    {
        Children<Button>("Office", office.transform, 5, typeof(Image));
        return office;
    }

    static UIGameplay BuildHud(Transform hud)
    {
        UIGameplay ui = UI<UIGameplay>("UIGameplay", hud);
        Transform root = ui.transform;
        GameObject map = UI("Map", root);
        UI("Close", map.transform, typeof(Image), typeof(Button));
        UI("Pause", root, typeof(Image), typeof(Button));
        Transform nurses = UI("Nurses", map.transform).transform;
        Slider Bar(string name) => UI<Slider>("Slider", UI(name, root).transform);
        Text Label(string name) => UI<Text>(name, root);
        Canvas Canvas(string name)
        {
            Canvas canvas = UI<Canvas>(name, root);
            canvas.enabled = false;
            return canvas;
        }
        Button assistant = UI<Button>("AssistantButton", root, typeof(Image));
        UI("Alert", assistant.transform, typeof(Image)).SetActive(false);
        Transform stocks = UI("Stocks", root).transform;
        for (int i = 0; i < 6; i++)
            UI("Effect", UI("Stock" + i, stocks, typeof(Image), typeof(CanvasGroup)).transform, typeof(Image), typeof(CanvasGroup));
        Canvas dayText = Canvas("DayTimeText");
        Children<Image>("Day", UI("Days", dayText.transform, typeof(HorizontalLayoutGroup)).transform, 7);
        GameObject clockHand = UI("ClockHand", UI("Clock", root).transform, typeof(Image));
        foreach ((string field, object value) in new (string, object)[]
        {
            ("map", map), ("harvestImages", MapRow("Harvest", map.transform, 4)), ("collectersImages", MapRow("Collecter", map.transform, 2)),
            ("nursesImages", MapRow("Nurse", nurses, 2)), ("houseKeepersImages", MapRow("HouseKeeper", map.transform, 3)), ("sellersImages", MapRow("Seller", map.transform, 3)),
            ("jeanneFace", UI<JeanneIconFaceMap>("JeanneFace", map.transform)), ("spritesWorkingStates", Arts("UI/SP_WorkerHead", Skins + 1)),
            ("stacksImages", stocks.gameObject), ("clockHandAnimation", UI("ClockHandAnimation", root)), ("losetypes", new[] { UI("LoseForTrash", root), UI("LoseForSpirit", root) }),
            ("loseCanvas", Canvas("LoseCanvas")), ("clockCanvas", Canvas("ClockCanvas")), ("dayTimeTextCanvas", dayText), ("gastonWorkCanvas", Offices(Canvas("GastonWork"))),
            ("stockEffect", Arts("HUD/SP_StockEffect", 2)), ("assistantButton", assistant), ("spiritAura", UI<Image>("SpiritAura", root)),
            ("spiritAuraIndicator", UI<Image>("SpiritAuraIndicator", root, typeof(CanvasGroup))), ("spiritJeanne", UI<Image>("SpiritJeanne", root)),
            ("trashIcon", UI<Image>("TrashIcon", root)), ("trashAlert", UI<Image>("TrashAlert", root)), ("spiritAlert", UI<Image>("SpiritAlert", root)),
            ("trashSlider", Bar("Trash")), ("spiritSlider", Bar("Spirit")), ("goodColor", Color.white), ("badColor", Color.black), ("clockHand", clockHand),
            ("workersSlots", Enumerable.Range(0, 4).Select(i => Slot("WorkerSlot" + i, root, typeof(Button))).ToArray()), ("tutorialCanvas", Canvas("Tutorial")),
            ("moneyText", Label("Money")), ("addText", Label("Add")), ("restText", Label("Rest")), ("normalMoneyColor", Color.white), ("alertMoneyColor", Color.red),
        })
            Host.SetField(ui, field, value);
        return ui;
    }

    // The worker's window: face, five skill rows of three bars, the five job buttons and the hire, fire and exit buttons.
    static UIActionsManager BuildActionsWindow(Transform hud)
    {
        GameObject window = UI("WorkerWindow", hud, typeof(UIActionsManager));
        UIActionsManager actions = window.GetComponent<UIActionsManager>();
        Transform skills = UI("Skills", window.transform).transform;
        Host.SetField(actions, "levelCountainers", Enumerable.Range(0, 5).Select(i =>
        {
            GameObject row = UI("Skill" + i, UI("Row" + i, skills).transform);
            Children<Image>("Bar", row.transform, 3);
            return row;
        }).ToArray());
        Host.SetField(actions, "faceImage", UI<Image>("Face", window.transform));
        Host.SetField(actions, "worksButtons", Children<Button>("Work", window.transform, 5, typeof(Image)));
        Host.SetField(actions, "hireButton", UI<Button>("Hire", window.transform, typeof(Image)));
        foreach (string button in new[] { "Fire", "Exit" })
            UI(button, window.transform, typeof(Image), typeof(Button));
        Host.SetField(actions, "buttonsPressed", Arts("UI/SP_WorkPressed", 5));
        Host.SetField(actions, "buttonsUnpressed", Arts("UI/SP_WorkUnpressed", 5));
        Host.SetField(actions, "facesSprites", Arts("UI/SP_WorkerFace", Skins));
        window.SetActive(false);
        return actions;
    }

    // The interlude: Jeanne, her son and Gaston, whom TimeLapManager animates by the section.
    static void BuildTimeLaps()
    {
        Transform holder = new GameObject("TimeLaps").transform;
        GameObject jeanne = Clip(Go("Jeanne", holder, typeof(Animator), typeof(MyCharacterController)), "Pregnant", "Pregnant_Idle", 2, false);
        GameObject son = Go("Son", holder, typeof(Animator), typeof(AnimatorAI));
        GameObject gaston = Go("Gaston", holder, typeof(Animator), typeof(AnimatorAI));
        son.SetActive(false);
        gaston.SetActive(false);
        TimeLapManager timeLaps = Go("TimeLapManager", holder, typeof(TimeLapManager)).GetComponent<TimeLapManager>();
        Host.SetField(timeLaps, "jeanne", jeanne.GetComponent<MyCharacterController>());
        Host.SetField(timeLaps, "son", son.GetComponent<AnimatorAI>());
        Host.SetField(timeLaps, "gaston", gaston.GetComponent<AnimatorAI>());
    }

    /// <summary>
    /// What an animation clip's end event does in the editor: once its parameter is set on the Animator, after the
    /// clip's seconds it calls OnCompleteAnimation with the clip's name on the object's animator managers; a
    /// consumed parameter (a trigger) is cleared then, a held one plays the clip again.
    /// </summary>
    public class ClipEvents : MonoBehaviour
    {
        public string parameter;
        public string clip;
        public float seconds;
        public bool consume;
        float played;

        static readonly MethodInfo complete = typeof(AnimatorManager).GetMethod("OnCompleteAnimation", BindingFlags.Instance | BindingFlags.NonPublic);

        void Update()
        {
            Animator animator = GetComponent<Animator>();
            if (!animator.GetBool(parameter))
            {
                played = 0;
                return;
            }
            played += Time.deltaTime;
            if (played < seconds)
                return;
            played = 0;
            if (consume)
                animator.SetBool(parameter, false);
            foreach (AnimatorManager manager in GetComponents<AnimatorManager>())
                complete.Invoke(manager, new object[] { clip });
        }
    }
}
