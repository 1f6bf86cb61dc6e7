using System;
using System.Threading;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class AccountAndDataTests : Scene
{
    // The managers of the first scene that the login reads (the market's level from its config data).
    static void MarketManagers()
    {
        Spawn<MarketDataManager>();
        Managers(typeof(LanguageConfManager), typeof(MarketConfManager));
    }

    [Fact]
    public void RegisteringThenLoggingInReachesTheSamePlayer()
    {
        var server = StartServer();
        SocialNet.UserID = 0;
        // A signed-in device as the SDK leaves it, and the name chosen on the role page.
        PlayerPrefs.SetString("LtUid", "7");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, "300000007");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_NAME, "Anna");
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        EngineLoop.Step();

        bool registered = false;
        GameCenter.Instance.WebRegist(() => registered = true);
        Assert.True(Pump(() => registered));

        var p = Assert.Single(server.State.Players.Values);
        Assert.Equal(300000007L, p.Id);
        Assert.Equal("Anna", p.Name);
        Assert.Equal(GameRegister.REGISTER_CUCCESS, PlayerPrefs.GetInt(GameRegister.PLAYERKEY_REGISTER));
        Assert.Equal(300000007UL, SocialNet.UserID);

        // The socket login of the same device lands on that player.
        MarketManagers();
        Spawn<SocketManager>().Connect();
        Assert.True(Pump(() => SocketManager.socketState == SocketManager.SOCKET_ONLINE));
        Assert.True(server.IsOnline(p.Id));
        Assert.Single(server.State.Players.Values);
        server.Stop();
    }

    // SocialNet lives for the whole game; its wait for the farm's load must not outlive the test.
    static void Forget(SocialNet net)
    {
        SVEntityChunkManager.LoadAddedEntitiesComplete -= (Action)Delegate.CreateDelegate(typeof(Action), net, "allEntityLoaded");
    }

    [Fact]
    public void TheHeartbeatAnswerDecidesOnlineAndAFailedRegistrationLeavesThePlayerUnregistered()
    {
        var server = StartServer();
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        var net = Spawn<SocialNet>();
        Assert.True(Pump(() => SocialNet.isOnline));
        Assert.True(SVNetStatus.IsOnline());
        Forget(net);

        server.Stop();
        UnityEngine.Object.DestroyImmediate(net.gameObject);
        net = Spawn<SocialNet>();
        Assert.True(Pump(() => !SocialNet.isOnline));
        Forget(net);

        bool called = false;
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, "300000008");
        GameRegister.PlayerRegister(() => called = true);
        Assert.True(Pump(() => called));
        Assert.False(PlayerPrefs.HasKey(GameRegister.PLAYERKEY_REGISTER));
    }

    [Fact]
    public void ThePlayersSavedDataAndPrefsComeBackAfterARestart()
    {
        Spawn<FreeVideoManager>();
        Assert.True(Pump(() => SVGameManager.Instance.IsLoaded, 1000));
        FreeVideoManager.LastCollectCount = 3;
        FreeVideoManager.LastVideoTime = "2026-12-10";
        GameRegister.PlayerBirthday = "2001-2-3";
        SVGameManager.Instance.SaveUserBlob(true);

        EngineLoop.Reset();         // the app is closed; its save folder stays
        Spawn<FreeVideoManager>();
        Assert.True(Pump(() => SVGameManager.Instance.IsLoaded, 1000));
        Assert.Equal(3, FreeVideoManager.LastCollectCount);
        Assert.Equal("2026-12-10", FreeVideoManager.LastVideoTime);
        Assert.Equal("2001-2-3", GameRegister.PlayerBirthday);
    }

    [Fact]
    public void ABrokenSaveFileFallsBackToThePreviousSave()
    {
        Spawn<FreeVideoManager>();
        Assert.True(Pump(() => SVGameManager.Instance.IsLoaded, 1000));
        FreeVideoManager.LastCollectCount = 1;
        SVGameManager.Instance.SaveUserBlob(true);
        FreeVideoManager.LastCollectCount = 2;
        SVGameManager.Instance.SaveUserBlob(true);
        var file = new SVBlobIO(SVGameManager.UserBlobName).FilePath;
        System.IO.File.WriteAllBytes(file, System.IO.File.ReadAllBytes(file)[..40]);      // cut short

        EngineLoop.Reset();
        Spawn<FreeVideoManager>();
        Assert.True(Pump(() => SVGameManager.Instance.IsLoaded, 1000));
        Assert.Equal(1, FreeVideoManager.LastCollectCount);
    }

    [Fact]
    public void TheShippedGameDataIsFoundByTypeAndIdWithItsOverridesApplied()
    {
        Spawn<GameProtoDatabase>();

        var wheat = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>("wheat");
        Assert.Equal(2, wheat.sellPrice);
        Assert.Equal(100, SVProtoDatabase.GetProtoLevelForLevel(3).xpRequirement);
        Assert.Equal("key", GameProtoDatabase.GetHardCostCurrencyName());
        Assert.True(GameProtoDatabase.IsSpecialCurrency("speedseed"));
        Assert.Null(SVProtoDatabase.GetDataByTypeAndId<ProtoLevel>("wheat"));

        // ProtoDB/ProtoOverride raises bread's price and keeps its other fields.
        var bread = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>("bread");
        Assert.Equal(15, bread.sellPrice);
        Assert.Equal(20, bread.offerPrice);
        Assert.Equal("wheat", bread.purchaseCosts[0].Key);
    }

    [Fact]
    public void TheSettingsManagerServesLoadedSettingsAndAnOverrideChangesThem()
    {
        Spawn<GameProtoDatabase>();
        var settings = Spawn<GameSettingManager>();
        ProtoEditorData.getInstance().ApplyOverride("ProtoSettingOverride", "MotdLevelGate", JObject.Parse("{\"stringValue\": \"4\"}"));
        ProtoEditorData.getInstance().ApplyOverride("ProtoSettingOverride", "NewSetting", JObject.Parse("{\"stringValue\": \"9\"}"));
        SVEngineNotifications.RaiseGameDidLoad();

        Assert.Equal("3", settings.Get("GiftingLevelGate").stringValue);
        Assert.Equal("4", settings.Get("MotdLevelGate").stringValue);
        Assert.Equal("9", settings.Get("NewSetting").stringValue);
    }

    [Fact]
    public void TheAccountPageChecksThePasswordsAndClosesOnCancel()
    {
        var go = new GameObject("AccountPage");
        go.SetActive(false);
        var page = go.AddComponent<GameSettingsAccountPage>();
        Placeholders.Fill(page);
        foreach (var box in go.GetComponentsInChildren<LabelledTextBox>(true)) Placeholders.Fill(box);
        go.SetActive(true);
        bool closed = false;
        page.Closed += p => closed = true;
        page.Password.Text = "secret";
        page.PasswordAgain.Text = "secrets";
        page.ConnectButton.gameObject.SendMessage("OnClick");
        Assert.NotNull(SVUIManager.Instance.GetOpenDialogs().Find(d => d.GetComponent<SVGenericDialog>() != null));

        // Matching passwords: no network account can be made on this device, so the page stays.
        page.PasswordAgain.Text = "secret";
        page.ConnectButton.gameObject.SendMessage("OnClick");
        Assert.True(page.gameObject.activeSelf);
        Assert.False(closed);

        page.CancelButton.gameObject.SendMessage("OnClick");
        Assert.False(page.gameObject.activeSelf);
        Assert.True(closed);
    }

    // The game's data and quest managers as the first scene holds them, loaded.
    static SVQuestManager LoadedQuests()
    {
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        Spawn<GameProtoDatabase>();
        Spawn<SVActionManager>();
        var quests = SVQuestManager.Instance;
        InventoryHelper.Currency.GetCount("coin");     // the player and its inventories are there before the load
        Assert.True(Pump(() => SVGameManager.Instance.IsLoaded, 1000));
        EngineLoop.Step();
        return quests;
    }

    [Fact]
    public void AQuestStartsOnLoadCompletesOnItsTaskAndRewardsWhenItsDialogIsClosed()
    {
        var quests = LoadedQuests();
        string completed = null;
        Action<string> onComplete = id => completed = id;
        SVQuestManager.QuestCompeleEvent += onComplete;
        try
        {
            Assert.Equal(ProtoQuestState.Active, quests.GetState("QST_Welcome"));

            InventoryHelper.Currency.Add("coin", 5, "test");
            Assert.Equal(ProtoQuestState.Active, quests.GetState("QST_Welcome"));
            InventoryHelper.Currency.Add("coin", 5, "test");
            Assert.Equal(ProtoQuestState.Complete, quests.GetState("QST_Welcome"));

            var dialog = SVUIManager.Instance.GetOpenDialogs().Find(d => d.GetComponent<QuestCompleteDialog>() != null);
            dialog.gameObject.SendMessage("OnContinueButtonClick");
            Assert.True(Pump(() => completed != null, 3000));
            Assert.Equal("QST_Welcome", completed);
            Assert.True(SVQuestManager.isQuestCompleted("QST_Welcome"));
            Assert.Equal(30, InventoryHelper.Currency.GetCount("coin"));
        }
        finally
        {
            SVQuestManager.QuestCompeleEvent -= onComplete;
        }
    }

    [Fact]
    public void AFinishedQuestAndItsRewardStayFinishedAfterARestart()
    {
        var quests = LoadedQuests();
        Assert.Equal(ProtoQuestState.Active, quests.GetState("QST_Welcome"));
        quests.CompleteQuest(quests.GetQuest("QST_Welcome"));
        EngineLoop.Step();          // the requested save is written

        EngineLoop.Reset();
        quests = LoadedQuests();
        Assert.Equal(ProtoQuestState.Completed, quests.GetState("QST_Welcome"));
        Assert.Equal(20, InventoryHelper.Currency.GetCount("coin"));
        Assert.Equal(10, InventoryHelper.Currency.GetCount("xp"));
    }

    [Fact]
    public void ATutorialSequenceWaitsOpensADialogUntilClosedThenHandsOn()
    {
        var actions = Spawn<SVActionManager>();
        bool done = false;
        var sequence = actions.Execute(new[]
        {
            new SVProtoAction { actionType = "Wait", param1 = "1" },
            new SVProtoAction { actionType = "OpenDialog", param1 = "SVGenericDialog", param2 = "true" },
            new SVProtoAction { actionType = "MarketWaitAction", param1 = "0.5" },
        }, "tutorial");
        sequence.onComplete = () => done = true;

        EngineLoop.Run(15);
        Assert.IsType<WaitAction>(sequence.Current);
        EngineLoop.Run(20);
        Assert.IsType<OpenDialogAction>(sequence.Current);
        var dialog = Assert.Single(SVUIManager.Instance.GetOpenDialogs());

        EngineLoop.Run(30);         // stays until the player closes the dialog
        Assert.IsType<OpenDialogAction>(sequence.Current);
        SVUIManager.Instance.CloseDialog(dialog.gameObject);
        EngineLoop.Run(3);
        Assert.IsType<MarketWaitAction>(sequence.Current);
        EngineLoop.Run(20);
        Assert.True(done);
        Assert.True(sequence.IsComplete);
    }
}
