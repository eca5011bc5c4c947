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
/// Opens chapter 2's castle as the program's start registers it, and plays what the tests need of the input and
/// of the physics the stand-in has none of: a click on an element, and the trigger messages of two touching colliders.
/// </summary>
static class Castle
{
    public static GameManagerChapter2 Game => Object.FindObjectOfType<GameManagerChapter2>();
    public static PlayerAgentMovement Player => Object.FindObjectOfType<PlayerAgentMovement>();

    /// <summary>
    /// A fresh PlayerPrefs file holding what save writes; the castle is loaded and set as the inspector would, then
    /// started.
    /// </summary>
    public static GameManagerChapter2 Open(bool tutorial = false, Action<SaveManager> save = null, Action<GameManagerChapter2> inspector = null)
    {
        Start(0, tutorial, save, "Chapter2");
        inspector?.Invoke(Game);
        Host.Step(2);
        return Game;
    }

    // The program's start on a fresh PlayerPrefs file holding what save writes, loading the scene given.
    public static void Start(int section, bool tutorial, Action<SaveManager> save, string scene)
    {
        Fresh();
        Host.FrameSeconds = 0.05f;
        Constants.IsTutorialsActive = tutorial;
        Constants.IsAudioActive = Constants.IsMusicActive = true;
        Constants.language = Language.English;
        GameManagerChapter2.sectionId = section;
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
        save.SaveChapter2Resources(300, spirit, trash);
    };

    public static Chapter2Resources[] Holding(Chapter2Resources resource, int count) => Enumerable.Range(0, 6).Select(i => i < count ? resource : Chapter2Resources.Nothing).ToArray();

    // Each phase of the first day lasts a second, so the day ends at once.
    public static void ShortDay(GameManagerChapter2 game)
    {
        DayTimeManager day = game.GetComponent<DayTimeManager>();
        day.morningTime = day.middleTime = day.sunsetTime = day.nightTime = 1;
    }

    // The first day ends at once and is its section's last.
    public static void LastDay(GameManagerChapter2 game)
    {
        ShortDay(game);
        foreach (Chapter2SectionSettings section in Get<Chapter2SectionSettings[]>(game, "sectionSettings"))
            section.daysNumber = 1;
    }

    public static Chapter2SectionSettings Section(GameManagerChapter2 game, int section) => Get<Chapter2SectionSettings[]>(game, "sectionSettings")[section];

    public static int Money => Get<int>(Game, "money");
    public static Chapter2Resources[] Stocks => Get<Chapter2Resources[]>(Game, "playerStocks");

    // What the input manager raises for a clicked element.
    public static void Click(Component element) => Get<UnityEngine.Events.UnityAction<Transform>>(Object.FindObjectOfType<MouseInputManager>(), "PressingElement")(element.transform);

    // Jeanne walks to a door she clicked, touches it and comes out of its pair into its room; then she walks on
    // until her followers have come through after her.
    public static void Cross(int door)
    {
        DoorBehaviour from = Object.FindObjectOfType<DoorManager>().GetCustomDoor(door), to = from.doorToGo.GetComponent<DoorBehaviour>();
        Assert.True(Until(() => Player.canMove));
        Player.MoveTowards(from.transform, from);
        Assert.True(Until(() => !Player.Agent.hasPath && Vector3.Distance(Player.transform.position, from.transform.position) < 1));
        Touch(Player, from);
        Assert.True(Until(() => Player.transform.position == to.transform.position));
        from.playerClose = false;
        RoomController room = Object.FindObjectsOfType<RoomController>().OrderBy(r => Vector3.Distance(r.transform.position, to.transform.position)).First();
        Touch(Player, room);
        Assert.True(Until(() => Player.canMove));
        Player.Movement(to.transform.position + (room.transform.position.x < to.transform.position.x ? Vector3.left : Vector3.right) * 5);
        Assert.True(Until(() => Player.GetAllFollowers().All(f => f.TryGetComponent(out Worker w) ? w.inSameRoom : f.inSameRoom)));
    }

