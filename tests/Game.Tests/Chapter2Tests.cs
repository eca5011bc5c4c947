using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestKit;
using Object = UnityEngine.Object;

/// <summary>
/// Opens chapter 2's castle as the program's start registers it and plays it as a player does: clicks through the
/// mouse and the event system, and the trigger messages of Jeanne's collider meeting the others, which the stand-in
/// does not simulate.
/// </summary>
static class Castle
{
    /// <summary>
    /// Each read searches the live objects again. After a reload these give the new scene's
    /// objects, and Game is null until the new manager exists, which Started and the reload checks
    /// wait on.
    /// </summary>
    public static GameManagerChapter2 Game => Object.FindObjectOfType<GameManagerChapter2>();
    public static PlayerAgentMovement Player => Object.FindObjectOfType<PlayerAgentMovement>();
    public static TutorialChapter2Manager Tutorial => Object.FindObjectOfType<TutorialChapter2Manager>();

    /// <summary>
    /// A fresh PlayerPrefs file holding what save writes; the castle is loaded and started, and Jeanne stands in
    /// her room.
    /// </summary>
    public static GameManagerChapter2 Open(bool tutorial = false, Action<SaveManager> save = null)
    {
        // Open is Start on the "Chapter2" scene at section 0 followed by Started; the menu tests
        // call the two apart, with a menu press between them.
        Start(tutorial, save, "Chapter2");
        return Started();
    }

    // The castle loaded starts, and Jeanne stands in her room.
    public static GameManagerChapter2 Started()
    {
        // Until's answer is asserted, so a castle that never loads fails here instead of with a
        // null reference in a later helper.
        Assert.True(Until(() => Game != null));
        // Two more Host steps pass before Game is returned, so the new scene's objects have run in
        // the loop before the test clicks anything.
        Host.Step(2);
        return Game;
    }

    // The day's morning banner shows and goes; Jeanne may move again after it.
    public static void Morning() => Assert.True(Until(() => Find<Canvas>("DayTimeText").enabled) && Until(() => Player.canMove));

    // The program's start on a fresh PlayerPrefs file holding what save writes, loading the scene given.
    public static void Start(bool tutorial, Action<SaveManager> save, string scene, int section = 0)
    {
        Fresh();
        // The array is built by a lambda because no player exists yet; Player is searched for only
        // when the lambda runs, so it finds the player of whatever scene is loaded then.
        Collide("OnTrigger", () => new Component[] { Player });
        // Loop.Frame adds FrameSeconds times Time.timeScale to the clock, so at timeScale 1 one
        // game second is 20 frames. With the 0.02 fixedDeltaTime that Loop.Reset sets, the fixed
        // steps alternate 2 and 3 a frame: 0.05 gives 2 steps and 0.01 left, then 0.06 gives 3.
        Host.FrameSeconds = 0.05f;
        Constants.IsTutorialsActive = tutorial;
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        Constants.language = Language.English;
        // sectionId is static, so a value from an earlier test would linger. It is set on every
        // start, and the continue and new-game tests check that loading replaces it: 2 from a
        // save, 0 on a new game.
        GameManagerChapter2.sectionId = section;
        // The save writes before Program.Register and LoadScene, so the scene's start already
        // reads what it wrote.
        save?.Invoke(new SaveManager());
        Program.Register();
        SceneManager.LoadScene(scene);
    }

    // A saved game at the section given with these stocks, Jeanne in the studio and the resources given.
    public static Action<SaveManager> Saved(Chapter2Resources[] stocks, float spirit = 0, float trash = 0, int section = 0, string position = "(69.00, 25.00, -4.00)") => save =>
    {
        save.SaveSectionChapter2(section);
        save.SaveChapter2Stocks(stocks);
        save.SaveChapter2PlayerInfo(position);
        // Money is always saved as 300, the figure the selling test starts from (300 - 10 + 60).
        save.SaveChapter2Resources(300, spirit, trash);
    };

    /// <summary>
    /// Six slots, the first count of them holding the resource: Holding(Grapes, 4) gives four
    /// Grapes then two Nothing, and Holding(Nothing, 0) gives six Nothing.
    /// </summary>
    public static Chapter2Resources[] Holding(Chapter2Resources resource, int count) => Enumerable.Range(0, 6).Select(i => i < count ? resource : Chapter2Resources.Nothing).ToArray();

    /// <summary>
    /// These read the manager's fields by name on every use, so they show the current values.
    /// </summary>
    public static int Money => Get<int>(Game, "money");
    public static Chapter2Resources[] Stocks => Get<Chapter2Resources[]>(Game, "playerStocks");
    public static DayTimeManager Day => Game.GetComponent<DayTimeManager>();

