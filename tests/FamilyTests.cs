using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;

public class FamilyTests : Scene
{
    static T Open<T>() where T : Component
    {
        return SVUIManager.Instance.GetOpenDialogs().Select(d => d.GetComponent<T>()).Single(c => c != null);
    }

    // The data of a family red packet answer: its share for the grabber.
    static int Share(LTNet.DataStream r)
    {
        r.ReadInt32(); r.ReadUInt64(); r.ReadString16(); r.ReadByte(); r.ReadInt32(); r.ReadInt32();
        for (int n = r.ReadByte(); n > 0; n--) { r.ReadUInt64(); r.ReadString16(); r.ReadInt32(); r.ReadInt32(); }
        return r.ReadInt32();
    }

    static bool IsOpen<T>() where T : Component
    {
        return SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<T>() != null);
    }

    // The family's panel once it has opened (on its main page; the family's info and members came before it opened).
    static RalmeBex.FamilyMainPanel Family()
    {
        Assert.True(Pump(() => IsOpen<RalmeBex.FamilyMainPanel>(), 20000));
        return Open<RalmeBex.FamilyMainPanel>();
    }

    // The panel's members tab tapped, once its page lists the members (no family request of the game is then waiting:
    // the family requests share one waiting answer).
    static FamilyMemberItem[] Members(RalmeBex.FamilyMainPanel main)
    {
        main.memberBtn.SendMessage("OnClick");
        Assert.True(Pump(() => main.chengyuan.grid.GetComponentsInChildren<FamilyMemberItem>().Length == RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.memberAmount, 20000));
        return main.chengyuan.grid.GetComponentsInChildren<FamilyMemberItem>();
    }

    // The panel's chat tab tapped: the family chat.
    static FamilyChatScript Chat(RalmeBex.FamilyMainPanel main)
    {
        main.chatBtn.SendMessage("OnClick");
        EngineLoop.Step();
        return main.liaotian.GetComponent<FamilyChatScript>();
    }

    // Back on the market, the family's house tapped again.
    static RalmeBex.FamilyMainPanel FamilyAgain()
    {
        Closed();
        TapTheFamilyHouse();
        return Family();
    }

    [Fact]
    public void JoinedFamilyChatsAndSharesARedPacketOnceEachThenIsLeft()
    {
        const long A = 300000003;
        PlayerFromBefore();
        SavedOnThisDevice("{\"SVPlayer\":{\"currency\":{\"key\":200}}}");
        var game = Boot();    // a player from before the socket flag, with 200 keys: online at boot
        // (and with the server's clock, whose answer would reach the family request's waiting tip first)
        Assert.True(Pump(() => SocketManager.IsOnline() && game.IsOnline(Me) && SVTime.HasServerTime, 20000));
        game.State.CreateFamily(game.State.Get(A), "Bears");
        using var a = new SocialTests.RawPlayer(game, A);

        // The family's house lists A's family; applying joins it and its panel lists both members.
        TapTheFamilyHouse();
        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<RalmeBex.FamilyListPanel>()?.grid.GetComponentsInChildren<RalmeBex.FamilyListItem>().Length == 1)));
        var item = Open<RalmeBex.FamilyListPanel>().grid.GetComponentsInChildren<RalmeBex.FamilyListItem>().Single();
        Assert.Equal(("Bears", "1/20"), (item.familyName.text, item.familyCount.text));
        item.SendMessage("OnApply");
        var main = Family();
        Assert.Contains(Members(main), m => m.roleName.text == "Other" + A && m.roleJob.text == "族长");

        // A line said in the family chat reaches A.
        var chat = Chat(main);
        chat.msgInput.text = "hello bears";
        chat.OnSend();
        Assert.Equal("hello bears", ChatMsg.Parse(a.ReadModule(822).ReadString16()).msg);

        // A red packet of 120 keys, confirmed in the pay confirm: A is told and grabs a share once.
        chat.SendMessage("OnClickSendFamilyRedPack");
        Open<CharacterConfirm>().SendMessage("OnConfirm");
        Assert.Equal(80, InventoryHelper.Currency.GetCount("key"));
        Assert.Equal(ChatManager.CHAT_TYPE_RED_PACKET, ChatMsg.Parse(a.ReadModule(822).ReadString16()).type);
        a.Send(NetProtocols.FAMILY_REDPACK_RUSH, new Wire());
        Assert.Equal(12, Share(a.ReadModule(823)));
        a.Send(NetProtocols.FAMILY_REDPACK_RUSH, new Wire());
        Assert.Equal(0, Share(a.ReadModule(823)));
        // The sender grabs too (the red packet title's tap): the keys come once and the list of shares shows; from the
        // family's panel again, a second grab gives none.
        chat.SendMessage("OnRush");
        Assert.True(Pump(() => IsOpen<RedPacketList>(), 20000));
        Assert.Equal("12", Open<RedPacketList>().diamondNum.text);
        EngineLoop.Run(300);
        Assert.Equal(92, InventoryHelper.Currency.GetCount("key"));
        Chat(FamilyAgain()).SendMessage("OnRush");
        Assert.True(Pump(() => IsOpen<RedPacketList>(), 20000));
        EngineLoop.Run(300);
        Assert.Equal(92, InventoryHelper.Currency.GetCount("key"));

        // Leaving: the player's own row asks, the tip confirms; the server and the game drop the family.
        Members(FamilyAgain()).Single(m => m.role.id == Me).SendMessage("QuitFamily");
        Open<RalmeBex.FamilyInfoTip>().SendMessage("OnOk");
        Assert.True(Pump(() => RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.id == 0, 20000));
        Assert.Equal(new[] { A }, game.State.Families.Values.Single().Members);
        game.Stop();
    }

    [Fact]
    public void OneTapApplyJoinsTheListedFamily()
    {
        PlayerFromBefore();
        var game = Boot();
        Assert.True(Pump(() => SocketManager.IsOnline() && game.IsOnline(Me) && SVTime.HasServerTime, 20000));
        game.State.CreateFamily(game.State.Get(300000003), "Bears");
        TapTheFamilyHouse();
        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<RalmeBex.FamilyListPanel>()?.grid.GetComponentsInChildren<RalmeBex.FamilyListItem>().Length == 1)));

        // The list's one-tap apply joins the family it recommends: its panel opens with both members.
        Open<RalmeBex.FamilyListPanel>().SendMessage("OnDirectlyApply");
        Assert.Equal(2, Members(Family()).Length);
        Assert.Equal(2, game.State.Families.Values.Single().Members.Count);
        game.Stop();
    }

    // A player from before the socket flag, online at boot (with the server's clock), who leads the family "Bears": its
    // panel from the family's house.
    static RalmeBex.FamilyMainPanel LeaderOfBears(out LocalServer game, string saved = null)
    {
        PlayerFromBefore();
        if (saved != null) SavedOnThisDevice(saved);
        game = Boot();
        var server = game;
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me) && SVTime.HasServerTime, 20000));
        game.State.CreateFamily(game.State.Get(Me), "Bears");
        TapTheFamilyHouse();
        return Family();
    }

    [Fact]
    public void FamilyChatLineShowsAndTheNextWaitsForTheCooldown()
    {
        var chat = Chat(LeaderOfBears(out var game));
        chat.msgInput.text = " hello family ";
        chat.OnSend();
        var row = Assert.Single(chat.grid.GetComponentsInChildren<ChatItemScript>());
        Assert.Equal("hello family", row.contentLabel.text);
        Assert.Equal("", chat.msgInput.text);

        // A second line within the cooldown is not said; after it, it is.
        chat.msgInput.text = "again";
        chat.OnSend();
        Assert.Single(chat.grid.GetComponentsInChildren<ChatItemScript>());
        Assert.True(chat.lblCDTips.gameObject.activeSelf);
        EngineLoop.Run(70);
        chat.msgInput.text = "again";
        chat.OnSend();
        Assert.Equal(2, chat.grid.GetComponentsInChildren<ChatItemScript>().Length);
        Assert.True(Pump(() => game.State.Families.Values.Single().Chat.Count == 2));
        game.Stop();
    }

    [Fact]
    public void FamilyShowsOnItsPageAndStaysInTheSave()
    {
        // The family's page shows the family at the level that its data gives its members' contribution (not their markets'
        // value: the leader's market is worth 12000), and the prosperity the next level needs.
        var main = LeaderOfBears(out var game, "{\"MarketDataManager\":{\"Farm_MarketData\":{\"marketLevel\":1,\"prise\":12000}}}");
        Assert.Equal(("Bears", "1", "0/1000"), (main.info.familyName.text, main.info.familyLevel.text, main.info.familyExp.text));
        game.State.Get(Me).Contribution = 3500;
        main = FamilyAgain();
        Assert.Equal(("3", "3500/6000", GameRegister.getPlayerName()), (main.info.familyLevel.text, main.info.familyExp.text, main.info.familyLeader.text));
        // Its skills: those of levels 2 and 3 open (the animals' 50 per mille off their waits goes to the members), level 4's not.
        var skills = main.info.grid.GetComponentsInChildren<FamilySkill>();
        Assert.Equal(new[] { true, true, false }, skills.Select(k => k.skillOpen.activeSelf));
        Assert.Equal(50, RalmeBex.FamilyInfoMgr.Instance.mMateAdditions.Single(a => a.feature == RalmeBex.SkillFeature.Anim).acce_Num);

        // The player leaves the app; started again with the server gone, the game knows its family from the save.
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);
        game.Stop();
        Restart();
        var family = RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo;
        Assert.Equal(("Bears", 3, 1), (family.name, family.level, family.memberAmount));
    }

    [Fact]
    public void FamilyTaskChestsOpenForTheirKeysAndGiveTheirCoins()
    {
        var main = LeaderOfBears(out var game, "{\"SVPlayer\":{\"currency\":{\"key\":15}}}");
        int coins = InventoryHelper.Currency.GetCount("coin");

        // While the day's tasks are not all done, the chest button opens none.
        main.taskBtn.SendMessage("OnClick");
        Assert.True(Pump(() => main.renwu.grid.GetComponentsInChildren<RalmeBex.FamilyTaskItem>().Length == 4));
        main.renwu.OpenBox();
        EngineLoop.Run(3);
        Assert.False(IsOpen<FamilyTaskBonusRewardsDialog>());

        // The family has done them all: the task tab's red point shows while the day's chests wait; its chest button opens them.
        foreach (var (task, times) in new[] { (1, 4), (3, 5), (10, 10), (11, 10) })
        {
            game.State.Families.Values.Single().TaskSubmits.AddRange(Enumerable.Repeat(new KeyValuePair<long, int>(Me, task), times));
        }
        main = FamilyAgain();
        main.taskBtn.SendMessage("OnClick");
        Assert.True(Pump(() => main.renwu.grid.GetComponentsInChildren<RalmeBex.FamilyTaskItem>().Count(t => t.finish.activeSelf) == 4));
        Assert.True(main.tabTaskSelect.warningTips.activeSelf);
        main.renwu.OpenBox();
        EngineLoop.Run(3);
        var chests = Open<FamilyTaskBonusRewardsDialog>();
        Assert.False(main.tabTaskSelect.warningTips.activeSelf);
        var boxes = chests.GetComponentsInChildren<FamilyTaskBonusReward>();

        // The first chest is free and gives 500 coins; the next one costs 10 of the player's 15 keys.
        boxes[0].SendMessage("OnClick");
        Assert.True(boxes[0].boxOpenObj.activeSelf);
        Assert.Equal("消耗10现金开启宝箱", chests.labelOpenDesc.text);
        boxes[0].SendMessage("OnClick");
        Assert.Equal(2, chests.curOpenTime);
        boxes[1].SendMessage("OnClick");
        Assert.Equal(5, InventoryHelper.Currency.GetCount("key"));
        Assert.Equal(3, chests.curOpenTime);
        EngineLoop.Run(300);
        Assert.Equal(coins + 1500, InventoryHelper.Currency.GetCount("coin"));

        // The chests open once a day: the button again opens none.
        SVUIManager.Instance.CloseDialog(chests.gameObject);
        EngineLoop.Run(3);
        main.renwu.OpenBox();
        EngineLoop.Run(3);
        Assert.False(IsOpen<FamilyTaskBonusRewardsDialog>());
        game.Stop();
    }

    [Fact]
    public void FamilyTasksOfItsLevelAreListedAndASubmissionPaysUntilTheTaskIsDone()
    {
        const long A = 300000003;
        var main = LeaderOfBears(out var game, "{\"SVPlayer\":{\"currency\":{\"bread\":3}}}");
        // A has joined and given the family 2 of the 4 breads of today's task.
        var bears = game.State.Families.Values.Single();
        game.State.JoinFamily(game.State.Get(A), bears.Id);
        bears.TaskDay = DateTime.Today;
        bears.TaskSubmits.AddRange(new[] { new KeyValuePair<long, int>(A, 1), new KeyValuePair<long, int>(A, 1) });
        game.State.Get(Me).Contribution = 995;
        main = FamilyAgain();

        // The task tab shows the task page: the tasks of the family's level 1 (not the honey of level 2).
        Assert.False(main.renwu.gameObject.activeSelf);
        main.taskBtn.SendMessage("OnClick");
        Assert.True(Pump(() => main.renwu.grid.GetComponentsInChildren<RalmeBex.FamilyTaskItem>().Length == 4));
        var bread = main.renwu.grid.GetComponentsInChildren<RalmeBex.FamilyTaskItem>().Single(t => t.conf.id == 1);
        Assert.Equal(("面包", "2/4", " 2"), (bread.itemLabel.text, bread.jindu.text, bread.ketijiao.text));

        // Each submission gives a bread and brings the task's 100 coins and the member its 5 contribution: the first
        // makes the family's 1000 of level 2 (its honey task comes); the second completes the task.
        int coins = Count("coin");
        bread.SendMessage("Submit");
        Assert.True(Pump(() => bread.jindu.text == "3/4" && main.renwu.grid.GetComponentsInChildren<RalmeBex.FamilyTaskItem>().Length == 5));
        main.jiazuBtn.SendMessage("OnClick");
        Assert.Equal("2", main.info.familyLevel.text);
        Assert.Equal("1000", Members(main).Single(m => m.role.id == Me).rolepropersity.text);
        main.taskBtn.SendMessage("OnClick");
        bread.SendMessage("Submit");
        Assert.True(Pump(() => bread.jindu.text == "4/4"));
        Assert.True(bread.finish.activeSelf);
        Assert.Equal((coins + 200, 1, 1005), (Count("coin"), Count("bread"), game.State.Get(Me).Contribution));

        // Done, it takes no more.
        bread.SendMessage("Submit");
        Assert.True(Pump(() => InfoToaster.Instance?.Description == "面包提交次数达到上限"));
        Assert.Equal(4, bears.TaskSubmits.Count);

        // The welfare page shows the member's 1005 and opens the weekly contribution gifts: the first gives its 500 coins.
        main.fuliBtn.SendMessage("OnClick");
        var week = main.fuli.weekGiftBtn[0];
        Assert.True(Pump(() => main.fuli.totalProsperty.text == "1005" && week.positveBtn.activeSelf && !IsOpen<RalmeBex.FamilyNetTip>()));
        week.positveBtn.SendMessage("OnClick");
        EngineLoop.Run(300);
        Assert.Equal(coins + 700, Count("coin"));

        // The members tab again (the submissions' answers refreshed it while hidden): each member once, at today's
        // contribution, in the grid's cells from the first.
        Assert.Equal(new[] { ("1005", 0f), ("0", 200f) }, Members(main).Select(m => (m.rolepropersity.text, m.transform.localPosition.x)));
        game.Stop();
    }

    [Fact]
    public void FamilyWelfarePageGivesTheSignInGiftAndTheWelfareOfTheLeadersJob()
    {
        var main = LeaderOfBears(out var game);
        main.fuliBtn.SendMessage("OnClick");
        var welfare = main.fuli;
        int coins = Count("coin");

        // The page asks the server's date; each gift then gives its coins (300 for signing in, 1000 to the leader) and is taken.
        Assert.True(Pump(() => welfare.signGift.enabled && !IsOpen<RalmeBex.FamilyNetTip>()));
        foreach (var gift in new[] { welfare.signGift, welfare.fuliGift })
        {
            Assert.True(gift.positveBtn.activeSelf);
            gift.positveBtn.SendMessage("OnClick");
            Assert.True(Pump(() => gift.negtiveBtn.activeSelf && !IsOpen<RalmeBex.FamilyNetTip>()));
        }
        EngineLoop.Run(300);
        Assert.Equal(coins + 1300, Count("coin"));

        // The next start of the same day shows them taken.
        SVGameManager.Instance.SendMessage("OnApplicationPause", true);
        Restart();
        Assert.True(Pump(() => SocketManager.IsOnline() && SVTime.HasServerTime, 20000));
        TapTheFamilyHouse();
        main = Family();
        main.fuliBtn.SendMessage("OnClick");
        welfare = main.fuli;
        Assert.True(Pump(() => welfare.signGift.enabled && !IsOpen<RalmeBex.FamilyNetTip>()));
        Assert.False(welfare.signGift.positveBtn.activeSelf || welfare.fuliGift.positveBtn.activeSelf);
        game.Stop();
    }

    [Fact]
    public void FamilyRedPacketAsksForKeysWhenShortAndIsNotOfferedOffline()
    {
        var chat = Chat(LeaderOfBears(out var game));
        int keys = InventoryHelper.Currency.GetCount("key");
        Assert.True(keys < 120);

        // Short of keys: the game sends nothing and leaves the family's panel for the store's keys tab.
        chat.SendMessage("OnClickSendFamilyRedPack");
        Open<CharacterConfirm>().SendMessage("OnConfirm");
        EngineLoop.Run(3);
        Assert.True(StorePanel.Instance.diamondTab.IsActive && !IsOpen<RalmeBex.FamilyMainPanel>());
        Assert.Equal(keys, InventoryHelper.Currency.GetCount("key"));

        // Offline no packet is offered.
        chat = Chat(FamilyAgain());
        game.Stop();
        Assert.True(Pump(() => !SocketManager.IsOnline(), 20000));
        EngineLoop.Run(3);
        chat.SendMessage("OnClickSendFamilyRedPack");
        Assert.False(IsOpen<CharacterConfirm>());
        Assert.Empty(game.State.Families.Values.Single().RedPacks);
    }
}
