using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

public class Chapter3Tests : LogChecked
{
    // Plays chapter 3's scenes as the start program registers them, and does what the engine does for them: the
    // trigger messages of Jeanne's and the runner's horse's colliders where they meet others, the horses' jumps and
    // falls and their boxes' meetings with the obstacles, and the player's clicks.
    static class Chapter3
    {
        public static void Load(string scene, params (string key, int value)[] saves)
        {
            Fresh();
            Collide("OnTrigger", () => Object.FindObjectsOfType<PlayerAgentMovement>().Concat<Component>(Object.FindObjectsOfType<HorsePlayerController>()));
            Gravity(() => Object.FindObjectsOfType<HorsePlayerController>());
            Constants.IsAudioActive = Constants.IsMusicActive = Constants.IsTutorialsActive = true;
            foreach ((string key, int value) in saves) PlayerPrefs.SetInt(key, value);
            Program.Register();
            SceneManager.LoadScene(scene);
            Host.Step();
        }

        public static bool Loads(string scene, float seconds = 15) => Until(() => SceneManager.GetActiveScene().name == scene, seconds);

        public static T One<T>() where T : Object => Object.FindObjectOfType<T>();

        public static float Distance(Component a, Component b) => Vector2.Distance(a.transform.position, b.transform.position);

        // The runner's horse, and the force its obstacle asks for as the screen shows it.
        public static HorsePlayerController Horse => Get<HorsePlayerController>(One<RunnerGameManager>(), "player");

        public static int Force => Array.FindIndex(Get<GameObject[]>(One<HorseUIManager>(), "forceIndicators"), i => i.activeSelf);

        public static bool Ridden() => Until(() => Horse.gameObject.activeSelf && One<HorseObstaculesManager>().transform.childCount > 0, 20);

        // Once the horse's jump bar shows the next obstacle near, and time slows, holds the jump button until the
        // charge (100 a second, in slowed time up to 300) reaches the force's target (310, 345, 376) plus the miss.
        // Answers how far the obstacle was when its bar began to fill.
        public static float Jump(float miss = 0)
        {
            Slider bar = Get<Slider>(Horse, "jumpSlider");
            Assert.True(Until(() => bar.value <= 250, 10) && Until(() => bar.value > 250, 10));
            float near = Distance(Horse, Get<GameObject>(Horse, "currentObstacule").transform);
            float target = new[] { 310, 345, 376 }[Force] + miss, slow = Math.Min(target, 300) - 250;
            Click(TestKit.Find<EventTrigger>("JumpButton"), slow / 100 / Time.timeScale + (target - 250 - slow) / 100);
            return near;
        }

        public static Convent_Manager Convent => One<Convent_Manager>();

        public static PlayerAgentMovement Jeanne => Get<PlayerAgentMovement>(Convent, "playerMove");

        public static Work_Info[] Cards => Get<Works_Manager>(Convent, "works_Manager").GetComponentsInChildren<Work_Info>(true);

        public static float Amount(string bar) => Get<float>(Convent, "amount" + bar);

        // Clicks a chore's pop-up, lets Jeanne walk into its trigger and waits for the chore's animation to end.
        public static void Chore(string spot)
        {
            Works_Interactable work = TestKit.Find<Works_Interactable>(spot);
            Click(work.transform.Find("UI/PopUp"));
            Player_Works works = Jeanne.GetComponent<Player_Works>();
            Assert.Same(work, works.CurrentWork);
            Assert.True(Until(() => works.CurrentWork == null, 25));
        }

        // Clicks doors, which Jeanne reaches and crosses one after another.
        public static void Cross(params int[] ids)
        {
            foreach (int id in ids)
            {
                DoorBehaviour door = Get<DoorManager>(Convent, "doorManager").GetCustomDoor(id);
                Click(door);
                Assert.True(Until(() => Distance(Jeanne, door.doorToGo) < 0.1f, 30));
                Assert.True(Until(() => Jeanne.canMove, 5));
            }
        }

        // The day's first part, once the wake-up has given the input back and Jeanne stands where the day starts.
        public static void Morning()
        {
            Assert.True(Until(() => Cards.Any(c => c.InUse), 15));
            Host.StepSeconds(5.2f);
        }
    }