    /// <summary>
    /// Picks the room whose centre is nearest the point; First throws if the scene has no
    /// RoomController.
    /// </summary>
    public static RoomController RoomAt(Vector3 at) => Object.FindObjectsOfType<RoomController>().OrderBy(r => Vector3.Distance(r.transform.position, at)).First();

    public static DoorBehaviour Door(int door) => Object.FindObjectOfType<DoorManager>().GetCustomDoor(door);

    // An element of a world canvas that the input manager's ray finds, clicked where its collider is.
    public static void Tap(Component element) => Click(element.transform.TransformPoint(element.GetComponent<BoxCollider>().center));

    // A button of the HUD or of a window, found by its path.
    public static void Press(string path) => Click(Object.FindObjectsOfType<Button>().Single(b => Path(b.transform).EndsWith("/" + path)));

    /// <summary>
    /// Builds the path from the root down, using the Object's bool test to stop at a transform
    /// without a parent.
    /// </summary>
    static string Path(Transform t) => t.parent ? Path(t.parent) + "/" + t.name : t.name;

    // Jeanne walks along her room's floor to the x given, clicking the floor toward it as far as the screen shows, in
    // front of the doors and people standing on it.
    public static void Walk(float x)
    {
        // Allows at most ten clicks, each waiting for Jeanne to stand still before and after. She
        // counts as arrived within 1 of x, the same margin the final assert allows.
        for (int i = 0; i < 10 && Mathf.Abs(Player.transform.position.x - x) > 1; i++)
        {
            Assert.True(Until(() => Player.canMove && !Player.Agent.hasPath));
            Vector3 floor = RoomAt(Player.transform.position).transform.position, seen = Camera.main.transform.position;
            // Half the width the orthographic camera shows, less a margin of 1. The float multiply
            // comes first, so width over height is no integer division: size 5 on 1920 by 1080
            // gives 5 * 1920 / 1080 - 1 ≈ 7.89.
            float half = Camera.main.orthographicSize * Screen.width / Screen.height - 1;
            // A far target is clamped to the visible part of the floor, so one click moves her at
            // most that far, and the next round reads the camera's position anew.
            Click(new Vector3(Mathf.Clamp(x, seen.x - half, seen.x + half), floor.y - 0.8f, floor.z));
            Assert.True(Until(() => Player.canMove && !Player.Agent.hasPath));
        }
        // If ten clicks still leave her short, this assert fails the test.
        Assert.InRange(Player.transform.position.x, x - 1, x + 1);
    }

    // Jeanne walks to a door she clicked, touches it and comes out of its pair into its room; then she walks on
    // until her followers have come through after her.
    public static void Cross(int door)
    {
        // The door she clicks and the one she comes out of, which is the clicked door's doorToGo.
        DoorBehaviour from = Door(door), to = from.doorToGo.GetComponent<DoorBehaviour>();
        // near is the visible half-width less 2, so the door lies on screen once she is within
        // near of it.
        float x = from.transform.position.x, near = Camera.main.orthographicSize * Screen.width / Screen.height - 2;
        // Clamping her own x means she walks only when the door is out of view; when she is
        // already near it, the target equals her x and Walk clicks nothing.
        Walk(Mathf.Clamp(Player.transform.position.x, x - near, x + near));
        Assert.True(Until(() => Player.canMove));
        Click(from);
        // Crossing counts as done once she stands at the exit door.
        Assert.True(Until(() => Player.transform.position == to.transform.position));
        RoomController room = RoomAt(to.transform.position);
        // She walks 10 from the exit door toward the room's centre, to the left when the centre
        // lies left of the door, leaving space for followers to come through.
        Walk(to.transform.position.x + (room.transform.position.x < to.transform.position.x ? -10 : 10));
        // A follower's Worker inSameRoom is checked when it has one, and otherwise its FollowAI's.
        Assert.True(Until(() => Player.GetAllFollowers().All(f => f.TryGetComponent(out Worker w) ? w.inSameRoom : f.inSameRoom)));
    }

    // Jeanne goes from the studio to a room through the hallway.
    public static void GoTo(Places place)
    {
        // From the studio nothing needs crossing.
        if (place == Places.Studio)
            return;
        Cross(9);
        // Door 9 leads from the studio to the hallway, and from there the index in this list is
        // the door number. Crops is 2, so GoTo(Places.Crops) crosses 9 then 2.
        int door = Array.IndexOf(new[] { Places.Hallway, Places.SickRooms, Places.Crops, Places.CastleEntrance, Places.Kitchen }, place);
        // The hallway (0) needs no second door, and a place missing from the list (-1) leaves
        // Jeanne in the hallway.
        if (door > 0)
            Cross(door);
    }

