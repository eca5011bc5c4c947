using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

public class Chapter3Tests
{
    // Plays chapter 3's scenes as the start program registers them, and does what the engine does for them: the
    // trigger messages of the colliders that meet, and the player's clicks and presses.
    static class Chapter3
    {
        public static void Load(string scene, params (string key, int value)[] saves)
        {
            Fresh();
            Constants.IsAudioActive = Constants.IsMusicActive = Constants.IsTutorialsActive = true;
            foreach ((string key, int value) in saves) PlayerPrefs.SetInt(key, value);
            Program.Register();
            SceneManager.LoadScene(scene);
            Host.Step();
        }

        public static bool Loads(string scene, float seconds = 15) => Host.StepUntil(() => SceneManager.GetActiveScene().name == scene, (int)(seconds * 60));

        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        public static float Distance(Component a, Component b) => Vector2.Distance(a.transform.position, b.transform.position);

        // The runner's horse and the obstacle it faces next.
        public static HorsePlayerController Horse => Get<HorsePlayerController>(Find<RunnerGameManager>(), "player");

        public static Transform Obstacle(int i) => Find<HorseObstaculesManager>().transform.GetChild(i);

        public static bool Ridden() => Host.StepUntil(() => Horse.gameObject.activeSelf && Find<HorseObstaculesManager>().transform.childCount > 0, 1200);

        // Holds the jump button when the obstacle is near and lets it go at the given impulse.
        public static void Jump(Transform obstacle, float impulse)
        {
            HorsePlayerController horse = Horse;
            Host.StepUntil(() => Distance(horse, obstacle) <= 6.5f);
            horse.OnPressjumpButton();
            Host.StepUntil(() => horse.impulse >= impulse);
            horse.OnUnpressjumpButton();
        }

        // Taps the runner's button in the obstacle's window; when the obstacle reaches the horse with its collider
        // still on, they collide.
        public static void RunPast(Transform obstacle, int taps)
        {
            HorsePlayerController horse = Horse;
            Host.StepUntil(() => Get<bool>(horse, "timeToPress"));
            for (int i = 0; i < taps; i++)
            {
                Get<Image>(horse, "buttonImage").GetComponent<Button>().OnPointerClick(null);
                Host.Step();
            }
            Host.StepUntil(() => Distance(horse, obstacle) <= 1);
            if (horse.GetComponent<BoxCollider>().enabled) Send(horse, "OnTriggerEnter", obstacle.GetComponent<Collider>());
        }

        public static Convent_Manager Convent => Find<Convent_Manager>();

        public static PlayerAgentMovement Jeanne => Get<PlayerAgentMovement>(Convent, "playerMove");

        public static Work_Info[] Cards => Get<Works_Manager>(Convent, "works_Manager").GetComponentsInChildren<Work_Info>(true);

        // Presses a chore's pop-up, lets Jeanne walk there and waits for the chore's animation to end.
        public static void Chore(string spot)
        {
            Works_Interactable work = GameObject.Find(spot).GetComponent<Works_Interactable>();
            PlayerAgentMovement jeanne = Jeanne;
            Get<MouseInputManager>(Convent, "inputManager").PressingElement(work.transform.Find("UI/PopUp"));
            Assert.True(Host.StepUntil(() => Distance(jeanne, work) < 0.1f, 1200));
            Send(work, "OnTriggerEnter", jeanne.GetComponent<Collider>());
            Assert.True(Host.StepUntil(() => jeanne.GetComponent<Player_Works>().CurrentWork == null, 300));
            Send(work, "OnTriggerExit", jeanne.GetComponent<Collider>());
        }