    [Fact]
    public void Chapter1HorseJumpIsGradedAgainstEachObstacleAndAMistimedOneFalls()
    {
        Level1Manager.playerLevel = 2;
        Level1Manager.playerProcess = 2;
        Chapter3.Load("Horse");
        Assert.True(Chapter3.Ridden());
        HorsePlayerController horse = Chapter3.Horse;
        GameObject[] signals = Get<GameObject[]>(horse, "correctSignals");
        // Level 2 starts with an obstacle of type 1: its own bar shows, not the next one's.
        Assert.Equal(new[] { true, false, false }, Get<Image[]>(horse, "jumpIndicators").Select(i => i.gameObject.activeSelf));

        // Each jump charged to its obstacle's force clears it and shows the good signal; the third is let go far too
        // soon, and the horse, landed before its obstacle comes, falls on it.
        // Each bar begins to fill as its obstacle (of types 1, 2, 3, 2) comes within its type's reach (6.5, 9, 13), or,
        // farther, as soon as the obstacle before is graded, a second after it came 3 away, which leaves the next 12 away.
        for (int i = 0; i < 4; i++)
        {
            float reach = new[] { 6.5f, 9, 13, 9 }[i];
            Assert.InRange(Chapter3.Jump(i == 2 ? -100 : 0), Math.Min(reach, 12) - 0.5f, reach);
            Assert.True(horse.GetComponentInChildren<Animator>().GetBool("Jump"));
            Assert.True(Until(() => signals[i == 2 ? 0 : 1].activeSelf, 5));
            Assert.False(signals[i == 2 ? 1 : 0].activeSelf);
        }

        // The fall costs a hundred of the score; the score's exit goes back to the house through chapter 1's loading,
        // which saves the level with the minigame that follows the horse.
        Assert.True(Until(() => Chapter3.One<UIScore>() != null, 40));
        Assert.Equal("500", TestKit.Find<Text>("Score").text);
        Click(Chapter3.One<UIScore>().GetButtons(false));
        Assert.True(Chapter3.Loads("Stealth"));
        Host.Step();
        Assert.Equal((2, 2), (PlayerPrefs.GetInt("LevelCap1"), PlayerPrefs.GetInt("ProcessCap1")));
    }

    [Fact]
    public void PursuitHitRestartsTheRunAndClearingEveryObstacleSavesTheRunnerStage()
    {
        Chapter3.Load("HorseGameplay");
        Assert.True(Chapter3.Ridden());
        RunnerGameManager first = Chapter3.One<RunnerGameManager>();
        // The horse runs into the first obstacle without jumping, and their boxes meet; the next run's horse jumps
        // each obstacle at its force and clears it.
        Assert.True(Until(() => Chapter3.One<RunnerGameManager>() != first, 10));

        Assert.True(Chapter3.Ridden());
        int obstacles = Chapter3.One<HorseObstaculesManager>().transform.childCount;
        for (int i = 0; i < obstacles; i++)
        {
            Chapter3.Jump();
            Assert.True(Chapter3.Horse.GetComponent<Rigidbody2D>().velocity.y > 0);
        }
        Assert.True(Chapter3.Loads("RunnerGameplay", 30));
        Assert.Equal(2, PlayerPrefs.GetInt("Chapter3Process"));
    }

    [Fact]
    public void RunnerDodgesEachObstacleOnItsOwnTapsBetweenItsCinematicsAndItsEndSavesTheConventStage()
    {
        Chapter3.Load("RunnerGameplay");
        PlayableDirector intro = Get<PlayableDirector>(Chapter3.One<RunnerTimelineManager>(), "timelineIntroDirector");
        Assert.True(Until(() => intro.state == PlayState.Playing, 5));
        Assert.False(Chapter3.Horse.gameObject.activeSelf);
        Assert.True(Chapter3.Ridden());
        Assert.False(intro.gameObject.activeSelf);

        // Each obstacle asks for the taps registered for its force (3, 4, 5), tapped while the button shakes: one
        // fewer leaves the horse in its way, the last one makes it dodge.
        HorsePlayerController horse = Chapter3.Horse;
        Button tap = TestKit.Find<Button>("TapButton");
        int obstacles = Chapter3.One<HorseObstaculesManager>().transform.childCount;
        for (int i = 0; i < obstacles; i++)
        {
            Assert.True(Until(() => !horse.GetComponentInChildren<Animator>().GetBool("Dodge") && tap.image.sprite.name == "ButtonPressed", 10));
            for (int taps = 3 + Chapter3.Force; taps > 1; taps--) Click(tap);
            Assert.True(horse.GetComponent<Collider>().enabled);
            Click(tap);
            Assert.False(horse.GetComponent<Collider>().enabled);
            Assert.True(horse.GetComponentInChildren<Animator>().GetBool("Dodge"));
        }
        PlayableDirector final = Get<PlayableDirector>(Chapter3.One<RunnerTimelineManager>(), "timelineFinalDirector");
        Assert.True(Until(() => final.state == PlayState.Playing, 10));
        Assert.False(horse.gameObject.activeSelf);
        Assert.True(Chapter3.Loads("C3_2", 30));
        Assert.Equal(3, PlayerPrefs.GetInt("Chapter3Process"));
        Assert.True(Chapter3.Loads("Convent"));
    }

