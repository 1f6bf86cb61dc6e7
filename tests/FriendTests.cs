using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Friends: stealing from the money tree of a friend (a player or the NPC friend) on a visit of their farm.
public class FriendTests : Scene, IDisposable
{
    const long Me = 300000031, Friend = 300000032;
    public FriendTests()
    {
        server = Program.StartServer();
    }

    public new void Dispose()
    {
        if (SVGameManager.VisitMode) Home();
        base.Dispose();
    }

    // The farm HUD's home button, tapped: home from the friend's farm.
    static void Home()
    {
        SVUIManager.Instance.CurrentHud.GetComponent<HUD>().btnBackHome.SendMessage("OnClick");
    }

    // The game of a player from before (a friend of Friend's), past the tutorial and online; the friend's farm on the server
    // is the save that the game uploaded.
    void Farm()
    {
        server.State.AddFriend(server.State.Get(Me), server.State.Get(Friend));
        PlayerFromBefore(Me);
        Assert.True(Program.Boot());
        PastTheTutorial();
        var me = server.State.Find(Me);
        Assert.True(Pump(() => SocketManager.IsOnline() && me.Record != null && MoneyTreeManager.Instance.QiangState != null));
        server.State.Get(Friend).Record = me.Record;
    }

    // Out of the market to the farm (the market HUD's back button), the farm's friends button: the friend list (the NPC
    // friend "0" first); a visit from the friend's card. Whether the card showed the steal mark.
    static bool VisitFromTheFriendList(string id)
    {
        Tap("OnBack");
        GameObject.Find("FarmFriendsButton").SendMessage("OnClick");
        Func<FriendCard> card = () => Haoyou.Instance?.itemGrid.GetComponentsInChildren<FriendCard>().FirstOrDefault(c => c.friendInfo?.id == id);
        Assert.True(Pump(() => card() != null && !Haoyou.isFresh));
        var found = card();
        bool steal = found.stealObj.activeSelf;
        found.SendMessage("OnVisit");
        Assert.True(Pump(() => SVGameManager.VisitMode && NeighborVisitManager.curFriendInfo == found.friendInfo));
        EngineLoop.Step();
        return steal;
    }

    // The tree tapped, its tool dropped on it, then the thief's run there and back and the coins' flight.
    static void Steal()
    {
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), MoneyTreeScript.instance.gameObject));
        MoneyTreeScript.instance.OnInteract("Water_01");
        Assert.True(Pump(() => MoneyTreeScript.instance.CanStopSteal && UnityEngine.Object.FindObjectsOfType<SVDoober>().Length == 0));
    }

    [Fact]
    public void RipeTreeOfAFriendIsRobbedOnce()
    {
        Farm();
        var owner = server.State.Find(Friend);
        server.State.Plant(owner, 1, 80, 0);
        owner.Tree.RipeAt = 0;
        VisitTests.EventTakenUp();
        int coins = Count("coin");

        Assert.True(VisitFromTheFriendList(Friend.ToString()));
        Assert.True(Pump(() => MoneyTreeManager.Instance.OtherState != null));
        Steal();
        int stolen = owner.Tree.Output - owner.Tree.Left;
        Assert.True(stolen > 0);
        Assert.Contains(Me, owner.Tree.Thieves);
        Assert.Equal(coins + stolen, Count("coin"));
        Assert.False(MoneyTreeManager.Instance.OtherState.canSteal);
        // Home again by the HUD's home button: the player's own farm with the stolen coins, where the visit counts for the
        // day's friend task and the event's building opens the event's dialog.
        Home();
        Assert.False(SVGameManager.VisitMode);
        Assert.Equal(coins + stolen, Count("coin"));
        Assert.Equal(1, EverydayWorkManager.instance.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.好友));
        SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("EventBuilding"));
        EngineLoop.Step();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EventMainDialog>());

        // The player leaves the app (it saves); the next start has the coins and the task.
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);
        Restart();
        Assert.Equal((coins + stolen, 1), (Count("coin"), EverydayWorkManager.instance.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.好友)));
    }

    [Fact]
    public void GuardedTreeCatchesTheThiefWhoPaysAFine()
    {
        Farm();
        var owner = server.State.Find(Friend);
        server.State.Plant(owner, 1, 80, 5);
        owner.Tree.RipeAt = 0;
        InventoryHelper.Currency.Add("coin", 100, "test");
        int coins = Count("coin");

        VisitFromTheFriendList(Friend.ToString());
        Assert.True(Pump(() => MoneyTreeManager.Instance.OtherState != null));
        Steal();
        Assert.True(owner.Tree.Plus > 0);
        Assert.Equal(owner.Tree.Output, owner.Tree.Left);
        Assert.Equal(coins - owner.Tree.Plus, Count("coin"));
    }

    [Fact]
    public void NpcFriendsTreeGivesASmallShareOnce()
    {
        Farm();
        var qiang = MoneyTreeManager.Instance.QiangState;
        int coins = Count("coin");

        Assert.True(VisitFromTheFriendList("0"));
        Steal();
        Assert.InRange(Count("coin") - coins, (int)(qiang.product * QiangTreeState.STEAL_PERCENT), qiang.product / 10);
        Assert.False(qiang.canSteal);
        Assert.Equal(1, qiang.stealCount);
    }

    // A friend whose head is a photo of their own (kept on the files server, which the phone can't reach) is listed with
    // their name on the farm's friend list.
    [Fact]
    public void FriendWithAnUploadedHeadIsListed()
    {
        server.State.Get(Friend).Name = "Bob";
        server.State.Get(Friend).FaceType = 1;
        Farm();
        Tap("OnBack");
        GameObject.Find("FarmFriendsButton").SendMessage("OnClick");
        Func<FriendCard> card = () => Haoyou.Instance?.itemGrid.GetComponentsInChildren<FriendCard>().FirstOrDefault(c => c.friendInfo?.id == Friend.ToString());
        Assert.True(Pump(() => card() != null && !Haoyou.isFresh));
        EngineLoop.Run(2);
        Assert.Equal("Bob", card().label_name.text);
    }

    // What a friend stole from the player's ripe money tree (the friend's game asks the server as the game does) is listed in
    // the friends' help when the player's game loads, and told once.
    [Fact]
    public void FriendsStealFromTheMoneyTreeIsListedWhenTheGameLoads()
    {
        server.State.Get(Friend).Name = "Bob";
        var tree = server.State.Get(Me).Tree;
        server.State.Plant(server.State.Get(Me), 1, 80, 0);
        tree.RipeAt = 0;
        using (var friendsGame = new System.Net.Http.HttpClient())
            friendsGame.Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get,
                server.BaseUrl + "/BearFarm/Bear?logic=TreeSteal&id=" + Friend + "&fid=" + Me + "&bearLvel=1&motionBear=80&xeSkin=0")).Dispose();
        int stolen = tree.Output - tree.Left;
        Assert.True(stolen > 0);
        PlayerFromBefore(Me);
        Assert.True(Program.Boot());
        Assert.True(Pump(() => HaoYouBangZhuDialog.instance != null && HaoYouBangZhuDialog.instance.itemTable.GetComponentsInChildren<HaoYouBangZhuTiao>().Length == 1));
        var row = HaoYouBangZhuDialog.instance.itemTable.GetComponentInChildren<HaoYouBangZhuTiao>();
        Assert.Equal("Bob", row.name.text);
        Assert.Equal(Friend.ToString(), row.id);
        Assert.Equal(stolen, row.stealNum["MoneyTree"]);
        Assert.Empty(server.State.Find(Me).Helps);
    }
}
