using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;

// Welfare, sign-in, extra rewards, notices and notifications, VIP and the online gift, on the program as the start boots it.
public class WelfareTests : Scene
{
    static bool Shown(WelfareDialog d, int tab) { return d.arrTabs[tab].GetComponent<RalmeBex.TabSelect>().target?.activeSelf == true; }

    static bool[] Pages(WelfareDialog d) { return Enumerable.Range(0, d.arrTabs.Length).Select(i => Shown(d, i)).ToArray(); }

    [Fact]
    public void WelfareBadgeCountsWhatIsLeftAndTheDialogOpensOnAGiftNotBought()
    {
        Player();
        // The HUD's welfare badge counts the growth and newcomer gifts and today's sign reward.
        var badge = MarketHud.Instance.GetComponentInChildren<WelfareTips>();
        Assert.Equal("3", badge.lblAlert.text);

        Tap("OpenWelfareDialog");
        var dialog = WelfareDialog.instance;
        var shown = Pages(dialog);
        Assert.Single(shown.Where(s => s));
        Assert.True(shown[(int)EnumTabType.GrowUp] || shown[(int)EnumTabType.FreshMan]);
        Assert.False(dialog.arrTabs[(int)EnumTabType.Robot].activeSelf);    // no robot before the market's 7th prise level

        // The growth gift bought (paid) from its tab: the badge counts one less, and the dialog opens on the newcomer gift.
        dialog.arrTabs[(int)EnumTabType.GrowUp].SendMessage("OnClick");
        EngineLoop.Run(2);
        Assert.Equal(new[] { false, true, false, false }, Pages(dialog));
        var growth = dialog.arrTabs[(int)EnumTabType.GrowUp].GetComponent<RalmeBex.TabSelect>().target.GetComponent<WelfareDialog_GiftPackage>();
        GMGSDK.SimulatePaid = true;
        try
        {
            growth.top_parent.GetComponentInChildren<WelfareGiftPackageDialog>().SendMessage("OnConfirmClick");
            EngineLoop.Run(3);
        }
        finally { GMGSDK.SimulatePaid = false; }
        Assert.Equal("2", badge.lblAlert.text);
        Closed();
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(MarketConst.RobotUnlockPriseLevel));
        Closed();
        Tap("OpenWelfareDialog");
        dialog = WelfareDialog.instance;
        Assert.Equal(new[] { false, false, true, false }, Pages(dialog));
        Assert.True(dialog.arrTabs[(int)EnumTabType.Robot].activeSelf);
    }

    // The welfare dialog's robot tab (from the market's 7th prise level) shows the robot's pay dialog at its week's price in
    // keys; the six hours chosen, bought for their price, the robot comes into the market and sweeps its rubbish.
    [Fact]
    public void RobotBoughtOnTheWelfareRobotTabTakesItsKeysAndSweepsTheMarket()
    {
        Player();
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(MarketConst.RobotUnlockPriseLevel));
        PastTheTutorial();
        Closed();
        Tap("OpenWelfareDialog");
        var tab = WelfareDialog.instance.arrTabs[(int)EnumTabType.Robot];
        tab.SendMessage("OnClick");
        EngineLoop.Run(3);
        var pay = tab.GetComponent<RalmeBex.TabSelect>().target.GetComponent<WelfareRobot>().root.GetComponentInChildren<RobotPayUI>();
        Assert.Equal("80", pay.lblPrice.text);
        pay.SixHours.SendMessage("OnClick");
        Assert.Equal("5", pay.lblPrice.text);

        InventoryHelper.Currency.Add("key", 4 - Count("key"), "test");
        pay.SendMessage("OnBuy");
        Assert.False(SuperMarketMgr.Instance.RobotAlreadyBuy);
        Assert.Equal(4, Count("key"));

        InventoryHelper.Currency.Add("key", 1, "test");
        pay.SendMessage("OnBuy");
        Assert.Equal(0, Count("key"));
        Assert.InRange(SuperMarketMgr.Instance.RobotEndTime - SVTime.CurrentUnix(), 6 * 3600 - 5, 6 * 3600);
        Closed();
        Assert.True(EngineLoop.RunUntil(() => SuperMarket.Instance.marketRubbishPool.Count > 0, 3000));
        var rubbish = SuperMarket.Instance.marketRubbishPool[0];
        Assert.True(EngineLoop.RunUntil(() => rubbish == null, 3000));
        Assert.True(MarketNpcRobot.Instance.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TodaysSignRewardIsCollectedOnceFromTheWelfareSignPage()
    {
        Player();
        var badge = MarketHud.Instance.GetComponentInChildren<WelfareTips>();
        Tap("OpenWelfareDialog");
        WelfareDialog.instance.arrTabs[0].SendMessage("OnClick");
        EngineLoop.Run(2);
        // The month's calendar from the Monday of its first week: today's cell holds today's reward.
        var cells = WelfareDialog.instance.GetComponentsInChildren<MonthCardRewardItemCell>();
        var today = cells[(DateTime.Today - MonthCardRewardManager.getShowStartDate(DateTime.Today).Date).Days];
        var reward = MonthCardRewardManager.getRewradItem(DateTime.Today);
        Assert.True(today.FingerTip.activeSelf);
        Assert.Equal("x" + reward.rewardItemCount, today.ItemCountText.text);
        int before = Count(reward.rewardItemKey);

        today.SendMessage("OnRewardItemClicked");
        Assert.True(EngineLoop.RunUntil(() => Count(reward.rewardItemKey) > before, 300));
        Assert.True(today.GetUIObj.activeSelf && !today.FingerTip.activeSelf);
        Assert.Equal("2", badge.lblAlert.text);
        int after = Count(reward.rewardItemKey);
        today.SendMessage("OnRewardItemClicked");
        EngineLoop.Run(60);
        Assert.Equal(after, Count(reward.rewardItemKey));
    }

    [Fact]
    public void FamilyRankRewardIsCollectedOnceFromTheFamilyWelfarePage()
    {
        // A family chief whose family came second last week: the operator's award waits for them at the server.
        PlayerFromBefore();
        server = Program.StartServer();
        server.State.CreateFamily(server.State.Get(Me), "Bears");
        server.State.CreateFamily(server.State.Get(300000003), "Lions");
        (server.State.Get(300000003).Contribution, server.State.Get(Me).Contribution) = (900, 100);
        server.AwardRanks();
        Assert.True(Program.Boot());
        Assert.True(Pump(() => NotifyManager.Instance.GetRankMessageByType(RankType.FAMILYLEVEL) != null));
        PastTheTutorial();
        Closed();
        TapTheFamilyHouse();
        Assert.True(Pump(() => RalmeBex.FamilyMainPanel.instance != null));
        RalmeBex.FamilyMainPanel.instance.fuliBtn.SendMessage("OnClick");
        EngineLoop.Run(3);
        var gift = RalmeBex.FamilyMainPanel.instance.fuli.rankGift;
        Assert.True(gift.positveBtn.activeSelf);

        // Collecting asks the server's date, then the rank's dialog pays the reward of ranks 1 to 3 when tapped.
        int coin = Count("coin"), key = Count("key");
        gift.positveBtn.SendMessage("OnClick");
        Assert.True(Pump(() => UnityEngine.Object.FindObjectOfType<RankAwardPanle>() != null));
        var panel = UnityEngine.Object.FindObjectOfType<RankAwardPanle>();
        Assert.Equal("你的家族上周榜单排名为第2名", panel.numlabel.text);
        panel.GetComponent<SVDialog>().dialogScrim.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => Count("key") == key + 20, 300));
        Assert.Equal(coin + 5000, Count("coin"));
        Assert.True(gift.negtiveBtn.activeSelf && !gift.positveBtn.activeSelf);
        Assert.Null(NotifyManager.Instance.GetRankMessageByType(RankType.FAMILYLEVEL));
    }

    [Fact]
    public void SweptRubbishGivesItsCoinsWhenTheEnergyCannotTakeMore()
    {
        Player();
        SuperMarketMgr.AddEnergy(MarketConst.burstNeedEnergy - SuperMarketMgr.Instance.mEnergy);
        Assert.True(EngineLoop.RunUntil(() => SuperMarket.Instance.marketRubbishPool.Count > 0, 3000));
        Assert.False(SuperMarket.CanAddEnergy());
        int coins = Count("coin"), energy = SuperMarketMgr.Instance.mEnergy;
        var rubbish = SuperMarket.Instance.marketRubbishPool[0];

        rubbish.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => Count("coin") > coins, 300));
        Assert.True(rubbish == null);
        Assert.Equal(coins + 20, Count("coin"));
        Assert.Equal(energy, SuperMarketMgr.Instance.mEnergy);
    }
}