    [Fact]
    public void RunnerHitByAnObstacleTappedTooLittleRestarts()
    {
        Chapter3.Load("RunnerGameplay");
        Assert.True(Chapter3.Ridden());
        RunnerGameManager first = Chapter3.One<RunnerGameManager>();
        Button tap = TestKit.Find<Button>("TapButton");
        Assert.True(Until(() => tap.image.sprite.name == "ButtonPressed", 10));
        Click(tap);
        Click(tap);
        Host.StepSeconds(1);
        Assert.True(Chapter3.Horse.GetComponent<Collider>().enabled);
        Assert.True(Until(() => Chapter3.One<RunnerGameManager>() != first, 10));
    }

    [Fact]
    public void ConventChoresAreJudgedOnTheCardsIntoSpiritualityAndHealth()
    {
        Chapter3.Load("Convent", ("Chapter3Day", 6));
        Chapter3.Morning();
        Assert.Equal(6, PlayerPrefs.GetInt("Chapter3Day"));
        // The cards ask for two pails, a wash and a prayer; the wash is in the hallway, the chapel beyond it.
        Assert.Equal(3, Chapter3.Cards.Count(c => c.InUse));
        Chapter3.Cross(8);
        Chapter3.Chore("Laundry");
        Chapter3.Cross(1);
        Chapter3.Chore("Chapel");
        Assert.Equal(new[] { false, true, true }, Chapter3.Cards.Take(3).Select(c => c.isDone));
        // With the pails' card not done, the morning keeps its time: nothing is judged yet.
        Host.StepSeconds(3);
        Assert.Equal(34f, Chapter3.Amount("Spirituality"));

        // At the end of the morning the cards are judged half a second apart: the pails' card costs twice its health,
        // the wash and the prayer give their spirituality, which reaches the convent's target and the bar shows it. The
        // stage is saved and the next scene follows.
        Assert.True(Until(() => Chapter3.Amount("Spirituality") == 40f, 40));
        Assert.Equal(14f, Chapter3.Amount("Health"));
        Host.StepSeconds(1.2f);
        Assert.Equal(40f, Get<Slider>(Chapter3.One<Hud_View>(), "spiritSlider").value);
        Assert.True(Chapter3.Loads("C3_3"));
        Assert.Equal(4, PlayerPrefs.GetInt("Chapter3Process"));
    }

    [Fact]
    public void AReusedCardAsksOnlyForItsOwnItemsAndFinishingEveryCardEndsThePart()
    {
        Chapter3.Load("Convent", ("Chapter3Day", 1));
        // The morning's card of two pails is left undone while Jeanne goes to the patio; it is judged at the
        // morning's end.
        Chapter3.Morning();
        Chapter3.Cross(8, 2, 11, 5);
        Assert.True(Until(() => Get<DayTimes>(Chapter3.Convent, "timeDay") == DayTimes.Sunset, 60));
        Assert.Equal(14f, Chapter3.Amount("Health"));

        // The midday's card of one pail takes the first card again.
        Assert.True(Until(() => Chapter3.Cards[0].InUse, 5));
        Chapter3.Chore("Well");
        Chapter3.Cross(13, 6);
        Chapter3.Chore("NunBasket");
        Assert.True(Chapter3.Cards[0].isDone);
        // Every card is done: the clock runs out at once, long before the midday's 20 seconds.
        Assert.True(Until(() => Chapter3.Amount("Spirituality") == 11f, 1.5f));
    }

