using UnityEngine;

// Castle keep, prized animals, the game centre's games (the other mini games: FarmTests), on the booted game.
public class MiniGameTests : Scene
{
    static SVInventory Currency
    {
        get { return SVPlayer.Instance.GetInventory("currency"); }
    }

    // The prized horse on the farm, tapped by the player: its dialog.
    static PrizedAnimalDialog TapTheHorse()
    {
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("PrizedAnimal_Horse")));
        EngineLoop.Step();
        return Object.FindObjectOfType<PrizedAnimalDialog>();
    }

    // A farm hand of the player's (in the save) sent to the horse.
    [Fact]
    public void PrizedAnimalExplorationTakesItsEntryItemsOnceAndSendsTheFarmHand()
    {
        SavedOnThisDevice("{\"SVPlayer\":{\"currency\":{\"wheat\":3,\"key\":1}},\"HeroManager\":{\"FarmHand_01\":{\"proto\":\"FarmHand_01\"}}}");
        var server = Boot();
        PastTheTutorial();
        var ruin = GameObject.Find("PrizedAnimal_Horse").GetComponent<RuinBehavior>();

        // The horse, tapped, opens its dialog; 2 wheat short, the buy button asks 2 keys: refused with 1, bought with 22.
        var dialog = TapTheHorse();
        dialog.SendMessage("OnTapBuyRequirements");
        Assert.Equal(3, Currency.GetCount("wheat"));
        Currency.Add("key", 21, "test");
        dialog.SendMessage("OnTapBuyRequirements");
        Object.FindObjectOfType<SpendConfirmDialog>().ConfirmButton.SendMessage("OnClick");
        Assert.Equal(5, Currency.GetCount("wheat"));
        Assert.Equal(20, Currency.GetCount("key"));

        // The farm hand is dragged onto a pedestal and the explore button pressed.
        Assert.False(dialog.ExploreUnlockedButton.gameObject.activeSelf);
        var hand = System.Array.Find(dialog.ScrollGrid.GetComponentsInChildren<FarmSceneFarmHandCell>(), c => c.HeroId != null);
        hand.Model.SendMessage("OnPress", false);
        Assert.True(dialog.ExploreUnlockedButton.gameObject.activeSelf);
        dialog.ExploreUnlockedButton.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => dialog == null, 100));

        Assert.True(ruin.IsExploring);
        Assert.Equal(0, Currency.GetCount("wheat"));
        Assert.Equal(20, Currency.GetCount("key"));
        Assert.Equal(new[] { "FarmHand_01" }, HeroManager.Instance.GetHeroesAtLocation("PrizedAnimal_Horse"));
        Assert.Equal(HeroState.BUSY, HeroManager.Instance.GetHero("FarmHand_01").CurrentState);

        // Tapped again while exploring, the rush button pays its keys and the exploration is done.
        dialog = TapTheHorse();
        Assert.True(dialog.ModeTimerGroup.activeSelf);
        int cost = ruin.FastFinish.GetFastFinishCost();
        Assert.InRange(cost, 1, 4);
        dialog.FastFinishBuyButton.SendMessage("OnClick");
        Assert.Equal(20 - cost, Currency.GetCount("key"));
        Assert.True(ruin.ReadyToCollect());
        Assert.True(EngineLoop.RunUntil(() => dialog == null, 100));
        server.Stop();
    }

    // The operator's catch-the-cow ratio (China channel's packs answer) makes a cow harder to pull in, not worth more keys.
    // The game is reached from the HUD's game centre, whose games the operator's Youlechang parameter names.
    [Fact]
    public void CatchCowRatioScalesThePullsButNotTheKeys()
    {
        RemoteParams.File = System.IO.Path.Combine(Application.persistentDataPath, "params.json");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        System.IO.File.WriteAllText(RemoteParams.File, "{ \"CatchCowRatio\": 300, \"Youlechang\": \"1\" }");
        var server = Program.StartServer();
        Assert.True(Program.Boot(china: true));
        Assert.True(Pump(() => GameCenter.Instance.param != null));
        Assert.Equal(3f, CatchCow.ratio);
        Closed();
        MarketHud.Instance.transform.Find("GameCenter").SendMessage("OnClick");
        EngineLoop.Step();
        var card = Assert.Single(GameCenterUI.Instance.grid.GetComponentsInChildren<GameCenterCard>(), c => c._games.type == (int)GameType.TAONIU);
        card.SendMessage("OnClick");
        EngineLoop.Step();
        var game = CatchCowiOS.Instance;
        int keys = Currency.GetCount("key");

        // The day's three free throws each catch a cow that comes: the first is pulled in, the others get away.
        for (int throws = 0; throws < 3; throws++)
        {
            Assert.True(EngineLoop.RunUntil(() => game.state == CatchCowState.READY && game.GetCatchedCow() != null, 600));
            game.readyObj.transform.Find("ThrowButton").SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => game.state == CatchCowState.CATCHED, 60));
            if (throws > 0) continue;
            int worth = int.Parse(game.GetCatchedCow().GetComponent<CowBehaivor>().scoreLabel.text);
            Assert.Contains(worth, new[] { 1, 2, 3, 10 });
            int pulls = 0;
            while (pulls < 200 && game.state == CatchCowState.CATCHED)
            {
                game.catchedObj.transform.Find("PullButton").SendMessage("OnClick");
                pulls++;
            }
            int needed = (worth < 10 ? 2 * worth : 31) * 3;
            Assert.InRange(pulls, needed, needed + 1);
            Assert.True(EngineLoop.RunUntil(() => Currency.GetCount("key") == keys + worth, 300));
        }
        Assert.All(game.lifeObjs, life => Assert.False(life.activeSelf));
        server.Stop();
    }

    // The magic-card game, listed in the HUD's game centre by the operator's Youlechang parameter, entered by its card's tap:
    // the round's cards are shown, then turned face down. A card tapped and its turn confirmed shows the round's next reward,
    // which the player gets: the first turn is free, the second costs 2 keys.
    [Fact]
    public void MagicCardTurnsGiveTheRoundsRewardsInTurnAndCostMoreKeysEachTurn()
    {
        RemoteParams.File = System.IO.Path.Combine(Application.persistentDataPath, "params.json");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        System.IO.File.WriteAllText(RemoteParams.File, "{ \"Youlechang\": \"2\" }");
        server = RegisteredChinaPlayer();
        Assert.True(Pump(() => GameCenter.Instance.param != null));
        MarketHud.Instance.transform.Find("GameCenter").SendMessage("OnClick");
        EngineLoop.Step();
        Assert.Single(GameCenterUI.Instance.grid.GetComponentsInChildren<GameCenterCard>(), c => c._games.type == (int)GameType.FANPAI).SendMessage("OnClick");
        EngineLoop.Step();
        var game = MagicCardDialog.Instance;
        Assert.True(EngineLoop.RunUntil(() => game.MagicCardDialogState == MagicCardDialogState.PlayState, 600));
        var cards = System.Array.FindAll(game.CardGroup.GetComponentsInChildren<MagicCardGroupItem>(), c => !c.isSpecial);
        void Turn(MagicCardGroupItem card, string cost)
        {
            card.SendMessage("OnClick");
            var confirm = Object.FindObjectOfType<MagicCardConfirmDialog>();
            Assert.Equal(cost, confirm.costLabel.text);
            confirm.transform.Find("ConfirmButton").SendMessage("OnClick");
            Assert.True(card.isSelect);
        }

        // The card data's first round: 10 keys, then 200 coins.
        int keys = Currency.GetCount("key"), coins = Currency.GetCount("coin");
        Turn(cards[0], "0");
        Assert.Equal("x10", cards[0].NumLabel.text);
        Assert.True(EngineLoop.RunUntil(() => Currency.GetCount("key") == keys + 10, 600));
        Turn(cards[1], "2");
        Assert.Equal("x200", cards[1].NumLabel.text);
        Assert.Equal(keys + 8, Currency.GetCount("key"));
        Assert.True(EngineLoop.RunUntil(() => Currency.GetCount("coin") == coins + 200, 600));
    }

    // A friend's knight invited to the farm (in the save, as the invitation left it), the player online: the HUD's castle keep
    // button opens the keep.
    [Fact]
    public void CastleKeepShowsThePrizedAnimalsByLevelAndTheInvitedFriendsKnights()
    {
        PlayerFromBefore();
        var server = Program.StartServer();
        var friend = server.State.Register("300654321");
        SavedOnThisDevice("{\"HeroManager\":{\"" + friend.Id + "\":{\"proto\":\"FarmHand_01\",\"friend\":true,\"invitation\":" + (SVTime.CurrentUnix() + 3600) + "}}}");
        Assert.True(Program.Boot());
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me)));
        PastTheTutorial();
        Closed();

        MarketHud.Instance.transform.Find("CastleKeep").SendMessage("OnClick");
        var keep = Object.FindObjectOfType<CastleKeepDialog>();
        Assert.True(Pump(() => keep.heroGrid.transform.childCount > 0));
        var knight = keep.heroGrid.GetComponentInChildren<CastleKeepCard>();
        Assert.Equal(friend.Name, knight.label_Name.text);
        Assert.True(knight.availablePanel.activeSelf);

        // The horse (level 1, on the farm) can be visited; the cow waits for level 10.
        var cards = keep.animalGrid.GetComponentsInChildren<CastleKeepAnimalCard>();
        var horseCard = System.Array.Find(cards, c => c.AvailableGroup.activeSelf);
        var cowCard = System.Array.Find(cards, c => c.LockGroup.activeSelf);
        Assert.Equal(2, cards.Length);
        Assert.True(horseCard.GoButton.gameObject.activeSelf);
        Assert.False(cowCard.GoButton.gameObject.activeSelf);
        horseCard.SendMessage("OnGoClick");
        EngineLoop.Step();
        Assert.True(keep == null);
        server.Stop();
    }
}
