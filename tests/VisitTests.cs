using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class VisitTests : Scene
{
    const long Me = 300000021, Friend = 300000022;
    public VisitTests()
    {
        server = Program.StartServer();
    }

    // The friend's market from their upload (the market HUD's friends button, the friend's details, its visit button), then
    // the visit HUD's home button: the player's own market is back with the player's coins, kept at the next start; the
    // HUD's event button opens the event's dialog.
    [Fact]
    public void VisitingAFriendsMarketShowsTheirsAndComingHomeRestoresOwn()
    {
        // The friend's save: a game of 120 market value, uploaded; this device's own game has 2600.
        SavedOnThisDevice("{\"MarketDataManager\":{\"Farm_MarketData\":{\"prise\":120}}}");
        PlayerFromBefore(Me);
        Assert.True(Program.Boot());
        SVGameManager.Instance.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        server.State.Get(Friend).Record = saved.CompressedContents;
        server.State.AddFriend(server.State.Get(Me), server.State.Get(Friend));
        SavedOnThisDevice("{\"MarketDataManager\":{\"Farm_MarketData\":{\"prise\":2600}}}");
        Restart();
        Assert.True(Pump(() => SocketManager.IsOnline()));
        PastTheTutorial();
        EventTakenUp();
        int coins = Count("coin");

        Tap("OnFriend");
        Func<FriendSystemCell> cell = () => UnityEngine.Object.FindObjectsOfType<FriendSystemCell>().FirstOrDefault(c => c.uid == Friend);
        Assert.True(Pump(() => cell() != null));
        cell().SendMessage("OnFriendDetails");
        UnityEngine.Object.FindObjectOfType<FriendDetails>().SendMessage("OnVisit");
        Assert.True(Pump(() => MarketHud.isVisitMode && VisiteHudDialog.instance != null));
        Assert.Equal(120, MarketHud.cur_Prise);

        VisiteHudDialog.instance.SendMessage("BackHome");
        Assert.True(Pump(() => MarketHud.cur_Prise == 2600));
        Assert.False(MarketHud.isVisitMode);
        Assert.Equal((2600, coins), (LTComm.Singleton<SuperMarketMgr>.Instance.mPrise, Count("coin")));

        // Another friend's market has no shelves: the visit does not open (the first friend's shelves are not shown as theirs).
        const long Other = 300000023;
        server.State.Get(Other).Record = new SVBlobIO("friend") { Contents = "{\"entities\":{\"static\":[{\"members\":{\"MarketDataManager\":{\"Farm_MarketData\":{\"prise\":80}}}}]}}" }.CompressedContents;
        server.State.AddFriend(server.State.Get(Me), server.State.Get(Other));
        Closed();
        Tap("OnFriend");
        Assert.True(Pump(() => UnityEngine.Object.FindObjectsOfType<FriendSystemCell>().Any(c => c.uid == Other)));
        UnityEngine.Object.FindObjectsOfType<FriendSystemCell>().First(c => c.uid == Other).SendMessage("OnFriendDetails");
        UnityEngine.Object.FindObjectOfType<FriendDetails>().SendMessage("OnVisit");
        Pump(() => false, 2000);
        Assert.True(VisiteHudDialog.instance == null);
        Closed();
        MarketHud.Instance.transform.Find("Event").SendMessage("OnClick");
        EngineLoop.Step();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EventMainDialog>());
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);
        Restart();
        Assert.Equal((2600, coins), (LTComm.Singleton<SuperMarketMgr>.Instance.mPrise, Count("coin")));
    }

    // The event is on (its data's time, by the events' clock), taken up by the player at its building (its intro's go button).
    internal static void EventTakenUp()
    {
        long start;
        Assert.True(SVEventManager.GetScheduledTime(SVProtoDatabase.GetDataByTypeAndId<ProtoEvent>("Event001"), out start, out _));
        SVTime.FeatureOffsets[SVEventManager.FeatureTime] = start + 3600 - SVTime.CurrentUnix();
        EngineLoop.Run(2);
        SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("EventBuilding"));
        EngineLoop.Step();
        UnityEngine.Object.FindObjectOfType<EventIntroMOTD>().transform.Find("GoButton").SendMessage("OnClick");
    }

    // A new player, registered with the registration dialog: their save goes to the server as they register.
    GameServer.Player Registered()
    {
        Assert.True(Program.Boot());
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => server.State.Players.Values.Any(p => p.Record != null)));
        return server.State.Players.Values.Single();
    }

    // A new player's save goes to the server as they register (their socket stays off); a friend on another device
    // (a player from before the socket switch) visits their market from it.
    [Fact]
    public void NewPlayersSaveIsUploadedAtRegistrationAndAFriendVisitsIt()
    {
        var player = Registered();
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        Assert.Equal(saved.CompressedContents, player.Record);

        // The friend's device: a fresh process with its own save folder.
        EngineLoop.Reset();
        AlnoLor.NetworkManager.Connector.Disconnect();
        Statics.Reset();
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        PlayerFromBefore(Friend);
        Assert.True(Program.Boot());
        Assert.True(Pump(() => SocketManager.IsOnline()));
        MarketVisitOthersManager.Instance.Visit((ulong)player.Id, VisitFocusArea.Market);   // as the friend list's visit button asks
        Assert.True(Pump(() => MarketHud.isVisitMode));
        Assert.Equal((ulong)player.Id, LTComm.Singleton<ParkSystemManager>.Instance.FriendUid);
    }

    // A new player's farm, visited from the friend list of a friend on another device (a player from before): the farm's
    // HUD shows the new player's level, the game's first (their device has told the server no level yet).
    [Fact]
    public void NewPlayersFarmVisitedFromAFriendsListShowsTheirLevel()
    {
        var player = Registered();
        server.State.AddFriend(player, server.State.Get(Friend));

        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        PlayerFromBefore(Friend);
        Restart();
        PastTheTutorial();
        Tap("OnBack");
        GameObject.Find("FarmFriendsButton").SendMessage("OnClick");
        Func<FriendCard> card = () => Haoyou.Instance?.itemGrid.GetComponentsInChildren<FriendCard>().FirstOrDefault(c => c.friendInfo?.id == player.Id.ToString());
        Assert.True(Pump(() => card() != null && !Haoyou.isFresh));
        card().SendMessage("OnVisit");
        Assert.True(Pump(() => SVGameManager.VisitMode));
        Assert.Equal("1", SVUIManager.Instance.CurrentHud.GetComponent<HUD>().level.text);
        SVUIManager.Instance.CurrentHud.GetComponent<HUD>().btnBackHome.SendMessage("OnClick");
    }
}
