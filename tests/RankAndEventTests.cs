using System;
using System.Linq;
using GameServer;
using UnityEngine;

public class RankAndEventTests : Scene, IDisposable
{
    const long Other = 300000003;
    public RankAndEventTests()
    {
        server = Program.StartServer();
    }

    public new void Dispose()
    {
        SocialNet.isOnline = false;
        base.Dispose();
    }

    static RankTitle[] Rows(RanklistPanel panel, RankType type)
    {
        return panel.grid.GetComponentsInChildren<RankTitle>().Where(r => r.rantype == type).ToArray();
    }

    // A player from before the socket flag, online at boot, past the tutorial; the HUD's rank button opens the rank list.
    RanklistPanel OpenRanks(string saved = null)
    {
        if (saved != null) SavedOnThisDevice(saved);
        PlayerFromBefore(Me);
        Assert.True(Program.Boot());
        Assert.True(Pump(() => server.IsOnline(Me)));
        PastTheTutorial();
        MarketHud.Instance.SendMessage("OnPaimingClick");
        // It opens on the market's ranks (the player is on them).
        Assert.True(Pump(() => RanklistPanel.instance != null && Rows(RanklistPanel.instance, RankType.MARKETLEVEL).Length > 0));
        return RanklistPanel.instance;
    }