    // The vagabond at the castle door is clicked, Jeanne reaches him and hires him in his window.
    public static Worker Hire(int worker)
    {
        Worker vagabond = Object.FindObjectsOfType<Worker>().First(w => w.name == "Worker" + worker && w.transform.parent.name == "Pool_Section" + GameManagerChapter2.sectionId);
        Host.StepSeconds(2);
        Click(vagabond);
        Touch(vagabond, Player, "OnTriggerStay");
        Object.FindObjectOfType<UIActionsManager>().HireButton();
        return vagabond;
    }

    // Jeanne clicks a workplace and picks her first follower in the worker selector.
    public static void Assign(string workPlace)
    {
        Click(Find<WorkPlace>(workPlace).transform.Find("UI/PopUp"));
        Object.FindObjectOfType<PickUpWorkerUI>().SelectWorker(0);
    }
}

public class Chapter2Tests : IDisposable
{
    public void Dispose() => Host.FrameSeconds = 1f / 60f;

    [Fact]
    public void WalkingThroughADoorTakesJeanneAndHerFollowersIntoTheNextRoom()
    {
        Castle.Open();
        FollowAI gaston = Castle.Player.GetAllFollowers().Single();
        Castle.Cross(9);
        Assert.Equal(Places.Hallway, Get<Places>(Castle.Game, "currentPlace"));
        Assert.True(Vector3.Distance(gaston.transform.position, Castle.Player.transform.position) < 8);
    }

