using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Friends: stealing from the money tree of a friend (a player or the NPC friend) on a visit of their farm.
public class FriendTests : Scene, IDisposable
{
    const long Me = 300000031, Friend = 300000032;
    readonly LocalServer server = StartServer();

    public new void Dispose()
    {
        server.Stop();
        SVGameStateManager.Instance.PopGameState(VisitState.Instance);    // home from the friend's farm
        base.Dispose();
    }

    // Signed in as Me with the game loaded and the money tree on the farm; the friend's farm uploaded.
    void Farm()
    {
        PlayerPrefs.SetString("LtUid", "2");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, Me.ToString());
        PlayerPrefs.SetInt("firstMoneyTree", 1);
        SocialNet.UserID = (ulong)Me;
        foreach (var t in new[] { typeof(LanguageMgr), typeof(GameCenter), typeof(IconManager), typeof(SocketManager), typeof(SVUIManager), typeof(VisitState), typeof(SVGameManager), typeof(FamilyDataManager) })
            new GameObject(t.Name).AddComponent(t);
        Make<HUD>().gameObject.AddComponent<SVHud>();
        var game = SVGameManager.Instance;
        Assert.True(Pump(() => game.IsLoaded));
        var trees = Make<MoneyTreeManager>();
        var tree = Make<MoneyTreeScript>();
        // The tree prefab: its tips dialogs, its three looks with their renderers, the Christmas days; the thief's way and model.
        tree.MoneyTreeTipsDialog = tree.MoneyTreeTipsDialog2 = Resources.Load<SVDialog>("MoneyTreeTips");
        foreach (var look in new[] { tree.SeedGroup, tree.GrowingGroup, tree.MatureGroup }) look.AddComponent<MeshRenderer>();
        tree.startMonthDay = tree.endMonthDay = new Vector2(12, 25);
        var thief = Make<MoneyTreeBehavior>();
        foreach (var path in new[] { thief.PathInController, thief.PathOutController })
            path.WayPoints = new[] { new GameObject("a"), new GameObject("b") };
        Resources.Load<GameObject>("prefabs/characters/xiong_touzhai").AddComponent<Animation>();
        Assert.True(Pump(() => trees.QiangState != null));
        game.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        server.State.Get(Friend).Record = saved.CompressedContents;
        server.State.AddFriend(server.State.Get(Me), server.State.Get(Friend));
    }

    // The friend list (the NPC friend "0" first), then a visit from the friend's card.
    FriendCard VisitFromTheFriendList(string id)
    {
        var list = Make<Haoyou>();
        list.friendCardPrefab = Make<FriendCard>().gameObject;
        Func<FriendCard> card = () => list.itemGrid.GetComponentsInChildren<FriendCard>().FirstOrDefault(c => c.friendInfo?.id == id);
        Assert.True(Pump(() => card() != null && Haoyou.isFresh == false));
        var found = card();
        found.SendMessage("OnVisit");
        Assert.True(Pump(() => SVGameManager.VisitMode && NeighborVisitManager.curFriendInfo == found.friendInfo));
        EngineLoop.Step();
        return found;
    }

    // The tree's tool dropped on it, then the thief's run there and back and the coins' flight.
    static void Steal()
    {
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
        int coins = InventoryHelper.Currency.GetCount("coin");

        var card = VisitFromTheFriendList(Friend.ToString());
        Assert.True(card.stealObj.activeSelf);
        Assert.True(Pump(() => MoneyTreeManager.Instance.OtherState != null));
        Steal();
        int stolen = owner.Tree.Output - owner.Tree.Left;
        Assert.True(stolen > 0);
        Assert.Contains(Me, owner.Tree.Thieves);
        Assert.Equal(coins + stolen, InventoryHelper.Currency.GetCount("coin"));
        Assert.False(MoneyTreeManager.Instance.OtherState.canSteal);
    }

    [Fact]
    public void GuardedTreeCatchesTheThiefWhoPaysAFine()
    {
        Farm();
        var owner = server.State.Find(Friend);
        server.State.Plant(owner, 1, 80, 5);
        owner.Tree.RipeAt = 0;
        InventoryHelper.Currency.Add("coin", 100, "test");

        VisitFromTheFriendList(Friend.ToString());
        Assert.True(Pump(() => MoneyTreeManager.Instance.OtherState != null));
        Steal();
        Assert.True(owner.Tree.Plus > 0);
        Assert.Equal(owner.Tree.Output, owner.Tree.Left);
        Assert.Equal(100 - owner.Tree.Plus, InventoryHelper.Currency.GetCount("coin"));
    }

    [Fact]
    public void NpcFriendsTreeGivesASmallShareOnce()
    {
        Farm();
        var qiang = MoneyTreeManager.Instance.QiangState;
        int coins = InventoryHelper.Currency.GetCount("coin");

        var card = VisitFromTheFriendList("0");
        Assert.True(card.stealObj.activeSelf);
        Steal();
        Assert.InRange(InventoryHelper.Currency.GetCount("coin") - coins, (int)(qiang.product * QiangTreeState.STEAL_PERCENT), qiang.product / 10);
        Assert.False(qiang.canSteal);
        Assert.Equal(1, qiang.stealCount);
    }

    // What friends took from the player's mills while helping there is listed when the game loads, and told once.
    [Fact]
    public void FriendsHelpOnTheMillsIsListedWhenTheGameLoads()
    {
        server.State.Get(Friend).Name = "Bob";
        server.State.Get(Me).Helps.Add(new Help { From = Friend, BuildKey = "Wheat_Crop_01|Wheat_Crop_01", Num = 2 });
        PlayerFromBefore(Me);
        Assert.True(Program.Boot());
        Assert.True(Pump(() => HaoYouBangZhuDialog.instance != null && HaoYouBangZhuDialog.instance.itemTable.GetComponentsInChildren<HaoYouBangZhuTiao>().Length == 1));
        var row = HaoYouBangZhuDialog.instance.itemTable.GetComponentInChildren<HaoYouBangZhuTiao>();
        Assert.Equal("Bob", row.name.text);
        Assert.Equal(Friend.ToString(), row.id);
        Assert.Equal(2, HaoYouBangZhuDialog.stealNum["Wheat_Crop_01|Wheat_Crop_01"]);
        Assert.Empty(server.State.Find(Me).Helps);
    }
}
