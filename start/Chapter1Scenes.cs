// Chapter 1's scenes, loaded by name from the loading screen: the Introduction, the house (Stealth), the Fencing,
// Latin and Piano minigames and the endings, with the prefabs their managers load. Each holds the plainest objects its managers need,
// with the fields set as the inspector sets them.
using System;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;

public static class Chapter1Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Stealth", BuildStealth);
        Host.RegisterScene("Fencing", BuildFencing);
        Host.RegisterScene("Latin", BuildLatin);
        Host.RegisterScene("Piano", BuildPiano);
        // The intro leads into the house; after Jeanne's fall the house goes on (she wakes where she fell), after the
        // roof the chapter is over.
        Host.RegisterScene("Introduction", () => Cinematic("Introduction", () => SceneManager.LoadScene("Stealth")));
        Host.RegisterScene("Ending1", () => Cinematic("Ending1", () => SceneManager.LoadScene("Stealth")));
        Host.RegisterScene("Ending2", () => Cinematic("Ending2", () => SceneManager.LoadScene("Main")));
        Host.RegisterPrefab("Chapter1/Prefabs/Guard", BuildGuard);
        Host.RegisterPrefab("Chapter1/Prefabs/GuardCharacter", () => Blinking(Go("GuardCharacter", null, typeof(Animator), typeof(BlinkController))));
        Host.RegisterPrefab("Chapter1/Prefabs/Wardrobe", BuildWardrobe);
        Host.RegisterPrefab("Chapter1/Prefabs/AudetDeadParticle", () => Go("AudetDeadParticle", null, typeof(FollowObject)));
    }

    static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = "Sprite" + i }).ToArray();

    // The main camera, its child camera (the guards' icons render through it) and the scene's music.
    static void CameraAndMusic(params string[] tracks)
    {
        GameObject camera = Go("Main Camera", null, typeof(Camera), typeof(CinemachineBrain));
        camera.tag = "MainCamera";
        Go("UI Camera", camera.transform, typeof(Camera));
        Transform music = Go("Music", null, typeof(MusicManager)).transform;
        foreach (string track in tracks) Go(track, music, typeof(AudioSource));
    }

    static Button Button(string name, Transform parent, UnityAction click)
    {
        Button button = Go(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    // A guard: agent, proximity icon (fill and seven skin faces) and, at child 3, the scanner; GuardPool adds its
    // behaviour and character.
    static GameObject BuildGuard()
    {
        GameObject guard = Go("Guard", null, typeof(NavMeshAgent), typeof(SortingGroup), typeof(BoxCollider));
        Image icon = Add<Image>("ProximityIcon", Go("ProximityCanvas", guard.transform, typeof(Canvas)).transform);
        Add<Image>("Fill", icon.transform);
        Transform faces = Go("Faces", icon.transform).transform;
        for (int i = 1; i <= 7; i++) Inactive(Go("Face" + i, faces));
        Go("Shadow", guard.transform);
        Go("Light", guard.transform);
        Go("Scanner", guard.transform);
        return guard;
    }

    // A hiding place: its collider is tagged Hide, its door (what a click hits) Stealth.
    static GameObject BuildWardrobe()
    {
        GameObject wardrobe = Go("Wardrobe", null, typeof(BoxCollider), typeof(ActionStealthObject));
        wardrobe.tag = "Hide";
        Go("Door", wardrobe.transform, typeof(BoxCollider)).tag = "Stealth";
        return wardrobe;
    }

    static DoorBehaviour Door(string name, Transform parent, Vector3 position)
    {
        GameObject door = Go(name, parent, typeof(BoxCollider), typeof(DoorBehaviour));
        door.tag = "Door";
        door.transform.position = position;
        return Set(door.GetComponent<DoorBehaviour>(), "spriteDoortransitions", Sprites(2), "tweensDoor", new DoorBehaviour[0]);
    }

    // Every door unlocked but the given ones, which need their key.
    static AllDoorSettings DoorKeys(params (string door, int key)[] locked)
    {
        AllDoorSettings all = new AllDoorSettings();
        foreach (FieldInfo field in typeof(AllDoorSettings).GetFields()) field.SetValue(all, new DoorSettings());
        foreach ((string door, int key) in locked) ((DoorSettings)typeof(AllDoorSettings).GetField(door).GetValue(all)).keyId = key;
        return all;
    }

    // The brother's walk for one minigame: out of the first room through door 1, then waiting by the locked
    // kitchen door for key 1, then in the minigame's room.
    static AISectionPosition[] Walk(Vector3 minigameRoom) => new[]
    {
        new AISectionPosition { place = Places.Hallway, initPosition = new Vector3(3, -1, -1), finalPosition = new Vector3(15, -1, -1), behaviour = Audet_Behaviour.CrossDoor, doorToTransition = 1 },
        new AISectionPosition { place = Places.Kitchen, initPosition = new Vector3(25, -20, -1), finalPosition = new Vector3(30, -20, -1), behaviour = Audet_Behaviour.WaitForKey, keyToShow = Keys.Key1 },
        new AISectionPosition { place = Places.Studio, initPosition = minigameRoom, finalPosition = minigameRoom, behaviour = Audet_Behaviour.CrossDoor },
    };

    static Animator CinematicFigure(string name, Transform parent, bool jeanne, bool bubble)
    {
        GameObject figure = Go(name, Go(name + "Root", parent).transform, typeof(Animator));
        if (jeanne) figure.AddComponent<JeanneIntroAnimatorController>().gameObject.AddComponent<StandUpClip>();
        if (bubble) Inactive(Add<Image>("Icon", Go("Bubble", figure.AddComponent<Canvas>().transform).transform).transform.parent.gameObject);
        return figure.GetComponent<Animator>();
    }

    // What the intro's get-up clip does: a second after Jeanne's Stop trigger, its last frame raises Standing
    // (the stand-in's Animator plays no clips), after the frame's Update as animation events come.
    public class StandUpClip : MonoBehaviour
    {
        float played;

        void LateUpdate()
        {
            Animator animator = GetComponent<Animator>();
            if (!animator.GetBool("Stop") || (played += Time.deltaTime) < 1) return;
            played = 0;
            animator.SetBool("Stop", false);
            GetComponent<JeanneIntroAnimatorController>().OnStanding();
        }
    }

    static void BuildStealth()
    {
        CameraAndMusic("House_Base", "Stealth");
        Transform managers = Go("Managers", null).transform;
        StealthGameManager stealth = Go("StealthManager", managers, typeof(Level1Manager), typeof(StealthGameManager)).GetComponent<StealthGameManager>();

        GameObject player = Go("Jeanne", null, typeof(NavMeshAgent), typeof(SortingGroup), typeof(BoxCollider), typeof(PlayerController), typeof(PlayerAgentMovement),
            typeof(PlayerAnimator), typeof(PlayerFlip), typeof(PlayerUISignals), typeof(PlayerStealthKeys));
        player.tag = "Player";
        player.transform.position = new Vector3(0, -1, -1);
        Go("Character", player.transform, typeof(Animator), typeof(MyCharacterController));
        Transform signals = Go("Signals", player.transform).transform;
        Image bar = Add<Image>("ProgressBar", player.transform);
        Add<Image>("Gear", bar.transform);
        Set(player.GetComponent<PlayerUISignals>(), "signalsSprites", Sprites(15), "keySprites", Sprites(10), "mainIconImage", Add<Image>("Icon", signals),
            "keyIconImage", Add<Image>("Key", signals), "imageProgressBar", bar);
        PlayerAgentMovement playerMove = Set(player.GetComponent<PlayerAgentMovement>(), "positionsToAppear",
            new[] { new Vector3(0, -1, -1), new Vector3(2, -1, -1), new Vector3(4, -1, -1), new Vector3(59.1f, 37.3f, -1), new Vector3(66, 37.9f, -3) });

        GameObject character = Resources.Load<GameObject>("Chapter1/Prefabs/GuardCharacter");
        GuardPool guards = Set(Add<GuardPool>("Guards", null), "guardPrefab", Resources.Load<GameObject>("Chapter1/Prefabs/Guard"), "player", player,
            "characterPrefab", Enumerable.Repeat(character, 6).ToArray());

        // The doors: under child g, the final door of process g (only the process's group is switched on), then
        // the house's 44 doors along y = -20, each pair leading into the other.
        DoorManager doors = Add<DoorManager>("Doors", null);
        DoorBehaviour[] finalDoors = new DoorBehaviour[5];
        for (int g = 0; g < 5; g++)
        {
            GameObject group = Go("Process" + g, doors.transform);
            finalDoors[g] = Set(Door("FinalDoor" + g, group.transform, new Vector3(250 + 10 * g, -1, -1)), "finalDoor", true);
            group.SetActive(false);
        }
        DoorBehaviour[] houseDoors = Enumerable.Range(1, 44).Select(i => Door("Door" + i, doors.transform, new Vector3(10 * i + 5, -20, -1))).ToArray();
        for (int i = 0; i < houseDoors.Length; i++) houseDoors[i].doorToGo = houseDoors[i ^ 1].transform;

        // The rooms, each under its level object, with its day-time variants and camera; the intro cameras sit
        // in the living room and in Jeanne's room.
        RoomManager rooms = Set(Add<RoomManager>("Rooms", null), "nightMaterial", new Material());
        string[] levels = { "Level_Living", "Level_JeanneRoom", "Level_Kitchen", "Level_Stables" };
        Places[] places = { Places.Hallway, Places.Bedroom, Places.Kitchen, Places.Crops };
        GameObject[] introCameras = new GameObject[2];
        for (int i = 0; i < levels.Length; i++)
        {
            Transform level = Go(levels[i], rooms.transform).transform;
            RoomController room = Go("Room", level, typeof(BoxCollider), typeof(RoomController)).GetComponent<RoomController>();
            room.place = places[i];
            GameObject night = Go("DayTimes", room.transform);
            foreach (string time in new[] { "Morning", "Midday", "Sunset", "Night" }) Go(time, night.transform);
            Set(room, "night", night, "myCamera", Go("Camera", room.transform));
            Go("VirtualCamera", room.myCamera.transform, typeof(CinemachineVirtualCamera));
            if (i < 2) Go("VirtualCamera", (introCameras[i] = Go("IntroCamera", level)).transform, typeof(CinemachineVirtualCamera));
        }

        GameObject audet = Go("Audet", null, typeof(NavMeshAgent), typeof(BoxCollider), typeof(SortingGroup), typeof(BlinkController), typeof(BrotherController));
        Blinking(audet);
        GameObject audetCharacter = Go("Character", audet.transform, typeof(Animator), typeof(BrotherCharacter));
        Set(audetCharacter.GetComponent<BrotherCharacter>(), "audetHappyFace", Go("HappyFace", audetCharacter.transform));
        Image hint = Go("Hint", Go("HintCanvas", audet.transform, typeof(Canvas)).transform, typeof(Image), typeof(BoxCollider)).GetComponent<Image>();
        Add<Image>("Symbol", hint.transform);
        Add<Image>("Key", hint.transform);
        BrotherController brother = Set(audet.GetComponent<BrotherController>(), "player", player, "spritesSymbols", Sprites(8), "spritesKeys", Sprites(10));
        string[] walks = { "section1ToFencing", "section1ToHorse", "section1ToLatin", "section1ToMusic", "section2ToFencing", "section2ToHorse", "section2ToLatin",
            "section2ToMusic", "section3ToFencing", "section3ToHorse", "section3ToLatin", "section3ToMusic", "section4ToWindow" };
        for (int i = 0; i < walks.Length; i++) Set(brother, walks[i], Walk(new Vector3(248 + 10 * (i % 4), -1, -1)));

        CinematicInGameManager cinematic = Add<CinematicInGameManager>("Cinematic", null);
        Set(cinematic, "jeaneAnimator", CinematicFigure("Jeanne", cinematic.transform, true, false), "jeanneInBedAnimator", CinematicFigure("JeanneInBed", cinematic.transform, true, true),
            "teacherAnimator", CinematicFigure("Teacher", cinematic.transform, false, false), "horseAnimator", CinematicFigure("Horse", cinematic.transform, false, false),
            "brotherAnimator", CinematicFigure("Audet", cinematic.transform, false, true), "brotherPianoAnimator", CinematicFigure("AudetPiano", cinematic.transform, false, true),
            "brotherInBedAnimator", CinematicFigure("AudetInBed", cinematic.transform, false, true), "momAnimator", CinematicFigure("Mom", cinematic.transform, false, false),
            "dadAnimator", CinematicFigure("Dad", cinematic.transform, false, false), "miniGamesSprites", Sprites(4));

        // One hiding place per level and minigame, each in its own spot of the hallway.
        StealthHidePool hides = Add<StealthHidePool>("HidePlaces", null);
        string[] sections = { "section1Fencing", "section1Horse", "section1Latin", "section1Music", "section2Fencing", "section2Horse", "section2Latin",
            "section2Music", "section3Fencing", "section3Horse", "section3Latin", "section3Music", "section4Fencing", "section4Window" };
        for (int i = 0; i < sections.Length; i++)
            Set(hides, sections[i], new[] { new HidePlaces { hidePrefab = Resources.Load<GameObject>("Chapter1/Prefabs/Wardrobe"), parentToSpawn = hides.transform, positionSpawn = new Vector3(30 + i, -1, -1) } });
        GameObject hideForTutorial = BuildWardrobe();
        hideForTutorial.transform.position = new Vector3(8, -1, -1);

        // The twelve searchable spots in SearchPlaceManager's order; in level n, minigame p, spot p holds key p + 1.
        SearchPlaceManager search = Add<SearchPlaceManager>("SearchPlaces", null);
        SearchPlacesConfig searchKeys = new SearchPlacesConfig();
        FieldInfo[] spots = typeof(SearchPlacesConfig).GetFields();
        for (int i = 0; i < spots.Length; i++)
        {
            int[] keys = Enumerable.Range(0, 4).Select(p => p == i ? i + 1 : 0).ToArray();
            spots[i].SetValue(searchKeys, new KeysConfig { keysInEasy = keys, keysInMedium = keys, keysInHard = keys, keysInFinal = keys });
            GameObject spot = Go(spots[i].Name, search.transform, typeof(BoxCollider), typeof(SearchPlace));
            spot.tag = "Search";
            spot.transform.position = new Vector3(-6 - 4 * i, -1, -1);
            Go("Near", spot.transform, typeof(BoxCollider), typeof(NearObjectTrigger));
        }

        MouseInputManager mouse = Add<MouseInputManager>("MouseInput", null);
        Set(mouse, "cursors", new[] { new Texture2D(), new Texture2D() }, "handTutorial", Inactive(Go("HandTutorial", mouse.transform)), "player", playerMove,
            "clickParticle", Go("ClickParticle", mouse.transform, typeof(Animator)), "holdParticle", Go("HoldParticle", mouse.transform));

        StealthUIManager ui = Add<StealthUIManager>("CanvasStealth", managers);
        GameObject hud = Go("ClockAndKeys", ui.transform);
        GameObject keysInHud = Go("Keys", hud.transform);
        for (int i = 1; i <= 10; i++) Add<Image>(i.ToString(), keysInHud.transform);
        Set(ui, "clockNKeysHud", hud, "clockHand", Go("ClockHand", hud.transform), "keysInHud", keysInHud, "keySprites", Sprites(10),
            "pauseButton", Button("Pause", ui.transform, stealth.PauseButton));

        GameObject[] restless = { Go("Francoise", null, typeof(RestlessCharacter)), Go("Guy", null, typeof(RestlessCharacter)) };
        Set(stealth, "doorsEasy", DoorKeys(("doorToKitchen", 1)), "doorsMedium", DoorKeys(("doorToKitchen", 1), ("doorHallwayToStairs", 2)),
            "doorsHard", DoorKeys(("doorToKitchen", 1), ("doorHallwayToStairs", 2), ("doorUpStairsToUpHallway", 3)), "doorsFinal", DoorKeys(("doorDinnerToStairs", 1)),
            "searchConfiguration", searchKeys, "playerMove", playerMove, "guards", guards, "finalDoors", finalDoors, "doors", doors, "brother", brother,
            "myIntro", cinematic, "rooms", rooms, "hidingPlaces", hides, "introCameras", introCameras, "depthMedidor", Go("DepthMeter", null),
            "mouseinput", mouse, "uiManager", ui, "livingCameraTarget", Go("LivingCameraTarget", null), "francoise", Inactive(restless[0]), "guy", Inactive(restless[1]),
            "momAngry", new[] { Inactive(Go("MomAngry", null)), Inactive(Go("MomAngryInRoom", null)) }, "handOverAudet", Inactive(Go("HandOverAudet", null)),
            "handOverSearchPlace", Inactive(Go("HandOverSearchPlace", null)), "searchPlacesManager", search, "introGameplayAS", Add<AudioSource>("IntroGameplay", null),
            "audetDeadParticlePrefab", Resources.Load<GameObject>("Chapter1/Prefabs/AudetDeadParticle"), "UICamera", Add<Camera>("UICamera", managers),
            "hideForTutorial", hideForTutorial.GetComponent<ActionStealthObject>(), "barsInterpolation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
    }

    // The player and Audet, each with the rig that raises its animation events; the prompt buttons and the
    // three markers (arrow, shrinking ring, hit or miss flash) of each side.
    static void BuildFencing()
    {
        CameraAndMusic("Swordplay_Minigame_Theme", "EffectWin");
        Transform managers = Go("Managers", null).transform;
        FencingGameManager game = Go("FencingGameManager", managers, typeof(FencingGameManager), typeof(FencingTimerManager)).GetComponent<FencingGameManager>();
        FencingPlayerController player = Go("Jeanne", null, typeof(SortingGroup), typeof(FencingPlayerController)).GetComponent<FencingPlayerController>();
        FencingOponentController oponent = Go("Audet", null, typeof(SortingGroup), typeof(FencingOponentController)).GetComponent<FencingOponentController>();
        foreach (Component fighter in new Component[] { player, oponent }) Go("Rig", fighter.transform, typeof(Animator), typeof(FencingOponentCharacter));
        Set(oponent, "movementText", Add<Text>("MovementText", oponent.transform));
        player.transform.position = new Vector3(-2, 0, 0);
        oponent.transform.position = new Vector3(2, 0, 0);

        FencingUIManager ui = Add<FencingUIManager>("CanvasFencing", managers);
        UnityAction[] presses = { player.PressbuttonUp, player.PressbuttonMiddle, player.PressbuttonDown };
        GameObject[] Markers(string side) => Enumerable.Range(1, 3).Select(i =>
        {
            GameObject marker = Inactive(Go(side + "Marker" + i, ui.transform));
            Go("Arrow", marker.transform);
            Go("Ring", marker.transform);
            Go("Flash", marker.transform, typeof(CanvasGroup), typeof(Image));
            return marker;
        }).ToArray();
        GameObject Buttons(string side)
        {
            GameObject buttons = Go(side + "Buttons", ui.transform);
            for (int i = 0; i < 3; i++) Button(side + (i + 1), buttons.transform, presses[i]);
            return buttons;
        }
        GameObject hands = Go("Hands", ui.transform);
        Inactive(Go("Hand", hands.transform));
        Set(ui, "hands", hands, "defenceButtons", Buttons("Defence"), "attackButtons", Buttons("Attack"), "defenceMeditors", Markers("Defence"), "attackMeditors", Markers("Attack"));
        Set(game, "oponent", oponent, "player", player, "dummy", Inactive(Go("Dummy", null)), "correctSignals", new GameObject[0], "uiManager", ui,
            "currentGameState", DemoOptions.ArgMinigame);
    }

    // The board's eight letters, each a text button whose blanks take the dragged tiles, and the sheet's four
    // tiles, each a button whose text carries the drag controller.
    static void BuildLatin()
    {
        CameraAndMusic("Latin_Minigame_Theme", "EffectWin");
        Transform managers = Go("Managers", null).transform;
        LatinGameManager game = Go("LatinGameManager", managers, typeof(LatinGameManager), typeof(LatinTimerController)).GetComponent<LatinGameManager>();
        Transform canvas = Go("CanvasLatin", managers, typeof(Canvas)).transform;
        BoardManager board = Add<BoardManager>("Board", canvas);
        LatinPaperManager paper = Add<LatinPaperManager>("Paper", canvas);
        for (int i = 0; i < 8; i++)
            Go("Letter" + i, board.transform, typeof(Text), typeof(Button), typeof(CanvasGroup), typeof(BoxCollider2D), typeof(LatinDropController)).transform.position = new Vector3(-350 + 100 * i, 200, 0);
        for (int i = 0; i < 4; i++)
        {
            Button tile = Button("Tile" + i, paper.transform, null);
            tile.gameObject.AddComponent<CanvasGroup>();
            tile.transform.position = new Vector3(-150 + 100 * i, -200, 0);
            Go("Text", tile.transform, typeof(Text), typeof(BoxCollider2D), typeof(LatinDragController)).tag = "Drag";
        }
        LatinUIManager ui = Add<LatinUIManager>("LatinUI", canvas);
        GameObject paperHands = Go("PaperHands", ui.transform);
        for (int i = 0; i < 4; i++) Inactive(Go("Hand" + i, paperHands.transform));
        GameObject boardHands = Go("BoardHands", ui.transform);
        Inactive(Go("Hand", boardHands.transform));
        Set(ui, "characterFaces", Sprites(3), "characterFaceImage", Go("Face", ui.transform, typeof(Image), typeof(Animator)).GetComponent<Image>(),
            "boardHands", boardHands, "paperHands", paperHands, "readHand", Inactive(Go("ReadHand", ui.transform)), "translationText", Add<Text>("Translation", ui.transform));
        GameObject phrase = Go("Phrase", canvas, typeof(Text));
        Set(game, "myBoard", board, "myPaper", paper, "myPhrase", Inactive(phrase), "animationDragTutorial", Inactive(Go("DragTutorial", canvas)),
            "timeToShowPhrase", 3f, "uiManager", ui, "currentGameState", DemoOptions.Game);
    }

    // An octave of twelve keys, each a button whose click plays its key.
    static void BuildPiano()
    {
        CameraAndMusic("Latin_Minigame_Theme", "EffectWin");
        Transform managers = Go("Managers", null).transform;
        PianoGameManager game = Go("PianoGameManager", managers, typeof(PianoGameManager), typeof(PianoTimeManager)).GetComponent<PianoGameManager>();
        Transform canvas = Go("CanvasPiano", managers, typeof(Canvas)).transform;
        KeyManager keys = Add<KeyManager>("Keys", canvas);
        Sprite[] sprites = Sprites(4);
        for (int i = 0; i < 12; i++)
        {
            int id = i;
            bool black = new[] { 1, 3, 6, 8, 10 }.Contains(i);
            KeyController key = Button(black ? "BlackKeys" : "WhiteKeys", keys.transform, () => keys.KeyPress(id)).gameObject.AddComponent<KeyController>();
            key.idKey = id;
            key.transform.position = new Vector3(-330 + 60 * i, black ? -140 : -200, 0);
            Set(key, "normalWhiteKey", sprites[0], "pressedWhiteKey", sprites[1], "normalBlackKey", sprites[2], "pressedBlackKey", sprites[3]);
        }
        PianoUIManager ui = Add<PianoUIManager>("PianoUI", canvas);
        Set(ui, "demoAdvice", Go("DemoAdvice", ui.transform), "playerTurnAdvice", Inactive(Go("PlayerTurn", ui.transform)), "metronome", Go("Metronome", ui.transform, typeof(Animator)),
            "tutorialhand", Inactive(Go("Hand", ui.transform)), "characterImage", Add<Image>("Face", ui.transform), "facesSprites", Sprites(3));
        Set(game, "keys", keys, "uiManager", ui, "currentGameState", DemoOptions.DemoChapter);
    }
}
