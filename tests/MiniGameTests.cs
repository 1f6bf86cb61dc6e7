using UnityEngine;

// Castle keep and prized animals (the other mini games: FarmTests).
public class MiniGameTests : Scene
{
    static SVInventory Currency
    {
        get { return SVPlayer.Instance.GetInventory("currency"); }
    }

    static void Boot()
    {
        Spawn<LanguageMgr>();
        Spawn<GameProtoDatabase>();
        Spawn<SVUIManager>();
        EngineLoop.Step();
    }

    // A prized animal placed on the farm.
    static RuinBehavior Ruin(string id)
    {
        var go = new GameObject(id);
        go.SetActive(false);
        go.AddComponent<SVDataScript>().ProtoInstanceName = id;
        var ruin = go.AddComponent<RuinBehavior>();
        go.SetActive(true);
        return ruin;
    }

    // The prized-animal dialog as its prefab holds it: hand, requirement and reward cells, one requirement slot.
    static SVDialog PrizedAnimalPrefab()
    {
        var go = new GameObject("PrizedAnimalDialog");
        go.SetActive(false);
        var prefab = go.AddComponent<SVDialog>();
        go.AddComponent<Animation>();
        var dialog = go.AddComponent<PrizedAnimalDialog>();
        Placeholders.Fill(dialog);
        dialog.HeroPrefab = Prefab<FarmSceneFarmHandCell>();
        dialog.RequirementPrefab = Prefab<FarmSceneItemCell>();
        dialog.RequirementPrefab.GetComponent<FarmSceneItemCell>().BuyButton.AddComponent<BoxCollider>();
        dialog.RewardPrefab = Prefab<FarmSceneRewardCell>();
        dialog.ScrollGrid.AddComponent<UIGrid>();
        var slots = new GameObject("1");
        slots.transform.SetParent(dialog.RequirementGroup.transform, false);
        new GameObject("1").transform.SetParent(slots.transform, false);
        return prefab;
    }

    [Fact]
    public void PrizedAnimalExplorationTakesItsEntryItemsOnceAndSendsTheFarmHand()
    {
        Boot();
        Spawn<FarmStorageManager>();
        Resources.Load<GameObject>("UIPrefabFolder/Vignette").AddComponent<Animation>();
        HeroManager.Instance.SpawnAndIntroduceLocalHero("FarmHand_01");
        var ruin = Ruin("PrizedAnimal_Horse");
        EngineLoop.Step();
        Currency.SetCount("wheat", 3);
        Currency.SetCount("key", 1);

        // The ruin, tapped, opens its dialog; 2 wheat short, the buy button asks 2 keys: refused with 1, bought with 22.
        var dialog = SVUIManager.Instance.OpenDialog(PrizedAnimalPrefab()).GetComponent<PrizedAnimalDialog>();
        dialog.Setup(ruin);
        EngineLoop.Step();
        dialog.SendMessage("OnTapBuyRequirements");
        Assert.Equal(3, Currency.GetCount("wheat"));
        Currency.SetCount("key", 22);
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

        // Reopened while exploring, the rush button pays its keys and the exploration is done.
        dialog = SVUIManager.Instance.OpenDialog(PrizedAnimalPrefab()).GetComponent<PrizedAnimalDialog>();
        dialog.Setup(ruin);
        Assert.True(dialog.ModeTimerGroup.activeSelf);
        int cost = ruin.FastFinish.GetFastFinishCost();
        Assert.InRange(cost, 1, 4);
        dialog.FastFinishBuyButton.SendMessage("OnClick");
        Assert.Equal(20 - cost, Currency.GetCount("key"));
        Assert.True(ruin.ReadyToCollect());
        Assert.True(EngineLoop.RunUntil(() => dialog == null, 100));
    }

    // The castle keep dialog as its prefab holds it, with its card prefabs.
    static SVDialog CastleKeepPrefab()
    {
        var go = new GameObject("CastleKeepDialog");
        go.SetActive(false);
        var prefab = go.AddComponent<SVDialog>();
        var keep = go.AddComponent<CastleKeepDialog>();
        keep.heroCardPrefab = Prefab<CastleKeepCard>().GetComponent<CastleKeepCard>();
        keep.heroCardPrefab.label_Time.gameObject.AddComponent<SVLabelFit>();
        keep.prizedAnimalCardPrefab = Prefab<CastleKeepAnimalCard>().GetComponent<CastleKeepAnimalCard>();
        keep.knightCardPrefab = Prefab<CastleKeepKnightCard>().GetComponent<CastleKeepKnightCard>();
        Placeholders.Fill(keep);
        return prefab;
    }

    // The operator's catch-the-cow ratio (China channel's packs answer) makes a cow harder to pull in, not worth more keys.
    [Fact]
    public void CatchCowRatioScalesThePullsButNotTheKeys()
    {
        RemoteParams.File = System.IO.Path.Combine(Application.persistentDataPath, "params.json");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        System.IO.File.WriteAllText(RemoteParams.File, "{ \"CatchCowRatio\": 300 }");
        var server = Program.StartServer();
        Assert.True(Program.Boot(china: true));
        Assert.True(Pump(() => GameCenter.Instance.param != null));
        Assert.Equal(3f, CatchCow.ratio);
        SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("TinyGame/CatchCow"));
        EngineLoop.Step();
        var game = CatchCowiOS.Instance;
        int keys = Currency.GetCount("key");

        Assert.True(EngineLoop.RunUntil(() => game.GetCatchedCow() != null, 600));
        game.SendMessage("OnCatchClick");
        Assert.True(EngineLoop.RunUntil(() => game.state == CatchCowState.CATCHED, 60));
        int worth = int.Parse(game.GetCatchedCow().GetComponent<CowBehaivor>().scoreLabel.text);
        Assert.Contains(worth, new[] { 1, 2, 3, 10 });
        int pulls = 0;
        while (pulls < 200 && game.state == CatchCowState.CATCHED)
        {
            game.SendMessage("OnCatchedClick");
            pulls++;
        }
        int needed = (worth < 10 ? 2 * worth : 31) * 3;
        Assert.InRange(pulls, needed, needed + 1);
        Assert.True(EngineLoop.RunUntil(() => Currency.GetCount("key") == keys + worth, 300));
        server.Stop();
    }

    [Fact]
    public void CastleKeepShowsThePrizedAnimalsByLevelAndTheInvitedFriendsKnights()
    {
        var server = StartServer();
        var me = server.State.Register("300123456");
        var friend = server.State.Register("300654321");
        PlayerPrefs.SetString("LtUid", me.Uid);
        PlayerPrefs.SetString("LtAddressKey", me.Uid);
        SocialNet.UserID = (ulong)me.Id;
        Boot();
        Spawn<GameCenter>();
        Spawn<SocketManager>();
        Spawn<DialogManager>();
        Spawn<MiniHudState>();
        Spawn<IconManager>();
        Ruin("PrizedAnimal_Horse");
        HeroManager.Instance.SpawnAndIntroduceFriend(new FriendInfo { id = friend.Id.ToString() });
        var button = Spawn<ButtonOpenAchievements>();
        button.dialogPrefab = CastleKeepPrefab();
        EngineLoop.Step();
        Pump(() => GameCenter.Instance.IsWebRegisted() && !GameCenter.Instance.IsInitAPITing);

        button.SendMessage("OnClick");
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
