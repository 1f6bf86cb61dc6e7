using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Merchants, seafaring stalls, mills and the market's own level.
public class MerchantTests : Scene
{
    static SVInventory Currency
    {
        get { return SVPlayer.Instance.GetInventory("currency"); }
    }

    static void Data()
    {
        Spawn<LanguageMgr>();
        Spawn<GameProtoDatabase>();
        EngineLoop.Step();
    }

    // The event's orders tab, as the event's HUD and building open the event dialog, within the event's time.
    [Fact]
    public void EventMerchantOffersComeFromItsSourcesAndASoldOfferIsReplacedByANewItem()
    {
        var server = Boot();
        PastTheTutorial();
        long start, end;
        Assert.True(SVEventManager.GetScheduledTime(SVProtoDatabase.GetDataByTypeAndId<ProtoEvent>("Event001"), out start, out end));
        SVTime.FeatureOffsets[SVEventManager.FeatureTime] = start + 3600 - SVTime.CurrentUnix();
        EngineLoop.Run(2);
        var merchant = EventMerchantComponent.Instance;
        SVEventManager.Instance.ShowEventManagerDialog("Event001");
        EngineLoop.Step();
        Object.FindObjectOfType<EventMainDialog>().Tabs[0].SendMessage("OnClick");
        EngineLoop.Step();
        var cells = Object.FindObjectOfType<EventOfferPanel>().OfferCellAnchors.Select(a => a.GetComponentInChildren<EventOfferCell>()).ToArray();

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
        server.Stop();
    }

    // The market's config and managers, as the loading screen leaves them, over a market of no praise.
    static void MarketManagers()
    {
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        Spawn<GameProtoDatabase>();
        Managers(typeof(LanguageConfManager), typeof(MarketConfManager));
        Spawn<SVUIManager>();
        Make<MarketDataManager>();
        Make<MarketOfflineManager>();
        SuperMarketMgr.Instance.mPrise = 0;
        SuperMarketMgr.Instance.mMarketLevel = MarketLevel.Market_LV_1;
        EngineLoop.Step();
        SVGameManager.Instance.StartGame();
        EngineLoop.RunUntil(() => SVGameManager.Instance.IsLoaded, 20);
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

        // More praise within the level: no second level-up.
        raised = 0;
        SuperMarketMgr.AddPrise(1);
        Assert.Equal(0, raised);
        MarketNotifications.MarketPriseLevel -= counted;
        server.Stop();
    }

    [Fact]
    public void HouseProducesPraiseForItsTimeUpToTwoHoursCollectedFromItsBubble()
    {
        MarketManagers();
        var market = new GameObject("Market_LV_1");
        market.SetActive(false);
        SuperMarket.Instance = market.AddComponent<SuperMarket>();
        SuperMarketMgr.Instance.houseDatas.Clear();
        var house = SuperMarketMgr.AddHouseData(1);
        house.level = 1;
        house.state = 1;
        house.produceStartTime = SVTime.ServerTimeUnix() - 100;
        var holder = new GameObject("[Prefab]");
        holder.SetActive(false);
        var bubble = new GameObject("Bubble");
        bubble.transform.SetParent(holder.transform, false);
        Placeholders.Fill(bubble.AddComponent<MarketHouseBubble>());
        var control = Make<MarketHouseControl>(c => { c.HouseID = 1; c.bubblePrefab = bubble; });
        EngineLoop.Run(3);
        Assert.Null(control.GetComponentInChildren<MarketHouseBubble>());

        // Producing for ten hours: the bubble holds two hours' praise, a tap brings it home and production starts anew.
        house.produceStartTime = SVTime.ServerTimeUnix() - 36000;
        EngineLoop.Run(3);
        control.GetComponentInChildren<MarketHouseBubble>().SendMessage("OnClick");
        EngineLoop.RunUntil(() => SuperMarketMgr.Instance.mPrise > 0, 600);
        Assert.Equal(7200 / house.CurHouseConf.ProduceTime * house.CurHouseConf.haoping, SuperMarketMgr.Instance.mPrise);
        Assert.InRange(SVTime.ServerTimeUnix() - house.produceStartTime, 0, 2);
    }
}