public class NoticeTests : Scene
{
    // The notice list that the last download left in the data folder (its halves), and the HUD's notice button tapped once
    // the notice check (after the save reached the server) has lit its tip for a version not seen.
    NoticeManeger OpenDownloadedNotices(string halves)
    {
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Notice"));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Notice", "notice.xml"), "<Notices version=\"3\">" + halves + "</Notices>");
        server = Boot();
        var button = TapOpenNotice.instance;
        Assert.True(Pump(() => button.newNoticeTip.activeSelf));

        button.SendMessage("OnClick");
        EngineLoop.Run(3);
        return UnityEngine.Object.FindObjectOfType<NoticeManeger>();
    }

    [Fact]
    public void DownloadedNoticeLightsTheHudButtonAndOpensAsPagesOfTwo()
    {
        // Four halves, the second one a code button.
        var notice = OpenDownloadedNotices("<Notice id=\"0\" picName=\"a\"/><Notice id=\"1\" picName=\"b\" type=\"JHM\" desc=\"Code inside\"/>"
            + "<Notice id=\"2\" picName=\"c\"/><Notice id=\"3\" picName=\"d\" type=\"Dialog\"/>");
        Assert.False(TapOpenNotice.instance.newNoticeTip.activeSelf);
        Assert.Equal("1/2", notice.label_Page.text);
        Assert.False(notice.leftNavigateButton.gameObject.activeSelf);
        Assert.Equal("Code inside", notice.noticeGrid.GetComponentInChildren<UILabel>().text);
        notice.rightNavigateButton.SendMessage("OnClick");
        Assert.Equal("2/2", notice.label_Page.text);
        Assert.False(notice.rightNavigateButton.gameObject.activeSelf);
        Assert.True(notice.leftNavigateButton.gameObject.activeSelf);

        // The next start: the notices of this version were opened, the check leaves the tip off.
        Restart();
        Assert.True(Pump(() => !TapOpenNotice.instance.newNoticeTip.activeSelf));
    }

    // Three halves: the third is the second page's, alone.
    [Fact]
    public void OddNoticeIsShownAloneOnTheLastPage()
    {
        var notice = OpenDownloadedNotices("<Notice id=\"0\" picName=\"a\"/><Notice id=\"1\" picName=\"b\"/>"
            + "<Notice id=\"2\" picName=\"c\" type=\"JHM\" desc=\"Code inside\"/>");
        Assert.Equal("1/2", notice.label_Page.text);
        notice.rightNavigateButton.SendMessage("OnClick");
        Assert.Equal("2/2", notice.label_Page.text);
        Assert.Equal("Code inside", notice.noticeGrid.transform.GetChild(1).GetComponentInChildren<UILabel>().text);
    }

    [Fact]
    public void OperatorsNoticeCrossesTheScreenAsABannerAndRestsInTheMiddle()
    {
        // A player on the socket (from before the socket flag); the operator posts a notice.
        PlayerFromBefore();
        server = Boot();
        Assert.True(Pump(() => server.IsOnline(Me)));
        server.PostNotice("Maintenance at 5");
        var bar = GlobalNotification.instance;
        Assert.True(Pump(() => bar.InfoText.text == "Maintenance at 5"));
        float edge = SVUIManager.Instance.FullScreenDimensions.x * 0.5f;

        // It comes in from the right edge, rests in the middle for the notice's pause, and leaves by the left edge.
        EngineLoop.Run(2);
        Assert.InRange(bar.Root.localPosition.x, 1, edge + 1);
        Assert.True(EngineLoop.RunUntil(() => bar.Root.localPosition.x == 0, 600));
        EngineLoop.Run(server.State.NoticePause * 30 - 5);
        Assert.Equal(0, bar.Root.localPosition.x);
        Assert.True(EngineLoop.RunUntil(() => bar.Root.localPosition.x < -edge, 600));
    }

    [Fact]
    public void SystemNoticeFromTheServerPaysItsCoinsWhenReceived()
    {
        // A player on the socket, with a system notice of 500 coins kept for them on the server.
        PlayerFromBefore();
        server = Program.StartServer();
        server.State.Get(Me).PendingMessages.Add(new Wire().Long(0).Long(Me).Byte(FmMessage.MSG_TYPE_SYSTEM).Str16("Sorry for the outage|0|500").ToArray());
        Assert.True(Program.Boot());
        Assert.True(Pump(() => NotifyManager.Instance.GetAllMessages().Count == 1));
        PastTheTutorial();
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(MarketHud.HaoYouUnlockLevel));
        Closed();

        // The friends dialog's message tab lists it; receiving pays the coins and the notice goes.
        MarketHud.Instance.SendMessage("OnFriend");
        EngineLoop.Run(3);
        FriendMainDialog.Instance.messageTab.SendMessage("OnClick");
        EngineLoop.Run(3);
        var page = FriendMainDialog.Instance.GetComponentInChildren<NotifyPageScript>();
        var item = Assert.Single(page.grid.GetComponentsInChildren<NotifyItemScript>());
        Assert.Equal("Sorry for the outage", item.labelMessage.text);
        int coin = Count("coin");
        item.SendMessage("OnReceive");
        Assert.True(EngineLoop.RunUntil(() => Count("coin") == coin + 500, 300));
        Assert.Empty(NotifyManager.Instance.GetAllMessages());
        Assert.True(page.lblEmpty.gameObject.activeSelf);
    }

    [Fact]
    public void MotdButtonShowsFromItsLevelListsTheCardsAndTheWelcomeCardPopsUpAtTheNextStart()
    {
        server = Boot();
        PastTheTutorial();
        Closed();
        var icon = MarketHud.Instance.GetComponentInChildren<MotdHudIcon>();
        Func<bool> shown = () => icon.transform.Cast<Transform>().All(t => t.gameObject.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => !shown(), 60));    // below the MOTD's level gate

        InventoryHelper.Currency.Add("xp", 100, "test");    // level 3
        SVLevelManager.Instance.CheckLevelUp();
        Assert.True(Pump(shown));
        icon.SendMessage("OnButtonClick");
        EngineLoop.Run(3);
        var dialog = UnityEngine.Object.FindObjectOfType<MotdMainDialog>();
        Assert.Equal(MotdManager.Instance.ActiveCards.Count, dialog.ItemGrid.transform.childCount);

        SVGameManager.Instance.SaveUserBlob();    // as the game saves on the player's next change
        Restart();
        Assert.True(Pump(() => UnityEngine.Object.FindObjectOfType<MotdMainDialog>()?.AutopopCard != null));
        Assert.Equal("MOTD_Welcome", UnityEngine.Object.FindObjectOfType<MotdMainDialog>().AutopopCard.id);
    }
}
