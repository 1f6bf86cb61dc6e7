using System;
using System.Collections.Generic;
using UnityEngine;

public class SupermarketTests : Scene
{
    // The managers' prefab part that the market needs: its config (the shipped data files) and the language table.
    static MarketConfManager Conf()
    {
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        Spawn<GameProtoDatabase>();
        var go = Managers(typeof(LanguageConfManager), typeof(MarketConfManager));
        EngineLoop.Step();
        return go.GetComponent<MarketConfManager>();
    }

    // The market scene's managers over a fresh market state (the market's data singleton outlives a test).
    static MarketConfManager Market()
    {
        var conf = Conf();
        var mgr = SuperMarketMgr.Instance;
        mgr.shelfDatas.Clear();
        mgr.shelfGoodsDatas.Clear();
        mgr.soldUnitDatas.Clear();
        mgr.decorateLoadDatas.Clear();
        mgr.decorateNumDatas.Clear();
        Spawn<SVUIManager>();
        Spawn<MusicManager>();
        new GameObject("Camera").AddComponent<Camera>();
        var config = (GameObject)Resources.Load("GlobalConfig");
        if (config.GetComponent<GlobalConfigSingleton>() == null) Placeholders.Fill(config.AddComponent<GlobalConfigSingleton>());
        Make<MarketDataManager>();
        mgr.mPrise = 0;
        Make<MarketSkillManager>(m =>
        {
            m.Asset_MarketSkill = Resources.Load<TextAsset>("MarketSkillManager/Asset_MarketSkill");
            m.Asset_MarketSkillAddition = Resources.Load<TextAsset>("MarketSkillManager/Asset_MarketSkillAddition");
        });
        Make<EverydayWorkConfigManager>();
        Make<EverydayWorkManager>();
        Make<MarketOfflineManager>();
        Make<MainTaskManager>();
        // The open market (its shelves and buyers come with the scene; none here).
        var market = new GameObject("Market_LV_1");
        market.SetActive(false);
        SuperMarket.Instance = market.AddComponent<SuperMarket>();
        EngineLoop.Step();
        // The loading screen loads the (new) player, after which changes are saved.
        SVGameManager.Instance.StartGame();
        EngineLoop.RunUntil(() => SVGameManager.Instance.IsLoaded, 20);
        return conf;
    }

    // The saved game as written to the device.
    static string Saved()
    {
        var io = new SVBlobIO(SVGameManager.UserBlobName, true);
        io.ReadContentsFromLocalStorageImmediate(false);
        return io.Contents;
    }

    // A prefab: an inactive template holding the given script, its fields filled.
    static GameObject Prefab<T>(bool dialog = true) where T : Component
    {
        var holder = new GameObject("[Prefab]");
        holder.SetActive(false);
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(holder.transform, false);
        if (dialog) go.AddComponent<SVDialog>();
        Placeholders.Fill(go.AddComponent<T>());
        return go;
    }

    // The market's reward dialog, as the scene's rewards manager holds it.
    static void Rewards()
    {
        Make<MarketRewardsManager>(r => r.EarnRewardsDialog = Prefab<EarnRewards>().GetComponent<SVDialog>());
    }

    [Fact]
    public void AchievementMissionCountsUpAndItsStarPaysTheReward()
    {
        var conf = Market();
        Rewards();
        var rubbish = conf.marketMisssionList.Find(m => m.missionType == 0);
        var panel = Make<MarketAchievementMissionsPanel>(p =>
        {
            p.MissionItemPrefab = Prefab<missionItem>();
            p.MissionItemPrefab.GetComponent<missionItem>().AchieveRewardPrefab = Prefab<maintaskRewardItem>();
        });
        MarketMissionManager.instance.OnMissionProcessChanged(0, rubbish.misstionNum[0] - 1);
        Assert.False(rubbish.AbleEarn);
        MarketMissionManager.instance.OnMissionProcessChanged(0, 1);
        Assert.True(rubbish.AbleEarn);
        Assert.Equal(1, MarketMissionManager.instance.AchievementMissionAbleEarns());
        EngineLoop.Step();

        // The ready mission is listed first; collecting it pays the first star's reward and raises its star.
        var item = panel.Grid.GetComponentsInChildren<missionItem>()[0];
        item.OnclickCollect();
        var reward = rubbish.missionReward[0];
        Assert.Equal(reward.num, InventoryHelper.Currency.GetCount(reward.name));
        Assert.Equal(1, rubbish.level);
        Assert.True(rubbish.isCollect0);
        Assert.False(rubbish.AbleEarn);
        Assert.Equal(0, MarketMissionManager.instance.AchievementMissionAbleEarns());
    }

