using System;
using GameServer;
using UnityEngine;

// The booted program: the cloud save on a new device, land plots, game data overrides, purchases.
public class RewardsAndSaveTests : Scene
{
    const long Me = 300000051;

    // A player from before the socket switch, new on this device, whose network comes when the game has loaded from the
    // empty save and opened its market: the login brings the cloud's save; the game, its HUD and its market go on from it.
    [Fact]
    public void ANewDeviceContinuesFromTheCloudSave()
    {
        PlayerFromBefore(Me);
        PlayerPrefs.SetInt(GameRegister.PLAYER_SERVERREGISTER, 1);
        server = Program.StartServer();
        int web = server.Port, socket = server.SocketPort;
        server.Stop();
        Assert.True(Program.Boot());
        Assert.Equal(MarketLevel.Market_LV_1, SuperMarket.Instance.marketLevel);
        // The cloud's game has taken up this window's event (the device's game has not).
        long start, end;
        Assert.True(SVEventManager.GetScheduledTime(SVProtoDatabase.GetDataByTypeAndId<ProtoEvent>("Event001"), out start, out end));
        server.State.Get(Me).Record = new SVBlobIO("cloud") { Contents = @"{""entities"":{""static"":[{""members"":{
            ""SVEventManager"":{""Event001"":{""start"":" + start + @",""end"":" + end + @",""started"":true,""ftue"":true}},
            ""SVPlayer"":{""currency"":{""coin"":2500,""key"":7,""level"":3}},
            ""EverydayWorkManager"":{""data"":""" + SVTime.getServerTime().Date + @""",""point"":30,""task8"":5,""task17"":1},
            ""FamilyDataManager"":{""Farm_FamilyTaskSubmited"":{""_Farm_familyTaskSubmited_3"":{""id"":3,""submitNum"":2}}},
            ""MarketDataManager"":{""Farm_MarketData"":{""marketLevel"":2,""prise"":500},
                ""Farm_MarketShelfData"":{""1001"":{""id"":1001,""kind"":1,""type"":10000,""level"":2,""cur_goodId"":-1}}}}}]}}" }.CompressedContents;
        server.Start(web, socket);
        Assert.True(Pump(() => server.IsOnline(Me) && Count("coin") == 2500, 20000));
        Assert.True(EngineLoop.RunUntil(() => SuperMarket.Instance != null && SuperMarket.Instance.marketLevel == MarketLevel.Market_LV_2, 300));
        EngineLoop.Run(2);
        Assert.Equal(MarketShelfLevel.LEVEL2, SuperMarket.Instance.shelfList.Find(s => s.shelfId == 1001).shelfOffer.level);
        PastTheTutorial();          // the market reopened is the one played
        SVGameManager.Instance.SaveUserBlob(true);

        Assert.Equal("2,500", SVUIManager.Instance.CurrentHud.GetHudDisplayForResourceName("coin").AmountLabel.text);
        Assert.Equal(7, Count("key"));
        Assert.Equal(30, EverydayWorkManager.instance.getPoint());
        Assert.Equal(2, RalmeBex.FamilyInfoMgr.Instance.GetTaskSubmited(3).submitNum);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        Assert.True(saved.ReadContentsFromLocalStorageImmediate(false));
        Assert.Contains("\"coin\":2500", saved.Contents);

        // The HUD's event button has the cloud's event: its tap opens the event's dialog, not the intro card.
        Closed();
        Assert.True(EngineLoop.RunUntil(() => MarketHud.Instance.transform.Find("Event").gameObject.activeInHierarchy, 300));
        Assert.True(Pump(SocialManager.FastConnectivityCheck, 25000));   // the web server's next heartbeat since it came back
        MarketHud.Instance.transform.Find("Event").SendMessage("OnClick");
        EngineLoop.Step();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EventMainDialog>());
    }

    // A save file cut short on this device: the start goes on from the save before, and its upload (and the file) is that game.
    [Fact]
    public void ACutSaveUploadsTheGameGoneOnFrom()
    {
        PlayerFromBefore(Me);
        Player();
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);     // the player leaves the app: it saves
        var file = new SVBlobIO(SVGameManager.UserBlobName).FilePath;
        System.IO.File.WriteAllBytes(file, System.IO.File.ReadAllBytes(file)[..40]);
        server.State.Get(Me).Record = null;

        Restart();
        Assert.True(Pump(() => server.State.Get(Me).Record != null));
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        Assert.True(saved.ReadContentsFromLocalStorageImmediate(false));
        Assert.Contains("QST_FTUE_SuperMarket_06", saved.Contents);
        Assert.Contains("QST_FTUE_SuperMarket_06", new SVBlobIO("cloud") { CompressedContents = server.State.Get(Me).Record }.Contents);
    }

    // A purchase of a code the store does not sell is no purchase: the next one is still answered (unpaid here).
    [Fact]
    public void PurchaseAfterAnUnknownCodeIsStillAnswered()
    {
        server = Boot();
        var results = new System.Collections.Generic.List<string>();
        CYRINO.Dravalin.GameMECOManager.OnPurchaseIAPProductCallback += (result, sku, data, info) => results.Add(result + " " + sku);
        var meco = CYRINO.Dravalin.GameMECOManager.Singleton;
        meco.PurchaseItem("no_such_pack");
        Assert.False(meco.Purchasing);
        meco.PurchaseItem("key_pack_1");
        Assert.True(Pump(() => results.Count > 0));
        Assert.Equal(new[] { "failure com.supermarket.keys.small" }, results);
        Assert.False(meco.Purchasing);
    }

    // In the market, a friend card's visit (MarketHud.VisiteFriendMarket) opens the friend's market from their upload.
    [Fact]
    public void VisitFromTheMarketOpensTheFriendsMarket()
    {
        const long Friend = Me + 1;
        PlayerPrefs.SetString("LtUid", "2");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, Me.ToString());
        server = Boot();
        Assert.True(Pump(() => server.IsOnline(Me)));
        LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = 120;
        SVGameManager.Instance.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        server.State.Get(Friend).Record = saved.CompressedContents;
        LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = 0;

        MarketHud.otherId = Friend;
        MarketHud.VisiteFriendMarket();
        Assert.True(Pump(() => MarketHud.isVisitMode));
        Assert.Equal(120, MarketHud.cur_Prise);
        Assert.NotNull(MarketHud.Instance.friend_Market);
        Assert.NotNull(VisiteHudDialog.instance);
    }

    // A visit of a friend's farm (a friend row's visitFriend) leaves the player's day's tasks as they are (the friend's save
    // holds other tasks).
    [Fact]
    public void VisitOfAFriendsFarmLeavesThePlayersDailyTasks()
    {
        const long Friend = Me + 2;
        PlayerPrefs.SetString("LtUid", "2");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, Me.ToString());
        server = Boot();
        Assert.True(Pump(() => server.IsOnline(Me)));
        var work = EverydayWorkManager.instance;
        for (int i = 0; i < 5; i++) work.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.超市上货);
        SVGameManager.Instance.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        server.State.Get(Friend).Record = saved.CompressedContents;
        work.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.设置热卖);

        NeighborVisitManager.curFriendInfo = new FriendInfo { id = Friend.ToString(), name = "Bob" };
        SocialNet.sendWithCheck(Haoyou.VisitFriendHandle, "logic=Access&fid={0}", Friend);
        Assert.True(Pump(() => SVGameManager.VisitMode));
        Assert.Equal(1, work.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.设置热卖));
    }
}
