using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class WelfareTests : Scene
{
    // A prefab: an inactive template holding the given script, its fields filled.
    static GameObject Prefab<T>(Action<T> setup = null) where T : Component
    {
        var holder = new GameObject("[Prefab]");
        holder.SetActive(false);
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(holder.transform, false);
        go.AddComponent<SVDialog>();
        var c = go.AddComponent<T>();
        Placeholders.Fill(c);
        setup?.Invoke(c);
        return go;
    }

    // The market's managers and a new player, as the market scene has them after loading.
    static void Market()
    {
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        Spawn<GameProtoDatabase>();
        Make<LanguageConfManager>();
        Make<MarketConfManager>();
        Spawn<SVUIManager>();
        Spawn<MusicManager>();
        Make<MarketDataManager>();
        Make<WelfareGiftManager>();
        Make<EverydayWorkConfigManager>();
        Make<EverydayWorkManager>();
        var market = new GameObject("Market_LV_1");
        market.SetActive(false);
        SuperMarket.Instance = market.AddComponent<SuperMarket>();
        EngineLoop.Step();
        SVGameManager.Instance.StartGame();
        EngineLoop.RunUntil(() => SVGameManager.Instance.IsLoaded, 20);
        SuperMarketMgr.Instance.mPrise = 0;
        SuperMarketMgr.Instance.RobotEndTime = 0;
    }

    static int Count(string key) { return InventoryHelper.Currency.GetCount(key); }

    // The welfare dialog: four tabs (gift pages 0-2, the robot page 3), the robot page holding the robot shop.
    static GameObject WelfarePrefab()
    {
        return Prefab<WelfareDialog>(d =>
        {
            var tabs = new GameObject("Tabs");
            tabs.transform.SetParent(d.transform, false);
            d.arrTabs = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                var tab = new GameObject("Tab" + i);
                tab.transform.SetParent(tabs.transform, false);
                tab.AddComponent<SVTab>();
                var select = tab.AddComponent<RalmeBex.TabSelect>();
                select.target = new GameObject("Page" + i);
                select.target.transform.SetParent(d.transform, false);
                select.target.SetActive(false);
                d.arrTabs[i] = tab;
            }
            var robot = d.arrTabs[3].GetComponent<RalmeBex.TabSelect>().target.AddComponent<WelfareRobot>();
            robot.root = robot.gameObject;
            robot.robotPayDialog = Prefab<RobotPayUI>();
            var pay = robot.robotPayDialog.GetComponent<RobotPayUI>();
            pay.BuyDetails = new List<BuyRobotDetail> { new BuyRobotDetail { kind = BuyRobotKind.SevenDay, costKind = RobotCostKind.cash, cost = 30, hours = 168 } };
        });
    }

    static bool Shown(WelfareDialog d, int tab) { return d.arrTabs[tab].GetComponent<RalmeBex.TabSelect>().target.activeSelf; }

    [Fact]
    public void WelfareBadgeAndTabFollowTheGiftsBoughtAndTheRobotTabSellsTheRobot()
    {
        Market();
        // The HUD's welfare badge counts what is left: the growth and newcomer gifts and today's card reward.
        var badge = Make<WelfareTips>(t => t.lblAlert = t._alertBadge.AddComponent<UILabel>());
        EngineLoop.Step();
        Assert.Equal("3", badge.lblAlert.text);
        WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Chengzhang).IsBuyed = true;
        SVEngineNotifications.RaiseAlertManagerUpdate();    // as a paid gift raises it
        Assert.Equal("2", badge.lblAlert.text);
        var hud = Make<MarketHud>(h => h.WelfareDialog = WelfarePrefab().GetComponent<SVDialog>(), false);
        MarketHud.Instance = hud;

        hud.OpenWelfareDialog();
        EngineLoop.Step();
        var dialog = WelfareDialog.instance;
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => Shown(dialog, i)));
        Assert.False(dialog.arrTabs[3].activeSelf);    // no robot before the market's 7th prise level

        // The robot tab shows the robot shop; seven days cost their keys, and nothing when short.
        dialog.SetTab(EnumTabType.Robot);
        EngineLoop.Step();
        MarketGuideManager.ClearAll();    // the robot guide that the shop starts is not followed here
        var pay = dialog.GetComponentInChildren<RobotPayUI>();
        Assert.True(Shown(dialog, 3) && !Shown(dialog, 2));
        InventoryHelper.Currency.Remove("key", Count("key"), "test");
        InventoryHelper.Currency.Add("key", 29, "test");
        pay.SendMessage("OnBuy");
        Assert.False(SuperMarketMgr.Instance.RobotAlreadyBuy);
        InventoryHelper.Currency.Add("key", 11, "test");
        pay.SendMessage("OnBuy");
        Assert.Equal(10, Count("key"));
        Assert.True(SuperMarketMgr.Instance.RobotAlreadyBuy);
        Assert.True(pay.alreadyBuyButton.activeSelf && !pay.buyButton.activeSelf);
    }

    [Fact]
    public void SweptRubbishDropsAnExtraRewardButNoEnergyWhenTheEnergyIsFull()
    {
        Market();
        Make<MarketExtraRewardsManager>(m => m.lstExtrarewards = new List<ExtraReward>
        {
            new ExtraReward { itemKey = "market_energy", itemValue = 5, categoryRate = 1000 },
            new ExtraReward { itemKey = "coin", itemValue = 25, categoryRate = 1 },
        });
        EngineLoop.Step();
        SuperMarketMgr.Instance.mEnergy = MarketConst.burstNeedEnergy;
        // A rubbish lying in the market, as the market drops it, which the robot sweeps.
        var rubbish = Make<MarketRubbish>(null, false);
        SuperMarket.Instance.marketRubbishPool.Add(rubbish);
        SuperMarket.Instance.cur_RubbishNum = 1;
        int coin = Count("coin");

        rubbish.SweepByRobot();
        EngineLoop.Step();
        Assert.Equal(coin + 25, Count("coin"));
        Assert.Equal(MarketConst.burstNeedEnergy, SuperMarketMgr.Instance.mEnergy);
        Assert.Empty(SuperMarket.Instance.marketRubbishPool);
        Assert.Equal(0, SuperMarket.Instance.cur_RubbishNum);
        Assert.True(rubbish == null);
    }

    [Fact]
    public void DownloadedNoticeOpensFromItsButtonAsPagesOfTwo()
    {
        // The downloaded notice list: four halves, the second one a code button with its text.
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Notice"));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Notice", "notice.xml"), "<Notices version=\"3\">"
            + "<Notice id=\"0\" picName=\"a\"/><Notice id=\"1\" picName=\"b\" type=\"JHM\" desc=\"Code inside\"/>"
            + "<Notice id=\"2\" picName=\"c\"/><Notice id=\"3\" picName=\"d\" type=\"Dialog\"/></Notices>");
        Spawn<SVUIManager>();
        var button = Make<TapOpenNotice>(t => t.noticeDialogPrefab = Prefab<NoticeManeger>(n =>
        {
            n.noticePrefab = new GameObject("NoticePage");
            var group = new GameObject("noticeGroup");
            group.transform.SetParent(n.noticePrefab.transform, false);
            new GameObject("Texture1", typeof(UITexture)).transform.SetParent(group.transform, false);
            new GameObject("Texture2", typeof(UITexture)).transform.SetParent(group.transform, false);
            n.NoticeListLab.AddComponent<UILabel>();
            n.scrollablePagesHitZone.AddComponent<SVSnappedPanel>();
        }).GetComponent<SVDialog>());
        // The notice check (after the save reached the server) lights the button's tip for a new version.
        Spawn<DownloadNoticePic>().noticeVersionCheck();
        Assert.True(button.newNoticeTip.activeSelf);

        button.SendMessage("OnClick");
        EngineLoop.Step();
        var notice = UnityEngine.Object.FindObjectOfType<NoticeManeger>();
        Assert.Equal("1/2", notice.label_Page.text);
        Assert.False(notice.leftNavigateButton.gameObject.activeSelf);
        Assert.Equal("Code inside", notice.noticeGrid.GetComponentInChildren<UILabel>().text);

        notice.rightNavigateButton.SendMessage("OnClick");
        Assert.Equal("2/2", notice.label_Page.text);
        Assert.False(notice.rightNavigateButton.gameObject.activeSelf);
        Assert.True(notice.leftNavigateButton.gameObject.activeSelf);
    }

    [Fact]
    public void ServerNotificationCrossesTheScreenAndRestsInTheMiddleForItsPause()
    {
        Spawn<SVUIManager>();
        var bar = Make<GlobalNotification>(g =>
        {
            g.InfoText.gameObject.AddComponent<SVLabelFit>();
            g.Root.localPosition = new Vector3(0, 200, 0);
            g.Speed = 3000;
        });
        float edge = SVUIManager.Instance.FullScreenDimensions.x * 0.5f + 1;

        // What the socket's module 755 hands over: the text, its font size and the pause.
        GlobalNotification.instance.ShowNotification("Maintenance at 5", 30, 1);
        EngineLoop.Run(2);
        Assert.Equal("Maintenance at 5", bar.InfoText.text);
        Assert.InRange(bar.Root.localPosition.x, 1, edge);
        Assert.Equal(200, bar.Root.localPosition.y);
        Assert.True(EngineLoop.RunUntil(() => bar.Root.localPosition.x == 0, 30));
        EngineLoop.Run(25);
        Assert.Equal(0, bar.Root.localPosition.x);
        Assert.True(EngineLoop.RunUntil(() => bar.Root.localPosition.x <= -edge, 30));
    }

    [Fact]
    public void PaidRechargeRaisesTheVipByTheTotalPaidAndTellsTheServer()
    {
        var server = StartServer();
        bool google = GoogleSymble.isGoogle;
        try
        {
            SocialNet.UserID = 300000007;
            var me = server.State.Get(300000007);
            Spawn<LanguageMgr>();
            Spawn<GameCenter>();
            Spawn<GameProtoDatabase>();
            Make<LanguageConfManager>();
            Spawn<SVUIManager>();
            Make<IAPManager_New>();
            // A channel build: its payment SDK answers a charge through PaymentUnityManager.
            GoogleSymble.isGoogle = false;
            PaymentSDK.getInstance.curPayId = -1;
            var payment = Spawn<PaymentUnityManager>();
            EngineLoop.Step();

            PaymentSDK.getInstance.doCharge(11, 48);      // 28 yuan
            payment.handleResult(PaymentResultCode.CHARGE_SUCCESS);
            Assert.Equal(1, PlayerPrefs.GetInt("LtVip"));
            Assert.True(Pump(() => me.Vip == 1));
            PaymentSDK.getInstance.doCharge(104, 48);     // 50 yuan
            payment.handleResult(PaymentResultCode.CHARGE_SUCCESS);
            Assert.Equal(78, PlayerPrefs.GetInt("LtRecharge"));
            Assert.Equal(2, PlayerPrefs.GetInt("LtVip"));
            Assert.Equal(50, IAPManager_New.Instance.CurVip.barn);
            Assert.True(Pump(() => me.Vip == 2));

            // A charge that fails counts for nothing.
            PaymentSDK.getInstance.doCharge(105, 48);     // 198 yuan
            payment.handleResult("0");
            Assert.Equal(78, PlayerPrefs.GetInt("LtRecharge"));
            Assert.Equal(2, PlayerPrefs.GetInt("LtVip"));
        }
        finally
        {
            GoogleSymble.isGoogle = google;
            server.Stop();
        }
    }

    [Fact]
    public void SystemNoticeFromTheServerPaysItsCoinsWhenReceived()
    {
        const long me = 300000008;
        var server = StartServer();
        try
        {
            // A signed-in device; the server keeps a system notice with 500 coins for the player.
            PlayerPrefs.SetString("LtUid", "8");
            PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, me.ToString());
            NotifyManager.Instance.ClearAll();
            server.State.Get(me).PendingMessages.Add(new GameServer.Wire().Long(0).Long(me).Byte(FmMessage.MSG_TYPE_SYSTEM).Str16("Sorry for the outage|0|500").ToArray());
            Spawn<LanguageMgr>();
            Spawn<GameCenter>();
            Spawn<GameProtoDatabase>();
            Spawn<SVUIManager>();
            Spawn<SVGameManager>();
            Spawn<MarketDataManager>();
            Make<LanguageConfManager>();
            Make<MarketConfManager>();
            Make<NameManager>();
            Make<IconManager>();
            ((GameObject)Resources.Load("GlobalConfig")).AddComponent<GlobalConfigSingleton>();
            Spawn<SocketManager>().Connect();
            Assert.True(Pump(() => NotifyManager.Instance.GetAllMessages().Count == 1));

            // The notice page lists it; receiving pays the coins and the notice goes.
            new GameObject("UI Camera", typeof(Camera), typeof(UICamera));
            var page = Make<NotifyPageScript>(p => p.notifyItemPrefab = Prefab<NotifyItemScript>());
            EngineLoop.Step();
            var item = Assert.Single(page.grid.GetComponentsInChildren<NotifyItemScript>());
            Assert.Equal("Sorry for the outage", item.labelMessage.text);
            int coin = Count("coin");
            item.SendMessage("OnReceive");
            EngineLoop.Run(300);
            Assert.Equal(coin + 500, Count("coin"));
            Assert.Empty(NotifyManager.Instance.GetAllMessages());
            Assert.True(page.lblEmpty.gameObject.activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void MotdHudIconShowsOnceTheCardsAreUpAndPopsUpTheWelcomeCard()
    {
        Spawn<GameProtoDatabase>();
        Spawn<SVUIManager>();
        EngineLoop.Step();
        InventoryHelper.Currency.Add("xp", 100, "test");    // level 3, past the MOTD's level gate
        SVLevelManager.Instance.CheckLevelUp();
        var icon = Make<MotdHudIcon>();
        var part = new GameObject("Button");
        part.transform.SetParent(icon.transform, false);
        Spawn<MotdManager>();
        EngineLoop.Step();
        Assert.False(part.activeSelf);    // no cards before the game's entities are loaded

        bool online = SocialNet.isOnline;
        SocialNet.isOnline = true;    // the heartbeat answered: the cards are online-only
        try
        {
            SVEntityChunkManager.RaiseAllEntitiesLoaded();
            Assert.True(Pump(() => part.activeSelf, 3000));
            var dialog = UnityEngine.Object.FindObjectOfType<MotdMainDialog>();
            Assert.Equal("MOTD_Welcome", dialog.AutopopCard.id);
            Assert.Equal(2, dialog.ItemGrid.transform.childCount);
        }
        finally { SocialNet.isOnline = online; }
    }
}