    [Fact]
    public void MainTaskReachedPaysItsRewardAndMovesToTheNextTask()
    {
        var conf = Market();
        Rewards();
        var first = conf.GetMainMission(1, 0);
        MainTaskManager.instance.SetTaskLevelBykind(1, first.targetNum);
        var panel = Make<MarketMainMissionsPanel>(p => p.taskItem = Make<MainTaskItem>(i => i.rewardPrefab = Prefab<maintaskRewardItem>()));
        panel.UpdateMainMissionItem(1);
        Assert.True(panel.taskItem.btnCollect.activeSelf);

        panel.taskItem.onClickCollect();
        foreach (var r in first.maintaskReward)
            Assert.Equal(r.num, InventoryHelper.Currency.GetCount(r.name));
        Assert.True(MainTaskManager.instance.GetMainMissionsEarn(1, first.Taskid));
        Assert.Equal(first.Taskid + 1, MainTaskManager.instance.GetCurMainMissionIdByKind(1));
        EngineLoop.Run(10);
        // The next task (a higher market level) is not reached yet.
        Assert.False(panel.taskItem.btnCollect.activeSelf);
        Assert.True(panel.taskItem.btnUnCollect.activeSelf);
    }

    [Fact]
    public void OfflineRewardsX3AddsTwiceThePraiseAndIncomeOnConfirm()
    {
        Market();
        int prise = SuperMarketMgr.Instance.mPrise, income = SuperMarketMgr.Instance.mTodayIncome;
        var dialog = Make<MarketOfflineRewards>(d => d.gameObject.AddComponent<SVDialog>());
        dialog.SetUp(10, 500, 0);
        Assert.Equal("500", dialog.label_coins.text);

        dialog.OnX3Click();
        var confirm = UnityEngine.Object.FindObjectOfType<SVGenericDialog>();
        confirm.SendMessage("OnButton");
        EngineLoop.Step();
        Assert.Equal(prise + 20, SuperMarketMgr.Instance.mPrise);
        Assert.Equal(income + 1000, SuperMarketMgr.Instance.mTodayIncome);
    }

