using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

// Opens chapter 1's scenes as the start program registers them, and sends what the engine's physics and
// animation events would send, which the stand-in does not simulate.
static class Ch1
{
    // A fresh run: own PlayerPrefs file, the program's scenes (chapter 1's among them), and the chapter's statics at the given level and process.
    public static void Reset(int level, int process)
    {
        Fresh();
        Program.Register();
        Level1Manager.playerLevel = level;
        Level1Manager.playerProcess = process;
        typeof(PlayerAgentMovement).GetField("passedAway", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(PlayerStealthKeys).GetField("keysCollected", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new int[11]);
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        Constants.IsTutorialsActive = false;
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    public static bool Loads(string scene) => Host.StepUntil(() => SceneManager.GetActiveScene().name == scene, 60 * 40);

    // The house once its intro has ended and its doors are set.
    public static void House(int level, int process)
    {
        Reset(level, process);
        Load("Stealth");
        Play();
    }

    public static void Play()
    {
        Assert.True(Host.StepUntil(() => GameObject.Find("Pause") != null, 60 * 40));
        Host.StepSeconds(1.5f);
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static T Named<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static void Click(Transform button) => button.GetComponent<Button>().OnPointerClick(null);

    public static string Score() => Find<UIScore>().transform.Find("Score").GetComponent<Text>().text;

    public static int Stars() => Find<UIScore>().GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Star"));
}

public class Chapter1Tests
{
    [Fact]
    public void ALockedDoorOpensOnlyWithTheKeyFoundBySearchingFurniture()
    {
        Ch1.House(2, 0);
        PlayerAgentMovement jeanne = Ch1.Find<PlayerAgentMovement>();
        DoorBehaviour door = Ch1.Named<DoorBehaviour>("Door3");
        jeanne.Movement(door.transform.position);
        Assert.True(Host.StepUntil(() => jeanne.transform.position == door.transform.position, 60 * 20));
        jeanne.MoveTowards(door.transform, door);
        Touch(jeanne, door);
        Host.StepSeconds(4);
        Assert.Equal(door.transform.position, jeanne.transform.position);
        Touch(jeanne, door, "OnTriggerExit");

        SearchPlace furniture = Ch1.Named<SearchPlace>("musicFurniture");
        jeanne.WarpNewPosition(furniture.transform.position);
        jeanne.MoveTowards(furniture.transform, null, furniture);
        Touch(jeanne, furniture.GetComponentInChildren<NearObjectTrigger>());
        Touch(jeanne, furniture, "OnTriggerStay");
        Host.StepSeconds(2.5f);
        Assert.Equal(1, jeanne.GetComponent<PlayerStealthKeys>().GetIfPlayerHaveKey(1));
        Assert.Equal("1", Ch1.Find<StealthUIManager>().GetComponentsInChildren<Image>().First(i => i.transform.parent.name == "Keys").name);

        jeanne.WarpNewPosition(door.transform.position);
        jeanne.MoveTowards(door.transform, door);
        Touch(jeanne, door);
        Host.StepSeconds(4);
        Assert.Equal(door.doorToGo.position, jeanne.transform.position);
    }

    [Fact]
    public void AGuardSendsTheSeenPlayerBackButNotWhileSheHides()
    {
        Ch1.House(2, 0);
        PlayerAgentMovement jeanne = Ch1.Find<PlayerAgentMovement>();
        // Level 2's own hiding place, in the guard's sight when left.
        Transform wardrobe = GameObject.Find("HidePlaces").transform.GetChild(0);
        Assert.Equal(34f, wardrobe.position.x);
        jeanne.WarpNewPosition(wardrobe.position);
        Touch(jeanne, wardrobe, "OnTriggerStay");
        Host.StepSeconds(2);
        Assert.True(jeanne.canMove);

        Touch(jeanne, wardrobe, "OnTriggerExit");
        Host.StepSeconds(2);
        Assert.Equal(new Vector3(0, -1, -1), jeanne.transform.position);
        Assert.False(jeanne.canMove);
        Host.StepSeconds(8);
        Assert.True(jeanne.canMove);
    }

    [Fact]
    public void TheBrotherLeadsThroughADoorAndWaitsWithTheKeyInTheNextRoom()
    {
        Ch1.House(2, 0);
        PlayerAgentMovement jeanne = Ch1.Find<PlayerAgentMovement>();
        BrotherController audet = Ch1.Find<BrotherController>();
        bool left = false;
        audet.LeftRoom += () => left = true;
        jeanne.Movement(new Vector3(2, -1, -1));
        Assert.True(Host.StepUntil(() => left, 60 * 15));

        Touch(jeanne, GameObject.Find("Level_Kitchen").GetComponentInChildren<RoomController>());
        Host.Step();
        Assert.Equal(new Vector3(25, -20, -1), audet.transform.position);
        jeanne.WarpNewPosition(new Vector3(24, -20, -1));
        Assert.True(Host.StepUntil(() => audet.myCurrentState == BrotherController.States.KeyTime, 60 * 15));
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
        Ch1.House(2, 0);
        Touch(Ch1.Find<PlayerAgentMovement>(), Ch1.Named<DoorBehaviour>("FinalDoor0"));
        Assert.True(Ch1.Loads("Fencing"));
        Assert.Equal(1, Level1Manager.playerProcess);

        Host.Press(KeyCode.Escape);
        Assert.True(Ch1.Loads("Stealth"));
        Host.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("LevelCap1"));
        Assert.Equal(1, PlayerPrefs.GetInt("ProcessCap1"));
    }

    [Fact]
    public void AfterTheThirdMinigameThePianoComesAndLevelFourEndsTheChapter()
    {
        Ch1.House(1, 3);
        // Process 3's final door first sends Jeanne to sit at the piano.
        Touch(Ch1.Find<PlayerAgentMovement>(), Ch1.Named<DoorBehaviour>("FinalDoor3"));
        Assert.True(Ch1.Loads("Piano"));
        Assert.Equal(0, Level1Manager.playerProcess);

        // Back from level 4's Fencing Jeanne faints; once recovered, the final door ends the chapter.
        Ch1.House(4, 1);
        Assert.True(Ch1.Loads("Ending1"));
        Ch1.Load("Stealth");
        Ch1.Play();
        Touch(Ch1.Find<PlayerAgentMovement>(), Ch1.Named<DoorBehaviour>("FinalDoor4"));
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
        Ch1.Click(GameObject.Find("Pause").transform);
        Assert.Equal(0, Time.timeScale);
        Ch1.Click(Ch1.Find<PauseScreen>().GetPauseButtons(false).transform);
        Assert.Equal(1, Time.timeScale);
        Host.Step();
        Ch1.Click(GameObject.Find("Pause").transform);
        Ch1.Click(Ch1.Find<PauseScreen>().GetPauseButtons(true).transform);
        Assert.True(Ch1.Loads("Main"));
    }

    // Wave 2's wrong letter counts once, and its right one moves on to wave 3 only (each drop reports once).
    [Fact]
    public void LatinWavesJudgeEachWordOnceAndScoreWithStars()
    {
        Ch1.Reset(1, 2);
        Ch1.Load("Latin");
        LatinDropController[] board = Ch1.Find<BoardManager>().GetComponentsInChildren<LatinDropController>(true);
        LatinDragController[] tiles = Ch1.Find<LatinPaperManager>().GetComponentsInChildren<LatinDragController>(true);
        void Put(int blank, int tile)
        {
            tiles[tile].BeginDrag();
            tiles[tile].Drag();
            Send(board[blank], "OnCollisionStay2D", new Collision2D { collider = tiles[tile].GetComponent<Collider2D>() });
            tiles[tile].Drop();
            Send(board[blank], "OnCollisionStay2D", new Collision2D { collider = tiles[tile].GetComponent<Collider2D>() });
            Host.Step(2);
        }
        void Leave(int blank, int tile) => Send(board[blank], "OnCollisionExit2D", new Collision2D { collider = tiles[tile].GetComponent<Collider2D>() });

        Host.StepSeconds(5.2f);
        Put(1, 0);      // R_SA with O
        Leave(1, 0);
        Host.StepSeconds(3.2f);
        Put(3, 1);      // AQU_ with O: wrong
        Put(3, 0);      // then with A
        Leave(3, 1);
        Leave(3, 0);
        Assert.Null(Ch1.Find<UIScore>());
        Host.StepSeconds(3.2f);
        Put(3, 0);      // PUE_LA with L
        Host.StepSeconds(2);
        Assert.Equal("500", Ch1.Score());
        Assert.Equal(2, Ch1.Stars());
    }

    // Level 1's bout: A1, D2, A3, D1; the first move is Movement1 and the fourth's hit ends it.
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
            Ch1.Click(GameObject.Find((move[0] == 'A' ? "Defence" : "Attack") + move[1]).transform);
            Host.StepSeconds(0.4f);
            Send(jeanne, "OnShockSword");
            Send(audet, "OnCompleteAnimation", move);
            Host.StepSeconds(0.5f);
        }
        Send(jeanne, "OnCompleteAnimation", "Attack");
        Host.StepSeconds(4);
        Assert.Equal("300", Ch1.Score());
        Assert.Equal(3, Ch1.Stars());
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
            foreach (int key in answer) Ch1.Click(keys.GetChild(key));
        }
        Host.StepSeconds(2);
        Assert.Equal("500", Ch1.Score());
        Assert.Equal(2, Ch1.Stars());