    // The vagabond at the castle door is clicked and Jeanne walks to him, which opens his window.
    public static Worker Meet(int worker)
    {
        // Worker names repeat per section, so the parent's name picks the pool of the current
        // sectionId; First throws if none matches.
        Worker vagabond = Object.FindObjectsOfType<Worker>().First(w => w.name == "Worker" + worker && w.transform.parent.name == "Pool_Section" + GameManagerChapter2.sectionId);
        Assert.True(Until(() => vagabond.gameObject.activeInHierarchy));
        // A second passes and his agent must have stopped before the click, so he is clicked where
        // he stands.
        Host.StepSeconds(1);
        Assert.True(Until(() => !vagabond.GetComponent<UnityEngine.AI.NavMeshAgent>().hasPath));
        Assert.True(Until(() => Player.canMove));
        Click(vagabond);
        // The window counts as open when the manager's actionsUI object is active.
        Assert.True(Until(() => Get<UIActionsManager>(Game, "actionsUI").gameObject.activeSelf));
        return vagabond;
    }

    // The vagabond is met and hired in his window.
    public static Worker Hire(int worker)
    {
        Worker hired = Meet(worker);
        Press("WorkerWindow/Hire");
        return hired;
    }

    // Jeanne sends her first worker to sweep the hallway she is in and takes the first sweeping it does, which keeps the
    // trash from filling up for the three days of a section.
    public static void Sweep()
    {
        // Followers without a Worker component give null, which the Object's bool test skips, so
        // the first real worker is taken.
        Worker sweeper = Player.GetAllFollowers().Select(f => f.GetComponent<Worker>()).First(w => w);
        Assign("HouseKeeping_0");
        // The sweeper must reach the workplace and finish its first sweeping, so this wait is
        // given 150.
        Assert.True(Until(() => sweeper.myCurrentState == Worker.myStates.Ready, 150));
        float trash = Get<float>(Game, "trashAmount");
        Tap(sweeper.transform.Find("UI/Advice"));
        // Taking the sweeping must lower the trash by more than 20 from the figure read just
        // before.
        Assert.True(Get<float>(Game, "trashAmount") < trash - 20);
    }

    // Jeanne clicks a workplace and picks her first worker in the worker selector.
    public static void Assign(string workPlace)
    {
        // Clicking the workplace's UI/PopUp child must open the worker selector before Slot0 can
        // be pressed.
        Click(Find<WorkPlace>(workPlace).transform.Find("UI/PopUp"));
        Press("WorkerSelector/Slot0");
    }
}

public class Chapter2Tests : LogChecked
{
    [Fact]
    public void WalkingThroughADoorTakesJeanneAndHerFollowersIntoTheNextRoom()
    {
        Castle.Open();
        Castle.Morning();
        // Single fails unless Gaston is Jeanne's only follower at the start.
        FollowAI gaston = Castle.Player.GetAllFollowers().Single();
        Castle.Cross(9);
        Assert.Equal(Places.Hallway, Get<Places>(Castle.Game, "currentPlace"));
        // Followers arrive near her, not on her: within 8 units once Cross has waited for them.
        Assert.True(Vector3.Distance(gaston.transform.position, Castle.Player.transform.position) < 8);
    }

