using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class VisitTests : Scene, IDisposable
{
    const long Me = 300000021, Friend = 300000022;
    readonly LocalServer server = StartServer();

    public new void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    [Fact]
    public void VisitingAFriendShowsTheirSaveAndComingHomeRestoresOwn()
    {
        // A signed-in device as the SDK leaves it.
        PlayerPrefs.SetString("LtUid", "2");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, Me.ToString());
        SocialNet.UserID = (ulong)Me;
        server.State.Get(Me);
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        Spawn<IconManager>();
        Spawn<SocketManager>();
        Spawn<SVUIManager>();
        Spawn<VisitState>();
        var hudObject = new GameObject("HUD");
        hudObject.SetActive(false);
        hudObject.AddComponent<SVHud>();
        var hud = hudObject.AddComponent<HUD>();
        Placeholders.Fill(hud);
        hudObject.SetActive(true);
        var game = Spawn<SVGameManager>();
        Spawn<FreeVideoManager>();
        Assert.True(Pump(() => game.IsLoaded));

        // The friend's market as their game saved it and uploaded it ("MarketRecord").
        FreeVideoManager.LastCollectCount = 7;
        game.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        server.State.Get(Friend).Record = saved.CompressedContents;
        FreeVideoManager.LastCollectCount = 2;
        game.SaveUserBlob(true);

        // The friend list's row: visit.
        var row = Spawn<Haoyoutiao>();
        row.friendInfo = new FriendInfo { id = Friend.ToString(), name = "Bob", level = 12 };
        row.visitFriend();

        Assert.True(Pump(() => SVGameManager.VisitMode));
        Assert.Equal(Friend, NeighborVisitManager.NeighborPlayerID);
        Assert.Equal(7, FreeVideoManager.LastCollectCount);
        Assert.Equal("Bob", hud.name.text);
        Assert.Same(VisitState.Instance, SVGameStateManager.Instance.CurrentState());

        // Coming home leaves the visit state: the player's own data is back.
        SVGameStateManager.Instance.PopGameState(VisitState.Instance);
        Assert.False(SVGameManager.VisitMode);
        Assert.Equal(2, FreeVideoManager.LastCollectCount);
    }

    // A new player's save goes to the server as they register (their socket stays off); a friend on another device
    // (a player from before the socket switch) visits their market from it.
    [Fact]
    public void NewPlayersSaveIsUploadedAtRegistrationAndAFriendVisitsIt()
    {
        Assert.True(Program.Boot());
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => server.State.Players.Values.Any(p => p.Record != null)));
        var player = server.State.Players.Values.Single();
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
}
