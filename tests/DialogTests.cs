using System;
using System.Linq;
using GameServer;
using UnityEngine;

// The market HUD's buttons and the dialogs they open, on the program as the start boots it: each dialog comes up as its
// prefab would (its script, its grids with their cells, its labels and buttons) and its buttons do their job.
public class DialogTests : Scene
{
    // A player who has played through the market's tutorial.
    public DialogTests()
    {
        server = Boot();
        PastTheTutorial();
        SVUIManager.Instance.CloseAllDialogs(false);
        Assert.True(EngineLoop.RunUntil(() => !SVUIManager.Instance.AnyOpenDialogs(), 100));
    }

    static MarketShelf FirstShelf()
    {
        return SuperMarket.Instance.shelfList.OrderBy(s => s.shelfId).First();
    }

    // The player's tap on the shelf, then a button of the operation bubble that it shows.
    static void ShelfOperation(MarketShelf shelf, string button)
    {
        shelf.gameObject.SendMessage("OnClick");
        EngineLoop.Run(2);
        MarketShelfOpreration.Instance.SendMessage(button);
        EngineLoop.Run(3);
    }

    [Fact]
    public void SettingsButtonOpensTheSettingsDialog()
    {
        Tap("OnSetting");
        Assert.NotNull(GameSettingsDialog.Current);
        Assert.Contains(SVUIManager.Instance.GetOpenDialogs(), d => d.gameObject == GameSettingsDialog.Current.gameObject);
    }

    [Fact]
    public void KeyShopListsItsOffersWithTheirPrices()
    {
        Tap("OnShopKeyButtonClick");
        var offers = IAPManager_New.Instance.StoreCurrencyList.Where(o => o.tab == (int)TabType.duanxin - 1).ToList();
        var cells = StorePanel.Instance.shopcreator.currencyBigGrid.GetComponentsInChildren<shopItemGrid>();
        Assert.NotEmpty(offers);
        Assert.Equal(offers.Select(o => "$ " + o.price), cells.Select(c => c.pricelabel.text));
    }

    [Fact]
    public void RestockPanelPutsAStoredGoodOnTheShelf()
    {
        var shelf = FirstShelf();
        ShelfOperation(shelf, "OnRestock");
        Func<MarketGoodItem, int> stored = g => StoreHouseManager.StoreHouseStorageList.Find(s => s.GoodsId == g.cur_conf.id)?.GoodsCount ?? 0;
        var good = MarketRestockPanel.Instance.grid.GetComponentsInChildren<MarketGoodItem>().First(g => stored(g) > 0);
        // (stored enough to fill the shelf)
        StoreHouseManager.StoreHouseStorageList.Find(s => s.GoodsId == good.cur_conf.id).AddCount(shelf.shelfConf.restockNum);
        int before = stored(good);

        good.SendMessage("OnClick");
        EngineLoop.Run(3);
        Assert.Equal(good.cur_conf.id, shelf.shelfOffer.cur_goodId);
        Assert.Equal(before - shelf.shelfConf.restockNum, stored(good));
        Assert.Null(MarketRestockPanel.Instance);
        // The full shelf's restock progress plays to its end and goes.
        Assert.True(EngineLoop.RunUntil(() => shelf.cur_pickWindowSpeedSeed == null, 60));
        Assert.Equal(shelf.shelfConf.restockNum, shelf.cur_GoodsOffer.remainNum);
    }

    // A good that the storehouse lacks, tapped in the restock panel, opens the storehouse on it, scrolled to its cell.
    [Fact]
    public void RestockPanelsGoodOutOfStockOpensTheStorehouseOnIt()
    {
        var stock = StoreHouseManager.StoreHouseStorageList.Find(s => s.GoodsId == 1002);
        stock.AddCount(-stock.GoodsCount);
        ShelfOperation(FirstShelf(), "OnRestock");
        MarketRestockPanel.Instance.grid.GetComponentsInChildren<MarketGoodItem>().Single(g => g.cur_conf.id == 1002).SendMessage("OnClick");
        var menu = StoreHousePanel.instance.StoreHouseMenuCreator;
        Assert.True(EngineLoop.RunUntil(() => menu.transform.localPosition != Vector3.zero, 100));
        Assert.Contains(menu.itemList, c => c.cur_conf.id == 1002);
    }

    [Fact]
    public void StorehouseTabListsTheGoodsOfItsKind()
    {
        Tap("OnStoreHouse");
        var panel = StoreHousePanel.instance;
        panel.ItemTable[(int)MarketGoodsKind.Juice].SendMessage("OnClick");   // the tab's tap
        EngineLoop.Run(2);
        Assert.Equal(new[] { 1001, 1002 }, panel.StoreHouseMenuCreator.itemList.Select(c => c.cur_conf.id));   // not the treasure chest 1000
    }