    [Fact]
    public void VagabondAtTheCastleDoorIsHiredOrSentAway()
    {
        Castle.Open();
        Worker hired = Castle.Hire(0);
        Assert.Equal(Works.NoWork, hired.myCurrentWork);
        Assert.Contains(hired.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
        Assert.True(Find<Image>("WorkerSlot0").gameObject.activeSelf);

        Worker vagabond = Find<Worker>("Worker1");
        Castle.Click(vagabond);
        Touch(vagabond, Castle.Player, "OnTriggerStay");
        Object.FindObjectOfType<UIActionsManager>().FireButton();
        Assert.False(vagabond.gameObject.activeSelf);
        Assert.DoesNotContain(vagabond.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
    }

    [Fact]
    public void FollowerSentToAWorkplaceIsPaidItsSalaryWhenItStartsWorking()
    {
        Castle.Open();
        Worker worker = Castle.Hire(0);
        Castle.Cross(9);
        Castle.Assign("HouseKeeping_0");
        Host.Step(2);
        Assert.Equal(Worker.myStates.Walking, worker.myCurrentState);
        Assert.Equal(300, Castle.Money);
        Assert.True(Until(() => worker.myCurrentState == Worker.myStates.Working));
        Assert.Equal(285, Castle.Money);
        Assert.DoesNotContain(worker.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());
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
        Castle.Click(worker.transform.Find("UI/Advice"));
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
        Castle.Click(post.transform.Find("UI/Shop"));
        Assert.Equal(3, post.stocks);
        Assert.Single(Castle.Stocks, Chapter2Resources.Grapes);
        Castle.Assign("Selling_0");
        Assert.True(Until(() => seller.myCurrentState == Worker.myStates.Ready && seller.GetComponent<WorkBase>().GetStocks() == 3, 120));
        Assert.Equal(0, post.stocks);
        Castle.Click(seller.transform.Find("UI/Advice"));
        Assert.Equal(300 - 10 + 60, Castle.Money);
    }

    [Fact]
    public void NunFedThreeBasketsAtSunsetRaisesTheSpirit()
    {
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.FoodBasket, 3)));
        Transform nun = Get<GameObject>(game, "nun").transform.Find("Canvas/Nun");
        Assert.True(Until(() => nun.gameObject.activeInHierarchy && Castle.Player.canMove, 150));
        Assert.Equal(DayTimes.Sunset, game.GetComponent<DayTimeManager>().currentDayTime);
        Castle.Click(nun);
        Assert.Equal(Castle.Holding(Chapter2Resources.Nothing, 0), Castle.Stocks);
        Assert.Equal(50, game.spiritAmount);
    }

    [Fact]
    public void GastonFetchesAWorkersGoodsForJeanneAndHisGoldIsTaken()
    {
        Castle.Open();
        GastonAI gaston = Object.FindObjectOfType<GastonAI>();
        Worker harvester = Castle.Hire(1);
        Castle.Cross(9);
        Castle.Cross(2);
        Castle.Assign("Harvest_0");
        Castle.Cross(5);
        Assert.True(Until(() => harvester.GetComponent<WorkBase>().GetStocks() > 0, 90));
        Find<UIGameplay>("UIGameplay").SetOfficeToCheck(0);
        Assert.True(Until(() => Castle.Stocks[0] == Chapter2Resources.Grapes));
        Assert.Contains(gaston.GetComponent<FollowAI>(), Castle.Player.GetAllFollowers());

        Assert.Equal(3, gaston.stocks);
        int money = Castle.Money;
        Touch(gaston, Castle.Player);
        Castle.Click(gaston.transform.Find("Model/Canvas/Wait/Gaston"));
        Assert.Equal(money + 50, Castle.Money);
        Assert.Equal(0, gaston.stocks);
    }

    [Fact]
    public void GastonsLetterIsFoundBySearchingWhereItIsHidden()
    {
        GameManagerChapter2 game = Castle.Open();
        DayTimeManager day = game.GetComponent<DayTimeManager>();
        SearchPlace place = Object.FindObjectsOfType<SearchPlace>().Single(p => Get<bool>(p, "iHaveTheLetter"));
        Castle.Click(place);
        Assert.True(Until(() => !Castle.Player.Agent.hasPath));
        Touch(place.GetComponentInChildren<NearObjectTrigger>(), Castle.Player);
        Touch(Castle.Player, place, "OnTriggerStay");
        Assert.True(Until(() => !day.continueDay));
        Assert.Single(Object.FindObjectsOfType<SearchPlace>());
        Assert.True(Until(() => day.continueDay && Castle.Player.canMove));
    }

    [Fact]
    public void AssistantOpensHerMapOfTheWorkersAndClosesIt()
    {
        GameManagerChapter2 game = Castle.Open();
        Worker worker = Castle.Hire(0);
        Castle.Cross(9);
        Castle.Assign("HouseKeeping_0");
        Assert.True(Until(() => worker.myCurrentState == Worker.myStates.Working));
        game.AssistantCall();
        GameObject map = Get<GameObject>(Find<UIGameplay>("UIGameplay"), "map");
        Assert.True(map.activeSelf);
        Assert.True(map.transform.Find("HouseKeeper0").gameObject.activeSelf);
        Assert.False(map.transform.Find("HouseKeeper1").gameObject.activeSelf);
        Assert.False(map.transform.Find("Nurses").gameObject.activeSelf);
        game.AssistantClose();
        Assert.False(map.activeSelf);
    }

    [Fact]
    public void NextDayBringsAWorkerAndItsBannerMarksThePastDays()
    {
        GameManagerChapter2 game = Castle.Open(inspector: Castle.ShortDay);
        Canvas banner = Find<Canvas>("DayTimeText");
        Assert.True(Until(() => banner.enabled));
        Assert.Equal(2, Castle.Section(game, 0).daysNumber);
        Image[] days = banner.GetComponentsInChildren<Image>();
        Assert.Equal(3, days.Length);
        Assert.Equal("UI_DaysFinished", days[0].sprite.name);
        Assert.Null(days[2].sprite);
        Assert.True(Find<Worker>("Worker2").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(0, "TimeLaps", "JeannePregnant")]
    [InlineData(1, "C2_2", "JeanneAged")]
    public void SectionEndedWithEnoughSpiritGoesThroughItsInterludeToTheNextAndIsSaved(int section, string interlude, string jeanne)
    {
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Grapes, 2), spirit: 100, section: section), inspector: Castle.LastDay);
        Worker idle = Castle.Hire(0);
        Assert.True(Until(() => SceneManager.GetSceneByName(interlude).isLoaded));
        Assert.Equal(section + 1, GameManagerChapter2.sectionId);
        Assert.Equal(section + 1, new SaveManager().LoadSectionChapter2());
        Assert.Equal(Castle.Holding(Chapter2Resources.Nothing, 0), new SaveManager().LoadChapter2Stocks());
        Assert.False(idle.gameObject.activeSelf);
        Assert.True(Until(() => !SceneManager.GetSceneByName(interlude).isLoaded && game.GetComponent<DayTimeManager>().continueDay));
        Assert.True(Castle.Player.transform.Find(jeanne).gameObject.activeSelf);
        Assert.Equal("Pool_Section" + (section + 1), Find<Worker>("Worker0").transform.parent.name);
    }

    [Fact]
    public void ContinueLoadsTheSavedSectionStocksPositionAndResourcesInAnyCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            foreach (string name in new[] { "en-US", "de-DE" })
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                Vector3 position = new Vector3(12.5f, 3.25f, -4);
                GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.FoodBasket, 2), 40, 20, 2, position.ToString()));
                Assert.Equal(2, GameManagerChapter2.sectionId);
                Assert.Equal(Castle.Holding(Chapter2Resources.FoodBasket, 2), Castle.Stocks);
                Assert.Equal(position, Castle.Player.transform.position);
                Assert.Equal(40, game.spiritAmount);
                Assert.InRange(Get<float>(game, "trashAmount"), 20, 20.1f);
                Assert.True(Castle.Player.transform.Find("JeanneAged").gameObject.activeSelf);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void LastSectionEndedWithEnoughSpiritWinsTheChapter()
    {
        Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Nothing, 0), spirit: 100, section: 5), inspector: Castle.LastDay);
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C2_4"));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Main"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void GameIsLostOnTrashSpiritOrMoneyWithItsCinematic(int way)
    {
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Nothing, 0), trash: way == 0 ? 99.9f : 0), inspector: g =>
        {
            Castle.LastDay(g);
            Castle.Section(g, 0).startMoney = way == 2 ? 0 : 300;
        });
        TimelineInGameplay lost = Get<TimelineInGameplay[]>(game, "lostCinematics")[way];
        Assert.True(Until(() => lost.gameObject.activeSelf));
        Assert.Single(Get<TimelineInGameplay[]>(game, "lostCinematics"), c => c.gameObject.activeSelf);
        Assert.False(Castle.Player.canMove);
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "GameOver"));
    }

    [Fact]
    public void TutorialOpensWithGastonsTaskThenLeadsJeanneToHireAndShowsTheVineyards()
    {
        GameManagerChapter2 game = Castle.Open(tutorial: true);
        TutorialChapter2Manager tutorial = game.GetComponent<TutorialChapter2Manager>();
        TimelineInGameplay[] cinematics = Get<TimelineInGameplay[]>(tutorial, "cinematics");
        Assert.True(Find<Canvas>("Tutorial").enabled);
        Assert.False(Get<Button>(Find<UIGameplay>("UIGameplay"), "assistantButton").gameObject.activeSelf);
        Assert.False(game.GetComponent<DayTimeManager>().continueDay);
        Assert.False(Object.FindObjectOfType<MouseInputManager>().enabled);
        Assert.Equal(UnityEngine.Playables.PlayState.Playing, cinematics[0].GetComponent<UnityEngine.Playables.PlayableDirector>().state);

        GameObject hand = Get<GameObject[]>(tutorial, "handsTutorial")[2];
        Assert.True(Until(() => hand.activeSelf));
        Assert.True(Object.FindObjectOfType<MouseInputManager>().enabled);
        Worker worker = Find<Worker>("Worker0");
        Assert.Equal(worker.transform, hand.GetComponent<FollowObject>().target);
        Castle.Hire(0);
        Assert.False(hand.activeSelf);
        Assert.True(Until(() => Find<CamerasManager>("CamerasManager").targetObject.position == new Vector3(-23, 0, 0)));
        Assert.True(Until(() => cinematics[1].GetComponent<UnityEngine.Playables.PlayableDirector>().state == UnityEngine.Playables.PlayState.Playing));
    }

    [Fact]
    public void PauseStopsTheDayResumeGoesOnAndBackLeavesForTheMenu()
    {
        GameManagerChapter2 game = Castle.Open();
        DayTimeManager day = game.GetComponent<DayTimeManager>();
        game.PauseButton();
        float morning = day.morningTime;
        Host.StepSeconds(2);
        Assert.Equal(morning, day.morningTime);
        Assert.False(Castle.Player.canMove);
        Object.FindObjectOfType<PauseScreen>().GetPauseButtons(false).OnPointerClick(null);
        Host.StepSeconds(2);
        Assert.Null(Object.FindObjectOfType<PauseScreen>());
        Assert.True(day.morningTime < morning);
        Assert.True(Castle.Player.canMove);

        game.PauseButton();
        Object.FindObjectOfType<PauseScreen>().GetPauseButtons(true).OnPointerClick(null);
        Host.Step();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SellingPostEmptiedWhenItsWorkerLeavesForgetsItsGoods()
    {
        Castle.Open();
        WorkPlace post = Find<WorkPlace>("Selling_0");
        Chapter2Resources[] goods = Castle.Holding(Chapter2Resources.Grapes, 3);
        post.SetResourcesInMe(ref goods);
        post.DisableWorkPlace(true);
        goods = Castle.Holding(Chapter2Resources.Grapes, 1);
        post.SetResourcesInMe(ref goods);
        post.RestResources();
        Assert.Equal(0, post.stocks);
    }

    [Fact]
    public void CookingTutorialsHappyGastonCinematicIsMovedToTheCastleEntrance()
    {
        TutorialChapter2Manager tutorial = Castle.Open(tutorial: true).GetComponent<TutorialChapter2Manager>();
        tutorial.tutorialState = TutorialChapter2Manager.Tutorials.CookingAndNun;
        Host.SetField(tutorial, "tutorialID", 23);
        tutorial.AdvanceTutorialProgress();
        Transform holder = Get<TimelineInGameplay[]>(tutorial, "cinematics")[2].transform.parent;
        Assert.Equal(new Vector3(0, -30, -4), holder.position);
        Assert.Equal(Vector3.one, holder.localScale);
    }

    [Fact]
    public void GuideStopsAtItsLastPointGoesOnceWhereItWasSentAndFacesIt()
    {
        Castle.Open(tutorial: true);
        GuideAI guide = Object.FindObjectOfType<GuideAI>();
        Vector3[] points = Get<AssistantTutorialSettings[]>(guide, "informationTutorialSection")[0].posToAppear;
        for (int i = 0; i < points.Length + 2; i++)
            guide.AdvancePos();
        Assert.Equal(points.Last(), guide.transform.position);

        // Sent away while Jeanne is far, it goes once she comes, and then on to its next point, not back there.
        guide.waitForPlayer = true;
        guide.AdvancePos(new Vector3(40, 25, -4));
        Host.Step();
        guide.StarMovement(new Vector3(30, 25, -4));
        Castle.Player.WarpNewPosition(new Vector3(41, 25, -4));
        Assert.True(Until(() => guide.transform.position.x == 30));
        guide.AdvancePos(new Vector3(42, 25, -4));
        Host.StepSeconds(1);
        Assert.True(guide.transform.position.x > 42);

        Host.SetField(guide, "currentGuideTypeOfMovement", TypesOfGuideAIMovement.IdleWithAgentMoveWithTween);
        guide.StarMovement(guide.transform.position + Vector3.left * 10);
        Assert.Equal(1, guide.GetComponentInChildren<AnimatorAI>().transform.localScale.z);
        guide.StarMovement(guide.transform.position + Vector3.right * 10);
        Assert.Equal(-1, guide.GetComponentInChildren<AnimatorAI>().transform.localScale.z);
    }

    [Fact]
    public void FromSectionFiveTheSickRoomsFixedPatientKeepsHisHead()
    {
        GameManagerChapter2 game = Castle.Open(save: Castle.Saved(Castle.Holding(Chapter2Resources.Nothing, 0), section: 5));
        SpriteRenderer fixedHead = Get<GameObject>(game, "sicks").transform.GetChild(1).GetComponent<SpriteRenderer>();
        Assert.Equal("SP_SickHead4", fixedHead.sprite.name);
        Castle.Cross(6);
        Assert.Equal("SP_SickHead4", fixedHead.sprite.name);
    }

    [Fact]
    public void NewGameFromTheMenuDropsTheSectionReachedPlaysTheIntroAndOpensTheCastle()
    {
        Castle.Start(3, false, save => { save.SaveProgress(2); save.SaveSectionChapter2(3); }, "Main");
        Host.Step();
        Program.Press("play");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "C2_1"));
        Assert.False(PlayerPrefs.HasKey("SectionChapter2"));
        Assert.True(Until(() => Castle.Game != null));
        Host.Step();
        Assert.Equal(0, GameManagerChapter2.sectionId);
        Assert.Equal(0, new SaveManager().LoadSectionChapter2());
    }
}
