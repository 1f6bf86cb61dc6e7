using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

// The event merchant's orders and the event's leaderboard, the market's own level, the market's house (the mills: FarmTests).
public class MerchantTests : Scene
{
    static SVInventory Currency
    {
        get { return SVPlayer.Instance.GetInventory("currency"); }
    }

    // The device's clock set to a time (a restart keeps it).
    static void ClockAt(long unixTime)
    {
        UnbiasedTime.Offset = SVTime.Epoch.AddSeconds(unixTime) - System.DateTime.UtcNow;
    }

    // The event, within its time, for a player online (its leaderboard needs the connection): the event's building, tapped,
    // shows the event's intro, whose go button takes the player in; then the HUD's event button opens the event's dialog.
    // Its orders tab (on a board that lists nobody yet: the goal is the leader's), then its
    // leaderboard tab with the server's ranks and the player's; at the next start the building opens the dialog; at the
    // event's end the HUD's button goes and the building shows the event closed; at the next start, in the event's next
    // window, the event is on again from no points, on a board of its own.
    [Fact]
    public void EventMerchantOffersComeFromItsSourcesAndASoldOfferIsReplacedByANewItemAndRanksThePlayer()
    {
        // The device's clock within Event001's window of 2026-12-07 to 2027-01-04 (its data repeats it every four weeks).
        const long start = 1796601600, end = start + 28 * SVTime.SECONDS_PER_DAY;
        ClockAt(start + 3600);
        PlayerFromBefore();
        var server = Program.StartServer();
        Assert.True(Program.Boot());
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me)));
        PastTheTutorial();
        Closed();
        var scores = server.Dapi.Scores;
        var board = "Event001_" + start + "/Tier1";
        Assert.True(Pump(() => scores.TryGetValue(board, out var rows) && rows.TryGetValue(Me.ToString(), out var mine) && mine.Key == 0));
        scores[board].Remove(Me.ToString());
        var merchant = EventMerchantComponent.Instance;
        var building = GameObject.Find("EventBuilding");
        SVTouchBehavior.DispatchToObject(new SVTapEvent(), building);
        EngineLoop.Step();
        Assert.Null(Object.FindObjectOfType<EventMainDialog>());
        Object.FindObjectOfType<EventIntroMOTD>().transform.Find("GoButton").SendMessage("OnClick");
        MarketHud.Instance.transform.Find("Event").SendMessage("OnClick");
        EngineLoop.Step();
        var dialog = Object.FindObjectOfType<EventMainDialog>();
        dialog.Tabs[0].SendMessage("OnClick");
        EngineLoop.Step();
        var panel = Object.FindObjectOfType<EventOfferPanel>();
        Assert.True(Pump(() => panel.GoalLabel.text == ZLoc.T2("Dialogs", "Event003_OrderBoard_NextGoal_First")));
        var cells = panel.OfferCellAnchors.Select(a => a.GetComponentInChildren<EventOfferCell>()).ToArray();

        // The merchant offers the unlocked items of its sources (bread is above the level), sized to the points aimed at.
        var offers = merchant.GetOffers();
        var sources = new List<string> { "wheat", "honey", "egg" };
        Assert.Equal(2, offers.Count);
        Assert.Equal(offers, cells.Select(c => c.data));
        Assert.NotEqual(offers[0].itemId, offers[1].itemId);
        Assert.All(offers, o => Assert.Contains(o.itemId, sources));
        Assert.All(offers, o => Assert.Equal(10, o.points));
        var sold = offers[0];
        Assert.Equal(sold.protoItem.offerPrice * sold.amount, sold.coinPrice);
        sources.RemoveAll(id => offers.Exists(o => o.itemId == id));

        // The goods are delivered through the offer's cell: its points are added and the slot gets the item not yet offered.
        var cell = cells[0];
        Currency.SetCount(sold.itemId, sold.amount);
        cell.SellButton.SendMessage("OnClick");
        Assert.Equal(0, Currency.GetCount(sold.itemId));
        Assert.Equal(10, merchant.TotalPoints);
        Assert.Equal(sources[0], offers[0].itemId);
        Assert.Same(offers[0], cell.data);

        // The points reach the event's leaderboard on the server, where another player has more. The leaderboard tab, opened
        // while the server is out of reach, lists nobody; its world tab, tapped once the server is back, lists both, the
        // other first.
        Assert.True(Pump(() => scores[board][Me.ToString()].Key == 10));
        scores[board]["300000003"] = new KeyValuePair<long, string>(25, null);
        server.Stop();
        dialog.Tabs[1].SendMessage("OnClick");
        Pump(() => false, 2000);
        Assert.Empty(dialog.GetComponentsInChildren<EventLeaderboardTableCell>());
        server.Start(server.Port, server.SocketPort);
        Object.FindObjectOfType<EventLeaderboardPanel>().worldTab.SendMessage("OnClick");
        Assert.True(Pump(() => dialog.GetComponentsInChildren<EventLeaderboardTableCell>().Length == 2));
        var rows = dialog.GetComponentsInChildren<EventLeaderboardTableCell>().OrderBy(r => r.rankLabel.text);
        Assert.Equal(new[] { ("1", "25"), ("2", "10") }, rows.Select(r => (r.rankLabel.text, r.scoreLabel.text)));
        var yourRank = Object.FindObjectOfType<EventLeaderboardPanel>().YourRankLabel;
        Assert.True(Pump(() => yourRank.gameObject.activeSelf));
        Assert.Equal(ZLoc.T2("Dialogs", "Event003_Leaderboard_YourRank", "amount", 2L, "maxAmount", 2L), yourRank.label.text);

        // At the next start, still within the event's time, the event's building opens the dialog (the intro was seen).
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);
        ClockAt(start + 7200);
        Restart();
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me)));
        EngineLoop.Run(2);
        Closed();
        SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("EventBuilding"));
        EngineLoop.Step();
        Assert.NotNull(Object.FindObjectOfType<EventMainDialog>());

        // At the event's end (the clock is in the next window, which waits for the next start) the HUD's event button goes
        // (a tap opens nothing), and the building shows the event closed.
        Closed();
        var button = MarketHud.Instance.transform.Find("Event");
        Assert.True(button.GetComponent<EventOfferHUD>().HudContainer.activeSelf);
        ClockAt(end);
        EngineLoop.Run(2);
        Assert.False(button.GetComponent<EventOfferHUD>().HudContainer.activeSelf);
        button.SendMessage("OnClick");
        EngineLoop.Run(2);
        Assert.Null(Object.FindObjectOfType<EventMainDialog>());
        SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("EventBuilding"));
        EngineLoop.Step();
        Assert.Null(Object.FindObjectOfType<EventMainDialog>());
        Assert.Equal(ZLoc.T2("Dialogs", "EventNotAvailable_Title"), Object.FindObjectOfType<GenericLockedPanel>().Title.text);

        // At the next start, in the next window, the HUD's button is back and the building shows the intro again; the
        // points start from none, and the player's first score is on the window's own board.
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);
        ClockAt(end + 3600);
        Restart();
        var next = "Event001_" + end + "/Tier1";
        Assert.True(Pump(() => scores.TryGetValue(next, out var rows) && rows.Count == 1 && rows[Me.ToString()].Key == 0));
        Assert.Equal(0, EventMerchantComponent.Instance.TotalPoints);
        Closed();
        Assert.True(MarketHud.Instance.transform.Find("Event").GetComponent<EventOfferHUD>().HudContainer.activeSelf);
        SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("EventBuilding"));
        EngineLoop.Step();
        Assert.NotNull(Object.FindObjectOfType<EventIntroMOTD>());
        server.Stop();
    }

    // Praise comes in (the market's own call as buyers praise it) up to the next level: the HUD raises the level once
    // and shows it.
    [Fact]
    public void PraiseReachingTheNextLevelRaisesTheMarketsLevelOnceAndShowsIt()
    {
        var server = Boot();
        PastTheTutorial();
        var hud = MarketHud.Instance;
        int raised = 0;
        MarketNotifications.MarketPriseLevelHandler counted = level => raised = level;
        MarketNotifications.MarketPriseLevel += counted;
        int now = SuperMarketMgr.Instance.curPriseLevel;
        int next = MarketConfManager.instance.GetPriseDataByPriseLevel(now + 1);
        SuperMarketMgr.AddPrise(next - 1 - SuperMarketMgr.Instance.mPrise);
        Assert.False(hud.LevelUpShow.activeSelf);
        Assert.Equal(0, raised);

        SuperMarketMgr.AddPrise(1);
        Assert.Equal(now + 1, SuperMarketMgr.Instance.curPriseLevel);
        Assert.Equal(now + 1, raised);
        Assert.True(hud.LevelUpShow.activeSelf);
        var show = hud.LevelUpShow.GetComponent<MarketLevelUpShow>();
        Assert.Equal((now + 1).ToString(), show.levelNum.text);
        Assert.Equal((now + 1).ToString(), ((HudPriseDisplay)SVUIManager.Instance.CurrentHud.GetHudDisplayForResourceName("market_prise")).LevelLabel.text);

        // More praise within the level: no second level-up.
        raised = 0;
        SuperMarketMgr.AddPrise(1);
        Assert.Equal(0, raised);
        MarketNotifications.MarketPriseLevel -= counted;
        server.Stop();
    }

    // The house (reputation level 7 opens it), tapped and unlocked by the player, starts producing praise; the player
    // comes back ten hours later (the saved production start moved back): the bubble holds two hours' praise, a tap
    // brings it home and production starts anew.
    [Fact]
    public void HouseProducesPraiseForItsTimeUpToTwoHoursCollectedFromItsBubble()
    {
        var server = Boot();
        PastTheTutorial();
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(7) - SuperMarketMgr.Instance.mPrise);
        EngineLoop.Run(60);
        Closed();
        var house = MarketHousesManager.Instance.MarketHouses[0];
        house.SendMessage("OnClick");
        EngineLoop.Run(3);
        var cost = house.HouseData.CurHouseConf.upGradeCost;
        Currency.Add(cost.key, cost.amount, "test");
        MarketJzUpGradePanel.Instance.Grid.GetComponentInChildren<MarketHouseUpGradeItem>().SendMessage("OnUnlock");
        Assert.True(EngineLoop.RunUntil(() => house.HouseData.state == 1, 200));
        EngineLoop.Run(3);
        Assert.Null(house.GetComponentInChildren<MarketHouseBubble>());

        int prise = SuperMarketMgr.Instance.mPrise;
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);   // the player leaves: it saves
        var io = new SVBlobIO(SVGameManager.UserBlobName, true);
        io.ReadContentsFromLocalStorageImmediate(false);
        io.Contents = Regex.Replace(io.Contents, "\"produceStartTime\":[0-9]+", "\"produceStartTime\":" + (SVTime.ServerTimeUnix() - 36000));
        io.WriteContentsToLocalStorageImmediate();
        Restart();
        house = MarketHousesManager.Instance.MarketHouses[0];
        Assert.True(EngineLoop.RunUntil(() => house.GetComponentInChildren<MarketHouseBubble>() != null, 100));
        house.GetComponentInChildren<MarketHouseBubble>().SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => SuperMarketMgr.Instance.mPrise > prise, 600));
        var conf = house.HouseData.CurHouseConf;
        Assert.Equal(prise + 7200 / conf.ProduceTime * conf.haoping, SuperMarketMgr.Instance.mPrise);
        Assert.InRange(SVTime.ServerTimeUnix() - house.HouseData.produceStartTime, 0, 2);
        server.Stop();
    }
}