    [Fact]
    public void FarmTabListsTheFarmLevelRanks()
    {
        server.State.Get(Other).Level = 50;
        server.State.Get(Other + 1).Level = 20;
        var panel = OpenRanks();
        panel.Farm.SendMessage("OnClick");
        Assert.True(Pump(() => Rows(panel, RankType.FARMLEVEL).Length == 3));
        var rows = Rows(panel, RankType.FARMLEVEL);
        Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.tilePaiming.text));
        Assert.Equal(Other.ToString(), rows[0].tileJiazudengji.text);
        Assert.Equal("50", rows[0].tileFanrongdu.text);
        Assert.Equal("3", panel.offRank.tilePaiming.text);
    }

    [Theory]
    [InlineData(4)]
    [InlineData(5)]
    public void FamilyRankTabsListTheFamiliesAndTheMembersContributionsFromLevelFive(int level)
    {
        var state = server.State;
        state.CreateFamily(state.Get(Other), "Otters");
        state.Get(Other).Name = "Bob";
        state.Get(Other).Contribution = 2500;
        state.CreateFamily(state.Get(Me), "Cubs");
        state.Get(Me).Contribution = 100;
        state.JoinFamily(state.Get(Other + 1), state.Get(Me).FamilyId);
        state.Get(Other + 1).Contribution = 700;
        var panel = OpenRanks("{\"SVPlayer\":{\"currency\":{\"level\":" + level + "}}}");

        panel.Family.SendMessage("OnClick");
        if (level < 5)
        {
            // Below level 5 the family ranks stay closed: nothing is asked.
            Pump(() => false, 300);
            Assert.False(panel.offRank.gameObject.activeSelf);
            Assert.Empty(Rows(panel, RankType.FAMILYLEVEL));
            return;
        }
        Assert.True(Pump(() => Rows(panel, RankType.FAMILYLEVEL).Length == 2 && Rows(panel, RankType.MARKETLEVEL).Length == 0));
        var rows = Rows(panel, RankType.FAMILYLEVEL);
        Assert.Equal(new[] { "Otters", "Cubs" }, rows.Select(r => r.tileJiazuming.text));
        Assert.Equal("2", rows[0].tileJiazudengji.text);        // 2500: the family data's level 2
        Assert.Equal("Bob", rows[0].tileFanrongdu.text);
        Assert.Equal("2", panel.offRank.tilePaiming.text);
        Assert.Equal("Cubs", panel.offRank.tileJiazuming.text);

        // The members' contributions within one's own family.
        panel.Persengongxian.SendMessage("OnClick");
        Assert.True(Pump(() => Rows(panel, RankType.FAMILYPERSONCONTRIBUTTION).Length == 2 && Rows(panel, RankType.FAMILYLEVEL).Length == 0));
        Assert.Equal(new[] { "700", "100" }, Rows(panel, RankType.FAMILYPERSONCONTRIBUTTION).Select(r => r.tileFanrongdu.text));
        Assert.Equal("2", panel.offRank.tilePaiming.text);
        Assert.Equal("100", panel.offRank.tileFanrongdu.text);
    }

    // Ranked 2nd of the farm board while away, the player is awarded by the operator; the login brings the award, which the
    // rank list opened from the HUD holds.
    RanklistPanel SecondOfTheFarmBoardAwarded()
    {
        server.State.Get(Other).Level = 50;
        server.State.Get(Me).Level = 20;
        server.AwardRanks();
        var panel = OpenRanks();
        Assert.True(Pump(() => NotifyManager.Instance.GetAllRankMessages().Count == 1));
        return panel;
    }

    [Fact]
    public void OperatorsAwardOfTheFarmBoardComesAtLoginAndItsTapPaysIt()
    {
        var panel = SecondOfTheFarmBoardAwarded();
        Assert.True(panel.Farm.sprite.gameObject.activeSelf);
        int coins = InventoryHelper.Currency.GetCount("coin"), keys = InventoryHelper.Currency.GetCount("key");

        // The farm tab shows it; a tap collects it (the 2nd's 5000 coins and 20 keys) and clears the tab's mark.
        panel.Farm.SendMessage("OnClick");
        Assert.True(Pump(() => UnityEngine.Object.FindObjectOfType<RankAwardPanle>() != null));
        var award = UnityEngine.Object.FindObjectOfType<RankAwardPanle>();
        Assert.Equal(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("RankPlace"), 2), award.numlabel.text);
        award.GetComponent<SVDialog>().dialogScrim.SendMessage("OnClick");
        Assert.Empty(NotifyManager.Instance.GetAllRankMessages());
        Assert.False(panel.Farm.sprite.gameObject.activeSelf);
        EngineLoop.Run(300);
        Assert.Equal((coins + 5000, keys + 20), (InventoryHelper.Currency.GetCount("coin"), InventoryHelper.Currency.GetCount("key")));
    }

    // An award not collected before the player quits is still there at the next start: the farm tab shows it.
    [Fact]
    public void AwardNotCollectedIsStillThereAtTheNextStart()
    {
        SecondOfTheFarmBoardAwarded();

        Restart();
        MarketHud.Instance.SendMessage("OnPaimingClick");
        Assert.True(Pump(() => RanklistPanel.instance != null && Rows(RanklistPanel.instance, RankType.MARKETLEVEL).Length > 0));
        Assert.Single(NotifyManager.Instance.GetAllRankMessages());
        Assert.True(RanklistPanel.instance.Farm.sprite.gameObject.activeSelf);
    }

    // A newer award of the same board takes the place of the one not collected: the farm board's award is the 1st's only.
    [Fact]
    public void NewerAwardOfTheSameBoardReplacesTheOldOne()
    {
        SecondOfTheFarmBoardAwarded();

        server.State.Get(Me).Level = 60;
        server.AwardRanks();
        Assert.True(Pump(() => NotifyManager.Instance.GetAllRankMessages().Exists(m => m.content == "1|1")));
        Assert.Equal(new[] { "1|1" }, NotifyManager.Instance.GetAllRankMessages().Select(m => m.content));
    }

    // The castle keep's join-alliance button (the HUD's castle keep) opens the alliance dialog on its create screen (for a
    // player of the level that alliances open at, in none): too few coins make no alliance, nor does another player's
    // alliance's name (the player is told so); made, it is the player's own, and the join-alliance button then opens it.
    [Fact]
    public void AllianceMadeOnTheCreateScreenBecomesThePlayersOwn()
    {
        LTConstants.DapiUrl = server.BaseUrl + "/dapi";
        server.Dapi.Guilds.Add(new System.Collections.Generic.Dictionary<string, object> { { "guildId", "g0" }, { "name", "Knights" }, { "description", "" },
            { "inviteStatus", "OPEN" }, { "memberCount", 1 }, { "meta", new System.Collections.Generic.Dictionary<string, object>() } });
        server.Dapi.Members["g0"] = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> { { Other.ToString(), new System.Collections.Generic.List<string> { "LEADER" } } };
        SavedOnThisDevice("{\"SVPlayer\":{\"currency\":{\"level\":5}}}");
        PlayerFromBefore(Me);
        Assert.True(Program.Boot());
        Assert.True(Pump(() => server.IsOnline(Me)));
        PastTheTutorial();
        Closed();
        Func<AllianceV2ManagerDialog> joinAlliance = () =>
        {
            MarketHud.Instance.transform.Find("CastleKeep").SendMessage("OnClick");
            EngineLoop.Run(3);
            UnityEngine.Object.FindObjectOfType<CastleKeepDialog>().SendMessage("OnJoinAllianceClick");
            EngineLoop.Run(3);
            return UnityEngine.Object.FindObjectOfType<AllianceV2ManagerDialog>();
        };
        var dialog = joinAlliance();
        var create = dialog.CreatePanel;
        Assert.True(create.gameObject.activeSelf);
        Assert.False(dialog.EditPanel.gameObject.activeSelf);
        create.NameInput.text = "Knights";
        create.FlagSelector.ItemGrid.GetComponentsInChildren<AllianceV2FlagSelectorCell>()[2].Button.SendMessage("OnClick");

        // Without the coins it costs, nothing is asked of the guild service.
        int cost = AllianceManager.AllianceCreationCost;
        InventoryHelper.Currency.SetCount("coin", cost - 1);
        create.CreateButton.SendMessage("OnClick");
        Pump(() => false, 300);
        Assert.Single(server.Dapi.Guilds);

        UnityEngine.Object.FindObjectOfType<SVGenericDialog>().Button.SendMessage("OnClick");
        EngineLoop.Run(30);

        // The other player's alliance's name is taken: no guild, no coins taken, the player is told why.
        InventoryHelper.Currency.SetCount("coin", cost + 5);
        create.CreateButton.SendMessage("OnClick");
        Assert.True(Pump(() => UnityEngine.Object.FindObjectOfType<SVGenericDialog>() != null));
        Assert.Equal("Another alliance already has this name.", UnityEngine.Object.FindObjectOfType<SVGenericDialog>().BodyLabel.text);
        Assert.Equal((1, cost + 5), (server.Dapi.Guilds.Count, InventoryHelper.Currency.GetCount("coin")));
        UnityEngine.Object.FindObjectOfType<SVGenericDialog>().Button.SendMessage("OnClick");
        EngineLoop.Run(30);

        create.NameInput.text = "Squires";
        create.CreateButton.SendMessage("OnClick");
        Assert.True(Pump(() => dialog.EditPanel.gameObject.activeSelf));
        Assert.False(create.gameObject.activeSelf);
        Assert.Equal(5, InventoryHelper.Currency.GetCount("coin"));
        var mine = AllianceManager.CurrentAlliance;
        Assert.Equal("Squires", mine.Name);
        Assert.Equal("alliancesFlag_03", mine.BannerIcon);
        Assert.True(mine.LocalPlayerIsLeader);
        Assert.NotNull(mine.LocalPlayer);
        Assert.Contains("LEADER", server.Dapi.Members[mine.Id][SVGameManager.PlayerID.ToString()]);

        Closed();
        dialog = joinAlliance();
        Assert.True(dialog.EditPanel.gameObject.activeSelf);
        Assert.False(dialog.CreatePanel.gameObject.activeSelf);
    }

    // The market's rank button: the market-level tab lists the boards' players by market value, the sales tab by sales.
    [Fact]
    public void MarketRankTabsListThePlayersByMarketValueAndBySales()
    {
        foreach (var (id, name, prise, sales) in new[] { (Other, "Bob", 900L, 70L), (Other + 1, "Ann", 300L, 200L) })
        {
            server.State.Get(id).Name = name;
            server.State.Get(id).Ranks["AF4"] = prise;
            server.State.Get(id).Ranks["AF5"] = sales;
        }
        // A player past the tutorial: the rank list opens on the market's ranks.
        PlayerFromBefore(Me);
        Assert.True(Program.Boot());
        PastTheTutorial();

        MarketHud.Instance.SendMessage("OnPaimingClick");
        Assert.True(Pump(() => RanklistPanel.instance != null && Rows(RanklistPanel.instance, RankType.MARKETLEVEL).Length == 3));
        var panel = RanklistPanel.instance;
        Assert.Equal(new[] { "Bob", "Ann", GameRegister.getPlayerName() }, Rows(panel, RankType.MARKETLEVEL).Select(r => r.tileJiazuming.text));
        Assert.Equal("3", panel.offRank.tilePaiming.text);

        panel.SuperMarketSell.SendMessage("OnClick");
        Assert.True(Pump(() => Rows(panel, RankType.MARKETSELL).Length >= 2 && Rows(panel, RankType.MARKETLEVEL).Length == 0));
        Assert.Equal(new[] { "200", "70" }, Rows(panel, RankType.MARKETSELL).Take(2).Select(r => r.tileFanrongdu.text));
    }
}
