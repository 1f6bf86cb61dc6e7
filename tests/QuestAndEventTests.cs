using System;
using GameServer;
using UnityEngine;

// Quests, the tutorial and events, in the booted program.
public class QuestAndEventTests : Scene, IDisposable
{
    readonly LocalServer server;

    public QuestAndEventTests()
    {
        server = Boot();
    }

    public new void Dispose()
    {
        server.Stop();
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
}
