using System;
using System.Linq;
using GameServer;
using UnityEngine;

// The store, gift packages, month card, growth gift, store materials, free videos and VIP, on the program as the start
// boots it: billing answers unpaid unless the test itself pays (GMGSDK.SimulatePaid, DortezaSdk.SimulatePaid).
public class StoreAndEconomyTests : Scene
{
    // A purchase that the player pays on the store's page.
    static void Paid(Action buy)
    {
        GMGSDK.SimulatePaid = true;
        try
        {
            buy();
            EngineLoop.Run(5);
        }
        finally { GMGSDK.SimulatePaid = false; }
    }

    static shopItemGrid[] Offers()
    {
        return StorePanel.Instance.GetComponentsInChildren<shopItemGrid>();
    }

    [Fact]
    public void KeyPackAndGiftPackageAreGrantedOnlyWhenTheStoreAnswersPaid()
    {
        Player();
        Tap("OnShopKeyButtonClick");
        var pack = Offers().First(c => c._currencydata.type == "key");
        int keys = Count("key");
        pack.OnClickBuy();
        EngineLoop.Run(5);
        Assert.Equal(keys, Count("key"));
        Paid(pack.OnClickBuy);
        Assert.Equal(keys + pack._currencydata.items[0].amount, Count("key"));

        // A gift offer opens its gift package: unpaid, the payment failed dialog; paid, the gift's items.
        StorePanel.Instance.SendMessage("OnAnotherTabSelected", StorePanel.Instance.anotherTab);
        EngineLoop.Run(3);
        var offer = Offers().First(c => c._currencydata.type == "gift");
        offer.OnClickBuy();
        EngineLoop.Run(3);
        var gift = UnityEngine.Object.FindObjectOfType<GiftPackageDialog>();
        var items = IAPManager_New.Instance.GetGift(offer._currencydata.giftid).items;
        int coin = Count("coin");
        gift.SendMessage("OnPay");
        EngineLoop.Run(5);
        Assert.Equal(coin, Count("coin"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GiftPayFailDialog>());
        Paid(() => gift.SendMessage("OnPay"));
        Assert.Equal(coin + items.Where(i => i.key == "coin").Sum(i => i.amount), Count("coin"));
    }

    [Fact]
    public void StoreMaterialIsBoughtWithCoinsOnceThenSoldOut()
    {
        SavedOnThisDevice("{\"SVPlayer\":{\"currency\":{\"coin\":1000}}}");
        Player();
        Tap("OnShopKeyButtonClick");
        StorePanel.Instance.SendMessage("OnToolsTabSelected", StorePanel.Instance.toolsTab);
        EngineLoop.Run(3);
        var cell = Offers().First(c => c._materialdata != null && c._materialdata.pricetype == 0);
        var material = cell._materialdata;
        Assert.Equal(material.price.ToString(), cell.pricelabel.text);
        int coin = Count("coin"), got = Count(material.items[0].key);

        cell.OnClickBuy();
        EngineLoop.Run(3);
        Assert.Equal(coin - (int)material.price, Count("coin"));
        Assert.Equal(got + material.items[0].amount, Count(material.items[0].key));
        Assert.True(cell.SailedOut.activeSelf);
        cell.OnClickBuy();
        EngineLoop.Run(3);
        Assert.Equal(coin - (int)material.price, Count("coin"));
    }

    [Fact]
    public void MonthCardPaysOnPurchaseThenOnceADay()
    {
        Player();
        Tap("OnMonthCard");
        var card = GiftPackageDialog_Small.Instance;
        var items = IAPManager_New.Instance.GetGift(6).items;
        int keys = Count("key");
        card.SendMessage("OnConfirm");
        EngineLoop.Run(5);
        Assert.False(GameCenter.Instance.MonthCardMarketBuyed);
        Assert.Equal(keys, Count("key"));

        Paid(() => card.SendMessage("OnConfirm"));
        Assert.True(GameCenter.Instance.MonthCardMarketBuyed);
        Assert.Equal(keys + items.Where(i => i.key == "key").Sum(i => i.amount), Count("key"));

        // Opened again the same day: today's share is taken, nothing to buy or claim.
        Closed();
        Tap("OnMonthCard");
        Assert.False(GiftPackageDialog_Small.Instance.ClickBuy.activeSelf);
        Assert.True(GiftPackageDialog_Small.Instance.AlreadyGeted.activeSelf);
    }

    [Fact]
    public void GrowthGiftRewardsNeedThePurchaseAndAreCollectedOnce()
    {
        Player();
        // The market has reached the first reward's level: its reward waits for the purchase.
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(WelfareGiftManager.Instance.GrowUpRewardList[0].level));
        Closed();
        Tap("OpenWelfareDialog");
        var tab = WelfareDialog.instance.arrTabs[(int)EnumTabType.GrowUp];
        tab.SendMessage("OnClick");
        EngineLoop.Run(2);
        var page = tab.GetComponent<RalmeBex.TabSelect>().target.GetComponent<WelfareDialog_GiftPackage>();
        var gift = page.top_parent.GetComponentInChildren<WelfareGiftPackageDialog>();
        var first = page.grow_parent.GetComponentsInChildren<WelfareGrowUpDialog>()[0];
        Assert.True(first.btn_Get_obj_NeedUnlock.activeSelf && !first.btn_Get_obj.activeSelf);
        int keys = Count("key");
        first.SendMessage("OnCollect");
        Assert.Equal(keys, Count("key"));

        Paid(() => gift.SendMessage("OnConfirmClick"));
        Assert.True(WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang));
        keys = Count("key");
        Assert.True(first.btn_Get_obj.activeSelf);
        first.SendMessage("OnCollect");
        Assert.True(EngineLoop.RunUntil(() => Count("key") > keys, 300));
        Assert.False(first.gameObject.activeSelf);