    [Fact]
    public void SkillLevelUpPaysItsCostRaisesTheRateAndCountsForTheDailyWork()
    {
        Market();
        var skills = MarketSkillManager.Instance;
        var work = EverydayWorkManager.instance;
        var skill = skills.GetMarketSkill((int)SkillEffectType.JinhuoShijian);
        var cost = skills.GetMarketSkillAdditionList(skill.id, 0)[0].costItems[0];
        var item = Make<MarketSkillItem>(i =>
        {
            i.arrEffectDescLabel = new[] { new GameObject().AddComponent<UILabel>() };
            i.arrEffectValueLabel = new[] { new GameObject().AddComponent<UILabel>() };
        });
        item.SetUp(skill, null);
        Assert.Equal(0, skills.GetRate(SkillEffectType.JinhuoShijian));

        InventoryHelper.Currency.Add(cost.key, cost.amount - 1, "test");
        item.SendMessage("OnLevelUp");
        Assert.Equal(0, skill.level);
        Assert.Equal(cost.amount - 1, InventoryHelper.Currency.GetCount(cost.key));

        InventoryHelper.Currency.Add(cost.key, 1, "test");
        item.SendMessage("OnLevelUp");
        Assert.Equal(1, skill.level);
        Assert.Equal(0, InventoryHelper.Currency.GetCount(cost.key));
        Assert.Equal(skills.GetMarketSkillAddition(SkillEffectType.JinhuoShijian, 1).rate, skills.GetRate(SkillEffectType.JinhuoShijian));
        Assert.Equal(1, work.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.技能升级));
    }

    [Fact]
    public void EverydayWorkCountsUpToItsLimitAndItsRewardPaysOnce()
    {
        Market();
        Rewards();
        var config = EverydayWorkConfigManager.instance;
        var work = EverydayWorkManager.instance;
        var restock = config.workConfig[(int)EverydayWorkManager.EverydayWorkType.超市上货];
        var reward = config.workReward[1];
        var cell = Make<EverydayWorkRweardUIItem>(c =>
        {
            c.rewardId = reward.id;
            c.transform.SetParent(new GameObject("Grid").transform, false);
        });
        EngineLoop.Step();
        Assert.False(cell.tweenAni.enabled);

        for (int i = 0; i <= restock.times; i++)
            work.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.超市上货);
        Assert.Equal(restock.times, work.getTaskDoneTimes(restock.id));
        Assert.Equal(restock.times * restock.point, work.getPoint());
        Assert.True(reward.needPoint <= work.getPoint());
        Assert.True(work.isCanRewardGet());
        Assert.True(cell.tweenAni.enabled);

        cell.OnClickedGetReward();
        cell.OnClickedGetReward();
        Assert.Equal(reward.rewardCount, InventoryHelper.Currency.GetCount(reward.rewardItem));
        Assert.True(work.isWorkRewardGet(reward.id));
        Assert.True(cell.AlreadyGetTip.activeSelf);
    }

    // What a prefab with blank art still holds: its scripts, their fields filled.
    static GameObject Holds(GameObject prefab, params Type[] scripts)
    {
        foreach (var t in scripts)
            if (prefab.GetComponent(t) == null) Placeholders.Fill(prefab.AddComponent(t));
        return prefab;
    }

    // The market scene: its HUD (with the prefabs the shelves use), the decoration layer and one shelf.
    static MarketShelf Shelf(int shelfId)
    {
        var hud = Make<MarketHud>(null, false);
        MarketHud.Instance = hud;
        Holds(hud.shelfUpgradeDialog.gameObject, typeof(MarketUpgradepanel));
        var panel = hud.shelfUpgradeDialog.GetComponent<MarketUpgradepanel>();
        foreach (var item in new[] { panel.bingxiang_upgradePrefab, panel.binggui_upgradePrefab, panel.lingshi_upgradePrefab, panel.riyongpin_upgradePrefab, panel.shuiguo_upgradePrefab })
            Placeholders.Fill(item);
        Holds(hud.pickWindowSpeedSeed, typeof(MarketSpeedUpgrade));
        var speed = hud.pickWindowSpeedSeed.GetComponent<MarketSpeedUpgrade>();
        foreach (var icon in new[] { "qichejinhuo", "chuizi" })
            new GameObject(icon).transform.SetParent(speed.anchor, false);
        speed.progress.foreground = new GameObject("Foreground").transform;
        speed.progress.foreground.SetParent(speed.progress.transform, false);
        Holds(hud.shangxintip, typeof(UIForwardEvents));
        Holds(Resources.Load<GameObject>("prefab_res/Resources/supermarket/change"), typeof(UIEventListener), typeof(ShelfDecrationChange));
        Holds(hud.goodDialog.gameObject, typeof(MarketRestockPanel));
        var restock = hud.goodDialog.GetComponent<MarketRestockPanel>();
        restock.goodPrefab = Prefab<MarketGoodItem>(false);
        Make<MarketDecorationSetting>();
        var shelf = Make<MarketShelf>(s =>
        {
            s.shelfId = shelfId;
            Holds(s.gameObject, typeof(TapReactionBehaviour));
            for (int i = 0; i < 4; i++)
            {
                var goods = new GameObject("Goods" + i, typeof(UISprite), typeof(MarketShelfGoods));
                goods.transform.SetParent(s.transform, false);
            }
        });
        SuperMarket.Instance.shelfList.Add(shelf);
        return shelf;
    }

    [Fact]
    public void ShelfUpgradePaysThenRaisesTheLevelWhenItsTimeIsUp()
    {
        Market();
        var shelf = Shelf(1001);
        EngineLoop.Step();
        var conf = shelf.shelfConf;
        Assert.Equal(MarketShelfLevel.LEVEL1, shelf.shelfOffer.level);
        int cost = int.Parse(conf.upgradeCostItem.Split('|')[1]);

        // Short of coins: the dialog's OK takes nothing.
        InventoryHelper.Currency.Add("coin", cost - 1, "test");
        shelf.SetUpgrade();
        MarketUpgradepanel.Instance.SendMessage("OnConfirm");
        Assert.Equal(cost - 1, InventoryHelper.Currency.GetCount("coin"));
        Assert.Equal(MarketShelfState.NONE, shelf.shelfOffer.state);

        InventoryHelper.Currency.Add("coin", 1, "test");
        shelf.SetUpgrade();
        MarketUpgradepanel.Instance.SendMessage("OnConfirm");
        Assert.Equal(0, InventoryHelper.Currency.GetCount("coin"));
        Assert.Equal(MarketShelfState.Upgrade, shelf.shelfOffer.state);
        EngineLoop.Run(3);
        Assert.Equal(MarketShelfLevel.LEVEL1, shelf.shelfOffer.level);

        // The upgrade time runs out: the shelf is one level up, holds more, and the game is saved.
        shelf.shelfOffer.upgradeEndTime = SVTime.CurrentUnix();
        EngineLoop.Run(3);
        Assert.Equal(MarketShelfLevel.LEVEL2, shelf.shelfOffer.level);
        Assert.Equal(MarketShelfState.NONE, shelf.shelfOffer.state);
        Assert.True(shelf.shelfConf.restockNum > conf.restockNum);
        Assert.Matches("\"id\":1001,[^}]*\"level\":2", Saved());
    }

    // What the storehouse holds.
    static StoreHouseManager.StoreHouseGoods Store(MarketGoodConf goods, int count)
    {
        StoreHouseManager.StoreHouseStorageList.Clear();
        var storage = new StoreHouseManager.StoreHouseGoods(goods);
        storage.AddCount(count);
        StoreHouseManager.StoreHouseStorageList.Add(storage);
        return storage;
    }

    // The storehouse holds the goods; the player taps the shelf's restock and picks them in the goods panel.
    static StoreHouseManager.StoreHouseGoods Stock(MarketShelf shelf, MarketGoodConf goods, int stored)
    {
        var storage = Store(goods, stored);
        shelf.SetRestock();
        EngineLoop.Step();
        var item = Array.Find(MarketRestockPanel.Instance.GetComponentsInChildren<MarketGoodItem>(), g => g.cur_conf == goods);
        item.SendMessage("OnClickBtn");
        EngineLoop.Step();
        return storage;
    }

    [Fact]
    public void RestockMovesGoodsFromTheStorehouseOntoTheShelf()
    {
        var conf = Market();
        var shelf = Shelf(1001);
        EngineLoop.Step();
        var stored = Stock(shelf, conf.GetGoodDataById(1001), 50);

        int restockNum = shelf.shelfConf.restockNum;
        Assert.Equal(50 - restockNum, stored.GoodsCount);
        Assert.Equal(1001, shelf.shelfOffer.cur_goodId);
        Assert.Equal(MarketShelfState.OnSell, shelf.shelfOffer.state);
        Assert.Equal(restockNum, shelf.cur_GoodsOffer.remainNum);
        Assert.Equal(1, EverydayWorkManager.instance.getTaskDoneTimes((int)EverydayWorkManager.EverydayWorkType.超市上货));
        Assert.True(MainTaskManager.instance.getTaskGoodsShangjia(1001));
        Assert.Null(MarketRestockPanel.Instance);
    }

    [Fact]
    public void DecorationBoughtAndPlacedInTheNextFreeSpot()
    {
        var conf = Market();
        var floors = new GameObject[9];
        var setting = Make<MarketDecorationSetting>(d =>
        {
            for (int i = 0; i < floors.Length; i++) floors[i] = new GameObject("Floor" + i);
            d.arrFloorContainer = floors;
            d.floorPrefab = Prefab<DecorateItem>(false);
            d.floorPrefab.AddComponent<BoxCollider>();
            Placeholders.Fill(d.FloorEditorTools);
            d.FloorEditorTools.gameObject.AddComponent<BoxCollider>();
        });
        EngineLoop.Step();
        var wood = conf.marketDecorates.Find(d => d.kind == (int)DecorateType.Floor && d.cost.key == "coin");
        int spot = conf.GetContainerIdByMarketLevel((int)SuperMarketMgr.Instance.mMarketLevel, wood.kind)[0];
        InventoryHelper.Currency.Add("coin", wood.cost.amount, "test");

        // The decoration's card in the panel selects it; the editor's button places one.
        MarketNotifications.RaiseMarketDecorateSelect(wood);
        MarketDecorateEditorTools.instance.SendMessage("OnSetting");
        Assert.Equal(0, InventoryHelper.Currency.GetCount("coin"));
        Assert.Equal(wood.id, floors[spot].GetComponentInChildren<DecorateItem>().decorateConf.id);
        Assert.Contains(SuperMarketMgr.Instance.decorateLoadDatas, d => d.DecorateId == wood.id && d.ContainerId == ((int)DecorateType.Floor + 1) * 1000 + spot);

        // Nothing left to pay with: the next spot stays empty.
        MarketDecorateEditorTools.instance.SendMessage("OnSetting");
        Assert.Single(SuperMarketMgr.Instance.decorateLoadDatas);
    }

    [Fact]
    public void ShopUpgradePaysItsCostRaisesTheLevelAndSaves()
    {
        Market();
        SuperMarketMgr.Instance.shopDatas.Clear();
        var shop = SuperMarketMgr.AddShopData(1, 0);
        shop.curLevel = 1;
        var cost = shop.CurShopConf.upgradeConsume;
        var item = Make<MarketShopUpGradeItem>(i => i.Stars = new[] { new GameObject("Star1"), new GameObject("Star2"), new GameObject("Star3") });
        item.SetUp(shop, null);
        Assert.Equal(cost.amount.ToString(), item.lblCost.text);

        InventoryHelper.Currency.Add(cost.key, cost.amount - 1, "test");
        item.SendMessage("OnUpGrade");
        Assert.Equal(1, shop.curLevel);
        Assert.Equal(cost.amount - 1, InventoryHelper.Currency.GetCount(cost.key));

        InventoryHelper.Currency.Add(cost.key, 1, "test");
        item.SendMessage("OnUpGrade");
        Assert.Equal(2, shop.curLevel);
        Assert.Equal(0, InventoryHelper.Currency.GetCount(cost.key));
        Assert.Matches("\"id\":1,\"category\":0,\"curLevel\":2", Saved());
    }

    [Fact]
    public void BuyerTakesGoodsFromTheShelfAndPaysAtTheCashier()
    {
        var conf = Market();
        var shelf = Shelf(1001);
        EngineLoop.Step();
        var cola = conf.GetGoodDataById(1001);
        Stock(shelf, cola, 50);
        int onShelf = shelf.cur_GoodsOffer.remainNum, income = SuperMarketMgr.Instance.mTodayIncome;
        // The market scene: the cashier and its waypoint, where buyers queue and pay, and the way out.
        Make<MarketPathMgr>(p =>
        {
            var desk = new GameObject("ShouYinTai").AddComponent<MarketWaypoint>();
            desk.Location = MarketLocation.ShouYinTai;
            desk.transform.SetParent(p.transform, false);
        });
        SuperMarket.Instance.BackPos.Add(new GameObject("Exit").AddComponent<MarketWaypoint>());
        Make<MarketCashier>();
        // A buyer who has walked up to the shelf for a cola.
        var buyer = Make<MarketNpcBuyer>(b =>
        {
            b.targetShelf = shelf;
            b.targetBuy = cola;
            b.currentPoint = shelf.wayPoint;
            b.cur_State = new BuyerBuy();
            b.CurMarket = SuperMarket.Instance;
            Holds(b.wallet.gameObject, typeof(MarketNpcWallet));
            Placeholders.Fill(b.Bubble);
        });
        buyer.cur_State.Enter(buyer);
        Assert.Equal(onShelf - 1, shelf.cur_GoodsOffer.remainNum);

        // It walks to the cashier, queues and pays: its wallet opens (the animation's events hand over the money).
        EngineLoop.RunUntil(() => buyer.hasPay, 3000);
        Assert.True(buyer.hasPay);
        int prise = SuperMarketMgr.Instance.mPrise;
        buyer.walletCom.SendMessage("PlayWalletOpenAnim");
        buyer.walletCom.SendMessage("PlayWalletCloseAnim");
        EngineLoop.Run(200);
        Assert.Equal(income + cola.sellPrice, SuperMarketMgr.Instance.mTodayIncome);
        Assert.Equal(prise + cola.rewardPrise, SuperMarketMgr.Instance.mPrise);
        Assert.Equal(1, conf.marketMisssionList.Find(m => m.missionType == cola.id / 1000).missonCompleteNum);
    }

    [Fact]
    public void ShelvesSellWhileThePlayerIsAway()
    {
        var conf = Market();
        var shelf = Shelf(1001);
        EngineLoop.Step();
        var cola = conf.GetGoodDataById(1001);
        Stock(shelf, cola, 50);
        int onShelf = shelf.cur_GoodsOffer.remainNum;

        // The player leaves the game for two hours and comes back.
        MarketOfflineManager.Instance.SendMessage("OnApplicationPause", true);
        SuperMarketMgr.Instance.mPauseTime -= 2 * 3600;
        MarketOfflineManager.Instance.SendMessage("OnApplicationPause", false);

        Assert.Equal(onShelf * cola.sellPrice, MarketDataManager.Instance.offline_coins);
        Assert.Equal(onShelf * cola.rewardPrise, MarketDataManager.Instance.offline_prise);
        Assert.Equal(MarketShelfState.NONE, shelf.shelfOffer.state);
        Assert.Equal(-1, shelf.shelfOffer.cur_goodId);
        Assert.Equal(0, SuperMarketMgr.Instance.mPauseTime);
    }

    [Fact]
    public void DailyMissionDonePaysItsRewardAndIsReplaced()
    {
        var conf = Market();
        Rewards();
        var daily = RandomMissionManager.instance;
        daily.dailyMissionDatas.Clear();
        daily.InitDailyMissionsList();
        Assert.Equal(RandomMissionManager.DailyCount, daily.dailyMissionDatas.Count);
        var mission = daily.dailyMissionDatas[0];
        var reward = conf.dailyRandomMissionRewards.Find(r => r.kind == mission.missionType && r.grade == mission.rewardgrade);
        var item = Make<DailyRandomMissin>(i =>
        {
            i.rewardPrefab = Prefab<maintaskRewardItem>(false);
            i.rewardGrid.AddComponent<UITable>();
        });
        item.SetUp(mission);
        Assert.False(item.btnCollect.activeSelf);

        mission.completeNum = mission.targetNum;
        item.SetUp(mission);
        Assert.True(item.btnCollect.activeSelf);
        Assert.Equal(1, MarketMissionManager.instance.DailyMissionAbleEarns());
        item.OnclickCollect();
        foreach (var r in reward.taskReward)
            Assert.Equal(r.num, InventoryHelper.Currency.GetCount(r.name));
        Assert.DoesNotContain(mission, daily.dailyMissionDatas);
        Assert.Equal(RandomMissionManager.DailyCount, daily.dailyMissionDatas.Count);
        Assert.Equal(0, MarketMissionManager.instance.DailyMissionAbleEarns());
    }

    [Fact]
    public void RobotRestocksAnEmptyShelfFromTheStorehouse()
    {
        var conf = Market();
        var shelf = Shelf(1001);
        EngineLoop.Step();
        var stored = Store(conf.GetGoodDataById(1001), 50);
        // The hired robot starts at its spot in the market and may restock.
        SuperMarket.Instance.robotBornPos = new GameObject("RobotBorn").AddComponent<MarketWaypoint>();
        SuperMarket.Instance.robotBornPos.transform.localPosition = new Vector3(300, 0, 0);
        SuperMarket.Instance.allowRestock = true;
        var robot = Make<MarketNpcRobot>(r =>
        {
            Holds(r.robotPrefab, typeof(Animation));
            Placeholders.Fill(r.Bubble);
        });

        Assert.True(EngineLoop.RunUntil(() => shelf.shelfOffer.state == MarketShelfState.OnSell, 3000));
        Assert.Equal(1001, shelf.shelfOffer.cur_goodId);
        Assert.Equal(50 - shelf.shelfConf.restockNum, stored.GoodsCount);
        Assert.Equal(shelf.shelfConf.restockNum, shelf.cur_GoodsOffer.remainNum);
    }

    [Fact]
    public void StarNpcUnlocksOnceReputationAndPriceAreMet()
    {
        var conf = Market();
        Make<MarketStarNpcManager>();
        MarketStarNpcManager.NpcRecord.Clear();
        var star = conf.marketStarNpcs[2];
        var price = star.unlockNeedItemValue;
        foreach (var npc in conf.marketStarNpcs.Values)
            Holds(Resources.Load<GameObject>(npc.prefab), typeof(Animation));
        var root = Spawn<UIRoot>();
        root.ftueBg = new GameObject("FtueBg");
        Shelf(1001);
        Placeholders.Fill(MarketHud.Instance.starIncomming_Cn);
        Placeholders.Fill(MarketHud.Instance.starIncomming_En);
        // The star panel as the HUD opens it: one cell a star.
        var panel = Make<MarketStarNpcPanel>(p =>
        {
            Holds(p.cellPrefab, typeof(MarketStarNpcPanelCell)).GetComponent<MarketStarNpcPanelCell>().dialog = p.gameObject;
            p.starCamera = p.gameObject.AddComponent<Camera>();
        });
        var cell = Array.Find(panel.GetComponentsInChildren<MarketStarNpcPanelCell>(), c => c.starConfig == star);

        // Not famous enough yet, though the price is there.
        InventoryHelper.Currency.Add(price.itemID, price.count, "test");
        cell.OnClickUnlock();
        Assert.False(MarketStarNpcManager.instance.isNpcUnlocked(star.id));
        Assert.Equal(price.count, InventoryHelper.Currency.GetCount(price.itemID));

        SuperMarketMgr.AddPrise(conf.GetPriseDataByPriseLevel(star.unlockNeedPriseLevel));
        cell.OnClickUnlock();
        Assert.True(MarketStarNpcManager.instance.isNpcUnlocked(star.id));
        Assert.Equal(0, InventoryHelper.Currency.GetCount(price.itemID));
        Assert.True(cell.UpgradeBlock.activeSelf);
    }

    [Fact]
    public void HouseUpgradePaysItsCostRaisesTheLevelAndSaves()
    {
        Market();
        SuperMarketMgr.Instance.houseDatas.Clear();
        var house = SuperMarketMgr.AddHouseData(1);
        house.level = 1;
        var cost = house.CurHouseConf.upGradeCost;
        var item = Make<MarketHouseUpGradeItem>();
        item.SetUp(house, null);

        InventoryHelper.Currency.Add(cost.key, cost.amount - 1, "test");
        item.SendMessage("OnUpGrade");
        Assert.Equal(1, house.level);
        Assert.Equal(cost.amount - 1, InventoryHelper.Currency.GetCount(cost.key));

        InventoryHelper.Currency.Add(cost.key, 1, "test");
        item.SendMessage("OnUpGrade");
        Assert.Equal(2, house.level);
        Assert.Equal(0, InventoryHelper.Currency.GetCount(cost.key));
        Assert.Contains("\"id\":1,\"level\":2,\"produceStartTime\"", Saved());
    }

    // The market online on the loopback game server, from a signed-in device (as the SDK leaves it).
    const long Me = 300000009;
    static void Online(Action<GameServer.LocalServer, MarketConfManager> test)
    {
        var server = new GameServer.LocalServer();
        try
        {
            test(server, Online(server));
        }
        finally
        {
            server.Stop();
        }
    }

    static MarketConfManager Online(GameServer.LocalServer server)
    {
        server.Start();
        GameServerAddress.Web = server.BaseUrl;
        GameServerAddress.Socket = server.SocketAddress;
        PlayerPrefs.SetString("LtUid", "9");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, Me.ToString());
        var conf = Market();
        Holds(Resources.Load<SVDialog>("ui-prefabs-f2m/family/jz_NetTip").gameObject, typeof(RalmeBex.FamilyNetTip));
        Spawn<SocketManager>().Connect();
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me)));
        return conf;
    }

    [Fact]
    public void ParkUpgradePaysAndTheServerRaisesItsLevel() => Online((server, conf) =>
    {
        server.State.Find(Me).Parks[0].Unlocked = true;
        // The parks view asks for the player's parks.
        ParkSystemManager.Instance.SelfParks.Clear();
        AlnoLor.FmRequest.Send(657745u, "l", Me);
        Assert.True(Pump(() => ParkSystemManager.Instance.SelfParks.Count > 0));
        var park = ParkSystemManager.Instance.GetParkById(1);
        var cost = conf.GetParkConf(park.id, park.level).upgradeCurrency;
        InventoryHelper.Currency.Add(cost.key, cost.amount, "test");
        var panel = Make<MarketParkUpGradePanel>(p =>
        {
            p.CurMsg = new MarketParkUpGradePanel.ParkUpGradeMsg { lblLevel = new GameObject().AddComponent<UILabel>(), lblEarn = new GameObject().AddComponent<UILabel>() };
            p.NextMsg = new MarketParkUpGradePanel.ParkUpGradeMsg { lblLevel = new GameObject().AddComponent<UILabel>(), lblEarn = new GameObject().AddComponent<UILabel>() };
        });
        panel.SetUp(park);

        panel.SendMessage("OnConfirm");
        Assert.True(Pump(() => park.level == 2));
        Assert.Equal(0, InventoryHelper.Currency.GetCount(cost.key));
        Assert.Equal(2, server.State.Find(Me).Parks[0].Level);
    });

    [Fact]
    public void CarBoughtInTheStoreIsPaidAndKeptByTheServer() => Online((server, conf) =>
    {
        var car = conf.marketCarsStore[0];
        InventoryHelper.Currency.Add(car.upgradeCurrency.key, car.upgradeCurrency.amount, "test");
        var item = Make<MarketCarItem>();
        item.SetUp(null, CarsOrigin.Store, car);

        Assert.True(Pump(() => ParkSystemManager.Instance.CarCountLimit > 0));   // the car places the server gives
        item.SendMessage("OnBuyCar");
        UnityEngine.Object.FindObjectOfType<SVGenericMultifunctionDialog>().PressButton(1);
        Assert.True(Pump(() => server.State.Find(Me).Cars.Count == 1));
        Assert.True(Pump(() => InventoryHelper.Currency.GetCount(car.upgradeCurrency.key) == 0));
        Assert.Equal(car.id, server.State.Find(Me).Cars[0].Id);
    });

    [Fact]
    public void CurrencyAddAndDeductChangeTheBalanceAndRaiseTheEvent()
    {
        var changes = new List<string>();
        SVEngineNotifications.InventoryCurrencyChangedHandler h = (reason, cur, delta) => changes.Add(cur + delta);
        SVEngineNotifications.InventoryCurrencyChangedEvent += h;
        try
        {
            InventoryHelper.Currency.Add("coin", 500, "test");
            var cost = new Dictionary<string, int> { { "coin", 200 } };
            Assert.True(InventoryHelper.CheckItems(cost, InventoryHelper.Currency));
            Assert.True(InventoryHelper.DeductRequirements(cost, InventoryHelper.Currency, "test"));
            Assert.Equal(300, InventoryHelper.Currency.GetCount("coin"));
            Assert.Equal(new[] { "coin500", "coin-200" }, changes);

            // More than held (and no premium currency to make it up): fails and takes nothing.
            var tooMuch = new Dictionary<string, int> { { "coin", 400 } };
            Assert.False(InventoryHelper.CheckItems(tooMuch, InventoryHelper.Currency));
            Assert.Equal(100, InventoryHelper.GetRemainingItems(tooMuch, InventoryHelper.Currency)["coin"]);
            Assert.False(InventoryHelper.DeductRequirements(tooMuch, InventoryHelper.Currency, "test"));
            Assert.Equal(300, InventoryHelper.Currency.GetCount("coin"));
            Assert.Equal(2, changes.Count);
        }
        finally
        {
            SVEngineNotifications.InventoryCurrencyChangedEvent -= h;
        }
    }

    [Fact]
    public void GoodsUpgradeDeductsItsCostOnlyWhenAffordable()
    {
        var conf = Conf();
        var goods = conf.GetGoodDataById(1001);
        var panel = Make<MarketGoodsUpGradeDetails>(d => d.gameObject.AddComponent<SVDialog>());
        panel.CurrentInfo = new GoodsUpgradeInfo { icon = new GameObject().AddComponent<UISprite>(), lblSellPrice = new GameObject().AddComponent<UILabel>() };
        panel.NextInfo = new GoodsUpgradeInfo { icon = new GameObject().AddComponent<UISprite>(), lblSellPrice = new GameObject().AddComponent<UILabel>() };
        int upgraded = 0;
        panel.SetUp(goods, () => upgraded++);
        Assert.Equal(goods.upgradeCost.amount.ToString(), panel.lblCost.text);

        InventoryHelper.Currency.Add(goods.upgradeCost.key, goods.upgradeCost.amount - 1, "test");
        panel.SendMessage("OnUpGrade");
        Assert.Equal(0, upgraded);
        Assert.Equal(goods.upgradeCost.amount - 1, InventoryHelper.Currency.GetCount(goods.upgradeCost.key));

        InventoryHelper.Currency.Add(goods.upgradeCost.key, 1, "test");
        panel.SendMessage("OnUpGrade");
        Assert.Equal(1, upgraded);
        Assert.Equal(0, InventoryHelper.Currency.GetCount(goods.upgradeCost.key));
    }
}