        // Clicks an open door, which Jeanne reaches, and waits until she is through.
        public static void Cross(int id)
        {
            DoorManager doors = Get<DoorManager>(Convent, "doorManager");
            DoorBehaviour door = doors.GetCustomDoor(id);
            Assert.False(Get<bool>(door, "cannotEnter"));
            bool crossed = false;
            doors.CrossDoor += d => crossed = true;
            Jeanne.WarpNewPosition(door.transform.position);
            Jeanne.MoveTowards(door.transform, door);
            Send(Jeanne, "OnTriggerEnter", door.GetComponent<Collider>());
            Send(door, "OnTriggerEnter", Jeanne.GetComponent<Collider>());
            Assert.True(Host.StepUntil(() => crossed, 600));
            Send(door, "OnTriggerExit", Jeanne.GetComponent<Collider>());
            Host.StepUntil(() => Jeanne.canMove, 300);
        }
    }

    [Fact]
    public void Chapter1HorseJumpIsGradedAgainstEachObstacleAndWinningReturnsToTheHouse()
    {
        Level1Manager.playerLevel = 2;
        Level1Manager.playerProcess = 2;
        Chapter3.Load("Horse");
        Assert.True(Chapter3.Ridden());
        HorsePlayerController horse = Chapter3.Horse;
        // Level 2 starts with an obstacle of type 1: its own bar (target 310) shows, not the next one's.
        GameObject[] bars = Get<Image[]>(horse, "jumpIndicators").Select(i => i.gameObject).ToArray();
        Assert.Equal(new[] { true, false, false }, bars.Select(b => b.activeSelf));

        Chapter3.Jump(Chapter3.Obstacle(0), 305);
        Assert.True(horse.GetComponentInChildren<Animator>().GetBool("Jump"));
        GameObject good = Get<GameObject[]>(horse, "correctSignals")[1];
        Assert.True(Host.StepUntil(() => good.activeSelf, 300));

        // The other obstacles are passed too; the score's exit goes back to the house through chapter 1's loading,
        // which saves the level with the minigame that follows the horse.
        Assert.True(Host.StepUntil(() => Chapter3.Find<UIScore>() != null, 60 * 40));
        Chapter3.Find<UIScore>().GetButtons(false).onClick.Invoke();
        Assert.True(Chapter3.Loads("Stealth"));
        Host.Step();
        Assert.Equal((2, 2), (PlayerPrefs.GetInt("LevelCap1"), PlayerPrefs.GetInt("ProcessCap1")));
    }

    [Fact]
    public void PursuitHitRestartsTheRunAndClearingEveryObstacleSavesTheRunnerStage()
    {
        Chapter3.Load("HorseGameplay");
        Assert.True(Chapter3.Ridden());
        RunnerGameManager first = Chapter3.Find<RunnerGameManager>();
        // The horse runs into the first obstacle without jumping.
        Host.StepUntil(() => Chapter3.Distance(Chapter3.Horse, Chapter3.Obstacle(0)) <= 1);
        Send(Chapter3.Horse, "OnTriggerEnter2D", Chapter3.Obstacle(0).GetComponent<Collider2D>());
        Assert.True(Host.StepUntil(() => Chapter3.Find<RunnerGameManager>() != first, 600));

        Assert.True(Chapter3.Ridden());
        int obstacles = Chapter3.Find<HorseObstaculesManager>().transform.childCount;
        for (int i = 0; i < obstacles; i++)
        {
            Chapter3.Jump(Chapter3.Obstacle(i), 320);
            Assert.True(Chapter3.Horse.GetComponent<Rigidbody2D>().velocity.y > 0);
        }
        Assert.True(Chapter3.Loads("RunnerGameplay", 30));
        Assert.Equal(2, PlayerPrefs.GetInt("Chapter3Process"));
    }

    [Fact]
    public void RunnerDodgesOnlyWhenTappedEnoughInTheWindowAndAHitRestartsIt()
    {
        Chapter3.Load("RunnerGameplay");
        Assert.True(Chapter3.Ridden());
        RunnerGameManager first = Chapter3.Find<RunnerGameManager>();
        // The first obstacle asks for three taps: the third one makes the horse dodge.
        Chapter3.RunPast(Chapter3.Obstacle(0), 3);
        Assert.False(Chapter3.Horse.GetComponent<BoxCollider>().enabled);
        Assert.True(Chapter3.Horse.GetComponentInChildren<Animator>().GetBool("Dodge"));
        Assert.Same(first, Chapter3.Find<RunnerGameManager>());

        Chapter3.RunPast(Chapter3.Obstacle(1), 2);
        Assert.True(Host.StepUntil(() => Chapter3.Find<RunnerGameManager>() != first, 600));
    }

