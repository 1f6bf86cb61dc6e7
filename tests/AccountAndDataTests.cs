using System.IO;
using GameServer;
using UnityEngine;

// The account, the player's save, the game data and quests, on the program as the start boots it.
public class AccountAndDataTests : Scene
{
    [Fact]
    public void ChinaPlayerWhoRegisteredLogsInAsTheSamePlayerOnTheNextStart()
    {
        var server = Program.StartServer();
        Assert.True(Program.Boot(china: true));
        long me = (long)SocialNet.UserID;
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => PlayerPrefs.GetInt(GameRegister.PLAYERKEY_REGISTER) == GameRegister.REGISTER_CUCCESS));

        EngineLoop.Reset();
        AlnoLor.NetworkManager.Connector.Disconnect();
        Statics.Reset();
        Assert.True(Program.Boot(china: true));
        Assert.Equal(me, (long)SocialNet.UserID);
        Assert.True(Pump(() => server.State.Find(me).Logins == 2 && server.IsOnline(me)));
        Assert.Single(server.State.Players.Values);
        server.Stop();
    }

    [Fact]
    public void HeartbeatAnswerDecidesOnlineAndARegistrationThatFailsLeavesThePlayerUnregistered()
    {
        var server = Boot();
        Assert.True(Pump(() => SVNetStatus.IsOnline()));

        // The server is gone when the game starts again: its heartbeat gets no answer, nor does the registration.
        server.Stop();
        Restart();
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => PlayerPrefs.GetInt("SVBootstrapFirstTime") == 1));
        EngineLoop.Run(30);
        Assert.False(SVNetStatus.IsOnline());
        Assert.False(PlayerPrefs.HasKey(GameRegister.PLAYERKEY_REGISTER));
    }

    [Fact]
    public void PlayedTutorialIsKeptOverARestart()
    {
        var server = Boot();
        PastTheTutorial();
        EngineLoop.Run(10);
        var goods = SuperMarketMgr.Instance.shelfGoodsDatas.Count;

        Restart();
        Assert.False(FTUEManager.IsOnRails());
        Assert.Equal(ProtoQuestState.Completed, SVQuestManager.Instance.GetState("QST_FTUE_SuperMarket_06"));
        Assert.Equal(goods, SuperMarketMgr.Instance.shelfGoodsDatas.Count);
        server.Stop();
    }

    [Fact]
    public void BrokenSaveFileFallsBackToTheSaveBefore()
    {
        var server = Boot();
        PastTheTutorial();
        EngineLoop.Run(10);
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);     // the player leaves the app: it saves
        var file = new SVBlobIO(SVGameManager.UserBlobName).FilePath;
        File.WriteAllBytes(file, File.ReadAllBytes(file)[..40]);            // cut short

        Restart();
        Assert.False(FTUEManager.IsOnRails());
        Assert.Equal(ProtoQuestState.Completed, SVQuestManager.Instance.GetState("QST_FTUE_SuperMarket_06"));
        server.Stop();
    }

    [Fact]
    public void ShippedGameDataOverridesAreAppliedAtTheStart()
    {
        var server = Boot();
        // ProtoDB/ProtoOverride raises bread's price and keeps its other fields.
        var bread = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>("bread");
        Assert.Equal(15, bread.sellPrice);
        Assert.Equal(20, bread.offerPrice);
        Assert.Equal("wheat", bread.purchaseCosts[0].Key);
        server.Stop();
    }

    [Fact]
    public void AccountPageOfTheSettingsChecksThePasswordsAndClosesOnCancel()
    {
        var server = Boot();
        PastTheTutorial();
        MarketHud.Instance.SendMessage("OnSetting");
        EngineLoop.Run(2);
        var tab = GameSettingsDialog.Current.accountTab;
        tab.SendMessage("OnClick");
        var page = tab.target.GetComponent<GameSettingsAccountPage>();
        Assert.True(page.gameObject.activeInHierarchy);
        Assert.Equal(GameSettingsAccountPage.NetworkType.WithFriendsNetwork, page.Network);

        page.Password.Text = "secret";
        page.PasswordAgain.Text = "secrets";
        page.ConnectButton.SendMessage("OnClick");
        EngineLoop.Run(2);
        var error = UnityEngine.Object.FindObjectOfType<SVGenericDialog>();
        Assert.Equal(("Error", "The passwords do not match."), (error.TitleLabel.text, error.BodyLabel.text));

        // Matching passwords: no network account can be made on this device, so the page stays.
        page.PasswordAgain.Text = "secret";
        page.ConnectButton.SendMessage("OnClick");
        Assert.True(page.gameObject.activeSelf);

        page.CancelButton.SendMessage("OnClick");
        Assert.False(page.gameObject.activeSelf);
        server.Stop();
    }

    // A player whose save on this device holds 10 coins: the welcome quest's task (have 10 coins) is done at load; its
    // reward comes when its dialog is closed, and both stay after a restart.
    [Fact]
    public void QuestDoneAtLoadRewardsWhenItsDialogIsClosedAndStaysDone()
    {
        SavedOnThisDevice("{\"SVPlayer\":{\"currency\":{\"coin\":10}}}");
        var server = Boot();
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<QuestCompleteDialog>() != null, 300));
        Assert.Equal(ProtoQuestState.Complete, SVQuestManager.Instance.GetState("QST_Welcome"));

        Object.FindObjectOfType<QuestCompleteDialog>().SendMessage("OnContinueButtonClick");
        Assert.True(EngineLoop.RunUntil(() => SVQuestManager.isQuestCompleted("QST_Welcome"), 300));
        Assert.Equal(30, InventoryHelper.Currency.GetCount("coin"));
        Assert.Equal(10, InventoryHelper.Currency.GetCount("xp"));

        EngineLoop.Run(10);
        Restart();
        Assert.Equal(ProtoQuestState.Completed, SVQuestManager.Instance.GetState("QST_Welcome"));
        Assert.Equal(30, InventoryHelper.Currency.GetCount("coin"));
        server.Stop();
    }
}
