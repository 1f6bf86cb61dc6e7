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

    // The friend's market from their upload (the friend list's visit), then the HUD's back button: the player's own is back.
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
        SavedOnThisDevice("{\"MarketDataManager\":{\"Farm_MarketData\":{\"prise\":2600}}}");
        Restart();
        Assert.True(Pump(() => SocketManager.IsOnline()));
        PastTheTutorial();

        MarketVisitOthersManager.Instance.Visit((ulong)Friend, VisitFocusArea.Market);   // as the friend list's visit button asks
        Assert.True(Pump(() => MarketHud.isVisitMode && MarketHud.Instance.friend_Market != null));
        Assert.Equal(120, MarketHud.cur_Prise);

        MarketHud.Instance.OnBack();
        Assert.True(Pump(() => MarketHud.cur_Prise == 2600));
        Assert.False(MarketHud.isVisitMode);
        Assert.Equal(2600, LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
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
