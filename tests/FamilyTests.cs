using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;

public class FamilyTests : Scene, IDisposable
{
    const long Me = 300000002;
    readonly LocalServer server = StartServer();

    public FamilyTests()
    {
        PlayerPrefs.SetString("LtUid", "2");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, Me.ToString());
    }

    public new void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    // The managers' prefab part (shipped data files, blank art).
    static void FamilyManagers()
    {
        Spawn<LanguageMgr>();
        Spawn<GameCenter>();
        Spawn<SVUIManager>();
        Spawn<SVGameManager>();
        Spawn<GameProtoDatabase>();
        Managers(typeof(LanguageConfManager), typeof(MarketConfManager), typeof(NameManager), typeof(FamilyConfManager));
        Spawn<FamilyChatManager>();
        EngineLoop.Step();
    }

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

    [Fact]
    public void JoinedFamilyChatsAndSharesARedPacketOnceEachThenIsLeft()
    {
        const long A = 300000003;
        var game = Boot();    // player Me, from before the socket flag: online at boot
        Assert.True(Pump(() => SocketManager.IsOnline() && game.IsOnline(Me)));
        game.State.CreateFamily(game.State.Get(A), "Bears");
        using var a = new SocialTests.RawPlayer(game, A);

        // The family entrance lists A's family; applying joins it and its panel lists both members.
        RalmeBex.FamilyHelper.TryEnterFamily();
        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<RalmeBex.FamilyListPanel>()?.grid.GetComponentsInChildren<RalmeBex.FamilyListItem>().Length == 1)));
        var item = Open<RalmeBex.FamilyListPanel>().grid.GetComponentsInChildren<RalmeBex.FamilyListItem>().Single();
        Assert.Equal(("Bears", "1/20"), (item.familyName.text, item.familyCount.text));
        item.SendMessage("OnApply");
        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<RalmeBex.FamilyMainPanel>() != null)));
        var main = Open<RalmeBex.FamilyMainPanel>();
        Assert.True(Pump(() => main.chengyuan.grid.GetComponentsInChildren<FamilyMemberItem>().Length == 2));
        Assert.Contains(main.chengyuan.grid.GetComponentsInChildren<FamilyMemberItem>(), m => m.roleName.text == "Other" + A && m.roleJob.text == "族长");

        // A line said in the family chat reaches A.
        var chat = main.liaotian.GetComponent<FamilyChatScript>();
        chat.msgInput.text = "hello bears";
        chat.OnSend();
        Assert.Equal("hello bears", ChatMsg.Parse(a.ReadModule(822).ReadString16()).msg);

        // A red packet of 120 keys (the confirm's handler): A is told and grabs a share once.
        InventoryHelper.Currency.Add("key", 200, "test");
        chat.SendMessage("SendFamilyRedPacket");
        Assert.Equal(80, InventoryHelper.Currency.GetCount("key"));
        Assert.Equal(ChatManager.CHAT_TYPE_RED_PACKET, ChatMsg.Parse(a.ReadModule(822).ReadString16()).type);
        a.Send(NetProtocols.FAMILY_REDPACK_RUSH, new Wire());
        Assert.Equal(12, Share(a.ReadModule(823)));
        a.Send(NetProtocols.FAMILY_REDPACK_RUSH, new Wire());
        Assert.Equal(0, Share(a.ReadModule(823)));
        // The sender grabs too: the keys come once, a second grab gives none.
        chat.SendMessage("OnRush");
        Assert.True(Pump(() => chat.mRedPacketInfo.redRoles.Count == 2));
        EngineLoop.Run(300);
        Assert.Equal(92, InventoryHelper.Currency.GetCount("key"));
        chat.SendMessage("OnRush");
        Pump(() => false, 300);
        EngineLoop.Run(300);
        Assert.Equal(92, InventoryHelper.Currency.GetCount("key"));

        // Leaving: B's own row asks, the tip confirms; the server and the game drop the family.
        main = Open<RalmeBex.FamilyMainPanel>();
        main.chengyuan.grid.GetComponentsInChildren<FamilyMemberItem>().Single(m => m.role.id == (ulong)Me).SendMessage("QuitFamily");
        Open<RalmeBex.FamilyInfoTip>().SendMessage("OnOk");
        Assert.True(Pump(() => RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.id == 0));
        Assert.Equal(new[] { A }, game.State.Families.Values.Single().Members);
        game.Stop();
    }

    [Fact]
    public void FamilyChatLineShowsAndTheNextWaitsForTheCooldown()
    {
        FamilyManagers();
        var chat = Make<FamilyChatScript>(c => c.ScrollableHitZone.AddComponent<SVSnappedPanel>());
        chat.chatItemPrefab = Make<ChatItemScript>().gameObject;
        EngineLoop.Step();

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
    }

    [Fact]
    public void FamilySkillsOpenUpToTheFamilyLevelAndStayInTheSave()
    {
        FamilyManagers();
        RalmeBex.FamilyInfoMgr.Instance.ClearInfo();
        var data = Make<FamilyDataManager>();
        data.RestoreFromBlobData(new Dictionary<string, object> { { "Farm_Family", new Dictionary<string, object> {
            { "_family_id", 1 }, { "_family_name", "Bears" }, { "_family_level", 3 }, { "_family_leaderName", "Bob" },
            { "_family_memberAmount", 2 }, { "_family_amountLimit", 20 }, { "_family_prosperity", 4500 }, { "_self_job", 4 }, { "_self_contribution", 60 } } } });
        var info = Make<RalmeBex.FamilyInfoContent>(c => c.dragPanel.AddComponent<UIDraggablePanel>());
        var skills = new[] { (SkillOpenLevel.LEVEL3, RalmeBex.SkillFeature.Anim, 10), (SkillOpenLevel.LEVEL5, RalmeBex.SkillFeature.Crop, 20) }
            .Select(k => Make<FamilySkill>(s => { s.level = k.Item1; s.feature = k.Item2; s.Accer_or_Add_value = k.Item3; s.transform.SetParent(info.grid.transform); })).ToArray();

        // The family panel shows the saved family; its level opens the level-3 skill, not the level-5 one.
        info.SetUp(RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo);
        Assert.Equal("Bears", info.familyName.text);
        Assert.Equal("4500/6000", info.familyExp.text);
        Assert.True(skills[0].skillOpen.activeSelf);
        Assert.True(skills[1].skillClose.activeSelf);
        var skill = Assert.Single(RalmeBex.FamilyInfoMgr.Instance.mMateAdditions);
        Assert.Equal((RalmeBex.SkillFeature.Anim, 3, 10), (skill.feature, skill.level, skill.acce_Num));

        // Saved and loaded again, the player keeps the same skill.
        var saved = data.GetBlobDataToSave();
        RalmeBex.FamilyInfoMgr.Instance.ClearInfo();
        data.RestoreFromBlobData(saved);
        skill = Assert.Single(RalmeBex.FamilyInfoMgr.Instance.mMateAdditions);
        Assert.Equal((RalmeBex.SkillFeature.Anim, 3, 10), (skill.feature, skill.level, skill.acce_Num));
        Assert.Equal("Bears", RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.name);
    }

    [Fact]
    public void FamilyTaskChestsOpenForTheirKeysAndGiveTheirCoins()
    {
        FamilyManagers();
        new GameObject("UI Camera", typeof(Camera), typeof(UICamera));
        InventoryHelper.Currency.Add("key", 15, "test");
        var chests = Make<FamilyTaskBonusRewardsDialog>();
        var first = Make<FamilyTaskBonusReward>();
        var second = Make<FamilyTaskBonusReward>();
        EngineLoop.Step();

        // The first chest is free and gives 500 coins; the next one costs 10 keys.
        first.SendMessage("OnClick");
        Assert.True(first.boxOpenObj.activeSelf);
        Assert.Equal("消耗10现金开启宝箱", chests.labelOpenDesc.text);
        first.SendMessage("OnClick");
        Assert.Equal(2, chests.curOpenTime);
        second.SendMessage("OnClick");
        Assert.Equal(5, InventoryHelper.Currency.GetCount("key"));
        Assert.Equal(3, chests.curOpenTime);
        EngineLoop.Run(300);
        Assert.Equal(1500, InventoryHelper.Currency.GetCount("coin"));
    }

    [Fact]
    public void FamilyRedPacketCostsItsKeysOnlineAfterTheConfirm()
    {
        FamilyManagers();
        Spawn<SVBootstrap>();
        var confirm = (GameObject)Resources.Load("prefab_res/Resources/ui/prefabs/friend/erciqueren");
        confirm.AddComponent<SVDialog>();
        Placeholders.Fill(confirm.AddComponent<CharacterConfirm>());
        var chat = Make<FamilyChatScript>(c => c.ScrollableHitZone.AddComponent<SVSnappedPanel>());
        InventoryHelper.Currency.Add("key", 200, "test");

        // Offline no packet is offered.
        var socket = Spawn<SocketManager>();
        socket.Disconnect();    // a socket left by an earlier test
        chat.SendMessage("OnClickSendFamilyRedPack");
        Assert.Empty(SVUIManager.Instance.GetOpenDialogs());

        Spawn<MarketDataManager>();
        ((GameObject)Resources.Load("GlobalConfig")).AddComponent<GlobalConfigSingleton>();
        socket.Connect();
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me)));
        chat.SendMessage("OnClickSendFamilyRedPack");
        SVUIManager.Instance.GetOpenDialogs().Single(d => d.GetComponent<CharacterConfirm>() != null).SendMessage("OnConfirm");
        Assert.Equal(80, InventoryHelper.Currency.GetCount("key"));
        EngineLoop.Step();

        // Short of keys: the game asks for more instead.
        int asked = 0;
        SVEngineNotifications.NeedMorePremiumCurrencyHandler more = (src, act, amount, cb, show, cur) => asked = amount;
        SVEngineNotifications.NeedMorePremiumCurrency += more;
        chat.SendMessage("OnClickSendFamilyRedPack");
        SVUIManager.Instance.GetOpenDialogs().Single(d => d.GetComponent<CharacterConfirm>() != null).SendMessage("OnConfirm");
        SVEngineNotifications.NeedMorePremiumCurrency -= more;
        Assert.Equal(120, asked);
        Assert.Equal(80, InventoryHelper.Currency.GetCount("key"));
    }
}
