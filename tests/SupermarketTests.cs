using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;

// The supermarket's jobs on the program as the start boots it, driven from the HUD's, dialogs' and market's own handlers.
public class SupermarketTests : Scene
{
    // A player who has played through the market's tutorial, at the reputation level given (the one that opens a job).
    void Player(int priseLevel = 1)
    {
        server = Boot();
        PastTheTutorial();
        Reputation(priseLevel);
        PastTheTutorial();
        SVUIManager.Instance.CloseAllDialogs(false);
        Assert.True(EngineLoop.RunUntil(() => !SVUIManager.Instance.AnyOpenDialogs(), 100));
    }

    static void Reputation(int priseLevel)
    {
        int prise = MarketConfManager.instance.GetPriseDataByPriseLevel(priseLevel) - SuperMarketMgr.Instance.mPrise;
        if (prise > 0) SuperMarketMgr.AddPrise(prise);
        EngineLoop.Run(60);   // the level-up show and the HUD's button pause
    }

    static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    static int Count(string currency)
    {
        return InventoryHelper.Currency.GetCount(currency);
    }

    // The saved game as written to the device.
    static string Saved()
    {
        var io = new SVBlobIO(SVGameManager.UserBlobName, true);
        io.ReadContentsFromLocalStorageImmediate(false);
        return io.Contents;
    }

    // The save on the device with a market value (a number or a text) as an older save holds it.
    static void SavedAs(string key, object value)
    {
        var io = new SVBlobIO(SVGameManager.UserBlobName, true);
        io.ReadContentsFromLocalStorageImmediate(false);
        io.Contents = Regex.Replace(io.Contents, "\"" + key + "\":(-?[0-9]+|\"[^\"]*\")", "\"" + key + "\":" + (value is string ? "\"" + value + "\"" : value));
        io.WriteContentsToLocalStorageImmediate();
    }

    // The player's tap on the shelf, then a button of the operation bubble that it shows.
    static void ShelfOperation(MarketShelf shelf, string button)
    {
        SVUIManager.Instance.CloseAllDialogs(false);
        EngineLoop.Run(30);
        shelf.gameObject.SendMessage("OnClick");
        EngineLoop.Run(2);
        MarketShelfOpreration.Instance.SendMessage(button);
        EngineLoop.Run(3);
    }

    // The shelf's own tap, the restock button of its bubble, and the first good in the storehouse picked.
    static MarketGoodConf Restock(MarketShelf shelf)
    {
        ShelfOperation(shelf, "OnRestock");
        var good = MarketRestockPanel.Instance.grid.GetComponentsInChildren<MarketGoodItem>()
            .First(g => StoreHouseManager.StoreHouseStorageList.Exists(s => s.GoodsId == g.cur_conf.id && s.GoodsCount > 0));
        good.SendMessage("OnClick");
        EngineLoop.Run(3);
        return good.cur_conf;
    }

    static MarketShelf FirstShelf()
    {
        return SuperMarket.Instance.shelfList.OrderBy(s => s.shelfId).First();
    }

