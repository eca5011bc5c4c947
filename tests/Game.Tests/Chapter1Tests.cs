using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

// Opens chapter 1's scenes as the start program registers them, walks and clicks as a player does, and sends what the
// engine's physics and animation events would send, which the stand-in does not simulate.
static class Ch1
{
    // A fresh run: own PlayerPrefs file, the program's scenes (chapter 1's among them), and the chapter's statics at the
    // given level and process, Jeanne's fall behind her or not.
    public static void Reset(int level, int process, bool tutorials = false, bool fallen = false)
    {
        Fresh();
        Program.Register();
        Level1Manager.playerLevel = level;
        Level1Manager.playerProcess = process;
        typeof(PlayerAgentMovement).GetField("passedAway", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, fallen);
        typeof(PlayerStealthKeys).GetField("keysCollected", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new int[11]);
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        Constants.IsTutorialsActive = tutorials;
        // Jeanne's collider against the house's triggers: rooms, doors, searchable spots and their proximity, hiding places.
        Collide("OnTrigger", () => new[] { Jeanne }, c => c.GetComponent<RoomController>() || c.GetComponent<InteractuableObjectBase>() || c.GetComponent<NearObjectTrigger>());
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    public static bool Loads(string scene) => Host.StepUntil(() => SceneManager.GetActiveScene().name == scene, 60 * 40);

    // The house once its intro has ended and its doors are set.
    public static void House(int level, int process, bool fallen = false)
    {
        Reset(level, process, fallen: fallen);
        Load("Stealth");
        Play();
    }

    public static void Play()
    {
        Host.Step();
        Assert.True(Host.StepUntil(() => GameObject.Find("Pause") != null, 60 * 40));
        Host.StepSeconds(1.5f);
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static T Named<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static PlayerAgentMovement Jeanne => Find<PlayerAgentMovement>();

    // A click on something in the house; while it is off screen Jeanne first walks up to it.
    public static void Click(Component target)
    {
        for (Vector3 at = target.transform.position, from; Math.Abs(Camera.main.WorldToViewportPoint(at).x - 0.5f) > 0.45f;)
            Walk(Floor(new Vector3((from = Jeanne.transform.position).x + Math.Sign(at.x - from.x) * Math.Min(Math.Abs(at.x - from.x) - 4, 7), from.y, -1)));
        TestKit.Click(target);
    }

    // The spot nearest the given one where a click hits only the floor.
    static Vector3 Floor(Vector3 at)
    {
        for (int i = 0; ; i++)
        {
            Vector3 spot = at + Vector3.right * (i % 2 == 0 ? i / 2 : -(i + 1) / 2) * 0.5f;
            if (Physics.RaycastAll(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(spot))).All(h => h.transform.CompareTag("ClickAble") || h.transform.CompareTag("Untagged")))
                return spot;
        }
    }

    // Jeanne walks to where the floor is clicked.
    public static void Walk(Vector3 to)
    {
        TestKit.Click(to);
        Assert.True(Until(() => Vector2.Distance(Jeanne.transform.position, to) < 0.01f, 20));
    }

    // Jeanne clicks a door, walks to it and comes out of the door it leads to.
    public static void Cross(string door)
    {
        Transform to = Named<DoorBehaviour>(door).doorToGo;
        Click(Named<DoorBehaviour>(door));
        Assert.True(Until(() => Jeanne.transform.position == to.position && Jeanne.canMove, 20));
    }

    // Level 2's Latin, held in the dining room beyond the kitchen, reached from the house.
    public static void Latin()
    {
        House(2, 2);
        Cross("Door3");
        Cross("Door15");
        Click(Named<DoorBehaviour>("FinalDoor2"));
        Assert.True(Loads("Latin"));
    }

    public static string Score() => Find<UIScore>().transform.Find("Score").GetComponent<Text>().text;

    public static int Stars() => Find<UIScore>().GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Star"));
}

public class Chapter1Tests : LogChecked
{
    // Play deletes chapter 1's save and starts it again through the loading screen and the intro, whose audio track is
    // muted with the music off; in the house the walk tutorial waits for its lit spot, Audet leads through door 3, the
    // hiding tutorial waits for the wardrobe, and then Jeanne walks through the doors freely.
    [Fact]
    public void NewGameFromTheMenuPlaysTheTutorialsThroughToFreeMovement()
    {
        Ch1.Reset(3, 2, tutorials: true);
        Constants.IsMusicActive = false;
        PlayerPrefs.SetInt("ChapterProcess", 1);
        PlayerPrefs.SetInt("LevelCap1", 3);
        Ch1.Load("Main");
        Program.Press("play");
        Assert.False(PlayerPrefs.HasKey("LevelCap1"));
        Assert.NotNull(Object.FindObjectOfType<LoadingBehaviour>());
        Assert.True(Ch1.Loads("Introduction"));
        Host.Step();
        Assert.True(Ch1.Find<PlayableAudioTrack>().GetComponent<AudioSource>().mute);
        Assert.True(Ch1.Loads("Stealth"));
        Assert.Equal((1, 0), (Level1Manager.playerLevel, Level1Manager.playerProcess));
        Ch1.Play();

        PlayerAgentMovement jeanne = Ch1.Jeanne;
        Assert.NotNull(GameObject.Find("HandTutorial"));
        Click(new Vector3(-3, -1, -1), 1);
        Assert.Equal(new Vector3(0, -1, -1), jeanne.transform.position);
        Click(Ch1.Named<BoxCollider>("WalkPoint"));
        Assert.Null(GameObject.Find("HandTutorial"));
        bool left = false;
        Ch1.Find<BrotherController>().LeftRoom += () => left = true;
        Ch1.Walk(new Vector3(3, -2, -1));
        Assert.True(Until(() => left, 10));
        Ch1.Cross("Door3");
        Host.StepSeconds(1.5f);
        Assert.False(jeanne.canMove);
        Click(GameObject.Find("TutorialWardrobe").transform.Find("Door"));
        Ch1.Cross("Door14");
    }