    [Fact]
    public void HealthAtZeroEndsAtGameOverAndContinueResumesTheSavedDay()
    {
        Chapter3.Load("Convent", ("ChapterProcess", 3), ("Chapter3Process", 3), ("Chapter3Day", 4));
        // Nothing is done: the morning's pails and wash cost 6 and 4 health, judged half a second apart, and the bar
        // shows the last; midday, sunset and night cost 4 each.
        Assert.True(Until(() => Chapter3.Amount("Health") == 10f, 60));
        Host.StepSeconds(1.2f);
        Assert.Equal(10f, Get<Slider>(Chapter3.One<Hud_View>(), "healhtBar").value);
        Assert.True(Chapter3.Loads("GameOver", 90));
        Assert.True(Chapter3.Loads("Main"));
        Host.Step();
        Program.Press("continue");
        Assert.True(Chapter3.Loads("Convent"));
        Host.Step();
        Assert.Equal((4, 24f, 20f), (Get<int>(Chapter3.Convent, "actualDay"), Chapter3.Amount("Spirituality"), Chapter3.Amount("Health")));
    }

    [Fact]
    public void ConventFloorWalksJeanneAndPauseHoldsTheDayUntilResumedAndLeavesForTheMenu()
    {
        Chapter3.Load("Convent", ("Chapter3Day", 1));
        Chapter3.Morning();
        Click(new Vector3(-4, 0, -3));
        Assert.True(Until(() => Chapter3.Jeanne.transform.position.x < -3.5f, 5));
        Button pause = TestKit.Find<Button>("Pause");
        Click(pause);
        Assert.Equal(0, Time.timeScale);
        Click(Chapter3.One<PauseScreen>().GetPauseButtons(false));
        Assert.Equal(1, Time.timeScale);
        Click(pause);
        Click(Chapter3.One<PauseScreen>().GetPauseButtons(true));
        Assert.True(Chapter3.Loads("Main"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ConventTutorialLeadsTheFirstDayThroughItsDoorsToThePailAndTheNun()
    {
        Chapter3.Load("Convent");
        Chapter3.Morning();
        Canvas frame = Get<Canvas>(Chapter3.One<Hud_View>(), "tutorialCanvas");
        Assert.True(frame.enabled);
        DoorManager doors = Get<DoorManager>(Chapter3.Convent, "doorManager");
        Assert.Equal(new[] { 8 }, Enumerable.Range(0, 14).Where(i => !Get<bool>(doors.GetCustomDoor(i), "cannotEnter")));

        Chapter3.Cross(8, 2, 11, 5);
        Chapter3.Chore("Well");
        Chapter3.Cross(13, 6);
        Chapter3.Chore("NunBasket");

        // The tutorial ends: its frame goes, the day's clock starts and soon judges the morning's one card, the pail
        // the tutorial led to, which costs no health.
        Assert.False(frame.enabled);
        Assert.True(Until(() => Chapter3.Amount("Spirituality") == 8f, 4));
        Assert.Equal(20f, Chapter3.Amount("Health"));
    }

    [Fact]
    public void DreamPromptsHoldItsTimelinesUntilPressedAndItsEndSavesTheNextChapter()
    {
        Chapter3.Load("Yomotsu", ("ChapterProcess", 3));
        CisterDreamManager dream = Chapter3.One<CisterDreamManager>();
        PlayableDirector intro = Get<PlayableDirector>(dream, "timelineIntroDirector");
        PlayableDirector rescue = Get<PlayableDirector>(dream, "timelineFinalDirector");
        DreamUIManager ui = Chapter3.One<DreamUIManager>();
        Button[] first = Get<Canvas>(ui, "firstActionsCanvas").GetComponentsInChildren<Button>();
        Button[] second = Get<Canvas>(ui, "SecondActionsCanvas").GetComponentsInChildren<Button>();

        foreach (Button button in first)
        {
            Assert.True(Until(() => button.image.enabled, 10));
            Assert.Equal(1, first.Count(b => b.image.enabled));
            Host.StepSeconds(1);
            Assert.Equal(PlayState.Paused, intro.state);
            Click(button);
        }
        // The rescue follows with its buttons hidden until their prompts.
        Assert.True(Until(() => rescue.state == PlayState.Playing, 10));
        Assert.All(second, b => Assert.False(b.image.enabled));
        foreach (Button button in second)
        {
            Assert.True(Until(() => button.image.enabled, 10));
            Assert.Equal(PlayState.Paused, rescue.state);
            Click(button);
        }
        Assert.True(Chapter3.Loads("C3_4"));
        Assert.Equal(5, PlayerPrefs.GetInt("Chapter3Process"));
        Assert.Equal(4, PlayerPrefs.GetInt("ChapterProcess"));
    }
}
