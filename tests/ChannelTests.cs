using System.IO;
using GameServer;
using UnityEngine;

// The build's two channels as the start boots them: the China one with the publisher's Java SDK, the Google Play one;
// the socket login at boot, the operator's remote parameters, a China purchase.
public class ChannelTests : Scene
{
    static LocalServer BootChina()
    {
        var server = Program.StartServer();
        Assert.True(Program.Boot(china: true));
        return server;
    }

    // The operator's settings of this run.
    static void Params(string json)
    {
        RemoteParams.File = Path.Combine(Application.persistentDataPath, "params.json");
        File.WriteAllText(RemoteParams.File, json);
    }

    [Fact]
    public void ChinaChannelBootsANewPlayerWhoLogsInOnTheSocketAndRegisters()
    {
        var server = BootChina();
        // The SDK's guest account, told apart from Google's ids, is the player.
        long me = (long)SocialNet.UserID;
        Assert.Equal(PlayerPrefs.GetString("SdkAPI.guestUid"), GameCenter.Instance.realUid.ToString());
        Assert.Equal(GameCenter.Instance.realUid + 300000000, (ulong)me);
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(me)));
        Assert.Equal(1, server.State.Find(me).Logins);

        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => PlayerPrefs.GetInt(GameRegister.PLAYERKEY_REGISTER) == 1));
        Assert.Equal("9000000", server.State.Find(me).ChannelId);
        server.Stop();
    }

    [Fact]
    public void GooglePlayerFromBeforeTheNetModuleFlagLogsInOnTheSocketAtBoot()
    {
        Params("{\"firebase_wheel\":1}");   // the operator shows the daily wheel
        var server = Program.StartServer();
        var old = server.State.Register("140000001");
        PlayerPrefs.SetString("LtUid", old.Uid);
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, old.Uid);
        Assert.True(Program.Boot());
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(old.Id)));
        Assert.Equal(1, old.Logins);
        Assert.True(MarketHud.Instance.btnWheel.activeSelf);
        server.Stop();
    }

    [Fact]
    public void ChinaPacksAnswerCarriesTheOperatorsSwitchesButNeverWhatWasBought()
    {
        Params("{\"Youlechang\":\"1\",\"IsMonthcardbuyed\":30,\"MonthcardCollect\":true}");
        var server = BootChina();
        Assert.True(Pump(() => GameCenter.Instance.param != null));
        Assert.Equal("1", GameCenter.Instance.Youlechang);
        Assert.False(GameCenter.Instance.isMonthCardBuyed);
        Assert.False(GameCenter.Instance.isTodayGiftCanRecieve);
        server.Stop();
    }

    [Fact]
    public void ChinaPurchaseEndsUnpaidWithNothingGranted()
    {
        var server = BootChina();
        // The new player picks a role that is sold and starts: the SDK's charge page answers unpaid.
        var register = GameRegister.Instance;
        var pilot = System.Array.Find(register.iconGridList[0].GetComponentsInChildren<CharacterCard>(), c => c._icon.id == 3);
        Assert.True(pilot._icon.IsLock);
        pilot.SendMessage("OnClick");
        register.SendMessage("OnStartGame");
        EngineLoop.Run(3);
        Assert.True(pilot._icon.IsLock);
        Assert.NotEqual(1, PlayerPrefs.GetInt(GameRegister.PLAYERKEY_REGISTER));
        Assert.Equal(-1, PaymentSDK.getInstance.curPayId);

        DortezaSdk.SimulatePaid = true;
        register.SendMessage("OnStartGame");
        EngineLoop.Run(3);
        Assert.False(pilot._icon.IsLock);
        server.Stop();
    }

    // The China channel's parks (reputation level 8): the player taps a locked park and its unlock panel's button, pays the
    // park's coins and the server opens it; at a friend's market the player taps the friend's open park and the idle car's
    // button in the cars' dialog, and the server parks the car there.
    [Fact]
    public void ParkIsUnlockedAndAFriendsParkTakesTheCarByTaps()
    {
        server = RegisteredChinaPlayer();
        var me = server.State.Find((long)SocialNet.UserID);
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(MarketConst.ParkUnlockLevel) - SuperMarketMgr.Instance.mPrise);
        Closed();
        System.Func<ulong, int, MarketParkControl> park = (owner, id) =>
            System.Array.Find(Object.FindObjectsOfType<MarketParkControl>(), p => p.parkUid == owner && p.ParkId == id);
        Assert.True(Pump(() => Object.FindObjectsOfType<MarketParkControl>().Length == me.Parks.Count));
        InventoryHelper.Currency.SetCount("coin", 200);
        park(SocialNet.UserID, 1).Lock.SendMessage("OnClick");
        Object.FindObjectOfType<MarketParkUnlockPanel>().transform.Find("UnlockButton").SendMessage("OnClick");
        Assert.True(Pump(() => park(SocialNet.UserID, 1).Idle.activeSelf));
        Assert.True(me.Parks[0].Unlocked);
        Assert.Equal(0, InventoryHelper.Currency.GetCount("coin"));

        // The friend's market (a save like this player's), visited as the friend list's visit button asks.
        me.Cars.Add(new GameServer.Car { Id = 1, Owner = me.Id, BuyTime = 1 });
        var friend = server.State.Get(300000003);
        SVGameManager.Instance.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        friend.Record = saved.CompressedContents;
        friend.Parks[0].Unlocked = true;
        MarketVisitOthersManager.Instance.Visit((ulong)friend.Id, VisitFocusArea.Parks);
        Assert.True(Pump(() => park((ulong)friend.Id, 1)?.Idle.activeSelf == true));
        park((ulong)friend.Id, 1).Idle.SendMessage("OnClick");
        Assert.True(Pump(() => Object.FindObjectOfType<MarketCarIdleItem>() != null));
        Object.FindObjectOfType<MarketCarIdleItem>().transform.Find("ParkButton").SendMessage("OnClick");
        Assert.True(Pump(() => park((ulong)friend.Id, 1).Work.activeSelf));
        Assert.Same(me.Cars[0], friend.Parks[0].Car);
        Assert.Null(RalmeBex.FamilyNetTip.instance);
    }
}
