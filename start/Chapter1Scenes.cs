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
using UnityEngine.EventSystems;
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
        Host.RegisterScene("Introduction", () => Cinematic1("Introduction", () => SceneManager.LoadScene("Stealth")));
        Host.RegisterScene("Ending1", () => Cinematic1("Ending1", () => SceneManager.LoadScene("Stealth")));
        Host.RegisterScene("Ending2", () => Cinematic1("Ending2", () => SceneManager.LoadScene("Main")));
        Host.RegisterPrefab("Chapter1/Prefabs/Guard", BuildGuard);
        Host.RegisterPrefab("Chapter1/Prefabs/GuardCharacter", () => Blinking(Go("GuardCharacter", null, typeof(Animator), typeof(BlinkController))));
        Host.RegisterPrefab("Chapter1/Prefabs/Wardrobe", BuildWardrobe);
        Host.RegisterPrefab("Chapter1/Prefabs/AudetDeadParticle", () => Go("AudetDeadParticle", null, typeof(FollowObject)));
    }

    // A cinematic of the chapter with the audio track its timeline plays.
    static void Cinematic1(string name, UnityAction ended)
    {
        Cinematic(name, ended);
        Go(name + "_Audio", null, typeof(AudioSource), typeof(PlayableAudioTrack));
    }

    static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = "Sprite" + i }).ToArray();

    // The main camera behind the scene, its child camera (the guards' icons render through it), the event system that
    // takes the clicks and the scene's music.
    static void CameraAndMusic(params string[] tracks)
    {
        GameObject camera = MainCamera(typeof(CinemachineBrain));
        Go("UI Camera", camera.transform, typeof(Camera));
        Events();
        Transform music = Go("Music", null, typeof(MusicManager)).transform;
        foreach (string track in tracks) Go(track, music, typeof(AudioSource));
    }

    static Button Button(string name, Transform parent, UnityAction click)
    {
        Button button = UI<Button>(name, parent, typeof(Image));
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

    // A hiding place: its collider, which Jeanne walks into, is tagged Hide, its door (what a click hits) Stealth.
    static GameObject BuildWardrobe()
    {
        GameObject wardrobe = Clickable(Go("Wardrobe", null, typeof(ActionStealthObject)), "Hide", new Vector3(2, 4, 2));
        Clickable(Go("Door", wardrobe.transform), "Stealth", new Vector3(1.6f, 3, 1));
        return wardrobe;
    }

    static DoorBehaviour Door(string name, Transform parent, Vector3 position)
    {
        GameObject door = At(Clickable(Go(name, parent, typeof(DoorBehaviour)), "Door", new Vector3(2, 4, 4)), position);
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

    // The house's rooms, each a set of its own that the doors lead between: its level object, its place (which tells
    // Audet's walks where Jeanne is; the rooms that no walk passes share one), where its floor runs along x and the height
    // it stands at. The guards of Stealth.xml stand in the Hallway (ground floor), the Stairs (first floor) and the
    // UpHallway (upper floor).
    static readonly (string name, Places place, float from, float to, float y)[] Rooms =
    {
        ("Living", Places.Hallway, -14, 8, -1), ("Hallway", Places.HallwayDown, 12, 92, -1), ("Kitchen", Places.Kitchen, 40, 80, -24.7f),
        ("Dinner", Places.SickRooms, -14, 30, -24.7f), ("Stables", Places.Crops, 40, 80, -43.2f), ("ExitStable", Places.CastleEntrance, -14, 30, -43.2f),
        ("ExitLiving", Places.CastleEntrance, -40, -18, -43.2f), ("Music", Places.Studio, -14, 8, 18.4f), ("Fencing", Places.Patio, 12, 40, 18.4f),
        ("Stairs", Places.CastleEntrance, 56, 96, 18.4f), ("UpStairs", Places.CastleEntrance, 140, 165, 18.4f), ("UpHallway", Places.Bathroom, 10, 48, 37.3f),
        ("JeanneRoom", Places.Bedroom, 52, 72, 37.3f), ("AudetRoom", Places.CastleEntrance, 76, 96, 37.3f), ("Studio", Places.CastleEntrance, 100, 120, 37.3f),
        ("LectureRoom", Places.CastleEntrance, 124, 144, 37.3f), ("Attic", Places.Attic, 148, 168, 37.3f),
    };

    enum Room { Living, Hallway, Kitchen, Dinner, Stables, ExitStable, ExitLiving, Music, Fencing, Stairs, UpStairs, UpHallway, JeanneRoom, AudetRoom, Studio, LectureRoom, Attic }

    static Vector3 In(Room room, float x, float dy = 0) => new Vector3(x, Rooms[(int)room].y + dy, -1);

    // The house's doors in DoorManager's order (Door1 is doorRightToExitLiving ... Door44 doorStableToExitStable, Door9
    // a twin of Door8): the room and spot each stands at and the door it leads to.
    static readonly (Room room, float x, int to)[] HouseDoors =
    {
        (Room.Living, -9, 41), (Room.Living, -12, 41), (Room.Living, 7, 14), (Room.Living, -6, 5), (Room.Music, 2, 4), (Room.Music, 6, 7),
        (Room.Hallway, 44, 6), (Room.Hallway, 47, 13), (Room.Hallway, 90, 13), (Room.Hallway, 14, 18), (Room.Hallway, 26, 16), (Room.Hallway, 88, 27),
        (Room.Kitchen, 54, 8), (Room.Kitchen, 46, 3), (Room.Kitchen, 60, 28), (Room.Fencing, 14, 11), (Room.Fencing, 18, 20), (Room.Stairs, 58, 10),
        (Room.Stairs, 62, 26), (Room.Stairs, 94, 17), (Room.Stairs, 90, 23), (Room.Stairs, 86, 24), (Room.UpStairs, 142, 21), (Room.UpStairs, 146, 22),
        (Room.UpStairs, 162, 37), (Room.Dinner, 4, 19), (Room.Dinner, 0, 12), (Room.Dinner, 28, 15), (Room.Studio, 102, 36), (Room.LectureRoom, 126, 31),
        (Room.UpHallway, 12, 30), (Room.UpHallway, 36, 39), (Room.LectureRoom, 142, 34), (Room.Attic, 150, 33), (Room.UpHallway, 46, 38),
        (Room.UpHallway, 32, 29), (Room.UpHallway, 40, 25), (Room.JeanneRoom, 53, 35), (Room.AudetRoom, 78, 32), (Room.ExitLiving, -38, 42),
        (Room.ExitLiving, -20, 1), (Room.ExitStable, -12, 40), (Room.ExitStable, 28, 44), (Room.Stables, 42, 43),
    };

    // Each minigame's room (Fencing, Horse, Latin, Music), its final door and where Audet waits by it; the final door of
    // level 4 is Jeanne's window. The piano's door stands by its seat (PlayerAgentMovement.MiniGameAdvicePressed), so
    // she is still at it once seated.
    static readonly Vector3[] FinalDoors = { In(Room.Fencing, 38), In(Room.Stables, 76), In(Room.Dinner, 20), In(Room.Music, -2.77f), In(Room.JeanneRoom, 71) };
    static readonly Vector3[] MinigameSpots = { In(Room.Fencing, 36), In(Room.Stables, 74), In(Room.Dinner, 22), In(Room.Music, -6) };
    static readonly Places[] MinigamePlaces = { Places.Patio, Places.Crops, Places.SickRooms, Places.Studio };

    // The searchable spots in SearchPlacesConfig's order, each in its room.
    static readonly (Room room, float x, float dy)[] SearchSpots =
    {
        (Room.Music, -10, 0), (Room.Studio, 110, 0), (Room.Fencing, 28, 0), (Room.Kitchen, 49, 0), (Room.Attic, 160, 0), (Room.Living, -3, -3),
        (Room.AudetRoom, 84, 0), (Room.AudetRoom, 88, 0), (Room.AudetRoom, 92, 0), (Room.JeanneRoom, 63, 0), (Room.JeanneRoom, 69, 0), (Room.JeanneRoom, 59, 0),
    };

    // A searchable spot's keys: the given key in every minigame of the given levels (1 to 4).
    static KeysConfig Key(int key, params int[] levels)
    {
        int[] Level(int level) => Enumerable.Repeat(levels.Contains(level) ? key : 0, 4).ToArray();
        return new KeysConfig { keysInEasy = Level(1), keysInMedium = Level(2), keysInHard = Level(3), keysInFinal = Level(4) };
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
        // Levels 2 to 4 start in Jeanne's room, where their intro shows her; after each minigame she is back in the living
        // room, where the intro of the next one shows her; level 4's last start is where she wakes after her fall.
        PlayerAgentMovement playerMove = Set(player.GetComponent<PlayerAgentMovement>(), "positionsToAppear",
            new[] { new Vector3(59.1f, 37.3f, -1), new Vector3(2, -1, -1), new Vector3(4, -1, -1), new Vector3(-2, -1, -1), new Vector3(66, 37.9f, -3) });

        GameObject character = Resources.Load<GameObject>("Chapter1/Prefabs/GuardCharacter");
        GuardPool guards = Set(Add<GuardPool>("Guards", null), "guardPrefab", Resources.Load<GameObject>("Chapter1/Prefabs/Guard"), "player", player,
            "characterPrefab", Enumerable.Repeat(character, 6).ToArray());

        // The rooms, each under its level object with its floor, its day-time variants and its camera, which follows Jeanne
        // while she is in the room; the intro cameras frame the living room and Jeanne's room.
        RoomManager rooms = Set(Add<RoomManager>("Rooms", null), "nightMaterial", new Material());
        GameObject[] introCameras = new GameObject[2];
        foreach ((string name, Places place, float from, float to, float y) in Rooms)
        {
            Transform level = Go("Level_" + name, rooms.transform).transform;
            Vector3 middle = new Vector3((from + to) / 2, y - 1, -1);
            Floor("Floor", level, new Vector3(middle.x, middle.y, 0), new Vector3(to - from, 7, 2));
            RoomController room = At(Go("Room", level, typeof(BoxCollider), typeof(RoomController)), middle).GetComponent<RoomController>();
            room.GetComponent<BoxCollider>().size = new Vector3(to - from, 7, 10);
            room.place = place;
            GameObject night = Go("DayTimes", room.transform);
            foreach (string time in new[] { "Morning", "Midday", "Sunset", "Night" }) Go(time, night.transform);
            CinemachineVirtualCamera follow = Go("Camera", level, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
            follow.Follow = player.transform;
            follow.m_Lens.OrthographicSize = 5;
            Set(room, "night", night, "myCamera", Inactive(follow.gameObject));
            if (name == "Living" || name == "JeanneRoom")
                introCameras[name == "Living" ? 0 : 1] = Inactive(At(Go("IntroCamera", level, typeof(CinemachineVirtualCamera)), middle));
        }
        // The new game's walk tutorial: the hand points at the spot that the gray screen leaves lit.
        GameObject walkPoint = Clickable(At(Go("WalkPoint", rooms.transform.GetChild((int)Room.Living)), In(Room.Living, 1.8f, -3) + Vector3.forward), "Respawn", new Vector3(1.5f, 1.5f, 2));

        // The doors: under child g, the final door of process g (only the process's group is switched on), then the
        // house's 44 doors, each standing in its room and leading to its pair.
        DoorManager doors = Add<DoorManager>("Doors", null);
        DoorBehaviour[] finalDoors = new DoorBehaviour[5];
        for (int g = 0; g < 5; g++)
        {
            GameObject group = Go("Process" + g, doors.transform);
            finalDoors[g] = Set(Door("FinalDoor" + g, group.transform, FinalDoors[g]), "finalDoor", true);
            group.SetActive(false);
        }
        // The piano's door reaches its seat, which lies nearer the camera.
        finalDoors[3].GetComponent<BoxCollider>().size = new Vector3(3, 4, 6);
        DoorBehaviour[] houseDoors = HouseDoors.Select((d, i) => Door("Door" + (i + 1), doors.transform, In(d.room, d.x))).ToArray();
        for (int i = 0; i < houseDoors.Length; i++) houseDoors[i].doorToGo = houseDoors[HouseDoors[i].to - 1].transform;

        GameObject audet = Go("Audet", null, typeof(NavMeshAgent), typeof(BoxCollider), typeof(SortingGroup), typeof(BlinkController), typeof(BrotherController));
        Blinking(audet);
        GameObject audetCharacter = Go("Character", audet.transform, typeof(Animator), typeof(BrotherCharacter));
        Set(audetCharacter.GetComponent<BrotherCharacter>(), "audetHappyFace", Go("HappyFace", audetCharacter.transform));
        Image hint = Go("Hint", Go("HintCanvas", audet.transform, typeof(Canvas)).transform, typeof(Image), typeof(BoxCollider)).GetComponent<Image>();
        Clickable(hint.gameObject, "AI_Advice", new Vector3(1.5f, 1.5f, 1)).GetComponent<BoxCollider>().center = new Vector3(0, 3, 0);
        Add<Image>("Symbol", hint.transform);
        Add<Image>("Key", hint.transform);
        BrotherController brother = Set(audet.GetComponent<BrotherController>(), "player", player, "spritesSymbols", Sprites(8), "spritesKeys", Sprites(10));
        // Audet's walk in each level and minigame: out of the room Jeanne starts in (Jeanne's room at levels 2 and 3's
        // first minigame, else the living room), then waiting by the next room's locked door with its key, then in the
        // minigame's room; at level 4 he waits by her window.
        AISectionPosition Section(Places place, Vector3 from, Vector3 to, int door = 0, Keys key = Keys.None) =>
            new AISectionPosition { place = place, initPosition = from, finalPosition = to, behaviour = key == Keys.None ? Audet_Behaviour.CrossDoor : Audet_Behaviour.WaitForKey, doorToTransition = door, keyToShow = key };
        string[] minigames = { "Fencing", "Horse", "Latin", "Music" };
        for (int level = 1; level <= 3; level++)
            for (int m = 0; m < 4; m++)
                Set(brother, $"section{level}To{minigames[m]}", level > 1 && m == 0
                    ? new[] { Section(Places.Bedroom, In(Room.JeanneRoom, 61), In(Room.JeanneRoom, 53), 38), Section(Places.Bathroom, In(Room.UpHallway, 44), In(Room.UpHallway, 41), key: Keys.Key2),
                        Section(MinigamePlaces[m], MinigameSpots[m], MinigameSpots[m]) }
                    : new[] { Section(Places.Hallway, In(Room.Living, 3), In(Room.Living, 7), 3), Section(Places.Kitchen, In(Room.Kitchen, 48), In(Room.Kitchen, 53), key: Keys.Key1),
                        Section(MinigamePlaces[m], MinigameSpots[m], MinigameSpots[m]) });
        Set(brother, "section4ToWindow", new[] { Section(Places.Bedroom, In(Room.JeanneRoom, 68), In(Room.JeanneRoom, 68)) });

        CinematicInGameManager cinematic = Add<CinematicInGameManager>("Cinematic", null);
        Set(cinematic, "jeaneAnimator", CinematicFigure("Jeanne", cinematic.transform, true, false), "jeanneInBedAnimator", CinematicFigure("JeanneInBed", cinematic.transform, true, true),
            "teacherAnimator", CinematicFigure("Teacher", cinematic.transform, false, false), "horseAnimator", CinematicFigure("Horse", cinematic.transform, false, false),
            "brotherAnimator", CinematicFigure("Audet", cinematic.transform, false, true), "brotherPianoAnimator", CinematicFigure("AudetPiano", cinematic.transform, false, true),
            "brotherInBedAnimator", CinematicFigure("AudetInBed", cinematic.transform, false, true), "momAnimator", CinematicFigure("Mom", cinematic.transform, false, false),
            "dadAnimator", CinematicFigure("Dad", cinematic.transform, false, false), "miniGamesSprites", Sprites(4));

        // One hiding place per level and minigame, each in the Hallway between or behind its guards.
        StealthHidePool hides = Add<StealthHidePool>("HidePlaces", null);
        string[] sections = { "section1Fencing", "section1Horse", "section1Latin", "section1Music", "section2Fencing", "section2Horse", "section2Latin",
            "section2Music", "section3Fencing", "section3Horse", "section3Latin", "section3Music", "section4Fencing", "section4Window" };
        float[] hidingSpots = { 30, 41, 51, 72 };
        for (int i = 0; i < sections.Length; i++)
            Set(hides, sections[i], new[] { new HidePlaces { hidePrefab = Resources.Load<GameObject>("Chapter1/Prefabs/Wardrobe"), parentToSpawn = hides.transform, positionSpawn = In(Room.Hallway, hidingSpots[i % 4]) } });
        // The hiding tutorial's wardrobe, in the kitchen beside the door from the living room.
        GameObject hideForTutorial = At(BuildWardrobe(), In(Room.Kitchen, 41.3f, -1.5f));
        hideForTutorial.name = "TutorialWardrobe";

        // The twelve searchable spots in SearchPlaceManager's order. The key to the kitchen's door to the hallway is on the
        // kitchen shelf, the key to the upper hallway's stairs on Jeanne's desk, the key to the stairs' door up in the attic.
        SearchPlaceManager search = Add<SearchPlaceManager>("SearchPlaces", null);
        SearchPlacesConfig searchKeys = new SearchPlacesConfig();
        FieldInfo[] spots = typeof(SearchPlacesConfig).GetFields();
        for (int i = 0; i < spots.Length; i++)
        {
            spots[i].SetValue(searchKeys, spots[i].Name == "kitchenShelf" ? Key(1, 1, 2, 3, 4) : spots[i].Name == "girlsDesk" ? Key(2, 2, 3) : spots[i].Name == "AttickBooks" ? Key(3, 3) : Key(0));
            GameObject spot = Clickable(At(Go(spots[i].Name, search.transform, typeof(SearchPlace)), In(SearchSpots[i].room, SearchSpots[i].x, SearchSpots[i].dy)), "Search", new Vector3(2, 3, 2));
            Go("Near", spot.transform, typeof(BoxCollider), typeof(NearObjectTrigger)).GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        }

        MouseInputManager mouse = Add<MouseInputManager>("MouseInput", null);
        Set(mouse, "cursors", new[] { new Texture2D(), new Texture2D() }, "handTutorial", Inactive(At(Go("HandTutorial", mouse.transform), walkPoint.transform.position)), "player", playerMove,
            "clickParticle", Go("ClickParticle", mouse.transform, typeof(Animator)), "holdParticle", Go("HoldParticle", mouse.transform));

        foreach (string language in new[] { "Spanish", "English" }) Resources.Load<AudioClip>($"Chapter1/Dialogs/{language}/IntroGameplay").length = 8;
        StealthUIManager ui = Add<StealthUIManager>("CanvasStealth", managers);
        GameObject hud = Go("ClockAndKeys", ui.transform);
        GameObject keysInHud = Go("Keys", hud.transform);
        for (int i = 1; i <= 10; i++) Add<Image>(i.ToString(), keysInHud.transform);
        Set(ui, "clockNKeysHud", hud, "clockHand", Go("ClockHand", hud.transform), "keysInHud", keysInHud, "keySprites", Sprites(10),
            "pauseButton", Button("Pause", ui.transform, stealth.PauseButton));

        GameObject[] restless = { Go("Francoise", null, typeof(RestlessCharacter)), Go("Guy", null, typeof(RestlessCharacter)) };
        Set(stealth, "doorsEasy", DoorKeys(("doorKitchenToHallway", 1)), "doorsMedium", DoorKeys(("doorKitchenToHallway", 1), ("doorUpHallwayToUpStairs", 2)),
            "doorsHard", DoorKeys(("doorKitchenToHallway", 1), ("doorUpHallwayToUpStairs", 2), ("doorUpStairsToUpHallway", 3)), "doorsFinal", DoorKeys(("doorDinnerToStairs", 1)),
            "searchConfiguration", searchKeys, "playerMove", playerMove, "guards", guards, "finalDoors", finalDoors, "doors", doors, "brother", brother,
            "myIntro", cinematic, "rooms", rooms, "hidingPlaces", hides, "introCameras", introCameras, "depthMedidor", Go("DepthMeter", null),
            "mouseinput", mouse, "uiManager", ui, "livingCameraTarget", At(Go("LivingCameraTarget", null), In(Room.Living, -3)), "francoise", Inactive(restless[0]), "guy", Inactive(restless[1]),
            "momAngry", new[] { Inactive(At(Go("MomAngry", null), In(Room.Living, -4))), Inactive(At(Go("MomAngryInRoom", null), In(Room.JeanneRoom, 56))) },
            "handOverAudet", Inactive(At(Go("HandOverAudet", null), In(Room.Living, 3, 2))), "handOverSearchPlace", Inactive(At(Go("HandOverSearchPlace", null), In(Room.Kitchen, 49, 2))),
            "searchPlacesManager", search, "introGameplayAS", Add<AudioSource>("IntroGameplay", null), "hasclosedCaptioncomponent", true,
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
    // tiles, each a button whose text carries the drag controller and whose event trigger drags it. The canvas covers
    // the 1920x1080 screen (its center in the middle), each letter's collider as large as the letter is drawn.
    static void BuildLatin()
    {
        CameraAndMusic("Latin_Minigame_Theme", "EffectWin");
        Transform managers = Go("Managers", null).transform;
        LatinGameManager game = Go("LatinGameManager", managers, typeof(LatinGameManager), typeof(LatinTimerController)).GetComponent<LatinGameManager>();
        Transform canvas = At(Go("CanvasLatin", managers, typeof(Canvas)), new Vector3(960, 540, 0)).transform;
        BoardManager board = Add<BoardManager>("Board", canvas);
        LatinPaperManager paper = Add<LatinPaperManager>("Paper", canvas);
        Vector2 letterSize = new Vector2(80, 100);
        for (int i = 0; i < 8; i++)
        {
            GameObject letter = Go("Letter" + i, board.transform, typeof(Text), typeof(Button), typeof(CanvasGroup), typeof(BoxCollider2D), typeof(LatinDropController));
            letter.transform.localPosition = new Vector3(-350 + 100 * i, 200, 0);
            letter.GetComponent<BoxCollider2D>().size = letterSize;
        }
        for (int i = 0; i < 4; i++)
        {
            Button tile = Button("Tile" + i, paper.transform, null);
            tile.gameObject.AddComponent<CanvasGroup>();
            tile.transform.localPosition = new Vector3(-150 + 100 * i, -200, 0);
            LatinDragController drag = Go("Text", tile.transform, typeof(Text), typeof(BoxCollider2D), typeof(LatinDragController)).GetComponent<LatinDragController>();
            drag.tag = "Drag";
            drag.GetComponent<BoxCollider2D>().size = letterSize;
            EventTrigger trigger = tile.gameObject.AddComponent<EventTrigger>();
            foreach ((EventTriggerType id, UnityAction action) in new (EventTriggerType, UnityAction)[] { (EventTriggerType.BeginDrag, drag.BeginDrag), (EventTriggerType.Drag, drag.Drag), (EventTriggerType.EndDrag, drag.Drop) })
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddListener(e => action());
                trigger.triggers.Add(entry);
            }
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