    // Level 2 after Fencing: Audet goes out by door 3 and waits in the kitchen by its locked door to the hallway with its
    // key, which is on the kitchen's shelf.
    [Fact]
    public void TheBrotherLeadsToALockedDoorThatOpensOnlyWithTheKeyFoundBySearching()
    {
        Ch1.House(2, 1);
        PlayerAgentMovement jeanne = Ch1.Jeanne;
        BrotherController audet = Ch1.Find<BrotherController>();
        bool left = false;
        audet.LeftRoom += () => left = true;
        Assert.True(Until(() => left, 15));
        Ch1.Cross("Door3");
        Assert.True(Until(() => audet.myCurrentState == BrotherController.States.KeyTime, 15));

        DoorBehaviour door = Ch1.Named<DoorBehaviour>("Door13");
        Ch1.Click(door);
        Host.StepSeconds(4);
        Assert.Equal(door.transform.position, jeanne.transform.position);
        Ch1.Click(Ch1.Named<SearchPlace>("kitchenShelf"));
        Host.StepSeconds(3.5f);
        Assert.Equal(1, jeanne.GetComponent<PlayerStealthKeys>().GetIfPlayerHaveKey(1));
        Assert.Equal("1", Ch1.Find<StealthUIManager>().GetComponentsInChildren<Image>().First(i => i.transform.parent.name == "Keys").name);
        Ch1.Cross("Door13");
    }

    // Level 2 after Fencing: through the music room into the hallway, right behind its second guard, where the level's
    // wardrobe stands within his reach.
    [Fact]
    public void AGuardSendsTheSeenPlayerBackButNotWhileSheHides()
    {
        Ch1.House(2, 1);
        PlayerAgentMovement jeanne = Ch1.Jeanne;
        Ch1.Cross("Door4");
        Ch1.Cross("Door6");
        Ch1.Click(GameObject.Find("HidePlaces").transform.GetChild(0).Find("Door"));
        Host.StepSeconds(3);
        Assert.True(jeanne.inHide && jeanne.canMove);

        Click(jeanne.transform.position + Vector3.left * 6);
        Host.StepSeconds(3);
        Assert.Equal(new Vector3(2, -1, -1), jeanne.transform.position);
        Assert.False(jeanne.canMove);
        Host.StepSeconds(8);
        Assert.True(jeanne.canMove);
    }