    [Fact]
    public void RunnerCinematicsLeadInAndOutAndItsEndSavesTheConventStage()
    {
        Chapter3.Load("RunnerGameplay");
        RunnerTimelineManager timelines = Chapter3.Find<RunnerTimelineManager>();
        PlayableDirector intro = Get<PlayableDirector>(timelines, "timelineIntroDirector");
        Assert.True(Host.StepUntil(() => intro.state == PlayState.Playing, 300));
        Assert.False(Chapter3.Horse.gameObject.activeSelf);
        Assert.True(Chapter3.Ridden());
        Assert.False(intro.gameObject.activeSelf);

        int obstacles = Chapter3.Find<HorseObstaculesManager>().transform.childCount;
        for (int i = 0; i < obstacles; i++) Chapter3.RunPast(Chapter3.Obstacle(i), 5);
        PlayableDirector final = Get<PlayableDirector>(timelines, "timelineFinalDirector");
        Assert.True(Host.StepUntil(() => final.state == PlayState.Playing, 600));
        Assert.False(Chapter3.Horse.gameObject.activeSelf);
        Assert.True(Chapter3.Loads("C3_2", 30));
        Assert.Equal(3, PlayerPrefs.GetInt("Chapter3Process"));
        Assert.True(Chapter3.Loads("Convent"));
    }

    [Fact]
    public void ConventChoresAreJudgedOnTheCardsIntoSpiritualityAndHealth()
    {
        Chapter3.Load("Convent", ("Chapter3Day", 6));
        Assert.True(Host.StepUntil(() => Chapter3.Cards.Any(c => c.InUse), 60 * 15));
        Assert.Equal(6, PlayerPrefs.GetInt("Chapter3Day"));
        // Five seconds into the morning Jeanne is put back where the day starts.
        Vector3 spawn = Chapter3.Jeanne.transform.position;
        Get<MouseInputManager>(Chapter3.Convent, "inputManager").PressingElement(GameObject.Find("Well").transform.Find("UI/PopUp"));
        Host.StepSeconds(5.2f);
        Assert.Equal(spawn, Chapter3.Jeanne.transform.position);

        // The cards ask for two pails, a wash and a prayer; after the wash and the prayer one pail is brought to
        // the nun.
        Assert.Equal(3, Chapter3.Cards.Count(c => c.InUse));
        foreach (string spot in new[] { "Laundry", "Chapel", "Well", "NunBasket" }) Chapter3.Chore(spot);
        Assert.Equal(new[] { false, true, true }, Chapter3.Cards.Take(3).Select(c => c.isDone));
        // With the pails' card not done, the morning keeps its time: nothing is judged yet.
        Host.StepSeconds(3);
        Assert.Equal(34f, Get<float>(Chapter3.Convent, "amountSpirituality"));

        // At the end of the morning the pails' card costs twice its health; the wash and the prayer give their
        // spirituality, which reaches the convent's target: the stage is saved and the next scene follows.
        Assert.True(Host.StepUntil(() => PlayerPrefs.GetInt("Chapter3Process") == 4, 60 * 40));
        Assert.Equal(14f, Get<float>(Chapter3.Convent, "amountHealth"));
        Assert.Equal(40f, Get<float>(Chapter3.Convent, "amountSpirituality"));
        Assert.True(Chapter3.Loads("C3_3"));
    }

