using System.IO;
using System.Linq;
using UnityEngine;

// Farm jobs on the program as the start boots it: the daily bonus wheel from the HUD, the money tree, beehive, order
// board, bakery and plots for sale on the map, the catch-the-cow game as the daily work opens it, the
// trading post's stalls, the pets' shop, the tiny farm's shop.
public class FarmTests : Scene
{
    static SVInventory Currency
    {
        get { return InventoryHelper.Currency; }
    }

    static int Goods()
    {
        return Currency.Items.Sum(i => i.Value);
    }

    [Fact]
    public void DailyBonusWheelGrantsEachSpinsPrizeOnceAndStopsAfterTheDaysSpins()
    {
        RemoteParams.File = Path.Combine(Application.persistentDataPath, "params.json");
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(RemoteParams.File, "{ \"firebase_wheel\": 1 }");
        var server = Boot();
        PastTheTutorial();
        var bonus = SocialDailyBonusManager_New.Instance;
        Assert.True(MarketHud.Instance.btnWheel.activeSelf);
        MarketHud.Instance.SendMessage("OnWheel");
        Assert.True(EngineLoop.RunUntil(() => bonus.SDBStatus == SocialDailyBonusStatus.InProgress, 30));
        EngineLoop.Step();
        var dialog = SocialDailyBonusDialog.Instance;

        for (int spin = 1; spin <= 3; spin++)
        {
            int before = Goods();
            dialog.Wheel.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => dialog.PrizePanel.activeSelf && dialog.PrizeLabel.text.Contains(" x"), 300));
            int amount = int.Parse(dialog.PrizeLabel.text.Substring(dialog.PrizeLabel.text.LastIndexOf('x') + 1));
            dialog.SendMessage("OnCollectPrize");
            dialog.SendMessage("OnCollectPrize");
            Assert.Equal(before + amount, Goods());
            EngineLoop.RunUntil(() => bonus.SDBStatus == SocialDailyBonusStatus.Done, 30);
            EngineLoop.RunUntil(() => bonus.SDBStatus == SocialDailyBonusStatus.InProgress, 30);
            EngineLoop.Step();
            Assert.Equal((3 - spin).ToString(), dialog.SpinsLeftLabel.text);
        }

        // The day's spins are used: the wheel gives way to the countdown and does not turn again.
        Assert.True(dialog.timeCountPanel.activeSelf);
        Assert.False(dialog.leftPanel.activeSelf);
        int after = Goods();
        dialog.Wheel.SendMessage("OnClick");
        EngineLoop.Run(200);
        Assert.False(dialog.PrizePanel.activeSelf);
        Assert.Equal(after, Goods());
        server.Stop();
    }

    // The money tree on the map takes the coin tool (the handler the tool window's drag calls).
    [Fact]
    public void MoneyTreeSeedCostsCoinsAndTheRipeTreeBringsItsOutputHome()
    {
        PlayerFromBefore();
        PlayerPrefs.SetInt("firstMoneyTree", 1);   // the first harvest, made on this device before, was local
        var server = Boot();
        PastTheTutorial();
        var trees = MoneyTreeManager.Instance;
        var tree = MoneyTreeScript.instance;
        Assert.True(Pump(() => SocketManager.IsOnline() && trees.MyState != null, 10000));
        var me = server.State.Find(Me);

        // Short of the seed's coins: nothing is planted, and the toaster that says so shows the coin's icon.
        Currency.SetCount("coin", 0);
        tree.OnInteract("coin");
        Assert.True(Pump(() => InfoToaster.Instance != null));
        Assert.Contains(InfoToaster.Instance.GetComponentsInChildren<UISprite>(), s => s.spriteName == "currency-soft-001");
        Assert.Equal(0, trees.MyState.state);
        Currency.Add("coin", 1000, "test");
        int coins = Currency.GetCount("coin"), seedCost = trees.GetConfig(SVLevelManager.Instance.Level).seedCoin;

        tree.OnInteract("coin");
        Assert.True(Pump(() => trees.MyState.state == 1, 10000));
        Assert.Equal(1, me.Tree.Status);
        Assert.Equal(coins - seedCost, Currency.GetCount("coin"));

        // Ripe on the server: the harvest brings the tree's output home and leaves a seed.
        me.Tree.RipeAt = 0;
        trees.MyState.SetState(2);
        coins = Currency.GetCount("coin");
        int output = me.Tree.Output;
        tree.OnInteract("Water_01");
        Assert.True(Pump(() => Currency.GetCount("coin") == coins + output, 10000));
        Assert.Equal(0, trees.MyState.state);
        Assert.Equal(0, me.Tree.Status);

        // Planted meanwhile from another device: the server refuses the seed, nothing is paid, the tree is resynced.
        server.State.Plant(me, 1, 80, 0);
        coins = Currency.GetCount("coin");
        tree.OnInteract("coin");
        Assert.True(Pump(() => trees.MyState.state == 1, 10000));
        Assert.Equal(coins, Currency.GetCount("coin"));
        server.Stop();
    }

    // The farm's bakery, tapped: its crafting dialog, where a tap on an item of the wheel crafts it.
    [Fact]
    public void WorkshopJobTakesIngredientsAndYieldsTheProductWhenDone()
    {
        Player();
        Currency.SetCount("wheat", 7);
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("Workshop_Bakery")));
        EngineLoop.Step();
        var dialog = Object.FindObjectOfType<CraftingDialog>();
        var bread = dialog.GetComponentsInChildren<CraftingCell>().Single(c => c.ItemId == "bread");
        System.Action craft = () =>
        {
            bread.SendMessage("OnPress", true);
            bread.SendMessage("OnPress", false);
            bread.SendMessage("OnClick");
        };

        // Bread is made from level 2 on.
        craft();
        Assert.Equal(7, Currency.GetCount("wheat"));
        Currency.SetCount("level", 2);
        craft();
        Assert.Equal(4, Currency.GetCount("wheat"));
        Assert.Equal(CraftingState.Working, CraftingManager.Instance.GetState("Workshop_Bakery"));

        // A second job waits in the queue's one slot; a third finds the queue full and takes nothing.
        craft();
        craft();
        Assert.Equal(1, Currency.GetCount("wheat"));
        Assert.Single(CraftingManager.Instance.GetWaitingJobs("Workshop_Bakery"));

        // The queue's running job, tapped: its fast finish, confirmed, pays keys and brings the bread; the waiting job runs.
        EngineLoop.Step();
        Currency.SetCount("key", 10);
        int made = CraftingManager.Instance.GetJobByName("Workshop_Bakery").RewardCount;
        dialog._workshopQueue._mainCell.SendMessage("OnClick");
        EngineLoop.Step();
        Object.FindObjectOfType<SpendConfirmDialog>().ConfirmButton.SendMessage("OnClick");
        Assert.Equal((made, 5), (Currency.GetCount("bread"), Currency.GetCount("key")));
        Assert.Equal(CraftingState.Working, CraftingManager.Instance.GetState("Workshop_Bakery"));
        Assert.Empty(CraftingManager.Instance.GetWaitingJobs("Workshop_Bakery"));
    }

    // The player's tap on the sign of a plot for sale: the plot's toaster (the one of its kinds that shows).
    static LandExpansionToaster TapThePlot(string plot)
    {
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("Sign_" + plot)));
        EngineLoop.Step();
        return Object.FindObjectsOfType<LandExpansionToaster>().Single(t => t.gameObject.activeInHierarchy && t.ExpansionId == plot);
    }

    // A plot next to owned land is offered for its keys (the toaster's one buy button: the game buys land through with
    // keys); a plot further off is refused.
    [Fact]
    public void LandPlotIsBoughtForItsKeysOnlyNextToOwnedLand()
    {
        Player();
        Currency.SetCount("key", 0);

        // Not next to owned land: the toaster says so and has no buy button.
        Assert.Null(TapThePlot("Land_2_0").HardBuythroughButton);

        // Next to the starting land: its 10 keys; short of them, nothing is bought and the store opens on its keys tab.
        var toaster = TapThePlot("Land_1_0");
        toaster.HardBuythroughButton.SendMessage("OnClick");
        Assert.False(LandExpansionManager.Instance.IsPurchased("Land_1_0"));
        EngineLoop.Run(3);
        Assert.True(StorePanel.Instance.diamondTab.IsActive);
        SVUIManager.Instance.CloseDialog(StorePanel.Instance.gameObject);
        Currency.SetCount("key", 15);
        toaster.HardBuythroughButton.SendMessage("OnClick");
        EngineLoop.Step();
        Object.FindObjectOfType<SpendConfirmDialog>().ConfirmButton.SendMessage("OnClick");
        Assert.Equal(5, Currency.GetCount("key"));
        Assert.True(LandExpansionManager.Instance.IsPurchased("Land_1_0"));

        // Kept by the save over a restart: the plot beyond is now next to owned land.
        SVGameManager.Instance.SaveUserBlob();
        Restart();
        Assert.True(LandExpansionManager.Instance.IsPurchased("Land_1_0"));
        Assert.NotNull(TapThePlot("Land_2_0").HardBuythroughButton);
    }

    // The catch-the-cow game as the daily work's "catch the cow" task opens it (that task is in neither channel's
    // daily work data; the game centre's card opens the other catch-the-cow dialog, MiniGameTests).
    static CatchCowiOS CatchCow()
    {
        SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("TinyGame/CatchCow"));
        EngineLoop.Step();
        return CatchCowiOS.Instance;
    }

    [Fact]
    public void CaughtCowPaysItsKeysAndTheDayHasThreeFreeThrows()
    {
        var server = Boot();
        PastTheTutorial();
        SVUIManager.Instance.CloseAllDialogs(false);
        var game = CatchCow();
        int keys = Currency.GetCount("key");

        // The player throws when a cow runs within reach of the rope, then pulls until it gives in.
        Assert.True(EngineLoop.RunUntil(() => game.GetCatchedCow() != null, 600));
        game.SendMessage("OnCatchClick");
        Assert.True(EngineLoop.RunUntil(() => game.state != CatchCowState.CATCH, 60));
        Assert.Equal(CatchCowState.CATCHED, game.state);
        int worth = int.Parse(game.GetCatchedCow().GetComponent<CowBehaivor>().scoreLabel.text);
        for (int pull = 0; pull < 100 && game.state == CatchCowState.CATCHED; pull++) game.SendMessage("OnCatchedClick");
        Assert.Equal(CatchCowState.SUCCESS, game.state);
        Assert.True(EngineLoop.RunUntil(() => Currency.GetCount("key") == keys + worth, 300));

        // Two more throws use the day's free throws; a fourth is refused, and so on reopening.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(EngineLoop.RunUntil(() => game.state == CatchCowState.READY, 300));
            game.SendMessage("OnCatchClick");
            EngineLoop.Step();
        }
        Assert.True(EngineLoop.RunUntil(() => game.state == CatchCowState.READY, 300));
        Assert.True(game.btnVideoObj.activeSelf);
        game.SendMessage("OnCatchClick");
        EngineLoop.Step();
        Assert.Equal(CatchCowState.READY, game.state);
        SVUIManager.Instance.CloseAllDialogs(false);
        EngineLoop.Run(3);
        var again = CatchCow();
        Assert.True(again.btnVideoObj.activeSelf);
        Assert.All(again.lifeObjs, life => Assert.False(life.activeSelf));
        server.Stop();
    }

    // The player trading from the booted game: a player from before the socket flag, online.
    static GameServer.LocalServer Trader()
    {
        PlayerFromBefore();
        var server = Boot();
        PastTheTutorial();
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me), 20000));
        return server;
    }

    // The offer cells of the trading dialog's world tab that show a buy button, once fetched.
    static TradeBuyOfferCell_New[] WorldOffers()
    {
        return TradeBuyPanel_New.Instance.GetComponentsInChildren<TradeBuyOfferCell_New>().Where(c => c.BuyButton.gameObject.activeSelf).ToArray();
    }

    // Another player's 2 bread on sale for 40 coins, on the world tab (the other players' stalls) of a player of bread's level
    // with 100 coins.
    static TradeBuyOfferCell_New BreadOnSale(GameServer.LocalServer server, GameServer.Player seller)
    {
        Sell(server, seller, "bread", 2, 20);
        Currency.SetCount("level", 2);
        Currency.SetCount("coin", 100);
        WorldTab();
        return Assert.Single(WorldOffers());
    }

    // Another player's bread on sale, bought by a player of bread's level from the world tab of the farm's trading post.
    [Fact]
    public void BuyingAWorldStallsOfferPaysItsPriceAndTheStallShowsItSold()
    {
        var server = Trader();
        var seller = server.State.Register("300999999");
        int bread = Currency.GetCount("bread");

        // The offer's buy button pays its price for its goods.
        var cell = BreadOnSale(server, seller);
        Assert.Equal(("x2", "40"), (cell.Count.text, cell.Price.text));
        cell.SendMessage("OnBuy");
        Assert.True(Pump(() => Currency.GetCount("coin") != 100, 20000));
        Assert.Equal(60, Currency.GetCount("coin"));
        Assert.Equal(bread + 2, Currency.GetCount("bread"));
        Assert.Contains("\"status\":1", Ask(server, seller, "logic=Shop&type=8&fId=" + seller.Id));
        Assert.Contains("\"buyer\":\"" + Me + "\"", Ask(server, seller, "logic=Shop&type=8&fId=" + seller.Id));

        Assert.True(cell.RibbonBought.gameObject.activeSelf);

        // The same offer bought again (a second tap before the cell turned) is refused by the server and costs nothing.
        cell.SendMessage("OnBuy");
        Pump(() => false, 500);
        Assert.Equal(60, Currency.GetCount("coin"));
        server.Stop();
    }

    // A player who has bought the day's limit of offers: the buy button closes the dialog, costs nothing and buys nothing.
    [Fact]
    public void AWorldStallsOfferPastTheDaysBuyLimitCostsNothing()
    {
        var server = Trader();
        var seller = server.State.Register("300999998");
        int bread = Currency.GetCount("bread");
        var cell = BreadOnSale(server, seller);
        for (int i = 0; i < (int)SVProtoDatabase.GetSetting("SeafaringBuyLimit"); i++) SeafarerManager_New.Instance.SetSold(null);
        cell.SendMessage("OnBuy");
        Pump(() => false, 500);
        Assert.Equal((100, bread), (Currency.GetCount("coin"), Currency.GetCount("bread")));
        Assert.DoesNotContain("\"buyer\":\"" + Me + "\"", Ask(server, seller, "logic=Shop&type=8&fId=" + seller.Id));
        server.Stop();
    }

    static void Sell(GameServer.LocalServer server, GameServer.Player who, string item, int amount = 5, int price = 4)
    {
        Ask(server, who, "logic=Shop&type=1&json=" + System.Uri.EscapeDataString("{\"itemId\":\"" + item + "\",\"amount\":" + amount + ",\"price\":" + price + ",\"index\":0}"));
    }

    // The player's tap on the farm's trading post: the trading dialog, on the player's own stall.
    static void TapTheTradingPost()
    {
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("TradingPost")));
    }

    // The world tab of the trading dialog, opened anew.
    static void WorldTab()
    {
        SVUIManager.Instance.CloseAllDialogs(false);
        EngineLoop.Run(2);
        TapTheTradingPost();
        EngineLoop.Step();
        CommunityDialog.Instance.Tabs[0].SendMessage("OnClick");
        Assert.True(Pump(() => WorldOffers().Length > 0, 20000));
    }

    [Fact]
    public void WorldStallsAreFetchedOnceAnHourUnlessKeysSkipTheWait()
    {
        var server = Trader();
        Sell(server, server.State.Register("300555002"), "wheat");
        Sell(server, server.State.Find(Me), "bread");

        // The world tab lists the other players' goods on sale, not the player's own stall.
        WorldTab();
        Assert.Equal(SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>("wheat").GetItemName(), Assert.Single(WorldOffers()).ItemName.text);
        Assert.InRange(SeafarerManager_New.Instance.SecondsUntilNextSync(), 3590, 3600);

        // A new stall within the hour: the listing stays as fetched, and skipping the wait needs the keys.
        Sell(server, server.State.Register("300555003"), "honey");
        WorldTab();
        Pump(() => false, 500);
        Assert.Single(WorldOffers());
        var panel = TradeBuyPanel_New.Instance;
        Currency.SetCount("key", 0);
        panel.SendMessage("OnSpeedUpClick", panel.gameObject);
        Assert.True(SeafarerManager_New.Instance.SecondsUntilNextSync() > 0);

        Currency.SetCount("key", 5);
        panel.SendMessage("OnSpeedUpClick", panel.gameObject);
        Assert.Equal(0, Currency.GetCount("key"));
        Assert.True(Pump(() => WorldOffers().Length == 2, 20000));
        server.Stop();
    }

    // The trading dialog's stall tab lists the player's stall from the server; a sold slot, tapped, pays its takings once.
    [Fact]
    public void SoldStallSlotPaysItsTakingsOnceFromTheTradingDialog()
    {
        var server = Trader();
        var me = server.State.Find(Me);
        var buyer = server.State.Register("300888888");
        Sell(server, me, "wheat");
        Assert.Contains("\"status\":1", Ask(server, buyer, "logic=Shop&type=5&seller=" + me.Id + "&index=0"));
        int coins = Currency.GetCount("coin");

        TapTheTradingPost();
        var cell = Stall(0);
        Assert.Equal(1, cell.Offer.status);
        cell.OnClick();
        Assert.True(Pump(() => Currency.GetCount("coin") == coins + 20, 20000));
        Assert.Equal(0, cell.Offer.status);
        Assert.StartsWith("[{\"id\":\"" + me.Id + "_0\",\"index\":0,\"status\":0", Ask(server, me, "logic=Shop&type=8&fId=" + me.Id));
        cell.OnClick();
        Pump(() => false, 500);
        Assert.Equal(coins + 20, Currency.GetCount("coin"));
        server.Stop();
    }

    // The slot of the player's stall in the trading dialog's stall tab, once the server has listed the stall.
    static TradeSellOfferCell_New Stall(int index)
    {
        var stall = CommunityDialog.Instance.TradeSellTab.target.GetComponent<TradeSellPanel>();
        System.Func<TradeSellOfferCell_New> slot = () => stall.sellGrid.GetComponentsInChildren<TradeSellOfferCell_New>().FirstOrDefault(c => c.Offer.index == index);
        Assert.True(Pump(() => slot() != null, 20000));
        return slot();
    }

    // A free slot of the stall opens the barn's goods that may go to sea; the chosen goods' dials put them on sale.
    [Fact]
    public void GoodsPutOnTheStallLeaveTheBarn()
    {
        var server = Trader();
        var me = server.State.Find(Me);
        Currency.SetCount("level", 2);
        Currency.SetCount("bread", 10);
        var bread = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>("bread");

        TapTheTradingPost();
        Stall(0).OnClick();
        EngineLoop.Step();
        var picker = Object.FindObjectOfType<TradeValutDialog>();
        Assert.Single(picker.GetComponentsInChildren<ValutCard>()).OnClick();
        var dials = picker.dialsPanel.GetComponent<TradeDialsDialog>();
        Assert.Equal(bread.offerPrice, dials.priceScrollCell.Value);
        // The amount dial stops at the most that the goods may go to sea in.
        for (int i = 0; i <= bread.maxSeafaringAmount; i++) dials.amountScrollCell.SendMessage("OnPlus");
        Assert.Equal(bread.maxSeafaringAmount, dials.amountScrollCell.Value);
        dials.saleButton.SendMessage("OnClick");
        Assert.True(Pump(() => Currency.GetCount("bread") != 10, 20000));
        Assert.Equal(10 - bread.maxSeafaringAmount, Currency.GetCount("bread"));
        Assert.StartsWith("[{\"id\":\"" + me.Id + "_0\",\"index\":0,\"status\":3", Ask(server, me, "logic=Shop&type=8&fId=" + me.Id));

        // The stall shows again, the slot full.
        var slot = Stall(0);
        Assert.Equal((3, "×" + bread.maxSeafaringAmount), (slot.Offer.status, slot.label_itemAmount.text));
        server.Stop();
    }

    // What another player's client asks of the server.
    static string Ask(GameServer.LocalServer server, GameServer.Player who, string query)
    {
        using (var http = new System.Net.Http.HttpClient())
        {
            return http.GetStringAsync(server.BaseUrl + "/BearFarm/Bear?" + query + "&uid=" + who.Id).Result;
        }
    }

    // The pets' shop (opened by no button of the market): the booted pets, paid through the store.
    [Fact]
    public void LockedPetIsUnlockedOnlyWhenItsPaymentGoesThrough()
    {
        var server = Boot();
        PastTheTutorial();
        var dialog = SVUIManager.Instance.OpenCustomDialog<BuyPetDialog>();
        EngineLoop.Step();
        var cat = PetManager.GetPetById(1);
        for (int i = 0; i < 3 && dialog.nameLabel.text != cat.name; i++) dialog.SendMessage("OnArrowRight");
        Assert.Equal(cat.name, dialog.nameLabel.text);
        Assert.True(cat.IsLock);

        // The store cancels (no billing on this device): the pet stays locked.
        dialog.SendMessage("OnBuyButtonClick");
        EngineLoop.Run(5);
        Assert.True(cat.IsLock);

        GMGSDK.SimulatePaid = true;
        try
        {
            dialog.SendMessage("OnBuyButtonClick");
            EngineLoop.Run(5);
        }
        finally
        {
            GMGSDK.SimulatePaid = false;
        }
        Assert.False(cat.IsLock);
        Assert.False(System.Convert.ToBoolean(PlayerPrefs.GetString(cat.lockMemory, "true")));
        server.Stop();
    }

    // The order board as the HUD's shortcut opens it (the camera pans to the board first): an offer sells once its goods
    // are there, for its coins and xp. The player's tap on the board opens it too.
    [Fact]
    public void OrderBoardOfferIsSoldOnceTheGoodsAreThereForItsCoinsAndXp()
    {
        var server = Boot();
        PastTheTutorial();
        MarketHud.Instance.transform.Find("OrderBoard").SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<OrderBoardMerchantDialog>() != null, 300));
        var cell = Object.FindObjectOfType<OrderBoardMerchantDialog>().GetComponentsInChildren<MerchantOfferCell>()[0];
        var offer = cell.data;
        var wanted = offer.items[0];
        Assert.True(wanted.amount > 1);

        // Too few goods: the order shows what is missing and cannot be sold.
        Currency.SetCount(wanted.itemId, wanted.amount - 1);
        Assert.False(cell.SellButton.gameObject.activeSelf);
        Assert.Equal("1", cell.InventoryNotEnoughLabel1.text);

        Currency.SetCount(wanted.itemId, wanted.amount + 1);
        var before = Object.FindObjectsOfType<SVDoober>();
        var worth = new[] { ("coin", offer.coinPrice + offer.bonus), ("xp", offer.xp + offer.xpBonus) };
        Assert.True(cell.SellButton.gameObject.activeSelf);
        cell.SellButton.SendMessage("OnClick");
        Assert.Equal(1, Currency.GetCount(wanted.itemId));
        // The coins and xp fly to the HUD as doobers (beside the market's own takings) and are added on arriving.
        var paid = Object.FindObjectsOfType<SVDoober>().Except(before).ToArray();
        Assert.Equal(worth, paid.Select(d => (d.resourceType, d.amount)));
        int xp = Currency.GetCount("xp");
        Assert.True(EngineLoop.RunUntil(() => paid.All(d => d == null), 600));
        Assert.Equal(xp + worth[1].Item2, Currency.GetCount("xp"));

        Closed();
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("Order_Board_01")));
        EngineLoop.Step();
        Assert.NotNull(Object.FindObjectOfType<OrderBoardMerchantDialog>());
        server.Stop();
    }

    // The farm's beehive, tapped (the handler its tap reaches).
    [Fact]
    public void BeehiveHarvestFillsTheBarnUpToItsCapAndAGrowingHivesFastFinishCostsKeys()
    {
        var server = Boot();
        PastTheTutorial();
        var hive = GameObject.Find("Beehive").GetComponent<MillCollect>();
        var barn = FarmStorageManager.Instance;
        int bread = Currency.GetCount("bread");

        // The barn has no room for the hive's 3 honey: nothing is taken from it.
        Currency.SetCount("bread", bread + barn.CurrentItemLimit(FarmStorageType.Barn) - barn.GetTotalItemsCount(FarmStorageType.Barn) - 2);
        hive.OnTouch(new SVTapEvent());
        EngineLoop.Run(60);
        Assert.Equal(0, Currency.GetCount("honey"));

        // With room, a tap brings the hive's cap of honey.
        Currency.SetCount("bread", bread);
        hive.OnTouch(new SVTapEvent());
        Assert.True(EngineLoop.RunUntil(() => Currency.GetCount("honey") == 3, 600));

        // Growing again, a tap offers the fast finish: refused without the keys, paid on the player's confirmation.
        Currency.SetCount("key", 0);
        hive.OnTouch(new SVTapEvent());
        EngineLoop.Run(60);
        Assert.Equal(3, Currency.GetCount("honey"));
        Currency.SetCount("key", 10);
        hive.OnTouch(new SVTapEvent());
        EngineLoop.Step();
        Object.FindObjectOfType<SpendConfirmDialog>().ConfirmButton.SendMessage("OnClick");
        Assert.Equal(8, Currency.GetCount("key"));
        Assert.True(EngineLoop.RunUntil(() => Currency.GetCount("honey") == 4, 600));
        server.Stop();
    }

    // The tiny farm, as the family's feed task opens it (the family's house, its panel's task tab, the task's button), and
    // the animals of its shop drawer.
    static TinyFarmShopItem[] TinyFarmShop()
    {
        Closed();
        TapTheFamilyHouse();
        RalmeBex.FamilyMainPanel panel = null;
        Assert.True(Pump(() => (panel = Object.FindObjectOfType<RalmeBex.FamilyMainPanel>()) != null));
        panel.taskBtn.SendMessage("OnClick");
        RalmeBex.FamilyTaskItem feed = null;
        Assert.True(Pump(() => (feed = panel.renwu.grid.GetComponentsInChildren<RalmeBex.FamilyTaskItem>()
            .FirstOrDefault(t => t.conf.taskType == (int)RalmeBex.TaskType.FEED)) != null));
        feed.SendMessage("Submit");
        EngineLoop.Step();
        return TinyFarm.Instance.GetComponentInChildren<TinyFarmShop>().shopTable.GetComponentsInChildren<TinyFarmShopItem>();
    }

    [Fact]
    public void TinyFarmShopSellsAnAnimalForItsPriceAndNothingWhenShort()
    {
        // A player of a family, online.
        PlayerFromBefore();
        var server = Boot();
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me) && SVTime.HasServerTime, 20000));
        PastTheTutorial();
        server.State.CreateFamily(server.State.Get(Me), "Bears");
        var items = TinyFarmShop();
        Assert.Equal(new[] { "小鸡", "小羊" }, System.Array.ConvertAll(items, i => i.nameLabel.text));
        Currency.SetCount("coin", 150);

        items[0].SendMessage("OnBuyButtonClick");
        Assert.Equal(50, Currency.GetCount("coin"));
        var chick = Assert.Single(TinyFarmManager.tinyFarmAnimals.Values);
        Assert.Equal("小鸡", chick.category.name);
        Assert.NotNull(TinyFarm.Instance.GetTinyFarmAnimalsByObj(chick));

        // The farm opened again shows the chick; the lamb costs keys the player does not have: nothing is taken, no animal comes.
        EngineLoop.Run(3);
        items = TinyFarmShop();
        Assert.NotNull(TinyFarm.Instance.GetTinyFarmAnimalsByObj(chick));
        Currency.SetCount("key", 0);
        items[1].SendMessage("OnBuyButtonClick");
        // (the farm's egg, laid each ten minutes of a run that has animals, may have come meanwhile)
        Assert.DoesNotContain(TinyFarmManager.tinyFarmAnimals.Values, a => a.category.name == "小羊");
        Assert.Equal(50, Currency.GetCount("coin"));
        server.Stop();
    }
}