    [Fact]
    public void VagabondAtTheCastleDoorIsHiredOrSentAway()
    {
        Castle.Open();
        Worker hired = Castle.Hire(0);
        // A hired vagabond has no job yet, but he follows Jeanne and fills the first HUD slot.
        Assert.Equal(Works.NoWork, hired.myCurrentWork);
        Assert.Contains(hired.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
        Assert.True(Find<Image>("WorkerSlot0").gameObject.activeSelf);

        // His slot on the HUD opens his window, where a job is picked and the window left.
        Castle.Press("WorkerSlot0");
        GameObject window = Find<UIActionsManager>("WorkerWindow").gameObject;
        // A worker already hired shows no Hire button in his window.
        Assert.False(window.transform.Find("Hire").gameObject.activeSelf);
        Castle.Press("WorkerWindow/Work2");
        // The pressed job button takes its pressed sprite.
        Assert.Equal("SP_WorkPressed2", Find<Image>("Work2").sprite.name);
        Castle.Press("WorkerWindow/Exit");
        Assert.False(window.activeSelf);
        Assert.True(Castle.Player.canMove);

        Worker vagabond = Castle.Meet(1);
        Castle.Press("WorkerWindow/Fire");
        // A vagabond sent away is deactivated, not destroyed, and is no longer a follower.
        Assert.False(vagabond.gameObject.activeSelf);
        Assert.DoesNotContain(vagabond.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
    }

    [Fact]
    public void WorkerIsPaidWhenItStartsWorkingCanBeCalledBackAndTooLittleMoneyRefusesTheSalary()
    {
        Castle.Open();
        Worker worker = Castle.Hire(0);
        Castle.Cross(9);
        Castle.Assign("HouseKeeping_0");
        // Two steps after the order he is walking and the money is untouched: the salary is taken
        // only when work starts.
        Host.Step(2);
        Assert.Equal(Worker.myStates.Walking, worker.myCurrentState);
        Assert.Equal(300, Castle.Money);
        Assert.DoesNotContain(worker.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
        Assert.True(Until(() => worker.myCurrentState == Worker.myStates.Working));
        // Starting work cost 15: 300 - 15 = 285.
        Assert.Equal(285, Castle.Money);

        // Called back from each job she pays for, the worker follows Jeanne again, until 5 are left of her money.
        Transform cancel = worker.transform.Find("UI/Button_Cancel");
        Assert.True(Until(() => cancel.gameObject.activeInHierarchy));
        // The cancel button sits on the worker's world canvas, so it is tapped at its collider.
        Castle.Tap(cancel);
        Assert.Equal(Worker.myStates.Following, worker.myCurrentState);
        Assert.Contains(worker.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
        Castle.Cross(2);
        // Each harvest takes 20 when it starts: 285 becomes 265, then 245, and so on down to 5
        // after 14 rounds ((265 - 5) / 20 + 1).
        for (int money = 265; money >= 5; money -= 20)
        {
            Castle.Assign("Harvest_0");
            Assert.True(Until(() => cancel.gameObject.activeInHierarchy));
            Assert.Equal(money, Castle.Money);
            Castle.Tap(cancel);
            Assert.True(Until(() => Castle.Player.canMove));
        }
        // With 5 left, the salary of 20 is refused: he stays Following and the money stays 5.
        Castle.Assign("Harvest_0");
        Host.StepSeconds(0.5f);
        Assert.Equal(Worker.myStates.Following, worker.myCurrentState);
        Assert.Equal(5, Castle.Money);
        // The refusal shows on the HUD: the Money text's x scale is above 1.
        Assert.True(Find<Text>("Money").transform.localScale.x > 1);
    }

    [Fact]
    public void ReadyWorkerHandsWhatItMadeToJeanne()
    {
        Castle.Open();
        Worker worker = Castle.Hire(1);
        Castle.Cross(9);
        Castle.Cross(2);
        Castle.Assign("Harvest_0");
        Assert.True(Until(() => worker.myCurrentState == Worker.myStates.Ready, 90));
        Castle.Tap(worker.transform.Find("UI/Advice"));
        // What he made goes into Jeanne's first slot only, and his own stock drops to 0.
        Assert.Equal(Chapter2Resources.Grapes, Castle.Stocks[0]);
        Assert.Equal(Chapter2Resources.Nothing, Castle.Stocks[1]);
        Assert.Equal(0, worker.GetComponent<WorkBase>().GetStocks());
    }

    [Fact]
    public void SellingPostTakesUpToThreeGoodsAndItsSellerEarnsForThem()
    {
        Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Grapes, 4)));
        Worker seller = Castle.Hire(1);
        Castle.Cross(9);
        Castle.Cross(3);
        WorkPlace post = Find<WorkPlace>("Selling_0");
        // Tapping the post's shop moves goods from Jeanne to the post, at most three, so one of
        // her four grapes stays with her.
        Castle.Tap(post.transform.Find("UI/Shop"));
        Assert.Equal(3, post.stocks);
        Assert.Single(Castle.Stocks, Chapter2Resources.Grapes);
        Castle.Assign("Selling_0");
        // He sells all three before he turns Ready.
        Assert.True(Until(() => seller.myCurrentState == Worker.myStates.Ready && seller.GetComponent<WorkBase>().GetStocks() == 3, 120));
        Assert.Equal(0, post.stocks);
        Castle.Tap(seller.transform.Find("UI/Advice"));
        // 350: the 300 start, less the 10 taken when he was set to work, plus 60 for the three
        // grapes.
        Assert.Equal(300 - 10 + 60, Castle.Money);
    }

    [Fact]
    public void NunFedThreeBasketsAtSunsetRaisesTheSpirit()
    {
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.FoodBasket, 3)));
        Castle.Morning();
        // The nun's clickable image sits under the nun object the manager holds.
        Transform nun = Get<GameObject>(game, "nun").transform.Find("Canvas/Nun");
        Castle.GoTo(Places.CastleEntrance);
        Assert.True(Until(() => nun.gameObject.activeInHierarchy && Castle.Player.canMove, 150));
        Castle.Walk(nun.position.x);
        // The tap is made at sunset, when she has come.
        Assert.Equal(DayTimes.Sunset, Castle.Day.currentDayTime);
        Castle.Tap(nun);
        // All three baskets go to her, leaving six empty slots, and the spirit rises from the
        // saved 0 to 50.
        Assert.Equal(Castle.Holding(Chapter2Resources.Nothing, 0), Castle.Stocks);
        Assert.Equal(50, game.spiritAmount);
    }

    [Fact]
    public void GastonGivesHisGoldAndFetchesAWorkersGoodsFromTheOfficeChosen()
    {
        Castle.Open();
        GastonAI gaston = Object.FindObjectOfType<GastonAI>();
        Worker harvester = Castle.Hire(1);
        Castle.Cross(9);
        Castle.Cross(2);
        Castle.Assign("Harvest_0");
        Castle.Cross(5);
        // Gaston must hold 3, and the harvester must have made something, before Gaston is tapped.
        Assert.True(Until(() => harvester.GetComponent<WorkBase>().GetStocks() > 0 && gaston.stocks == 3, 90));
        int money = Castle.Money;
        Castle.Tap(gaston.transform.Find("Model/Canvas/Wait/Gaston"));
        // Gaston's gold adds 50 to the money, his stocks fall to 0 and his job window opens.
        Assert.Equal(money + 50, Castle.Money);
        Assert.Equal(0, gaston.stocks);
        Assert.True(Find<Canvas>("GastonWork").enabled);

        // Sending him to office 0 closes the window. He stops following until grapes reach
        // Jeanne's first slot, and then he follows again.
        Castle.Press("GastonWork/Office0");
        Assert.False(Find<Canvas>("GastonWork").enabled);
        Assert.DoesNotContain(gaston.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
        Assert.True(Until(() => Castle.Stocks[0] == Chapter2Resources.Grapes));
        Assert.Contains(gaston.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
    }

    [Fact]
    public void GastonsLetterIsFoundBySearchingWhereItIsHidden()
    {
        Castle.Open();
        Castle.Morning();
        // The one SearchPlace whose iHaveTheLetter field is true; Single fails if the letter is in
        // none of them or in several.
        SearchPlace place = Object.FindObjectsOfType<SearchPlace>().Single(p => Get<bool>(p, "iHaveTheLetter"));
        // GoTo needs the room's place, taken from the room nearest the search place.
        Castle.GoTo(Castle.RoomAt(place.transform.position).place);
        Castle.Walk(place.transform.position.x + 3);
        Click(place);
        Assert.True(Until(() => !Castle.Player.Agent.hasPath));
        // Finding the letter stops the day for a while. After that exactly one SearchPlace is
        // still found, and the day goes on.
        Assert.True(Until(() => !Castle.Day.continueDay));
        Assert.Single(Object.FindObjectsOfType<SearchPlace>());
        Assert.True(Until(() => Castle.Day.continueDay && Castle.Player.canMove));
    }

    [Fact]
    public void AssistantOpensHerMapOfTheWorkersAndClosesIt()
    {
        Castle.Open();
        Worker worker = Castle.Hire(0);
        Castle.Cross(9);
        Castle.Assign("HouseKeeping_0");
        Assert.True(Until(() => worker.myCurrentState == Worker.myStates.Working));
        Castle.Press("AssistantButton");
        // The map is a private field of UIGameplay.
        GameObject map = Get<GameObject>(Find<UIGameplay>("UIGameplay"), "map");
        Assert.True(map.activeSelf);
        // Only the housekeeper at work shows on the map; the second housekeeper's mark and the
        // nurses' stay hidden.
        Assert.True(map.transform.Find("HouseKeeper0").gameObject.activeSelf);
        Assert.False(map.transform.Find("HouseKeeper1").gameObject.activeSelf);
        Assert.False(map.transform.Find("Nurses").gameObject.activeSelf);
        Castle.Press("Map/Close");
        Assert.False(map.activeSelf);
    }

    [Fact]
    public void NextDayBringsAWorkerAndItsBannerMarksThePastDays()
    {
        Castle.Open();
        Castle.Morning();
        Canvas banner = Find<Canvas>("DayTimeText");
        // Morning returned once Jeanne could move; this waits up to 200 for the next day's banner.
        Assert.True(Until(() => banner.enabled, 200));
        Image[] days = banner.GetComponentsInChildren<Image>();
        // Three day marks: the first day done and the second still to come.
        Assert.Equal(3, days.Length);
        Assert.Equal("UI_DaysFinished", days[0].sprite.name);
        Assert.Equal("UI_DaysLeft", days[1].sprite.name);
        // The new day has brought Worker2.
        Assert.True(Find<Worker>("Worker2").gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTheDayResumeGoesOnAndBackLeavesForTheMenu()
    {
        Castle.Open();
        Castle.Morning();
        Castle.Press("UIGameplay/Pause");
        // morningTime is read with the pause on. Two seconds later it is unchanged, and two
        // seconds after Resume it is lower, so it counts down only while the day runs.
        float morning = Castle.Day.morningTime;
        Host.StepSeconds(2);
        Assert.Equal(morning, Castle.Day.morningTime);
        Assert.False(Castle.Player.canMove);
        Castle.Press("Resume");
        Host.StepSeconds(2);
        Assert.Null(Object.FindObjectOfType<PauseScreen>());
        Assert.True(Castle.Day.morningTime < morning);
        Assert.True(Castle.Player.canMove);

        Castle.Press("UIGameplay/Pause");
        Castle.Press("BackToMain");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // Leaving through the pause menu must leave Time.timeScale at 1. Loop.Frame multiplies
        // every frame's deltaTime by it, so a 0 left behind would stop scaled time in the menu.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ContinueLoadsTheSavedSectionStocksPositionAndResourcesInAnyCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE writes 12,5 for 12.5, so text written with one culture and read with another
            // would not round-trip; the game must load the same figures anyway.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Vector3 position = new Vector3(12.5f, 3.25f, -4);
            // Section 2, two baskets, spirit 40, trash 20, and the position in the form
            // position.ToString() gives.
            GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.FoodBasket, 2), 40, 20, 2, position.ToString()));
            Assert.Equal(2, GameManagerChapter2.sectionId);
            Assert.Equal(Castle.Holding(Chapter2Resources.FoodBasket, 2), Castle.Stocks);
            Assert.Equal(position, Castle.Player.transform.position);
            Assert.Equal(40, game.spiritAmount);
            // The trash may have grown a little since the load, hence the range 20 to 20.1.
            Assert.InRange(Get<float>(game, "trashAmount"), 20, 20.1f);
            // Section 2 shows Jeanne's aged model.
            Assert.True(Castle.Player.transform.Find("JeanneAged").gameObject.activeSelf);
        }
        finally
        {
            // The culture is put back for the tests that follow, even when an assert has failed.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void GameIsLostWithItsCinematicWhenTheTrashFillsUp()
    {
        // Saved at 99.9, the trash fills up almost at once.
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Nothing, 0), trash: 99.9f));
        TimelineInGameplay lost = Get<TimelineInGameplay[]>(game, "lostCinematics")[0];
        Assert.True(Until(() => lost.gameObject.activeSelf));
        // Only the first lost cinematic plays.
        Assert.Single(Get<TimelineInGameplay[]>(game, "lostCinematics"), c => c.gameObject.activeSelf);
        Assert.False(Castle.Player.canMove);
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "GameOver"));
    }

    [Fact]
    public void NewGameFromTheMenuDropsTheSectionReachedPlaysTheIntroAndOpensTheCastle()
    {
        // Progress 2 and section 3 are saved, and the static sectionId is set to 3 as well, so the
        // test can see both dropped.
        Castle.Start(false, save => { save.SaveProgress(2); save.SaveSectionChapter2(3); }, "Main", 3);
        Host.Step();
        Program.Press("play");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C2_1"));
        // Starting anew deletes the saved section key; after that both the static sectionId and
        // LoadSectionChapter2 give 0.
        Assert.False(PlayerPrefs.HasKey("SectionChapter2"));
        Assert.True(Until(() => Castle.Game != null));
        Host.Step();
        Assert.Equal(0, GameManagerChapter2.sectionId);
        Assert.Equal(0, new SaveManager().LoadSectionChapter2());
    }

    [Fact]
    public void SectionEndedWithEnoughSpiritGoesThroughItsInterludeToTheNextAndIsSaved()
    {
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Grapes, 2), spirit: 100));
        // Two workers are hired, but only the first sweeps.
        Worker sweeper = Castle.Hire(0), idle = Castle.Hire(1);
        Castle.Cross(9);
        Castle.Sweep();
        // The sweeping keeps the trash down while the section's days run out; with spirit 100 the
        // section ends in the TimeLaps interlude, which is given up to 600 to load.
        Assert.True(Until(() => SceneManager.GetSceneByName("TimeLaps").isLoaded, 600));
        Assert.Equal(1, GameManagerChapter2.sectionId);
        // Section 1 is saved as well as set, and Jeanne's stocks are cleared in the save.
        Assert.Equal(1, new SaveManager().LoadSectionChapter2());
        Assert.Equal(Castle.Holding(Chapter2Resources.Nothing, 0), new SaveManager().LoadChapter2Stocks());
        // While the interlude plays, both workers are deactivated and the housekeeping post is
        // freed.
        Assert.False(sweeper.gameObject.activeSelf);
        Assert.False(idle.gameObject.activeSelf);
        Assert.False(Find<WorkPlace>("HouseKeeping_0").someoneIsWorkingHere);
        Assert.True(Until(() => !SceneManager.GetSceneByName("TimeLaps").isLoaded && Castle.Day.continueDay));
        // Once the interlude has unloaded, the old sweeper has lost its WorkBase, Jeanne shows her
        // pregnant model and Worker0 belongs to the next section's pool.
        Assert.Null(sweeper.GetComponent<WorkBase>());
        Assert.True(Castle.Player.transform.Find("JeannePregnant").gameObject.activeSelf);
        Assert.Equal("Pool_Section1", Find<Worker>("Worker0").transform.parent.name);
    }

    [Fact]
    public void LastSectionWonFromTheMenuLeadsThePlayToChapterThree()
    {
        // Saved returns an Action, called here on the same SaveManager, so the progress and the
        // section-5 save land in one fresh set of PlayerPrefs.
        Castle.Start(false, save => { save.SaveProgress(2); Castle.Saved(Castle.Holding(Chapter2Resources.Nothing, 0), spirit: 100, section: 5)(save); }, "Main");
        Host.Step();
        Program.Press("continue");
        // Started is used, not Open, because the castle is reached through the menu's continue.
        Castle.Started();
        Castle.Hire(0);
        Castle.Cross(9);
        Castle.Sweep();
        // Winning the last section leads to the C2_4 scene, waited for up to 600.
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C2_4", 600));
        // Progress moves to 3 and the section goes back to 0. The play then returns to Main, whose
        // play button opens chapter 3's C3_1.
        Assert.Equal(3, PlayerPrefs.GetInt("ChapterProcess"));
        Assert.Equal(0, GameManagerChapter2.sectionId);
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Main"));
        Host.Step();
        Program.Press("play");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C3_1"));
    }

    [Fact]
    public void FromSectionFiveTheSickRoomsFixedPatientKeepsHisHead()
    {
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Nothing, 0), section: 5));
        Castle.Morning();
        // The patient's head is the second child of the sicks object the manager holds.
        SpriteRenderer fixedHead = Get<GameObject>(game, "sicks").transform.GetChild(1).GetComponent<SpriteRenderer>();
        Assert.Equal("SP_SickHead4", fixedHead.sprite.name);
        Castle.GoTo(Places.SickRooms);
        Castle.Cross(6);
        // The sprite is unchanged after Jeanne has gone into the sick rooms and through door 6.
        Assert.Equal("SP_SickHead4", fixedHead.sprite.name);
    }

    [Fact]
    public void TutorialLeadsJeanneThroughHarvestSellingCookingAndSweepingAndTheCastleReloadsWithoutIt()
    {
        Castle.Open(tutorial: true);
        TutorialChapter2Manager tutorial = Castle.Tutorial;
        // The tutorial's third hand is the one that follows the vagabond to hire.
        GameObject hand = Get<GameObject[]>(tutorial, "handsTutorial")[2];
        Assert.True(Find<Canvas>("Tutorial").enabled);
        // The tutorial opens with its canvas on, the mouse input off and the day stopped.
        Assert.False(Object.FindObjectOfType<MouseInputManager>().enabled);
        Assert.False(Castle.Day.continueDay);

        // Each job is taught alike: Jeanne hires the vagabond shown, follows the assistant through the doors shown to
        // the workplace shown, sends him there and takes what he makes.
        Worker Teach(int vagabond, int[] doors, string workPlace)
        {
            Assert.True(Until(() => hand.activeSelf));
            // The worker Hire returns must be the one the hand follows.
            Assert.Equal(Castle.Hire(vagabond).transform, hand.GetComponent<FollowObject>().target);
            foreach (int door in doors)
            {
                // A door is crossed only once the tutorial has lit it (alwaysIconOn), which may
                // take up to 120.
                Assert.True(Until(() => Castle.Door(door).alwaysIconOn, 120));
                Castle.Cross(door);
            }
            WorkPlace place = Find<WorkPlace>(workPlace);
            Assert.True(Until(() => place.alwaysIconOn));
            Castle.Walk(place.transform.position.x - 3);
            Castle.Assign(workPlace);
            Worker worker = Find<Worker>("Worker" + vagabond);
            // In the tutorial a worker makes 3 before turning Ready.
            Assert.True(Until(() => worker.myCurrentState == Worker.myStates.Ready && worker.GetComponent<WorkBase>().GetStocks() == 3, 60));
            Castle.Tap(worker.transform.Find("UI/Advice"));
            return worker;
        }
        // Harvest, selling and cooking are taught in that order, each only after tutorialState has
        // moved on.
        Teach(0, new[] { 9, 2 }, "Harvest_3");
        Assert.True(Until(() => tutorial.tutorialState == TutorialChapter2Manager.Tutorials.Selling, 120));
        Teach(1, new[] { 9, 3 }, "Selling_2");
        Assert.True(Until(() => tutorial.tutorialState == TutorialChapter2Manager.Tutorials.CookingAndNun, 120));
        Worker chef = Teach(2, new[] { 9, 4 }, "CollectBasket_1");

        // The nun comes while Jeanne holds the baskets: she takes them to the castle's entrance.
        foreach (int door in new[] { 8, 3 })
        {
            Assert.True(Until(() => Castle.Door(door).alwaysIconOn, 120));
            Castle.Cross(door);
        }
        Transform nun = Get<GameObject>(Castle.Game, "nun").transform.Find("Canvas/Nun");
        Assert.True(Until(() => nun.gameObject.activeInHierarchy && Castle.Player.canMove));
        Castle.Walk(nun.position.x);
        Castle.Tap(nun);
        Transform happy = Get<TimelineInGameplay[]>(tutorial, "cinematics")[2].transform;
        Assert.True(Until(() => happy.gameObject.activeSelf));
        // The happy cinematic's parent stands at (0, -30, -4).
        Assert.Equal(new Vector3(0, -30, -4), happy.parent.position);
        Assert.True(Until(() => tutorial.tutorialState == TutorialChapter2Manager.Tutorials.Sweeping, 120));

        // The chef is called back from the kitchen to sweep the hallway.
        foreach (int door in new[] { 9, 4 })
        {
            Assert.True(Until(() => Castle.Door(door).alwaysIconOn, 120));
            Castle.Cross(door);
        }
        // Back in the kitchen, she taps the chef's cancel button; then door 8 and the hallway's
        // HouseKeeping_2 follow.
        Transform cancel = chef.transform.Find("UI/Button_Cancel");
        Assert.True(Until(() => cancel.gameObject.activeInHierarchy));
        Castle.Tap(cancel);
        Assert.True(Until(() => Castle.Door(8).alwaysIconOn, 120));
        Castle.Cross(8);
        WorkPlace broom = Find<WorkPlace>("HouseKeeping_2");
        Assert.True(Until(() => broom.alwaysIconOn, 120));
        Castle.Walk(broom.transform.position.x - 3);
        Castle.Assign("HouseKeeping_2");
        Assert.True(Until(() => chef.myCurrentState == Worker.myStates.Ready, 60));
        Castle.Tap(chef.transform.Find("UI/Advice"));

        GameManagerChapter2 game = Castle.Game;
        // The castle reloads: the manager found differs from the one held, and the completion key
        // is set to 1.
        Assert.True(Until(() => Castle.Game != game, 120));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialChapter2Complete"));
        Castle.Started();
        // After the reload the tutorial canvas is off, the mouse input is on and the day runs.
        Assert.False(Find<Canvas>("Tutorial").enabled);
        Assert.True(Object.FindObjectOfType<MouseInputManager>().enabled);
        Assert.True(Until(() => Castle.Day.continueDay && Castle.Player.canMove));
    }

    [Fact]
    public void SicknessTutorialOfTheFifthSectionTeachesNursingAndTheCastleReloadsWithoutIt()
    {
        // Section 4 is the fifth when counting from 0; with tutorials on, it opens on the Sickness
        // tutorial.
        Castle.Open(tutorial: true, save: Castle.Saved(Castle.Holding(Chapter2Resources.Nothing, 0), section: 4));
        Assert.Equal(TutorialChapter2Manager.Tutorials.Sickness, Castle.Tutorial.tutorialState);
        GameObject hand = Get<GameObject[]>(Castle.Tutorial, "handsTutorial")[2];
        Assert.True(Until(() => hand.activeSelf));
        Worker nurse = Castle.Hire(0);
        // Doors 9 then 1 lead to the sick rooms, the same crossings as GoTo(Places.SickRooms).
        foreach (int door in new[] { 9, 1 })
        {
            Assert.True(Until(() => Castle.Door(door).alwaysIconOn, 120));
            Castle.Cross(door);
        }
        WorkPlace bed = Find<WorkPlace>("SicknessCare_1");
        Assert.True(Until(() => bed.alwaysIconOn));
        Castle.Walk(bed.transform.position.x - 3);
        Castle.Assign("SicknessCare_1");
        Assert.True(Until(() => nurse.myCurrentState == Worker.myStates.Ready, 60));
        Castle.Tap(nurse.transform.Find("UI/Advice"));

        GameManagerChapter2 game = Castle.Game;
        Assert.True(Until(() => Castle.Game != game, 120));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialChapter2Complete"));
        Castle.Started();
        // The reload keeps section 4.
        Assert.Equal(4, GameManagerChapter2.sectionId);
        Assert.True(Object.FindObjectOfType<MouseInputManager>().enabled);
        Assert.True(Until(() => Castle.Day.continueDay && Castle.Player.canMove));
        // The day runs again: morningTime falls within a second.
        float morning = Castle.Day.morningTime;
        Host.StepSeconds(1);
        Assert.True(Castle.Day.morningTime < morning);
    }
}