    [Fact]
    public void AReusedCardAsksOnlyForItsOwnItemsAndFinishingEveryCardEndsThePart()
    {
        Chapter3.Load("Convent", ("Chapter3Day", 1));
        // The morning's card of two pails is left undone and judged at the morning's end.
        Assert.True(Host.StepUntil(() => Get<DayTimes>(Chapter3.Convent, "timeDay") == DayTimes.Sunset, 60 * 60));
        Assert.Equal(14f, Get<float>(Chapter3.Convent, "amountHealth"));

        // The midday's card of one pail takes the first card again.
        Host.StepSeconds(5);
        Chapter3.Chore("Well");
        Chapter3.Chore("NunBasket");
        Assert.True(Chapter3.Cards[0].isDone);
        // Every card is done: the clock runs out at once, long before the midday's 20 seconds.
        Assert.True(Host.StepUntil(() => Get<float>(Chapter3.Convent, "amountSpirituality") == 11f, 60 * 4));
    }

    [Fact]
    public void ConventTutorialLeadsTheFirstDayThroughItsDoorsToThePailAndTheNun()
    {
        Chapter3.Load("Convent");
        Hud_View hud = Chapter3.Find<Hud_View>();
        Canvas frame = Get<Canvas>(hud, "tutorialCanvas");
        Assert.True(Host.StepUntil(() => frame.enabled, 60 * 15));
        DoorManager doors = Get<DoorManager>(Chapter3.Convent, "doorManager");
        Assert.Equal(new[] { 8 }, Enumerable.Range(0, 14).Where(i => !Get<bool>(doors.GetCustomDoor(i), "cannotEnter")));

        foreach (int door in new[] { 8, 2, 11, 5 }) Chapter3.Cross(door);
        Chapter3.Chore("Well");
        foreach (int door in new[] { 13, 6 }) Chapter3.Cross(door);
        Chapter3.Chore("NunBasket");

        // The tutorial ends: its frame goes, the day's clock starts and soon judges the morning's card.
        Assert.False(frame.enabled);
        Assert.True(Host.StepUntil(() => Get<float>(Chapter3.Convent, "amountHealth") < 20, 60 * 4));
    }

    [Fact]
    public void DreamPromptsHoldItsTimelinesUntilPressedAndItsEndSavesTheNextChapter()
    {
        Chapter3.Load("Yomotsu", ("ChapterProcess", 3));
        CisterDreamManager dream = Chapter3.Find<CisterDreamManager>();
        PlayableDirector intro = Get<PlayableDirector>(dream, "timelineIntroDirector");
        PlayableDirector rescue = Get<PlayableDirector>(dream, "timelineFinalDirector");
        DreamUIManager ui = Chapter3.Find<DreamUIManager>();
        Button[] first = Get<Canvas>(ui, "firstActionsCanvas").GetComponentsInChildren<Button>();
        Button[] second = Get<Canvas>(ui, "SecondActionsCanvas").GetComponentsInChildren<Button>();

        foreach (Button button in first)
        {
            Assert.True(Host.StepUntil(() => button.image.enabled, 600));
            Assert.Equal(1, first.Count(b => b.image.enabled));
            Host.StepSeconds(1);
            Assert.Equal(PlayState.Paused, intro.state);
            button.OnPointerClick(null);
        }
        // The rescue follows with its buttons hidden until their prompts.
        Assert.True(Host.StepUntil(() => rescue.state == PlayState.Playing, 600));
        Assert.All(second, b => Assert.False(b.image.enabled));
        foreach (Button button in second)
        {
            Assert.True(Host.StepUntil(() => button.image.enabled, 600));
            Assert.Equal(PlayState.Paused, rescue.state);
            button.OnPointerClick(null);
        }
        Assert.True(Chapter3.Loads("C3_4"));
        Assert.Equal(5, PlayerPrefs.GetInt("Chapter3Process"));
        Assert.Equal(4, PlayerPrefs.GetInt("ChapterProcess"));
    }

    [Fact]
    public void ContinueResumesChapter3AtTheSavedStageAndConventDay()
    {
        Chapter3.Load("Main", ("ChapterProcess", 3), ("Chapter3Process", 3), ("Chapter3Day", 2));
        Program.Press("continue");
        Assert.True(Chapter3.Loads("Convent"));
        Host.Step();
        Assert.Equal(2, Get<int>(Chapter3.Convent, "actualDay"));
        Assert.Equal(14f, Get<float>(Chapter3.Convent, "amountSpirituality"));
    }
}