    // With the tutorials off, a new game's house is walked at once: no tutorial holds Jeanne.
    [Fact]
    public void WithoutTutorialsANewGamesHouseIsWalkedAtOnce()
    {
        Ch1.House(1, 0);
        Ch1.Walk(new Vector3(3, -2, -1));
    }

    // A new game's house opens with Jeanne's spoken dialog, its subtitle read from the language's localization file.
    [Fact]
    public void TheIntroDialogShowsItsSubtitleWhileItPlays()
    {
        Ch1.Reset(1, 0);
        Constants.IsSubtitlesActive = true;
        Constants.language = Language.English;
        Ch1.Load("Stealth");
        Text subtitle() => GameObject.Find("ClosedCaption")?.GetComponent<Text>();
        Assert.True(Until(() => subtitle()?.text == "IntroGameplay", 5));
        Assert.True(Until(() => subtitle().text == "", 10));
    }

    // Levels 2 to 4 begin in Jeanne's room, where no guard reaches her.
    [Fact]
    public void EachLevelFromTheSecondStartsJeanneOutOfTheGuardsReach()
    {
        for (int level = 2; level <= 4; level++)
        {
            Ch1.House(level, 0);
            Host.StepSeconds(5);
            Assert.True(Ch1.Jeanne.canMove);
            Assert.Equal(new Vector3(59.1f, 37.3f, -1), Ch1.Jeanne.transform.position);
        }
    }

    [Fact]
    public void TheClockShowsTheTimeOfDayOfEachMinigame()
    {
        Ch1.Reset(1, 2);
        Ch1.Load("Stealth");
        Host.StepSeconds(3.2f);
        Assert.Equal(315, Ch1.Find<ChangeHourBehaviour>().transform.Find("ClockHand").localEulerAngles.z, 0);
        Ch1.Play();
        Assert.Equal(315, Ch1.Find<StealthUIManager>().transform.Find("ClockAndKeys/ClockHand").localEulerAngles.z, 0);
        Assert.Equal(1, Ch1.Find<RoomController>().currentDayTime);
        Assert.NotNull(GameObject.Find("Francoise"));
    }

    [Fact]
    public void TheFinalDoorLeadsToTheNextMinigameAndLeavingItReturnsToTheSavedHouse()
    {
        Ch1.Latin();
        Assert.Equal(3, Level1Manager.playerProcess);

        Host.Press(KeyCode.Escape);
        Assert.True(Ch1.Loads("Stealth"));
        Host.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("LevelCap1"));
        Assert.Equal(3, PlayerPrefs.GetInt("ProcessCap1"));
    }

    [Fact]
    public void AfterTheThirdMinigameThePianoComesAndLevelFourEndsTheChapter()
    {
        Ch1.House(1, 3);
        // Process 3's final door, by the piano, first sends Jeanne to sit at it.
        Ch1.Cross("Door4");
        Ch1.Click(Ch1.Named<DoorBehaviour>("FinalDoor3"));
        Assert.True(Ch1.Loads("Piano"));
        Assert.Equal(0, Level1Manager.playerProcess);

        // Back from level 4's Fencing Jeanne faints and wakes in her room, whose window ends the chapter. The fall's
        // cinematic has its audio track heard with the music on.
        Ch1.House(4, 1);
        Assert.True(Ch1.Loads("Ending1"));
        Host.Step();
        Assert.False(Ch1.Find<PlayableAudioTrack>().GetComponent<AudioSource>().mute);
        Assert.True(Ch1.Loads("Stealth"));
        Ch1.Play();
        Ch1.Click(Ch1.Named<DoorBehaviour>("FinalDoor4"));
        Assert.True(Ch1.Loads("Ending2"));
        new SaveManager().LoadProgress(1);
        Assert.Equal(2, Constants.chapterprogress);
    }