        // The page opened again: the collected level's cell stays hidden.
        Closed();
        Tap("OpenWelfareDialog");
        tab = WelfareDialog.instance.arrTabs[(int)EnumTabType.GrowUp];
        tab.SendMessage("OnClick");
        page = tab.GetComponent<RalmeBex.TabSelect>().target.GetComponent<WelfareDialog_GiftPackage>();
        Assert.False(page.grow_parent.GetComponentsInChildren<WelfareGrowUpDialog>(true)[0].gameObject.activeSelf);
    }

    [Fact]
    public void TimeLimitedGiftIsGrantedOnlyWhenPaidAndTheNextGiftTakesItsPlace()
    {
        Player();
        Tap("OnGiftLimit");
        var gift = TimeLimitMgr.Instance.arrGifts.Single(g => g.gameObject.activeSelf);
        var type = gift.CurType;
        var items = MarketGiftManager.Instance.GetMarketGiftConf((int)type).buyingItems;
        int coin = Count("coin"), key = Count("key");
        gift.SendMessage("OnConfirm");
        EngineLoop.Run(5);
        Assert.Equal((coin, key), (Count("coin"), Count("key")));
        Assert.NotNull(TimeLimitMgr.Instance);

        Paid(() => gift.SendMessage("OnConfirm"));
        Assert.True(EngineLoop.RunUntil(() => Count("key") == key + items.Where(i => i.key == "key").Sum(i => i.amount), 300));
        Assert.Equal(coin + items.Where(i => i.key == "coin").Sum(i => i.amount), Count("coin"));
        Assert.True(TimeLimitMgr.Instance == null);
        Assert.Equal(GameCenter.Instance.GetNextLimit(type), GameCenter.Instance.CurLimit);
    }

    [Fact]
    public void FreeVideoFromTheHudCountsOnlyAWatchedAdAndWaitsItsTwoMinutes()
    {
        Player();
        int videos = SuperMarketMgr.Instance.VideoNum;
        Tap("OnVideoGift");
        Assert.Equal(LanguageConfManager.Instance.GetLanguageStrByKey("VideoPlayNoData"), InfoToaster.Instance.GetComponentInChildren<UILabel>().text);
        Assert.NotEmpty(InfoToaster.Instance.GetComponentInChildren<UILabel>().text);
        Assert.Equal(videos, SuperMarketMgr.Instance.VideoNum);
        Assert.False(AudioListener.pause);
        Assert.False(GameObject.Find("SoundManager").GetComponent<AudioSource>().mute);

        GMGSDK.SimulateAd = true;
        try
        {
            Tap("OnVideoGift");
            Assert.Equal(videos + 1, SuperMarketMgr.Instance.VideoNum);
            Tap("OnVideoGift");    // the next video only after two minutes
            Assert.Equal(videos + 1, SuperMarketMgr.Instance.VideoNum);
        }
        finally { GMGSDK.SimulateAd = false; }
    }

    [Fact]
    public void PaidChinaRechargeRaisesTheVipByTheTotalPaidAndTellsTheServer()
    {
        server = RegisteredChinaPlayer();
        var me = server.State.Get((long)SocialNet.UserID);
        Tap("OnShopKeyButtonClick");
        var pack = Offers().First(c => c._currencydata.type == "key");
        var vip = IAPManager_New.Instance.VipPrivilegeList;

        pack.OnClickBuy();
        EngineLoop.Run(5);
        Assert.Equal(0, PlayerPrefs.GetInt("LtVip"));
        DortezaSdk.SimulatePaid = true;
        try
        {
            pack.OnClickBuy();
            EngineLoop.Run(5);
        }
        finally { DortezaSdk.SimulatePaid = false; }
        int paid = PlayerPrefs.GetInt("LtRecharge");
        Assert.True(paid > 0);
        Assert.Equal(vip.FindLastIndex(v => v.recharge <= paid), PlayerPrefs.GetInt("LtVip"));
        Assert.True(Pump(() => me.Vip == PlayerPrefs.GetInt("LtVip")));
    }
}
