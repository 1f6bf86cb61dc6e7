using System;
using System.Collections.Generic;
using System.Threading;
using GameServer;
using UnityEngine;

public class StoreAndEconomyTests : Scene
{
    // The boot managers that the shop reads: language, game centre, game data, dialogs and the IAP config.
    static IAPManager_New Shop()
    {
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        Spawn<GameProtoDatabase>();
        Make<LanguageConfManager>();
        Spawn<SVUIManager>();
        var iap = Make<IAPManager_New>();
        Make<MarketRewardsManager>();
        // The billing hooks are process-wide: no purchase of an earlier test is still waiting.
        PaymentUnityManager.PaymentCallback = null;
        PaymentUnityManager.FailCallback = null;
        PaymentSDK.getInstance.curPayId = -1;
        EngineLoop.Step();
        return iap;
    }

    // A dialog prefab holding its script, its fields filled as the prefab has them.
    static SVDialog Prefab<T>(Action<T> setup) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var dialog = go.AddComponent<SVDialog>();
        var c = go.AddComponent<T>();
        Placeholders.Fill(c);
        setup(c);
        return dialog;
    }

    static int Count(string key) { return InventoryHelper.Currency.GetCount(key); }

    [Fact]
    public void GiftPackageIsGrantedOnlyWhenTheStoreAnswersPaid()
    {
        var iap = Shop();
        iap.giftPackagePrefab = Prefab<GiftPackageDialog>(d =>
        {
            d.WeixinTab.transform.SetParent(new GameObject("Tabs").transform, false);
            d.label_curPrice.gameObject.AddComponent<SVLabelFit>();
            d.ClickBuySoundName = new string[0];
        });
        var dialog = iap.OpenGiftDialog(2, 47, false, false).GetComponent<GiftPackageDialog>();
        int coin = Count("coin");

        dialog.SendMessage("OnPay");
        EngineLoop.Run(3);
        Assert.Equal(coin, Count("coin"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GiftPayFailDialog>());

        GMGSDK.SimulatePaid = true;
        try
        {
            dialog.SendMessage("OnPay");
            EngineLoop.Run(3);
        }
        finally { GMGSDK.SimulatePaid = false; }
        Assert.Equal(coin + 5000, Count("coin"));
    }

    [Fact]
    public void StoreMaterialIsBoughtWithCoinsOnceThenSoldOut()
    {
        var iap = Shop();
        var shop = new GameObject("StorePanel");
        shop.SetActive(false);    // the shop scene's panel, not brought to life here
        var panel = shop.AddComponent<StorePanel>();
        Placeholders.Fill(panel);
        panel.panelTrans = new GameObject("Panel").transform;
        panel.panelTrans.SetParent(new GameObject("UIRoot").transform, false);
        panel.IntroArrow.arrowTips = new GameObject("arrow");
        var cell = Make<shopItemGrid>(c =>
        {
            c.justshowLab = new ShowLab { sailCount = new GameObject("count").AddComponent<UILabel>() };
            c.pricelabel.transform.SetParent(new GameObject("price").transform, false);
            c.disCount.transform.SetParent(new GameObject("discount").transform, false);
        });
        var wheat = iap.StoreMaterialList.Find(m => m.id == 1);
        cell.SetGridData(panel, wheat);
        InventoryHelper.Currency.Add("coin", (int)wheat.price + 50, "test");
        int coin = Count("coin"), grain = Count("wheat");

        cell.OnClickBuy();
        EngineLoop.Run(3);
        Assert.Equal(coin - (int)wheat.price, Count("coin"));
        Assert.Equal(grain + 10, Count("wheat"));
        Assert.True(cell.SailedOut.activeSelf);

        cell.OnClickBuy();
        EngineLoop.Run(3);
        Assert.Equal(coin - (int)wheat.price, Count("coin"));
        Assert.Equal(grain + 10, Count("wheat"));
    }

    [Fact]
    public void UnpaidMecoPurchaseFailsGrantsNothingAndIsRecorded()
    {
        Shop();
        Economy.LocalStorageFactory.LocalStorage = null;
        bool online = SocialNet.isOnline;
        SocialNet.isOnline = true;
        LTUsersessionManager.Singleton.OpenAnonymousSession();
        var results = new List<string>();
        CYRINO.Dravalin.GameMECOManager.PurchaseIAPProductCallbackHandler h = (result, sku, data, info) => results.Add(result + " " + sku);
        CYRINO.Dravalin.GameMECOManager.OnPurchaseIAPProductCallback += h;
        try
        {
            var meco = CYRINO.Dravalin.GameMECOManager.Singleton;
            int keys = Count("key");
            meco.PurchaseItem("key_pack_1");
            EngineLoop.Run(3);

            Assert.Equal(new[] { "failure com.supermarket.keys.small" }, results);
            Assert.False(meco.Purchasing);
            Assert.Equal(keys, Count("key"));
            // The failure is in the transaction history, and stays there after a restart of the local storage.
            Economy.LocalStorageFactory.LocalStorage = null;
            var failed = Assert.Single(Economy.LocalStorageFactory.GetInstance().GetFailedRealTransactions());
            Assert.Equal("com.supermarket.keys.small", ((Economy.RealMoneyPurchase)failed.Purchase).ItemSku);
        }
        finally
        {
            CYRINO.Dravalin.GameMECOManager.OnPurchaseIAPProductCallback -= h;
            SocialNet.isOnline = online;
        }
    }

    [Fact]
    public void MonthCardPaysOnPurchaseThenOnceADay()
    {
        Shop();
        var welfare = Make<WelfareGiftManager>();
        EngineLoop.Step();
        var card = welfare.GetGiftByType(WelfareGiftType.Zuanshi);
        var award = welfare.getAwardItemsByGiftId(card.id)[0];
        var dialog = Make<WelfareGiftPackageDialog>();
        dialog.SetUp(card, WelfareGiftType.Zuanshi, null, GiftLayout.Center, award);
        int keys = Count("key");

        dialog.SendMessage("OnConfirmClick");
        EngineLoop.Run(3);
        Assert.False(card.IsBuyed);
        Assert.Equal(keys, Count("key"));

        GMGSDK.SimulatePaid = true;
        try
        {
            dialog.SendMessage("OnConfirmClick");
            EngineLoop.Run(3);
        }
        finally { GMGSDK.SimulatePaid = false; }
        Assert.True(card.IsBuyed);
        Assert.Equal(30, card.LeftDays);
        Assert.Equal(keys + 120, Count("key"));

        // Today's share is claimed once; a second click is a new (unpaid) purchase, not a second claim.
        dialog.SendMessage("OnConfirmClick");
        EngineLoop.Run(3);
        Assert.Equal(keys + 130, Count("key"));
        dialog.SendMessage("OnConfirmClick");
        EngineLoop.Run(3);
        Assert.Equal(keys + 130, Count("key"));
        Assert.False(card.CollectToday());
    }

    // A cell prefab: a template under an inactive holder, its script's fields filled.
    static GameObject Template<T>(Action<T> setup = null) where T : Component
    {
        var holder = new GameObject("[Prefab]");
        holder.SetActive(false);
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(holder.transform, false);
        var c = go.AddComponent<T>();
        Placeholders.Fill(c);
        setup?.Invoke(c);
        return go;
    }

    // The welfare page's growth-gift tab: the gift's own cell on top, a cell for each level's reward below.
    static WelfareDialog_GiftPackage GrowthTab()
    {
        var tab = Make<WelfareDialog_GiftPackage>(t =>
        {
            t.mGiftType = WelfareGiftType.Chengzhang;
            t.top_prefab = Template<WelfareGiftPackageDialog>();
            t.grow_prefab = Template<WelfareGrowUpDialog>(g =>
            {
                g.Horizon_cell = Template<WelfareHorizoncell>();
                g.Horizon_cell_root.AddComponent<UITable>();
            });
            t.grow_parent.AddComponent<UITable>();
        });
        EngineLoop.Step();
        return tab;
    }

    [Fact]
    public void GrowthGiftRewardsNeedThePurchaseAndAreCollectedOnce()
    {
        Shop();
        // The market's state, as its scene holds it (it is saved with the rewards).
        Spawn<MarketDataManager>();
        Spawn<MarketOfflineManager>();
        var market = new GameObject("Market_LV_1");
        market.SetActive(false);
        SuperMarket.Instance = market.AddComponent<SuperMarket>();
        Make<MarketConfManager>();
        var welfare = Make<WelfareGiftManager>();
        EngineLoop.Step();
        int prise = SuperMarketMgr.Instance.mPrise;
        SuperMarketMgr.Instance.mPrise = 1000000;    // every level's reward reached
        try
        {
            GrowthRewards(welfare);
        }
        finally { SuperMarketMgr.Instance.mPrise = prise; }
    }

    static void GrowthRewards(WelfareGiftManager welfare)
    {
        var tab = GrowthTab();
        var gift = tab.top_parent.GetComponentInChildren<WelfareGiftPackageDialog>();
        var first = tab.grow_parent.GetComponentsInChildren<WelfareGrowUpDialog>()[0];
        int keys = Count("key");

        first.SendMessage("OnCollect");
        Assert.Equal(keys, Count("key"));

        GMGSDK.SimulatePaid = true;
        try
        {
            gift.SendMessage("OnConfirmClick");
            EngineLoop.Run(3);
        }
        finally { GMGSDK.SimulatePaid = false; }
        Assert.True(welfare.GiftBuyed(WelfareGiftType.Chengzhang));
        Assert.Equal(keys + 280, Count("key"));
        Assert.True(first.btn_Get_obj.activeSelf);

        first.SendMessage("OnCollect");
        Assert.Equal(keys + 280 + 50, Count("key"));
        Assert.False(first.gameObject.activeSelf);

        // The page opened again: the collected level's cell stays hidden.
        var again = GrowthTab();
        Assert.False(again.grow_parent.GetComponentsInChildren<WelfareGrowUpDialog>(true)[0].gameObject.activeSelf);
    }

    [Fact]
    public void FreeVideoRewardsOnlyAWatchedAd()
    {
        Shop();
        Spawn<MusicManager>();
        EngineLoop.Step();
        int rewarded = 0;
        int videos = SuperMarketMgr.Instance.VideoNum;

        MarketVideo.PlayVideo(() => rewarded++);
        EngineLoop.Run(2);
        Assert.Equal(0, rewarded);
        Assert.Equal(videos, SuperMarketMgr.Instance.VideoNum);

        GMGSDK.SimulateAd = true;
        try
        {
            MarketVideo.PlayVideo(() => rewarded++);
            EngineLoop.Run(2);
        }
        finally { GMGSDK.SimulateAd = false; }
        Assert.Equal(1, rewarded);
        Assert.Equal(videos + 1, SuperMarketMgr.Instance.VideoNum);
    }

    // The game online on the loopback server's socket, as a signed-in device, with the scene's HUD.
    static LocalServer Online()
    {
        var server = StartServer();
        PlayerPrefs.SetString("LtUid", "5");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, "300000005");
        Shop();
        Spawn<SVGameManager>();
        Spawn<MarketDataManager>();
        Make<MarketConfManager>();
        Make<NameManager>();
        ((GameObject)Resources.Load("GlobalConfig")).AddComponent<GlobalConfigSingleton>();
        var hud = new GameObject("HUD");
        hud.AddComponent<SVHud>();
        hud.AddComponent<HUD>().signBtnAnim = hud.AddComponent<Animation>();
        Spawn<SocketManager>().Connect();
        Assert.True(Pump(() => SocketManager.IsOnline()));
        return server;
    }

    // The sign-in dialog opened, once the server's answer (the week's rewards and today's date) is in.
    static SignInEveryDay SignInDialog()
    {
        var dialog = Make<SignInEveryDay>(d =>
        {
            GameObject[] Row(bool anim) { var r = new GameObject[7]; for (int i = 0; i < 7; i++) { r[i] = new GameObject("d" + i); if (anim) r[i].AddComponent<Animation>(); } return r; }
            d.days = Row(true);
            d.selects = Row(false);
            d.backgrounds = Row(false);
            d.gots = Row(false);
            d.rewardSprites = new UISprite[3];
            d.rewardNames = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                d.rewardSprites[i] = new GameObject("r" + i).AddComponent<UISprite>();
                d.rewardSprites[i].gameObject.AddComponent<Animation>();
                d.rewardNames[i] = new GameObject("n" + i).AddComponent<UILabel>();
            }
        });
        EngineLoop.Step();
        Assert.True(Pump(() => dialog.signButton.activeSelf));
        return dialog;
    }

    [Fact]
    public void DailySignInPaysTodaysRewardOnce()
    {
        var server = Online();
        try
        {
            var dialog = SignInDialog();
            int coin = Count("coin");

            dialog.SendMessage("signClick", dialog.signButton);
            EngineLoop.Run(2);
            Assert.Equal(coin + 100, Count("coin"));
            Assert.Equal(1, PlayerPrefs.GetInt("signNum"));

            // Opened again the same day: today is already signed, a click pays nothing.
            var again = SignInDialog();
            again.SendMessage("signClick", again.signButton);
            EngineLoop.Run(2);
            Assert.Equal(coin + 100, Count("coin"));
            Assert.Equal(1, PlayerPrefs.GetInt("signNum"));
        }
        finally { server.Stop(); }
    }
}