        Ch1.Click(Ch1.Find<UIScore>().GetButtons(false).transform);
        Assert.True(Ch1.Loads("Stealth"));
        Host.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("LevelCap1"));
        Assert.Equal(0, PlayerPrefs.GetInt("ProcessCap1"));
    }

    [Fact]
    public void APlayableAudioTrackIsHeardOnlyWithAudioAndMusicOn()
    {
        Ch1.Reset(1, 0);
        AudioSource heard = Host.Build(() => new GameObject("Track", typeof(AudioSource), typeof(PlayableAudioTrack))).GetComponent<AudioSource>();
        Host.Step();
        Constants.IsMusicActive = false;
        AudioSource muted = Host.Build(() => new GameObject("Track", typeof(AudioSource), typeof(PlayableAudioTrack))).GetComponent<AudioSource>();
        Host.Step();
        Assert.False(heard.mute);
        Assert.True(muted.mute);
    }

    // Level 4 after Fencing initializes the rooms again a second after the start.
    [Fact]
    public void EnteringARoomIsReportedOnceThoughTheRoomsAreInitializedTwice()
    {
        Ch1.House(4, 1);
        RoomManager rooms = Ch1.Find<RoomManager>();
        int entries = 0;
        rooms.EnterRoom += (room, first, place) => entries++;
        Touch(Ch1.Find<PlayerAgentMovement>(), rooms.GetComponentInChildren<RoomController>());
        Assert.Equal(1, entries);
    }

    [Fact]
    public void NewGameStartsChapterOneAgainFromItsFirstLevel()
    {
        Ch1.Reset(3, 2);
        PlayerPrefs.SetInt("ChapterProcess", 1);
        Ch1.Load("Main");
        Program.Press("play");
        Assert.Equal((1, 0), (Level1Manager.playerLevel, Level1Manager.playerProcess));
    }
}