    [Fact]
    public void EverydayWorkListsItsTasks()
    {
        Tap("OnEverydayWork");
        var items = UnityEngine.Object.FindObjectsOfType<EverydayWorkUIItem>().Where(i => i.item != null).ToList();
        // Task 24 is left out of the Google build.
        Assert.Equal(EverydayWorkManager.instance.configData.Keys.Where(id => id != 24).OrderBy(id => id), items.Select(i => i.item.id).OrderBy(id => id));
        Assert.All(items, i => Assert.Equal(EverydayWorkManager.instance.getTaskDoneTimes(i.item.id) + "/" + i.item.times, i.countText.text));
    }

    [Fact]
    public void WelfareOpensOnAGiftPageWithItsRows()
    {
        Tap("OpenWelfareDialog");
        var page = UnityEngine.Object.FindObjectOfType<WelfareDialog_GiftPackage>();
        Assert.NotNull(page);
        Assert.NotEmpty(page.GetComponentsInChildren<WelfareGiftPackageDialog>());
    }

    [Fact]
    public void MonthCardOpensItsGiftWithARowForEachItem()
    {
        Tap("OnMonthCard");
        var dialog = UnityEngine.Object.FindObjectOfType<GiftPackageDialog_Small>();
        var items = IAPManager_New.Instance.GetGift(6).items;
        var rows = items.Count == 2 ? dialog.itemList_2 : dialog.itemList_3;
        Assert.Equal(items.Select(i => SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(i.key).icon),
            rows.Select(r => r.transform.Find("icon").GetComponent<UISprite>().spriteName));
    }

    [Fact]
    public void TimeLimitedGiftShowsTheCurrentGift()
    {
        Tap("OnGiftLimit");
        var shown = TimeLimitMgr.Instance.arrGifts.Where(g => g.gameObject.activeSelf).ToList();
        Assert.Single(shown);
        Assert.Equal(GameCenter.Instance.CurLimit, shown[0].CurType);
        Assert.StartsWith("$ ", shown[0].lblCurPrece.text);
    }

    [Fact]
    public void NameGivenInTheRenameDialogIsRegisteredWithTheServer()
    {
        GameRegister.Instance.SendMessage("OnRename");
        EngineLoop.Run(2);
        var rename = UnityEngine.Object.FindObjectOfType<GiveNameDialog>();
        rename.nameInput.text = "Bobby";
        rename.SendMessage("OnConfirm");
        EngineLoop.Run(2);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GiveNameDialog>());

        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => server.State.Find((long)SocialNet.UserID)?.Name == "Bobby"));
    }

    [Fact]
    public void PaidRoleAsksToConfirmThePriceAndCancelGoesBackToAFreeRole()
    {
        var paid = UnityEngine.Object.FindObjectsOfType<CharacterCard>().First(c => c._icon.IsLock);
        paid.SendMessage("OnClick");
        GameRegister.Instance.SendMessage("OnNext");
        EngineLoop.Run(2);
        var confirm = UnityEngine.Object.FindObjectOfType<CharacterConfirm>();
        Assert.Equal(string.Format("是否花费{0}元购买{1}？", PayConstant.GetPayByRole(paid._icon)[1] / 100, paid._icon.name), confirm.label_desc.text);

        confirm.SendMessage("OnCancel");
        EngineLoop.Run(2);
        Assert.False(GameRegister.Instance.currentSelectCard._icon.IsLock);
    }

    [Fact]
    public void AnimalTooDearForTheCoinsOffersToBuyThroughWithKeys()
    {
        Tap("OnShopKeyButtonClick");
        StorePanel.Instance.SendMessage("OnAnimalsTabSelected", StorePanel.Instance.animalsTab);
        EngineLoop.Run(2);
        var animals = TinyFarmManager.GetBuyableAnimalsList();
        int i = animals.FindIndex(a => a.buyPrice.key == "coin" && a.buyPrice.amount > InventoryHelper.Currency.GetCount("coin"));

        StorePanel.Instance.shopcreator.animalsGrid.GetComponentsInChildren<TinyFarmShopItem>()[i].SendMessage("OnBuyButtonClick");
        EngineLoop.Run(2);
        var buy = SVUIManager.Instance.GetOpenDialogs().Last().GetComponent<BuyThroughDialog>();
        Assert.Equal("你没有足够金币购买" + animals[i].name, buy.descriptionLabel.text);
        var missing = new System.Collections.Generic.Dictionary<string, int> { { "coin", animals[i].buyPrice.amount } };
        Assert.Equal(InventoryHelper.GetRemainingItemsCost(missing, InventoryHelper.Currency).ToString(), buy.amountLabel.text);
    }
}