    [Fact]
    public void BuyerTakesARestockedGoodAndPaysAtTheCashier()
    {
        // A new market (reputation 0) whose shelves stand empty a while: the buyer sent for a good it lacks asks for one
        // of the goods open at its reputation, and buyers still come when a shelf is stocked.
        Player();
        EngineLoop.Run(30 * 30);
        var shelf = FirstShelf();
        int restocks = EverydayWorkManager.instance.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.超市上货);
        var good = Restock(shelf);
        Assert.Equal(MarketShelfState.OnSell, shelf.shelfOffer.state);
        Assert.Equal(restocks + 1, EverydayWorkManager.instance.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.超市上货));
        Assert.True(MainTaskManager.instance.getTaskGoodsShangjia(good.id));
        int onShelf = shelf.cur_GoodsOffer.remainNum, income = SuperMarketMgr.Instance.mTodayIncome, prise = SuperMarketMgr.Instance.mPrise;
        var sold = MarketConfManager.instance.marketMisssionList.Find(m => m.missionType == good.id / 1000);
        int soldBefore = sold.missonCompleteNum;

        // Buyers come in, take it from the shelf, queue at the cashier and pay: the money, then the reputation.
        Assert.True(EngineLoop.RunUntil(() => SuperMarketMgr.Instance.mTodayIncome > income && SuperMarketMgr.Instance.mPrise > prise, 9000));
        Assert.True(shelf.cur_GoodsOffer.remainNum < onShelf);
        Assert.True(SuperMarketMgr.Instance.mTodayIncome >= income + good.sellPrice);
        Assert.True(SuperMarketMgr.Instance.mPrise >= prise + good.rewardPrise);
        Assert.True(sold.missonCompleteNum > soldBefore);
    }

    // A buyer's click bubble, each kind of reward in its turn (the buyers' weights give that kind alone; its icon shows it):
    // the player's tap on it gives coins, reputation, energy, a key, a video's keys, the gift of all three, or the welfare
    // dialog on a gift not yet bought.
    [Fact]
    public void BuyersBubbleTappedGivesItsReward()
    {
        Player();
        Restock(FirstShelf());
        GMGSDK.SimulateAd = true;
        GlobalConfigSingleton.config.npcBubbleShowRate = 100;
        var market = SuperMarketMgr.Instance;
        foreach (var (kind, icon) in new[] { (0, "icon_coin"), (1, "icon_prise"), (2, "icon_energy"), (3, "icon_key"), (4, "expand"), (5, "gift"), (6, "welfare") })
        {
            foreach (var b in SuperMarket.Instance.buyersPool.Append(SuperMarket.Instance.buyer.GetComponent<MarketNpcBuyer>()))
                b.itemDooberRate = Enumerable.Range(0, 7).Select(i => i == kind ? 1 : 0).ToArray();
            MarketNpcBuyer buyer = null;
            // (the player closes what pops up meanwhile)
            Assert.True(EngineLoop.RunUntil(() =>
            {
                SVUIManager.Instance.CloseAllDialogs(false);
                return (buyer = SuperMarket.Instance.buyersPool.Find(b => b.ClickBubble.activeInHierarchy && b.ClickBubbldIcon.spriteName == icon)) != null;
            }, 12000));
            int coin = Count("coin"), key = Count("key"), prise = market.mPrise, energy = market.mEnergy, energyGain = SuperMarket.CanAddEnergy() ? buyer.countDoober[2] : 0;
            buyer.ClickBubble.SendMessage("OnClick");
            Assert.False(buyer.ClickBubble.activeSelf);
            Assert.Equal(coin + (kind == 0 || kind == 5 ? buyer.countDoober[0] : 0), Count("coin"));
            Assert.Equal(prise + (kind == 1 || kind == 5 ? buyer.countDoober[1] : 0), market.mPrise);
            Assert.Equal(energy + (kind == 2 || kind == 5 ? energyGain : 0), market.mEnergy);
            Assert.Equal(key + (kind == 3 ? buyer.countDoober[3] : 0), Count("key"));
            if (kind == 4) Assert.True(EngineLoop.RunUntil(() => Count("key") == key + GameCenter.Instance.video_reward_key, 300));
            if (kind == 6) Assert.Contains(WelfareDialog.instance.defaultTab, new[] { EnumTabType.GrowUp, EnumTabType.FreshMan });
        }
    }

    // The player quits with goods on a shelf and comes back two hours later: the goods sold meanwhile are paid at the start.
    [Fact]
    public void GoodsSoldWhileThePlayerWasAwayArePaidAtTheNextStart()
    {
        Player(2);
        var good = Restock(FirstShelf());
        int onShelf = FirstShelf().cur_GoodsOffer.remainNum, income = SuperMarketMgr.Instance.mTodayIncome;
        MarketOfflineManager.Instance.SendMessage("OnApplicationQuit");
        SavedAs("offLineTime", SVTime.CurrentUnix() - 7200);
        Restart();

        Assert.True(EngineLoop.RunUntil(() => MarketOfflineRewards.instance != null, 100));
        int coins = int.Parse(MarketOfflineRewards.instance.label_coins.text);
        Assert.True(coins >= good.sellPrice && coins <= onShelf * good.sellPrice);
        Assert.True(FirstShelf().shelfOffer.cur_goodId == -1 || FirstShelf().cur_GoodsOffer.remainNum < onShelf);
        Assert.True(SuperMarketMgr.Instance.mTodayIncome >= income + coins);
    }

    [Fact]
    public void ShelfUpgradeSpedUpWithKeysRaisesTheLevelAndIsSaved()
    {
        Player();
        var shelf = FirstShelf();
        int restockNum = shelf.shelfConf.restockNum, cost = int.Parse(shelf.shelfConf.upgradeCostItem.Split('|')[1]);
        InventoryHelper.Currency.Add("coin", cost - 1 - Count("coin"), "test");
        ShelfOperation(shelf, "OnUpgrade");
        // Short of coins: the dialog's OK takes nothing.
        MarketUpgradepanel.Instance.SendMessage("OnConfirm");
        EngineLoop.Run(3);
        Assert.Equal(cost - 1, Count("coin"));
        Assert.Equal(MarketShelfState.NONE, shelf.shelfOffer.state);

        InventoryHelper.Currency.Add("coin", 1, "test");
        ShelfOperation(shelf, "OnUpgrade");
        MarketUpgradepanel.Instance.SendMessage("OnConfirm");
        EngineLoop.Run(3);
        Assert.Equal(0, Count("coin"));
        Assert.Equal(MarketShelfState.Upgrade, shelf.shelfOffer.state);

        // The upgrade's progress window offers to finish it for keys.
        InventoryHelper.Currency.Add("key", shelf.shelfConf.upgradeSpeedCost, "test");
        var speed = UnityEngine.Object.FindObjectsOfType<MarketSpeedUpgrade>().Single(s => s.shelf == shelf);
        speed.SendMessage("OnConfirmClick");
        Find<SVGenericMultifunctionDialog>()?.PressButton(1);
        Assert.True(EngineLoop.RunUntil(() => shelf.shelfOffer.level == MarketShelfLevel.LEVEL2, 300));
        Assert.Equal(MarketShelfState.NONE, shelf.shelfOffer.state);
        Assert.True(shelf.shelfConf.restockNum > restockNum);
        Assert.Matches("\"id\":" + shelf.shelfId + ",[^}]*\"level\":2", Saved());
    }

    [Fact]
    public void SkillLevelUpPaysItsCostRaisesTheRateAndCountsForTheDailyWork()
    {
        Player(5);   // the level that opens the skills
        var skills = MarketSkillManager.Instance;
        var skill = skills.GetMarketSkill((int)SkillEffectType.JinhuoShijian);
        var cost = skills.GetMarketSkillAdditionList(skill.id, 0)[0].costItems[0];
        Tap("OnSkill");
        var item = MarketSkillPanel.Instance.SkillItemContainer.GetComponentsInChildren<MarketSkillItem>()[skills.MarketSkillList.IndexOf(skill)];
        Assert.Equal(0, skills.GetRate(SkillEffectType.JinhuoShijian));

        InventoryHelper.Currency.Add(cost.key, cost.amount - 1 - Count(cost.key), "test");
        item.SendMessage("OnLevelUp");
        Assert.Equal(0, skill.level);
        Assert.Equal(cost.amount - 1, Count(cost.key));

        InventoryHelper.Currency.Add(cost.key, 1, "test");
        item.SendMessage("OnLevelUp");
        Assert.Equal(1, skill.level);
        Assert.Equal(0, Count(cost.key));
        Assert.Equal(skills.GetMarketSkillAddition(SkillEffectType.JinhuoShijian, 1).rate, skills.GetRate(SkillEffectType.JinhuoShijian));
        Assert.Equal(1, EverydayWorkManager.instance.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.技能升级));
    }

    [Fact]
    public void EverydayWorkRewardPaysOnceItsPointsAreReached()
    {
        Player();
        var work = EverydayWorkManager.instance;
        Tap("OnEverydayWork");
        var cells = UnityEngine.Object.FindObjectsOfType<EverydayWorkRweardUIItem>().OrderBy(c => c.rewardId).ToArray();
        Assert.Equal(EverydayWorkConfigManager.instance.workReward.Keys.OrderBy(id => id), cells.Select(c => c.rewardId));
        var reward = EverydayWorkConfigManager.instance.workReward[cells[0].rewardId];
        int held = Count(reward.rewardItem);

        // Claimed too early: nothing paid, still to be claimed.
        Assert.True(work.getPoint() < reward.needPoint);
        cells[0].OnClickedGetReward();
        Assert.Equal(held, Count(reward.rewardItem));
        Assert.False(work.isWorkRewardGet(reward.id));

        // The day's restocks count up to their limit, each for its points.
        var restock = EverydayWorkConfigManager.instance.workConfig[(int)EverydayWorkManager.EverydayWorkType.超市上货];
        for (int i = 0; i <= restock.times; i++)
            work.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.超市上货);
        Assert.Equal(restock.times, work.getTaskDoneTimes(restock.id));
        Assert.True(reward.needPoint <= work.getPoint());
        Assert.True(cells[0].tweenAni.enabled);

        cells[0].OnClickedGetReward();
        cells[0].OnClickedGetReward();
        Assert.Equal(held + reward.rewardCount, Count(reward.rewardItem));
        Assert.True(work.isWorkRewardGet(reward.id));
        Assert.True(cells[0].AlreadyGetTip.activeSelf);
    }

    [Fact]
    public void MissionsDialogPaysTheMainTaskTheDailyMissionAndTheAchievement()
    {
        Player();
        var conf = MarketConfManager.instance;
        // The main task of the first kind reached, a daily mission done, an achievement's first star reached.
        var first = conf.GetMainMission(1, 0);
        MainTaskManager.instance.SetTaskLevelBykind(1, first.targetNum);
        RandomMissionManager.instance.InitDailyMissionsList();
        var daily = RandomMissionManager.instance.dailyMissionDatas[0];
        daily.completeNum = daily.targetNum;
        var rubbish = conf.marketMisssionList.Find(m => m.missionType == 0);
        MarketMissionManager.instance.OnMissionProcessChanged(0, rubbish.misstionNum[0]);
        Assert.True(rubbish.AbleEarn);
        Tap("OpenMissionDialog");

        var holdings = InventoryHelper.Currency.Items.ToDictionary(i => i.Key, i => i.Value);
        var expected = new Dictionary<string, int>(holdings);
        Action<string, int> add = (name, num) => expected[name] = expected.GetValueOrDefault(name) + num;
        var task = Find<MainTaskItem>();
        Assert.True(task.btnCollect.activeSelf);
        task.onClickCollect();
        foreach (var r in first.maintaskReward) add(r.name, r.num);
        Assert.True(MainTaskManager.instance.GetMainMissionsEarn(1, first.Taskid));
        Assert.Equal(first.Taskid + 1, MainTaskManager.instance.GetCurMainMissionIdByKind(1));

        var dailyItem = UnityEngine.Object.FindObjectsOfType<DailyRandomMissin>().Single(d => d.btnCollect.activeSelf);
        dailyItem.OnclickCollect();
        foreach (var r in conf.dailyRandomMissionRewards.Find(r => r.kind == daily.missionType && r.grade == daily.rewardgrade).taskReward) add(r.name, r.num);
        Assert.DoesNotContain(daily, RandomMissionManager.instance.dailyMissionDatas);
        Assert.Equal(RandomMissionManager.DailyCount, RandomMissionManager.instance.dailyMissionDatas.Count);

        // The ready achievement is listed first; collecting it pays its first star's reward and raises its star.
        MarketAchievementMissionsPanel.Instance.Grid.GetComponentsInChildren<missionItem>()[0].OnclickCollect();
        add(rubbish.missionReward[0].name, rubbish.missionReward[0].num);
        Assert.Equal(1, rubbish.level);
        Assert.False(rubbish.AbleEarn);
        Assert.Equal(expected.Where(e => e.Value != 0).OrderBy(e => e.Key), InventoryHelper.Currency.Items.Where(e => e.Value != 0).OrderBy(e => e.Key));
        Assert.Equal(0, MarketMissionManager.instance.MainMissionAbleEarns() + MarketMissionManager.instance.DailyMissionAbleEarns() + MarketMissionManager.instance.AchievementMissionAbleEarns());
    }

    [Fact]
    public void RobotBoughtBeforeRestocksAnEmptyShelfFromTheStorehouse()
    {
        Player();
        SuperMarketMgr.Instance.shelfDatas.ForEach(s => Assert.Equal(-1, s.cur_goodId));
        // A save from a player who has hired the robot for a day.
        SVGameManager.Instance.SaveUserBlob(true, false);
        SavedAs("robotEndTime", SVTime.CurrentUnix() + 24 * 3600);
        Restart();
        Assert.True(SuperMarketMgr.Instance.RobotAlreadyBuy);
        var shelf = FirstShelf();
        var stored = StoreHouseManager.StoreHouseStorageList.ToDictionary(g => g.GoodsId, g => g.GoodsCount);
        Assert.True(EngineLoop.RunUntil(() => shelf.shelfOffer.state == MarketShelfState.OnSell, 3000));
        int good = shelf.shelfOffer.cur_goodId, onShelf = shelf.cur_GoodsOffer.remainNum;
        Assert.Equal(Math.Min(shelf.shelfConf.restockNum, stored[good]), onShelf);
        Assert.Equal(stored[good] - onShelf, StoreHouseManager.StoreHouseStorageList.Where(g => g.GoodsId == good).Sum(g => g.GoodsCount));
    }

    [Fact]
    public void StarNpcUnlocksOnceReputationAndPriceAreMet()
    {
        Player(3);   // the level that opens the star panel
        var star = MarketConfManager.instance.marketStarNpcs.Values.OrderByDescending(s => s.unlockNeedPriseLevel).First();
        var price = star.unlockNeedItemValue;
        Tap("OnStarNpcClick");
        var cell = UnityEngine.Object.FindObjectsOfType<MarketStarNpcPanelCell>().Single(c => c.starConfig == star);

        // Not famous enough yet, though the price is there.
        InventoryHelper.Currency.Add(price.itemID, price.count - Count(price.itemID), "test");
        cell.OnClickUnlock();
        Assert.False(MarketStarNpcManager.instance.isNpcUnlocked(star.id));
        Assert.Equal(price.count, Count(price.itemID));

        Reputation(star.unlockNeedPriseLevel);
        cell.OnClickUnlock();
        Assert.True(MarketStarNpcManager.instance.isNpcUnlocked(star.id));
        Assert.Equal(0, Count(price.itemID));
        Assert.True(cell.UpgradeBlock.activeSelf);
    }

    // At the third reputation level the star tutorial leads the player by its taps to the star panel and signs the free
    // first star, who comes in its car, buys its goods from the shelf that holds the most of them, pays and leaves; the star
    // task list waits its cooldown. The tutorial is done for good: later starts make the next task list and bring the star
    // again, who finds every shelf empty and leaves without buying, and the market's energy drops.
    [Fact]
    public void StarTutorialBringsTheFirstStarWhoBuysAndPaysAndStarsComeAgainLater()
    {
        Player();
        var shelf = FirstShelf();
        var star = MarketConfManager.instance.marketStarNpcs[1];
        Assert.Equal(star.preferecesItem, Restock(shelf).id);
        Reputation(3);
        int coins = Count("coin"), onShelf = shelf.cur_GoodsOffer.remainNum;
        PastTheTutorial();
        Assert.True(MarketStarNpcManager.instance.isNpcUnlocked(star.id));
        Func<MarketStarNpcTaskItem> task = () => MarketStarNpcManager.instance.taskList.taskList.FirstOrDefault();
        Assert.True(Pump(() => MarketStarNpcManager.coolDown2Time != 0));
        Assert.Equal(StarNpcTaskState.DoneSuccess, task().TaskState);
        int sold = onShelf - (shelf.cur_GoodsOffer?.remainNum ?? 0);
        Assert.True(sold > 0 && Count("coin") >= coins + sold * MarketConfManager.instance.GetGoodDataById(star.preferecesItem).sellPrice + star.addCoinValue);
        Assert.InRange(MarketStarNpcManager.coolDown2Time - SVTime.ServerTimeUnix(), GlobalConfigSingleton.config.npcTaskListDelay - 5, GlobalConfigSingleton.config.npcTaskListDelay);

        // Back after the cooldown: no tutorial, the next task list. Back when its star is due, with the market's energy
        // below full and every shelf empty.
        SVGameManager.Instance.SaveUserBlob(true, false);
        SavedAs("taskListCreateionT", SVTime.ServerTimeUnix() - 1);
        Restart();
        Assert.True(EngineLoop.RunUntil(() => MarketStarNpcManager.instance.taskList.index == 1, 100));
        Assert.False(FTUEManager.IsFTUEActive());
        SVGameManager.Instance.SaveUserBlob(true, false);
        SavedAs("leftSecFromLastTime", DateTime.Now.AddSeconds(-1).ToString());
        SavedAs("energy", 3);
        Restart();
        SuperMarket.Instance.shelfList.ForEach(s => Assert.Null(s.cur_GoodsOffer));
        Assert.True(Pump(() => task().TaskState == StarNpcTaskState.DoneFail && MarketStarNpcBuyer.instance == null));
        Assert.Equal(3 - star.decEnergyCount, SuperMarketMgr.Instance.mEnergy);
    }

    [Fact]
    public void ShopAndHouseUpgradesPayTheirCostRaiseTheLevelAndSave()
    {
        Player(7);   // the level that opens the shops and the house
        Tap("OnJz");
        var shopItem = MarketJzUpGradePanel.Instance.Grid.GetComponentsInChildren<MarketShopUpGradeItem>()[0];
        var shop = SuperMarketMgr.Instance.shopDatas.Single(s => s.id == MarketShopsManager.Instance.MarketShops[0].ShopID);
        var cost = shop.CurShopConf.upgradeConsume;
        InventoryHelper.Currency.Add(cost.key, cost.amount - 1 - Count(cost.key), "test");
        shopItem.SendMessage("OnUpGrade");
        Assert.Equal((0, cost.amount - 1), (shop.curLevel, Count(cost.key)));
        InventoryHelper.Currency.Add(cost.key, 1, "test");
        shopItem.SendMessage("OnUpGrade");
        Assert.Equal((1, 0), (shop.curLevel, Count(cost.key)));
        Assert.Matches("\"id\":" + shop.id + ",\"category\":" + shop.category + ",\"curLevel\":1", Saved());

        MarketJzUpGradePanel.Instance.HouseTab.SendMessage("OnClick");
        EngineLoop.Run(3);
        var houseItem = MarketJzUpGradePanel.Instance.Grid.GetComponentsInChildren<MarketHouseUpGradeItem>().Single();
        var house = MarketHousesManager.Instance.MarketHouses[0].HouseData;
        cost = house.CurHouseConf.upGradeCost;
        InventoryHelper.Currency.Add(cost.key, cost.amount - 1 - Count(cost.key), "test");
        houseItem.SendMessage("OnUnlock");
        Assert.Equal((0, cost.amount - 1), (house.level, Count(cost.key)));
        InventoryHelper.Currency.Add(cost.key, 1, "test");
        houseItem.SendMessage("OnUnlock");
        Assert.Equal((1, 0), (house.level, Count(cost.key)));
        Assert.Contains("\"id\":" + house.id + ",\"level\":1,\"produceStartTime\"", Saved());
    }

    [Fact]
    public void GoodsUpgradeDeductsItsCostOnlyWhenAffordable()
    {
        Player(7);   // the level that opens the goods upgrades
        Tap("OnFactory");
        var details = MarketGoodsUpGradePanel.Instance.Grid.GetComponentsInChildren<MarketGoodsUpGradeDetails>()[0];
        var goods = MarketConfManager.instance.markeGoods.First(g => g.kind == (int)MarketGoodsKind.Juice);
        int level = goods.level;
        Assert.Equal(goods.upgradeCost.amount.ToString(), details.lblCost.text);

        InventoryHelper.Currency.Add(goods.upgradeCost.key, goods.upgradeCost.amount - 1 - Count(goods.upgradeCost.key), "test");
        details.SendMessage("OnUpGrade");
        Assert.Equal(level, goods.level);
        Assert.Equal(goods.upgradeCost.amount - 1, Count(goods.upgradeCost.key));

        InventoryHelper.Currency.Add(goods.upgradeCost.key, 1, "test");
        details.SendMessage("OnUpGrade");
        Assert.Equal(level + 1, goods.level);
        Assert.Equal(0, Count(goods.upgradeCost.key));
    }

    [Fact]
    public void DecorationPickedInThePanelIsPaidAndPlacedInTheNextFreeSpot()
    {
        Player(6);   // the level that opens the decoration
        var wood = MarketConfManager.instance.marketDecorates.Find(d => d.kind == (int)DecorateType.Floor && d.cost.key == "coin");
        int spot = MarketConfManager.instance.GetContainerIdByMarketLevel((int)SuperMarketMgr.Instance.mMarketLevel, wood.kind)[0];
        InventoryHelper.Currency.Add("coin", wood.cost.amount - Count("coin"), "test");
        Tap("OpenDecorateDialog");
        MarketDecoratePanel.Instance.FloorTab.SendMessage("OnClick");
        EngineLoop.Run(3);
        var cards = MarketDecoratePanel.Instance.itemContainer.GetComponentsInChildren<MarketDecorateItem>();
        cards[MarketConfManager.instance.GetDecorations(DecorateType.Floor).IndexOf(wood)].SendMessage("OnCheck");
        EngineLoop.Run(3);

        // The editor's button places it: paid, in the first free spot, and saved.
        MarketDecorateEditorTools.instance.SendMessage("OnSetting");
        EngineLoop.Run(3);
        Assert.Equal(0, Count("coin"));
        Assert.Equal(wood.id, MarketDecorationSetting.Instance.arrFloorContainer[spot].GetComponentInChildren<DecorateItem>().decorateConf.id);
        Assert.Contains("\"DecorateId\":" + wood.id, Saved());

        // Nothing left to pay with: the next spot stays empty.
        MarketDecorateEditorTools.instance.SendMessage("OnSetting");
        Assert.Single(SuperMarketMgr.Instance.decorateLoadDatas, d => d.DecorateId == wood.id);
    }

    // The decoration panel's shelf tab, the skin's style and the skin's card: the shelves of its kind show their change button.
    static void PickShelfSkin(MarketShelveDecorateConf skin)
    {
        SVUIManager.Instance.CloseAllDialogs(false);
        EngineLoop.Run(30);
        Tap("OpenDecorateDialog");
        MarketDecoratePanel.Instance.ShelveTab.SendMessage("OnClick");
        EngineLoop.Run(3);
        MarketDecoratePanel.Instance.itemContainer.transform.Find(skin.type).SendMessage("OnClick");
        EngineLoop.Run(3);
        MarketDecoratePanel.Instance.PopItemContainer.GetComponentsInChildren<MarketShelfDecorateItem>()[MarketConfManager.instance.GetShelfDecorations(skin.type).IndexOf(skin)].SendMessage("OnClick");
        EngineLoop.Run(3);
    }

    // A shelf's skin paid with exactly its price: the shelf's change button takes the coins and puts the skin on.
    [Fact]
    public void ShelfSkinPaidWithExactlyItsPriceIsPutOn()
    {
        Player(6);   // the level that opens the decoration
        var wood = MarketConfManager.instance.marketshelveDecorates.Find(d => d.cost.key == "coin");
        var shelf = SuperMarket.Instance.shelfList.First(s => (int)s.Kind == wood.kind);
        InventoryHelper.Currency.Add("coin", wood.cost.amount - Count("coin"), "test");
        PickShelfSkin(wood);
        Assert.True(shelf.change.activeInHierarchy);
        shelf.change.SendMessage("OnClick");
        EngineLoop.Run(3);
        Assert.Equal(0, Count("coin"));
        Assert.Equal(wood.id, shelf.shelfOffer.type);
    }

    // A shelf in one skin (put on before the last start), another skin picked that the player can't pay for: nothing
    // changes, and the skin the shelf wears is not handed back to the player's stock as if it had been taken off.
    [Fact]
    public void ShelfSkinNotPaidForLeavesTheShelfAndTheSkinsOwnedAsTheyWere()
    {
        Player(6);
        var wood = MarketConfManager.instance.marketshelveDecorates.Find(d => d.cost.key == "coin");
        var shelf = SuperMarket.Instance.shelfList.First(s => (int)s.Kind == wood.kind);
        InventoryHelper.Currency.Add("coin", wood.cost.amount + 1 - Count("coin"), "test");
        PickShelfSkin(wood);
        shelf.change.SendMessage("OnClick");
        EngineLoop.Run(120);
        Assert.Equal(wood.id, shelf.shelfOffer.type);
        SVGameManager.Instance.SaveUserBlob(true, false);
        Restart();

        shelf = SuperMarket.Instance.shelfList.Single(s => s.shelfId == shelf.shelfId);
        var candy = MarketConfManager.instance.marketshelveDecorates.Find(d => d.kind == wood.kind && d.cost.key == "key");
        InventoryHelper.Currency.Add("key", candy.cost.amount - 1 - Count("key"), "test");
        PickShelfSkin(candy);
        Assert.True(shelf.change.activeInHierarchy);
        shelf.change.SendMessage("OnClick");
        EngineLoop.Run(3);
        Assert.Equal(wood.id, shelf.shelfOffer.type);
        Assert.Equal(candy.cost.amount - 1, Count("key"));
        Assert.Equal(0, SuperMarketMgr.Instance.GetShelfDecorateNumData(wood.id).num);
    }

    [Fact]
    public void StockOrderedInTheStorehouseIsPaidSavedAndLandsInStorage()
    {
        Player(2);
        var cola = MarketConfManager.instance.GetGoodDataById(1001);
        int stocked = StoreHouseManager.StoreHouseStorageList.Where(g => g.GoodsId == cola.id).Sum(g => g.GoodsCount), cost = StoreHouseManager.StockCount * cola.restockPrice;
        InventoryHelper.Currency.Add("coin", cost - Count("coin"), "test");
        Tap("OnStoreHouse");
        EngineLoop.Run(3);
        var card = StoreHousePanel.instance.StoreHouseMenuCreator.itemList.Single(c => c.cur_conf == cola);
        Assert.Equal("Cola", card.desc.text);
        card.SendMessage("OnClick");
        EngineLoop.Run(3);
        Find<StockConfirmDialog>().SendMessage("OnConfirm");
        EngineLoop.Run(3);
        Assert.Equal(0, Count("coin"));
        Assert.Matches("\"StockItemList\":\\[\\{\"GoodsId\":" + cola.id, Saved());

        // The player comes back after the order's time: it has landed in the storehouse.
        SavedAs("StockEndDateTime", SVTime.CurrentUnix() - 1);
        Restart();
        Assert.True(EngineLoop.RunUntil(() => StoreHouseManager.StoreHouseStockList.Count == 0, 100));
        Assert.Equal(stocked + StoreHouseManager.StockCount, StoreHouseManager.StoreHouseStorageList.Where(g => g.GoodsId == cola.id).Sum(g => g.GoodsCount));
        Assert.True(EngineLoop.RunUntil(() => Saved().Contains("\"StockItemList\":[]"), 300));
    }

    // A storehouse full to its 100 goods: ordering stock opens the expansion, whose button pays the next level's price
    // (800 coins) only when the player has it, and the storehouse then holds 150, kept in the save.
    [Fact]
    public void FullStorehouseExpandsForTheNextLevelsPrice()
    {
        Player(2);
        SVGameManager.Instance.SaveUserBlob(true, false);
        SavedAs("GoodsCount", 25);
        Restart();
        Assert.Equal(100, StoreHouseManager.TotalItemCount);
        InventoryHelper.Currency.Add("coin", 799 - Count("coin"), "test");
        Tap("OnStoreHouse");
        StoreHousePanel.instance.StoreHouseMenuCreator.itemList.Single(c => c.cur_conf.id == 1001).SendMessage("OnClick");
        EngineLoop.Run(3);
        var expand = Find<StoreHouseExpandPanel>();
        Assert.Equal(("100", "150", "800"), (expand.anountText.text, expand.nextAmountText.text, expand.unlockItemCount.text));

        expand.SendMessage("OnClickExpand");
        Assert.Equal(100, StoreHouseManager.GetStorageCountForLevel(-1));
        Assert.Equal(799, Count("coin"));
        InventoryHelper.Currency.Add("coin", 1, "test");
        expand.SendMessage("OnClickExpand");
        Assert.Equal(0, Count("coin"));
        Assert.Equal(150, StoreHouseManager.GetStorageCountForLevel(-1));
        Assert.Contains("\"storageLevel\":1", Saved());
    }

    [Fact]
    public void DiscountGiftsButtonOpensItsDialogWhichCloses()
    {
        Player();
        Tap("OnGiftTeHuiClick");
        var dialog = Find<MarketDiscountGiftsDialog>();
        Assert.True(dialog != null && SVUIManager.Instance.AnyOpenDialogs());
        dialog.SendMessage("OnClose");
        Assert.True(EngineLoop.RunUntil(() => Find<MarketDiscountGiftsDialog>() == null && !SVUIManager.Instance.AnyOpenDialogs(), 100));
    }

    [Fact]
    public void MarketUpgradeOpensTheNextMarketLevel()
    {
        Player(4);   // the level that opens the market upgrade
        var need = MarketConfManager.instance.GetMarketLevelConf(MarketLevel.Market_LV_2).upgradeItems;
        InventoryHelper.Currency.Add(need.key, need.amount - Count(need.key), "test");
        Tap("OnBuid");
        Find<UpgradeMarket>().SendMessage("OnUpgrade");
        Assert.True(EngineLoop.RunUntil(() => SuperMarket.Instance.marketLevel == MarketLevel.Market_LV_2, 300));
        Assert.Equal(0, Count(need.key));
        Assert.Equal(MarketLevel.Market_LV_2, SuperMarketMgr.Instance.mMarketLevel);
        Assert.Contains("\"marketLevel\":2", Saved());
    }

    // A player from before the socket flag, online at boot; the server's state changes, as their parks and cars are kept there.
    void OnlinePlayer(int priseLevel)
    {
        PlayerFromBefore();
        server = Boot();
        PastTheTutorial();
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me), 20000));
        Reputation(priseLevel);
    }

    [Fact]
    public void ParkUpgradePaysAndTheServerRaisesItsLevel()
    {
        OnlinePlayer(MarketConst.ParkUnlockLevel);
        server.State.Find(Me).Parks[0].Unlocked = true;
        MarketNotifications.RaiseVisitMarketPark(false);   // the market view asks for the player's parks
        Assert.True(Pump(() => Find<MarketParkControl>()?.ParkId == 1, 20000));
        var park = ParkSystemManager.Instance.GetParkById(1);
        var cost = MarketConfManager.instance.GetParkConf(park.id, park.level).upgradeCurrency;
        InventoryHelper.Currency.Add(cost.key, cost.amount - Count(cost.key), "test");
        var control = UnityEngine.Object.FindObjectsOfType<MarketParkControl>().Single(p => p.ParkId == 1);
        control.Idle.SendMessage("OnClick");
        EngineLoop.Run(3);

        Find<MarketParkUpGradePanel>().btnUpGrade.SendMessage("OnClick");
        Assert.True(Pump(() => park.level == 2, 20000));
        Assert.Equal(0, Count(cost.key));
        Assert.Equal(2, server.State.Find(Me).Parks[0].Level);

        // Past level 2: the dialog, still open, takes the next level's price and shows level 3, as the park does.
        cost = MarketConfManager.instance.GetParkConf(1, 2).upgradeCurrency;
        InventoryHelper.Currency.Add(cost.key, cost.amount, "test");
        Find<MarketParkUpGradePanel>().btnUpGrade.SendMessage("OnClick");
        Assert.True(Pump(() => park.level == 3, 20000));
        Assert.Equal(0, Count(cost.key));
        Assert.Equal(3, server.State.Find(Me).Parks[0].Level);
        string shown = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkLevel"), 3);
        Assert.Equal(shown, Find<MarketParkUpGradePanel>().lblLevel.text);
        Assert.Equal(shown, control.lblLevel.text);
    }

    // On a phone whose culture writes decimals with a comma (German), the park's upgrade dialog shows the data's earnings:
    // the next level's 1.2 as 120 %, not 1200 %.
    [Fact]
    public void ParkEarningsAreTheDatasOnAPhoneThatWritesDecimalsWithAComma()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            OnlinePlayer(MarketConst.ParkUnlockLevel);
            server.State.Find(Me).Parks[0].Unlocked = true;
            MarketNotifications.RaiseVisitMarketPark(false);
            Assert.True(Pump(() => Find<MarketParkControl>()?.ParkId == 1, 20000));
            UnityEngine.Object.FindObjectsOfType<MarketParkControl>().Single(p => p.ParkId == 1).Idle.SendMessage("OnClick");
            EngineLoop.Run(3);
            Assert.Equal("120%", Find<MarketParkUpGradePanel>().NextMsg.lblEarn.text);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void CarBoughtInTheStoreIsPaidAndKeptByTheServer()
    {
        OnlinePlayer(8);   // the level that opens the cars
        Tap("OpenCarDialog");
        var item = UnityEngine.Object.FindObjectsOfType<MarketCarItem>()[0];
        var car = MarketConfManager.instance.marketCarsStore[0];
        InventoryHelper.Currency.Add(car.upgradeCurrency.key, car.upgradeCurrency.amount - Count(car.upgradeCurrency.key), "test");
        Assert.True(Pump(() => ParkSystemManager.Instance.CarCountLimit > 0, 20000));   // the car places the server gives

        item.SendMessage("OnBuyCar");
        Find<SVGenericMultifunctionDialog>().PressButton(1);
        Assert.True(Pump(() => server.State.Find(Me).Cars.Count == 1 && Count(car.upgradeCurrency.key) == 0, 20000));
        Assert.Equal(car.id, server.State.Find(Me).Cars[0].Id);
    }

    [Fact]
    public void CurrencyAddAndDeductChangeTheBalanceShownOnTheHud()
    {
        Player();
        var changes = new List<string>();
        SVEngineNotifications.InventoryCurrencyChangedHandler h = (reason, cur, delta) => changes.Add(cur + delta);
        SVEngineNotifications.InventoryCurrencyChangedEvent += h;
        try
        {
            int coins = Count("coin");
            InventoryHelper.Currency.Add("coin", 500, "test");
            var cost = new Dictionary<string, int> { { "coin", coins + 200 } };
            Assert.True(InventoryHelper.DeductRequirements(cost, InventoryHelper.Currency, "test"));
            Assert.Equal(300, Count("coin"));
            Assert.Equal(new[] { "coin500", "coin-" + (coins + 200) }, changes);
            EngineLoop.Run(60);
            Assert.Equal("300", SVUIManager.Instance.CurrentHud.GetHudDisplayForResourceName("coin").AmountLabel.text);

            // More than held (and no premium currency to make it up): fails and takes nothing.
            var tooMuch = new Dictionary<string, int> { { "coin", 400 } };
            Assert.Equal(100, InventoryHelper.GetRemainingItems(tooMuch, InventoryHelper.Currency)["coin"]);
            Assert.False(InventoryHelper.DeductRequirements(tooMuch, InventoryHelper.Currency, "test"));
            Assert.Equal(300, Count("coin"));
            Assert.Equal(2, changes.Count);
        }
        finally
        {
            SVEngineNotifications.InventoryCurrencyChangedEvent -= h;
        }
    }
}
