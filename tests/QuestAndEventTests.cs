using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;

// Quests, the tutorial and events, in the booted program.
public class QuestAndEventTests : Scene, IDisposable
{
    public QuestAndEventTests()
    {
        server = Boot();
    }

    public new void Dispose()
    {
        SVTime.FeatureOffsets.Remove(SVEventManager.FeatureTime);
        base.Dispose();
    }

    static ProtoQuest Quest(string id)
    {
        return SVQuestManager.Instance.GetQuest(id);
    }

    [Fact]
    public void NewPlayersTutorialWaitsForTheShelfTapThenMovesToItsNextGuide()
    {
        Assert.True(Pump(() => Quest("QST_FTUE_SuperMarket_01").runtimeState == ProtoQuestState.Active));
        Assert.True(FTUEManager.IsOnRails());
        Assert.True(SVUIManager.Instance.CurrentHud.gameObject.activeInHierarchy);
        EngineLoop.Run(30);
        Assert.Equal(ProtoQuestState.Active, Quest("QST_FTUE_SuperMarket_01").runtimeState);

        GameObject.Find("LanHuojia_FTUE01").SendMessage("OnClick");
        EngineLoop.Run(5);
        Assert.Equal(ProtoQuestState.Completed, Quest("QST_FTUE_SuperMarket_01").runtimeState);
        Assert.Equal(ProtoQuestState.Active, Quest("QST_FTUE_SuperMarket_02").runtimeState);
        Assert.Same(Quest("QST_FTUE_SuperMarket_02"), SuperMarket.Instance._quest);
    }

    // After the tutorial the quests come with play: the shelves restocked, the first sales make the welcome quest's 10
    // coins (its dialog pays its 10 xp), the first full energy shows the energy guide (_07), the storehouse button its guide (_2).
    [Fact]
    public void QuestsAfterTheTutorialComeWithTheMarketsPlay()
    {
        PastTheTutorial();
        Assert.Equal(ProtoQuestState.Active, Quest("QST_Welcome").runtimeState);
        foreach (var shelf in SuperMarket.Instance.shelfList)
        {
            Closed();
            EngineLoop.Run(30);
            shelf.gameObject.SendMessage("OnClick");
            EngineLoop.Run(2);
            MarketShelfOpreration.Instance.SendMessage("OnRestock");
            EngineLoop.Run(3);
            Array.Find(MarketRestockPanel.Instance.grid.GetComponentsInChildren<MarketGoodItem>(),
                g => StoreHouseManager.StoreHouseStorageList.Exists(s => s.GoodsId == g.cur_conf.id && s.GoodsCount > 0))?.SendMessage("OnClick");
        }
        Closed();
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<QuestCompleteDialog>() != null, 5000));
        int xp = InventoryHelper.Currency.GetCount("xp");
        UnityEngine.Object.FindObjectOfType<QuestCompleteDialog>().SendMessage("OnContinueButtonClick");
        Assert.True(EngineLoop.RunUntil(() => Quest("QST_Welcome").runtimeState == ProtoQuestState.Completed, 300));
        Assert.Equal(xp + 10, InventoryHelper.Currency.GetCount("xp"));

        Assert.Equal(ProtoQuestState.Locked, Quest("QST_FTUE_SuperMarket_07").runtimeState);
        // (the guide comes when the energy fills with no dialog open: the player closes what pops up before)
        Assert.True(EngineLoop.RunUntil(() =>
        {
            if (SuperMarketMgr.Instance.mEnergy < MarketConst.burstNeedEnergy) SVUIManager.Instance.CloseAllDialogs(false);
            return Quest("QST_FTUE_SuperMarket_07").runtimeState == ProtoQuestState.Completed;
        }, 5000));
        Assert.NotNull(MarketFTUENotifDialog._instance);

        Closed();
        Assert.Equal(ProtoQuestState.Locked, Quest("QST_FTUE_StorageHouse_2").runtimeState);
        Tap("OnStoreHouse");
        Assert.Equal(ProtoQuestState.Active, Quest("QST_FTUE_StorageHouse_2").runtimeState);
        Assert.True(EngineLoop.RunUntil(() => Quest("QST_FTUE_StorageHouse_2").runtimeState == ProtoQuestState.Completed, 600));
    }

    // The events' clock at a time of the event data.
    static void EventClockAt(long unixTime)
    {
        SVTime.FeatureOffsets[SVEventManager.FeatureTime] = unixTime - SVTime.CurrentUnix();
        EngineLoop.Run(2);
    }

    [Fact]
    public void EventRunsInTheTimeOfItsData()
    {
        var events = SVEventManager.Instance;
        long start, end;
        Assert.True(SVEventManager.GetScheduledTime(SVProtoDatabase.GetDataByTypeAndId<ProtoEvent>("Event001"), out start, out end));
        var ended = new List<string>();
        SVEventManager.EventEndHandler onEnd = e => ended.Add(e.id);
        SVEventManager.OnEventEnd += onEnd;
        try
        {
            EventClockAt(start - 60);
            Assert.Null(events.GetFirstActiveEventId());

            EventClockAt(start + 3600);
            Assert.Equal("Event001", events.GetFirstActiveEventId());
            var evt = events.GetEventById("Event001");
            Assert.Equal(end, evt.endTime);

            EventClockAt(end);
            Assert.Null(events.GetFirstActiveEventId());
            Assert.Equal(new[] { "Event001" }, ended);
        }
        finally
        {
            SVEventManager.OnEventEnd -= onEnd;
        }
    }
}
