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