    [Fact]
    public void ContinueResumesTheHouseAtTheSavedLevelProcessAndKeys()
    {
        Ch1.Reset(1, 0);
        PlayerPrefs.SetInt("ChapterProcess", 1);
        // The save a Piano leaves: the next level's first minigame.
        new SaveManager().SavePlayerAdvanceChapter1(2, 0);
        new SaveManager().SaveKeysChapter1(new[] { 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
        Ch1.Load("Main");
        Program.Press("continue");
        Assert.True(Ch1.Loads("Stealth"));
        Host.Step();
        Assert.Equal((2, 0), (Level1Manager.playerLevel, Level1Manager.playerProcess));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelCap1"));
        Assert.Equal(1, Ch1.Find<PlayerStealthKeys>().GetIfPlayerHaveKey(1));
    }

    [Fact]
    public void PauseStopsTimeUntilResumedAndBackToMainLoadsTheMenu()
    {
        Ch1.House(2, 0);
        Click(GameObject.Find("Pause").GetComponent<Button>());
        Assert.Equal(0, Time.timeScale);
        Click(Ch1.Find<PauseScreen>().GetPauseButtons(false));
        Assert.Equal(1, Time.timeScale);
        Click(GameObject.Find("Pause").GetComponent<Button>());
        Click(Ch1.Find<PauseScreen>().GetPauseButtons(true));
        Assert.True(Ch1.Loads("Main"));
    }

    // Level 2's Latin, reached from the house: D_MIN_S, T_RR_ and S_LV_, whose missing letters are the sheet's first two
    // tiles. Wave 1's wrong word counts once; a tile dropped on a taken blank sends the other home and each drop reports
    // once, so the third wave ends the game.
    [Fact]
    public void LatinWavesJudgeEachWordOnceAndScoreWithStars()
    {
        Ch1.Latin();
        LatinDropController[] board = Ch1.Find<BoardManager>().GetComponentsInChildren<LatinDropController>(true);
        LatinDragController[] tiles = Ch1.Find<LatinPaperManager>().GetComponentsInChildren<LatinDragController>(true);
        Collide("OnCollision2D", () => tiles, c => c.GetComponent<LatinDropController>());
        // The mouse over the tile, dragged to the blank.
        void Put(int tile, int blank) => Drag(tiles[tile].transform.parent, board[blank].transform.position);

        Host.StepSeconds(5.2f);
        Put(1, 1);
        Put(0, 5);      // DUMINOS: wrong
        Put(1, 5);      // U over O, which goes home
        Put(0, 1);      // DOMINUS
        Host.StepSeconds(3.2f);
        Put(0, 1);
        Put(1, 4);      // TERRA
        Assert.Null(Ch1.Find<UIScore>());
        Host.StepSeconds(3.2f);
        Put(0, 1);
        Put(1, 4);      // SILVA
        Host.StepSeconds(2);
        Assert.Equal("500", Ch1.Score());
        Assert.Equal(2, Ch1.Stars());
    }

    // Level 1's bout: A1, D2, A3, D1; the first move is Movement1 and the fourth's hit ends it. Each answer is the lit
    // arrow's button.
    [Fact]
    public void FencingAnswersInTimeWinWithThreeStars()
    {
        Ch1.Reset(1, 0);
        Ch1.Load("Fencing");
        Transform audet = Ch1.Find<FencingOponentController>().transform.Find("Rig");
        Transform jeanne = Ch1.Find<FencingPlayerController>().transform.Find("Rig");
        Host.StepSeconds(2.1f);
        foreach (string move in new[] { "A1", "D2", "A3", "D1" })
        {
            Send(audet, "OnReadyForAction");
            Assert.True(GameObject.Find((move[0] == 'A' ? "Defence" : "Attack") + "Marker" + move[1]).activeSelf);
            Host.StepSeconds(move[0] == 'A' ? 2.6f : 2.3f);
            Click(GameObject.Find((move[0] == 'A' ? "Defence" : "Attack") + move[1]).GetComponent<Button>());
            Host.StepSeconds(0.4f);
            Send(jeanne, "OnShockSword");
            // On her attack Audet's parrying sword meets hers.
            if (move[0] == 'D') Send(audet, "OnShockSword");
            Send(audet, "OnCompleteAnimation", move);
            Host.StepSeconds(0.5f);
        }
        Send(jeanne, "OnCompleteAnimation", "Attack");
        Host.StepSeconds(4);
        Assert.Equal("300", Ch1.Score());
        Assert.Equal(3, Ch1.Stars());
    }

    // Level 4's bout is against the dummy, whose six moves, D1 D2 D3 D1 D2 D3, follow each other by themselves: a miss on
    // the fifth still brings the sixth, and its hit ends the bout.
    [Fact]
    public void FencingTheDummyGoesOnPastAMissedMoveToItsLastHit()
    {
        Ch1.Reset(4, 0);
        Ch1.Load("Fencing");
        FencingGameManager game = Ch1.Find<FencingGameManager>();
        Transform jeanne = Ch1.Find<FencingPlayerController>().transform.Find("Rig");
        for (int move = 1; move <= 6; move++)
        {
            Assert.True(Until(() => Get<int>(game, "currentFightSecuence") == move));
            if (move == 5) continue;
            Host.StepSeconds(1.35f);
            Click(GameObject.Find("Attack" + ((move - 1) % 3 + 1)).GetComponent<Button>());
            Host.StepSeconds(0.4f);
            Send(jeanne, "OnShockSword");
        }
        Send(jeanne, "OnCompleteAnimation", "Attack");
        Host.StepSeconds(4);
        Assert.Equal("300", Ch1.Score());
    }

    [Fact]
    public void ThreeFencingMissesLose()
    {
        Ch1.Reset(1, 0);
        Ch1.Load("Fencing");
        Transform audet = Ch1.Find<FencingOponentController>().transform.Find("Rig");
        Host.StepSeconds(2.1f);
        for (int miss = 0; miss < 3; miss++)
        {
            Assert.Null(Ch1.Find<UIScore>());
            Send(audet, "OnReadyForAction");
            Host.StepSeconds(3.5f);
            Send(audet, "OnCompleteAnimation", "A1");
            Send(audet, "OnCompleteAnimation", "IdleUncorrect");
        }
        Host.StepSeconds(2);
        Assert.Equal("0", Ch1.Score());
        Assert.Equal(0, Ch1.Stars());
    }

    // One mistake in three waves gives 500 and two stars, as in Latin; leaving raises the level.
    [Fact]
    public void PianoRepeatsMelodiesScoresStarsAndRaisesTheLevel()
    {
        Ch1.Reset(1, 0);
        Ch1.Load("Piano");
        Transform keys = Ch1.Find<KeyManager>().transform;
        Host.StepSeconds(2);
        foreach (int[] answer in new[] { new[] { 0, 2, 4 }, new[] { 4, 2, 1 }, new[] { 4, 2, 0 }, new[] { 0, 4, 7 } })
        {
            Host.StepSeconds(3.5f);
            foreach (int key in answer) Click(keys.GetChild(key));
        }
        Host.StepSeconds(2);
        Assert.Equal("500", Ch1.Score());
        Assert.Equal(2, Ch1.Stars());

        Click(Ch1.Find<UIScore>().GetButtons(false));
        Assert.True(Ch1.Loads("Stealth"));
        Host.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("LevelCap1"));
        Assert.Equal(0, PlayerPrefs.GetInt("ProcessCap1"));
    }

    // Level 4 after Fencing initializes the rooms again a second after the start; after her fall Jeanne walks out of
    // her room.
    [Fact]
    public void EnteringARoomIsReportedOnceThoughTheRoomsAreInitializedTwice()
    {
        Ch1.House(4, 1, fallen: true);
        int entries = 0;
        Ch1.Find<RoomManager>().EnterRoom += (room, first, place) => entries++;
        Ch1.Cross("Door38");
        Assert.Equal(1, entries);
    }
}
