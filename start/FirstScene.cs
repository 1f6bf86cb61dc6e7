// The boot objects of the game's first scene, made from the game's own classes as the Unity player would load them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class FirstScene
{
    // The managers' prefab that the loading screen instantiates ("NewManager").
    static readonly Type[] Managers =
    {
        typeof(GameProtoDatabase), typeof(SVBootstrap), typeof(SocialNet), typeof(LanguageConfManager), typeof(MarketConfManager),
        typeof(FamilyConfManager), typeof(IAPManager_New), typeof(MarketGiftManager), typeof(MarketSkillManager),
        typeof(MarketVisitOthersManager), typeof(MoneyTreeManager), typeof(NameManager), typeof(PetManager),
        typeof(PlayerSuitClothHelper.PlayerSuitClothConfManager), typeof(RoleAssetReader), typeof(SeafarerManager_New),
        typeof(WelfareGiftManager), typeof(IconManager), typeof(FontManager), typeof(SocketManager),
        typeof(EverydayWorkConfigManager), typeof(EverydayWorkManager), typeof(MarketDataManager), typeof(MarketOfflineManager),
        typeof(FamilyDataManager),
        // The managers that the game reaches by their static instance; the storage ones before the game loads (they
        // take their share of the loaded save and of its first setup).
        typeof(FarmStorageManager), typeof(StoreHouseManager), typeof(MainTaskManager), typeof(MarketStarNpcManager),
        typeof(SVEventManager), typeof(MerchantManager), typeof(DecksOfCardsManager), typeof(WorkshopManager), typeof(TinyFarmManager),
        typeof(MarketRewardsManager), typeof(MarketExtraRewardsManager), typeof(FreeVideoManager),
        typeof(SocialDailyBonusManager_New), typeof(MotdManager), typeof(LandExpansionManager), typeof(DownloadNoticePic),
        typeof(FriendAppendBlobManager), typeof(FamilyChatManager), typeof(SVActionManager), typeof(SVQuestManager), typeof(DialogManager), typeof(MarketUIManager),
        typeof(ToasterHelper), typeof(EventMerchantComponent),
        // The player's alliance, kept up to date from the guild service (the alliance dialog shows it).
        typeof(AllianceManager),
        // The engine's shim of the game: the player's progress (level, xp) that the save reports.
        typeof(GameToEngineShim),
    };

    public static void Create()
    {
        SceneObject("LanguageMgr", typeof(LanguageMgr));
        // The scene's sound object: the market's music (its looping ambience, whose pitch the market's mode sets) and
        // the music manager.
        var sound = Fill(new GameObject("SoundManager"), typeof(AudioSource), typeof(MusicManager));
        sound.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/FV2M_Music_Ambience_Short_Mono");
        sound.GetComponent<AudioSource>().loop = true;
        sound.SetActive(true);
        var uiRoot = UiRoot();
        var newManager = ManagersPrefab();
        TinyFarmDialog(newManager);
        DressUp(newManager);

        // The loading screen has a root of its own (camera, music), which it destroys when it has played out.
        var loadingRoot = SceneObject("LoadingScreenRoot", typeof(Camera), typeof(AudioSource));
        var loading = new GameObject("LoadingScreen");
        loading.SetActive(false);
        loading.transform.SetParent(loadingRoot.transform, false);
        var screen = loading.AddComponent<LoadingScreenController>();
        screen.NewManager = newManager;
        screen.LocFileEnglish = Resources.Load<TextAsset>("Localization/en_US");
        screen.LocFileSimplifiedChinese = Resources.Load<TextAsset>("Localization/zh_CN");
        Fill(loading, typeof(LoadingScreenController));
        loading.SetActive(true);

        var register = Fill(new GameObject("GameRegister"), typeof(SVDialog), typeof(GameRegister));
        register.transform.SetParent(uiRoot.transform, false);
        Register(register.GetComponent<GameRegister>());
        register.SetActive(true);
        var hud = MarketState();
        RankDialog();
        ChatDialog();
        FriendsDialog();
        NoticePage();
        FamilyWelfarePage();
        // The scene's other game states, entered when the game pushes them.
        FarmHud(SceneObject("VisitState", typeof(VisitState)).GetComponent<VisitState>());
        // The tutorial's flow lies over the market state: it has no HUD of its own.
        SceneObject("ForcedQuestFlowState", typeof(ForcedQuestFlowState)).GetComponent<ForcedQuestFlowState>().HudPrefab = null;
        SceneObject("MiniHudState", typeof(MiniHudState));
        // The farm's builders, hidden while the player visits a friend and shown again on coming home.
        SceneObject("BuildingHeroController", typeof(BuildingHeroController));
        MoneyTree();
        // The family's house on the map: a tap enters the family (its main panel for a member, else the family list).
        SceneObject("FamilyTouchTap", typeof(FamilyTouchTap));
        FamilyTaskChests();
        FamilySkills();
        FarmObject("Beehive", typeof(MillCollect));
        Workshop();
        LandSigns(newManager);
        OrderBoard(hud);
        // The event's orders tab (its prefab, named in the event's data) holds the same order cells as the order board.
        OrderCell(Resources.Load<GameObject>("EventOfferPanel").GetComponent<EventOfferPanel>().OfferCellPrefab, typeof(EventOfferCell));
        Events(hud);
        TradingDialog();
        StallGoodsPicker();
        // The farm's trading post: a tap opens the trading dialog.
        SceneObject("TradingPost", typeof(TapOpenSeafarer));
        // The tool interaction of the board (tutorial steps ask for its tool window).
        SceneObject("ToolInteractController", typeof(ToolInteractController));
        MiniGames(hud);
        MagicCards(hud);
        CatchCowButtons(hud);
        BuyRoleButtons(hud);
    }

    // The icon manager's new register dialog (the dress-up) holds its gender checkboxes (a radio pair that tells the dress-up
    // its choice) and its hair tab, whose style and colour cells are prefabs of their own; the player's models that it and
    // the game (the skill panel, the cashier) show hold their hair styles, faces and clothes (numInPrefab 0 and 1 of the
    // cloth data) as parts with renderers.
    static void DressUp(GameObject newManager)
    {
        var editor = newManager.GetComponent<IconManager>().new_registerDialogPrefab.GetComponent<LTCharactor>();
        Prefabs.RadioGroup(editor.radioButtonRoot, editor.gameObject, (editor.manCheckBox, "OnMenGender"), (editor.womanCheckBox, "OnWoMenGender"));
        var hairTab = Child<PlayerSuitClothElementOperation>(editor, "HairTab");
        Placeholders.Fill(hairTab);
        hairTab.ClothEnum = PlayerSuitClothHelper.PlyerClothConfEnum.Hair;
        hairTab.partPrefab = Prefab("PlayerSuitClothElement", typeof(PlayerSuitClothElement));
        hairTab.skinPrefab = Prefab("PlayerSuitClothSkinElement", typeof(PlayerSuitClothSkinElement));
        foreach (var path in new[] { "Characters/Player_Boy_UI", "Characters/Player_Girl_UI",
            "prefabs/characters/Role_Dianyuan_Boy", "prefabs/characters/Role_Dianyuan_Girl" })
        {
            var model = Resources.Load<GameObject>(path);
            var suit = model.AddComponent<PlayerSuitClothHelper.PlayerSuitCloth>();
            Placeholders.Fill(suit);
            for (int i = 0; i < 2; i++)
            {
                suit.hairList.Add(new PlayerSuitClothHelper.Hair { hairPart = Child<MeshRenderer>(suit, "Hair" + i).transform });
                suit.faceTexList.Add(new PlayerSuitClothHelper.Face());
                suit.clothList.Add(new PlayerSuitClothHelper.Cloth { clothPart = Child<MeshRenderer>(suit, "Cloth" + i).transform });
            }
        }
    }

    // The prized horse on the farm (its game data's place; the player taps it). The HUD's buttons that no code names (as a
    // Unity scene's buttons, they call their own handlers): the castle keep's (the friends' knights and the prized animals)
    // and the game centre's, which lists the games that the operator's Youlechang parameter names.
    static void MiniGames(MarketHud hud)
    {
        FarmObject("PrizedAnimal_Horse", typeof(RuinBehavior));
        var keep = Prefab("CastleKeepDialog", typeof(SVDialog), typeof(CastleKeepDialog));
        Child<ButtonOpenAchievements>(hud, "CastleKeep").dialogPrefab = keep.GetComponent<SVDialog>();
        var games = Prefab("GameCenterUI", typeof(SVDialog), typeof(GameCenterUI));
        Child<SVButtonOpenDialog>(hud, "GameCenter").dialogPrefab = games.GetComponent<SVDialog>();
        // Their cards are prefabs of their own, which wake only when the dialog adds one for a knight or a game.
        var keepDialog = keep.GetComponent<CastleKeepDialog>();
        Blank(keepDialog, "heroCardPrefab");
        keepDialog.heroCardPrefab = Prefab("CastleKeepCard", typeof(CastleKeepCard)).GetComponent<CastleKeepCard>();
        Blank(keepDialog, "knightCardPrefab");
        keepDialog.knightCardPrefab = Prefab("CastleKeepKnightCard", typeof(CastleKeepKnightCard)).GetComponent<CastleKeepKnightCard>();
        var center = games.GetComponent<GameCenterUI>();
        Blank(center, "GameCardPrefab");
        center.GameCardPrefab = Prefab("GameCard", typeof(GameCenterCard));
    }

    // The game centre's cards: a tap enters the card's game. The magic-card game turns the nine cards of a round of its data,
    // each card (animated) turned by the player's tap, once the player confirms the turn's cost.
    static void MagicCards(MarketHud hud)
    {
        var card = hud.transform.Find("GameCenter").GetComponent<SVButtonOpenDialog>().dialogPrefab.GetComponent<GameCenterUI>().GameCardPrefab;
        card.AddComponent<UIButtonMessage>().functionName = "EnterGame";
        var game = card.GetComponent<GameCenterCard>().magicCardDialog.GetComponent<MagicCardDialog>();
        for (int i = 0; i < 9; i++)
        {
            var turn = Fill(Child<MagicCardGroupItem>(game.CardGroup.transform, "Card" + i).gameObject, typeof(MagicCardGroupItem), typeof(Animation), typeof(UIButtonMessage));
            turn.GetComponent<UIButtonMessage>().functionName = "OnMagicCardRecordItemClick";
            turn.SetActive(true);
        }
        Button(Child<UIButtonMessage>(game.ConfirmDialog.transform, "ConfirmButton"), game.ConfirmDialog.gameObject, "OnConfirm");
    }

    // The catch-the-cow game's buttons: the throw, on its ready part, and the pull, on its caught part.
    static void CatchCowButtons(MarketHud hud)
    {
        var card = hud.transform.Find("GameCenter").GetComponent<SVButtonOpenDialog>().dialogPrefab.GetComponent<GameCenterUI>().GameCardPrefab;
        var game = card.GetComponent<GameCenterCard>().catchCowDialog.GetComponent<CatchCow>();
        Button(Child<UIButtonMessage>(game.readyObj.transform, "ThrowButton"), game.gameObject, "OnCatchClick");
        Button(Child<UIButtonMessage>(game.catchedObj.transform, "PullButton"), game.gameObject, "OnCatchedClick");
    }

    // The character dialog's buy-role button opens the buy-role dialog, whose buy button buys the role shown.
    static void BuyRoleButtons(MarketHud hud)
    {
        var roles = hud.CharacterDialog.GetComponent<JueseUpDialog>();
        Button(Child<UIButtonMessage>(roles, "BuyRoleButton"), roles.gameObject, "OpenBuyRoleDialog");
        var buy = roles.buyRoleDialogPrefab.GetComponent<BuyRoleDialog>();
        Button(buy.buyButton.AddComponent<UIButtonMessage>(), buy.gameObject, "OnBuyRole");
    }

    // The UI root with the UI manager and camera, and what lies over every screen.
    static GameObject UiRoot()
    {
        var uiRoot = SceneObject("UI Root", typeof(UIRoot), typeof(SVUIManager), typeof(Camera), typeof(UICamera), typeof(AudioSource));
        // The main camera, on the map (the camera controller comes with it on first use).
        SceneObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        // The UI camera, whose depth the market HUD and the offline rewards raise over the market's while they show.
        var camera = SceneObject("Camera", typeof(Camera));
        camera.transform.SetParent(uiRoot.transform, false);
        // The banner of the server's notices, the danmu layer and the tutorial's focus frame.
        var banner = Fill(new GameObject("GlobalNotification"), typeof(GlobalNotification));
        banner.GetComponent<GlobalNotification>().InfoText.gameObject.AddComponent<SVLabelFit>();
        var danmu = Fill(new GameObject("GlobalDammuManager"), typeof(GlobalDammuManager));
        foreach (var part in new[] { banner, danmu, Fill(new GameObject("FTUEFocusEffectBinder"), typeof(FTUEFocusEffectBinder)) })
        {
            part.transform.SetParent(uiRoot.transform, false);
            part.SetActive(true);
        }
        return uiRoot;
    }

    // The managers' prefab, with the dialogs and toasters that its managers open.
    static GameObject ManagersPrefab()
    {
        var holder = new GameObject("[Prefabs]");
        holder.SetActive(false);
        var newManager = new GameObject("NewManager");
        newManager.transform.SetParent(holder.transform, false);
        Fill(newManager, Managers).SetActive(true);
        // The general font of the prefab is a dynamic one.
        var fonts = newManager.GetComponent<FontManager>();
        fonts.baseFont.dynamicFont = new Font();
        fonts.baseFont.material = new Material();
        return newManager;
    }

    // The market state with the market HUD as its HUD prefab; the scene enters it once the game has loaded, when the
    // market prefabs (Resources supermarket/Market_LV_n) are made with the shelves that the market config lists.
    // Returns the HUD prefab (the scene's other HUD buttons go on it).
    static MarketHud MarketState()
    {
        var hud = Prefab("MarketHud", typeof(SVHud), typeof(MarketHud), typeof(HUD));
        var m = hud.GetComponent<MarketHud>();
        Blank(m, "cur_Market");
        foreach (var name in new[] { "coin", "key" }) Display(Child<UISprite>(m, name).gameObject, name, typeof(SVHudResourceDisplay));
        Display(Child<UISprite>(m, "market_prise").gameObject, "market_prise", typeof(HudPriseDisplay));
        Display(m.normalEnergyProgress.gameObject, "market_energy", typeof(HudEnergyDisplay));
        // The HUD's mini chat (its cell the template of the lines) and its notice button.
        Fill(Child<HUDChatMiniUI>(m, "ChatMini").gameObject, typeof(HUDChatMiniUI)).SetActive(true);
        Placeholders.Hold(typeof(TapOpenNotice), "noticeDialogPrefab", typeof(NoticeManeger));
        Fill(Child<TapOpenNotice>(m, "Notice").gameObject, typeof(TapOpenNotice)).SetActive(true);
        // The welfare button's badge: how many of the welfare gifts and today's sign reward are left.
        Fill(Child<WelfareTips>(m, "Welfare").gameObject, typeof(WelfareTips)).SetActive(true);
        // The message-of-the-day button, shown while there are cards.
        Fill(Child<MotdHudIcon>(m, "Motd").gameObject, typeof(MotdHudIcon)).SetActive(true);
        VipButton(hud.GetComponent<HUD>());
        // The market's people are animated models.
        // (with the tutorial's teacher, whom its speech bubble shows)
        foreach (var role in MarketTools.roleBasePrefabs.Concat(MarketTools.roleSpecialPrefabs).Concat(MarketTools.arrCashierPrefabs).Append("Role_Canglaoshi_Girl"))
        {
            Resources.Load<GameObject>("prefabs/characters/" + role).AddComponent<Animation>();
        }
        // The game's settings prefab.
        Fill(Resources.Load("GlobalConfig") as GameObject, typeof(GlobalConfigSingleton)).SetActive(true);
        // The star panel's cell points back at the panel it lies in; a free star's block takes the tap that signs it.
        var stars = m.starNpcDialog.GetComponent<MarketStarNpcPanel>();
        var starCell = stars.cellPrefab.GetComponent<MarketStarNpcPanelCell>();
        starCell.dialog = stars.gameObject;
        Button(starCell.FreeBlock.AddComponent<UIButtonMessage>(), starCell.gameObject, "OnClickUnlock");
        starCell.FreeBlock.AddComponent<BoxCollider>();
        // The star buyer's prefab pays with a buyer's wallet.
        Wallet(Resources.Load<GameObject>("Prefabs/Npc/MarketStarNpcBuyer").GetComponent<MarketStarNpcBuyer>());
        // The HUD's star button, a scene button that no code names, opens the star panel.
        var starButton = Child<UIButtonMessage>(m, "StarNpc");
        Button(starButton, hud, "OnStarNpcClick");
        starButton.gameObject.AddComponent<BoxCollider>();
        // The settings dialog's account tab shows the account page (a tab's page that code sets is the event dialog's).
        m.settingDialog.GetComponent<GameSettingsDialog>().accountTab.targetPrefab = Prefab("AccountPage", typeof(GameSettingsAccountPage));
        // The level-up show is hidden until a level is reached.
        m.LevelUpShow.SetActive(false);
        m.burstEffectBg.AddComponent<MParticleScaler>();
        m.shangxintip.AddComponent<UIForwardEvents>();
        // The shelves' skin-change button.
        var change = Resources.Load<GameObject>("prefab_res/Resources/supermarket/change");
        change.AddComponent<UIEventListener>();
        Fill(change, typeof(ShelfDecrationChange)).SetActive(true);
        var state = SceneObject("MarketHudState", typeof(MarketHudState)).GetComponent<MarketHudState>();
        state.HudPrefab = hud;
        SVEngineNotifications.GameDidLoad += () =>
        {
            EverydayWorkRewards(m.everydayWrokDialogPrefab);
            for (int level = 1; level <= 10; level++) Market((MarketLevel)level);
            SVGameStateManager.Instance.PushGameState(state);
        };
        return m;
    }

    // The HUD's VIP badge is a button: it opens the in-app purchase dialog on its recharge page (the dialog's own
    // buttons go on to the VIP page). A scene object: no code opens the dialog by name.
    static void VipButton(HUD hud)
    {
        Fill(hud.vip, typeof(ButtonOpenInAppPurchaseDialog)).SetActive(true);
    }

    // The day's tasks dialog holds a cell for each reward of the day's points (by its id in the config).
    static void EverydayWorkRewards(SVDialog dialog)
    {
        foreach (int id in EverydayWorkConfigManager.instance.workReward.Keys)
        {
            var cell = Fill(new GameObject("Reward" + id), typeof(EverydayWorkRweardUIItem));
            cell.GetComponent<EverydayWorkRweardUIItem>().rewardId = id;
            cell.transform.SetParent(dialog.transform, false);
            cell.SetActive(true);
        }
    }

    // The money tree on the map: its looks (seed, growing, ripe) are rendered art, it turns a Christmas tree on its days
    // (data); the money-tree thief walks his ways in and out of it, as an animated model.
    static void MoneyTree()
    {
        var tree = Fill(new GameObject("MoneyTree"), typeof(MoneyTreeScript)).GetComponent<MoneyTreeScript>();
        foreach (var look in new[] { tree.SeedGroup, tree.GrowingGroup, tree.MatureGroup }) look.AddComponent<MeshRenderer>();
        var thief = Fill(new GameObject("MoneyTreeThief"), typeof(MoneyTreeBehavior)).GetComponent<MoneyTreeBehavior>();
        foreach (var way in new[] { thief.PathInController, thief.PathOutController })
        {
            way.WayPoints = new[] { new GameObject("From"), new GameObject("To") };
            foreach (var point in way.WayPoints) point.transform.SetParent(way.transform, false);
        }
        Resources.Load<GameObject>("prefabs/characters/xiong_touzhai").AddComponent<Animation>();
        tree.gameObject.SetActive(true);
        thief.gameObject.SetActive(true);
    }

    // The farm's HUD (the HUD prefab), which the visit of a friend's farm shows: the friend's card, name and level, the way
    // home. Its friends button, a scene button that no code names, opens the farm's friends dialog (the prefab that the
    // everyday work's friend task opens): out of the market (the market HUD's back button) its cards visit the friends' farms.
    static void FarmHud(VisitState visit)
    {
        visit.HudPrefab = Prefab("HUD", typeof(SVHud), typeof(HUD));
        // Its home button tells the HUD to leave the visit.
        Button(visit.HudPrefab.GetComponent<HUD>().btnBackHome.AddComponent<UIButtonMessage>(), visit.HudPrefab, "OnBackHome");
        var friends = SceneObject("FarmFriendsButton", typeof(SVButtonOpenDialog)).GetComponent<SVButtonOpenDialog>();
        friends.dialogPrefab = ((GameObject)Resources.Load("ui/prefabs/friend/FriendMainDialog")).GetComponent<SVDialog>();
    }

    // A world object of the farm, tied to its game-data entry of the same name (the player taps it).
    static void FarmObject(string id, Type behaviour)
    {
        var go = Fill(new GameObject(id), typeof(SVDataScript), behaviour);
        go.GetComponent<SVDataScript>().ProtoInstanceName = id;
        go.SetActive(true);
    }

    // The farm's bakery (its game data's workshop): a tap opens its crafting dialog; it holds the running job's fast finish.
    static void Workshop()
    {
        FarmObject("Workshop_Bakery", typeof(WorkshopCollect));
        GameObject.Find("Workshop_Bakery").AddComponent<FastFinish>();
    }

    // The signs on the farm's plots of land for sale (the plots of its game data): a tap offers the plot in the land
    // manager's toaster, whose adjacency error (a plot not next to owned land) has no buy-through button.
    static void LandSigns(GameObject newManager)
    {
        foreach (var plot in new[] { "Land_1_0", "Land_2_0", "Land_3_0" })
        {
            SceneObject("Sign_" + plot, typeof(LandExpansionSign)).GetComponent<LandExpansionSign>().LandExpansionId = plot;
        }
        var toaster = newManager.GetComponent<LandExpansionManager>().ToasterPrefab.GetComponent<LandExpansionToasterHelper>();
        foreach (var error in new[] { toaster.adjacencyError, toaster.adjacencyErrorSpecial }) Blank(error, "HardBuythroughButton");
    }

    // The farm's order board, which the HUD's shortcut (a scene button that no code names) and the daily work's order task
    // lead to by its name: its merchant's offers open in its dialog, as they do when the player taps the board.
    static void OrderBoard(MarketHud hud)
    {
        Child<OpenOrderboard>(hud, "OrderBoard");
        var board = Fill(new GameObject("Order_Board_01"), typeof(OrderboardShortCut), typeof(MerchantBehavior), typeof(OrderboardMerchantComponent));
        board.GetComponent<OrderboardMerchantComponent>().merchantId = "OrderBoard_01";
        board.SetActive(true);
        OrderCell(board.GetComponent<MerchantBehavior>().MerchantDialogPrefab.GetComponent<OrderBoardMerchantDialog>().MerchantOfferCellPrefab, typeof(MerchantOfferCell));
    }

    // The events: the HUD's event button (a scene button that no code names) and the event's building on the farm (a world
    // object of the farm, which comes once the managers are there, before the loaded game's events start); both open the
    // active event's dialog. The event's intro card, whose go button accepts the event, and its leaderboard tab, whose rows
    // are a scroll list and whose label of the player's rank has its text key, are prefabs that the data names.
    static void Events(MarketHud hud)
    {
        var button = Fill(Child<EventOfferHUD>(hud, "Event").gameObject, typeof(EventOfferHUD));
        button.GetComponent<EventOfferHUD>().HudContainer.SetActive(false);   // shown while an event is on
        button.SetActive(true);
        SVEngineNotifications.GameWillLoad += () => SceneObject("EventBuilding", typeof(EventBuildingBehavior));
        var intro = Fill(Resources.Load<GameObject>("EventIntroMOTD"), typeof(EventIntroMOTD));
        Button(Child<UIButtonMessage>(intro.transform, "GoButton"), intro, "OnGoToEventClick");
        intro.SetActive(true);
        var leaderboard = Fill(Resources.Load<GameObject>("EventLeaderboardPanel"), typeof(EventLeaderboardPanel), typeof(SVSimpleStreamingScrollPanel));
        leaderboard.GetComponent<SVSimpleStreamingScrollPanel>().CellPrefab = Prefab("EventLeaderboardRow", typeof(EventLeaderboardTableCell));
        leaderboard.GetComponent<EventLeaderboardPanel>().YourRankLabel.LocKey = "Event003_Leaderboard_YourRank";
        leaderboard.SetActive(true);
    }

    // A merchant's order cell has one goods slot (an order asks for one item), no title label (the cell's Setup would
    // name an item it has not yet been given) and no merchant dialog of its own (it finds the order board's on starting).
    static void OrderCell(GameObject cell, Type script)
    {
        var order = Fill(cell, script).GetComponent<MerchantOfferCell>();
        foreach (var part in new[] { "TitleLabel", "Icon2", "Icon3", "MerchantUI" }) Blank(order, part);
        cell.SetActive(true);
    }

    // The trading dialog (opened by its type): its tabs show the world's and the friends' stalls (each in a scroll list
    // that it fills), then the player's own stall (the stall tab).
    static void TradingDialog()
    {
        var go = Resources.Load<SVDialog>("CommunityDialog").gameObject;
        var dialog = Fill(go, typeof(CommunityDialog)).GetComponent<CommunityDialog>();
        var tabs = dialog.TradeSellTab.transform.parent;
        dialog.Tabs = new[] { Child<GameSettingsTab>(tabs, "WorldTab"), Child<GameSettingsTab>(tabs, "FriendsTab"), dialog.TradeSellTab };
        foreach (var tab in new[] { TradeBuyPanel_New.TradingTab.Global, TradeBuyPanel_New.TradingTab.Friends })
        {
            var stalls = Child<TradeBuyPanel_New>(dialog, tab + "Panel");
            stalls.TabType = tab;
            dialog.Tabs[(int)tab].target = Fill(stalls.gameObject, typeof(TradeBuyPanel_New), typeof(SVSimpleStreamingScrollPanel));
            // A stall's row: its name, the grid of its offers and the place of its owner's card.
            var row = Prefab("StallRow");
            Child<UILabel>(row.transform, "ShopName");
            Child<UIGrid>(row.transform, "Offers");
            new GameObject("FriendCardAnchor").transform.SetParent(row.transform, false);
            stalls.GetComponent<SVSimpleStreamingScrollPanel>().CellPrefab = row;
        }
        dialog.TradeSellTab.target = Fill(Child<TradeSellPanel>(dialog, "StallPanel").gameObject, typeof(TradeSellPanel));
        go.SetActive(true);
    }

    // The goods picker that a free slot of the player's stall opens: its scroll list makes a goods card for each good of
    // the barn that may go to sea.
    static void StallGoodsPicker()
    {
        var stall = Resources.Load<SVDialog>("CommunityDialog").GetComponent<CommunityDialog>().TradeSellTab.target.GetComponent<TradeSellPanel>();
        var picker = stall.sellCellPrefab.GetComponent<TradeSellOfferCell_New>().valutFlowPrefab.GetComponent<TradeValutDialog>();
        picker.StreamingScrollPanelDataManager.StreamingPanel.CellPrefab = Prefab("ValutCard", typeof(ValutCard));
    }

    // The tiny farm (the dialog that the family's feed and fondle tasks open): its animals are sprite animations, and
    // its shop drawer lists the animals to buy (an object of the farm's screen that no code names; its buttons call it).
    static void TinyFarmDialog(GameObject newManager)
    {
        var farm = newManager.GetComponent<TinyFarmManager>().tinyFarmDialog.GetComponent<TinyFarm>();
        farm.animalPrefab = Prefab("TinyFarmAnimal", typeof(TinyFarmAnimals));
        farm.animalPrefab.GetComponent<TinyFarmAnimals>().sprite.gameObject.AddComponent<UISpriteAnimation>();
        var shop = Fill(new GameObject("TinyFarmShop"), typeof(TinyFarmShop));
        shop.transform.SetParent(farm.transform, false);
        var item = shop.GetComponent<TinyFarmShop>().shopItem = Prefab("TinyFarmShopItem", typeof(TinyFarmShopItem));
        item.GetComponent<TinyFarmShopItem>().iconSprite.gameObject.AddComponent<UISpriteAnimation>();
        shop.SetActive(true);
    }

    // The rank dialog: each tab holds the marker of its rank type, and RankSort puts the tabs of the current game
    // state's ranks first.
    static void RankDialog()
    {
        var go = Resources.Load<SVDialog>("ui-prefabs-f2m/family/paihangbang/UI_Rakinglists").gameObject;
        var panel = Fill(go, typeof(RanklistPanel), typeof(RankSort)).GetComponent<RanklistPanel>();
        var tabs = new[]
        {
            (panel.Farm, RankType.FARMLEVEL, "OnTabFarmSelect"), (panel.Family, RankType.FAMILYLEVEL, "OnTabFamilySelect"),
            (panel.Persengongxian, RankType.FAMILYPERSONCONTRIBUTTION, "OnPersonContri"), (panel.PersonHongbao, RankType.FAMILYREDPACK, "OnFamilyRedpack"),
            (panel.Taoniu, RankType.TAONIU, "OnTaoniu"), (panel.Cointree, RankType.COINTREE, "OnCornTree"),
            (panel.SuperMarket, RankType.MARKETLEVEL, "OnTabMarketLevelSelect"), (panel.SuperMarketSell, RankType.MARKETSELL, "OnTabMarketSellSelect"),
        };
        foreach (var (tab, type, handler) in tabs)
        {
            tab.type = type;
            // A tap on the tab asks the panel for its ranks.
            Button(tab.gameObject.AddComponent<UIButtonMessage>(), go, handler);
            Fill(tab.gameObject, typeof(RankBonusTip), typeof(SVTab), typeof(RalmeBex.TabSelect)).SetActive(true);
        }
        go.GetComponent<RankSort>().BonusItems = tabs.Select(t => t.Item1).ToList();
        go.SetActive(true);
    }

    // The family panel's task page opens the day's chests: the dialog counts the chests opened, its nine chests (boxNum)
    // open as the player taps them. The page's tasks know their panel (closed when a task sends the player off).
    // The panel's five tabs lie side by side in its tab bar, each showing its page: the main page (the one the panel sets
    // up as it starts) shows as the panel opens, the chat, task (the tab with the red point of the day's chests), members
    // and welfare pages when their tab is tapped.
    static void FamilyTaskChests()
    {
        var panel = Resources.Load<SVDialog>("FamilyMainPanel").GetComponent<RalmeBex.FamilyMainPanel>();
        panel.renwu.parent = panel;
        panel.taskBtn = panel.tabTaskSelect.gameObject;
        var bar = new GameObject("Tabs");
        bar.transform.SetParent(panel.transform, false);
        foreach (var (tab, page) in new (GameObject, Component)[] { (panel.jiazuBtn, panel.info), (panel.chatBtn, panel.liaotian),
            (panel.taskBtn, panel.renwu), (panel.memberBtn, panel.chengyuan), (panel.fuliBtn, panel.fuli) })
        {
            tab.transform.SetParent(bar.transform, false);
            Fill(tab, typeof(SVTab), typeof(RalmeBex.TabSelect)).GetComponent<RalmeBex.TabSelect>().target = page.gameObject;
            tab.SetActive(true);
            page.gameObject.SetActive(page == panel.info);
        }
        var go = Fill(panel.renwu.OrderboardBonusRewardsDialogPrefab.gameObject, typeof(FamilyTaskBonusRewardsDialog));
        for (int i = 0; i < 9; i++) Fill(Child<Transform>(go.transform, "Box" + i).gameObject, typeof(FamilyTaskBonusReward)).SetActive(true);
        go.SetActive(true);
    }

    // The family panel's main page lists the family's skills: each opens at its family level and gives the members its
    // feature's addition (per mille off the feature's waiting times).
    static void FamilySkills()
    {
        var grid = Resources.Load<SVDialog>("FamilyMainPanel").GetComponent<RalmeBex.FamilyMainPanel>().info.grid;
        foreach (var (level, feature) in new[] { (SkillOpenLevel.LEVEL2, RalmeBex.SkillFeature.Crop), (SkillOpenLevel.LEVEL3, RalmeBex.SkillFeature.Anim), (SkillOpenLevel.LEVEL4, RalmeBex.SkillFeature.Mill) })
        {
            var skill = Child<FamilySkill>(grid, "Skill" + feature);
            (skill.level, skill.feature, skill.Accer_or_Add_value) = (level, feature, 50);
            Fill(skill.gameObject, typeof(FamilySkill)).SetActive(true);
        }
    }

    // The chat dialog that the HUD's mini chat opens: its world, family and notices pages (the world's shown first), a tab for
    // each that shows its page and tells the dialog, and on each page the handler that fills it from the chat managers.
    static void ChatDialog()
    {
        var go = Resources.Load<SVDialog>("ui/prefabs/friend/NEWMessage").gameObject;
        var dialog = Fill(go, typeof(NewChatDialog)).GetComponent<NewChatDialog>();
        dialog.WorldChatPage.AddComponent<NewChatDiaog_WorldChatHandler>().dialog = dialog;
        dialog.FamilyChatPage.AddComponent<NewChatDiaog_FamilyChatHandler>().dialog = dialog;
        dialog.SystemInfoPage.AddComponent<NewChatDiaog_NotifyHandler>().dialog = dialog;
        Tabs(go, (dialog.WorldChatPage, "OnWorldChatClicked"), (dialog.FamilyChatPage, "OnFamilyChatClicked"), (dialog.SystemInfoPage, "OnSystemInfoClicked"));
        go.SetActive(true);
    }

    // The friends dialog that the HUD's friends button opens: its tabs of the friend list (shown first), the invitations
    // and the search, each page a grid of friend cells.
    static void FriendsDialog()
    {
        var go = Resources.Load<SVDialog>("uiprefabfolder/friendPanel").gameObject;
        var panel = Fill(go, typeof(FriendSystemPanel)).GetComponent<FriendSystemPanel>();
        UnityEngine.Object.DestroyImmediate(panel.DefultTab.gameObject);
        var pages = new[] { typeof(FriendListContent), typeof(FriendInviteContent), typeof(FriendSearchContent) }.Select(type =>
        {
            var page = new GameObject(type.Name);
            page.transform.SetParent(go.transform, false);
            return (Fill(page, type), (string)null);
        }).ToArray();
        panel.DefultTab = Tabs(go, pages)[0];
        go.SetActive(true);
    }

    // A dialog's tabs, each showing its page (the first page shown, the others hidden) and sending the dialog its message.
    static RalmeBex.TabSelect[] Tabs(GameObject dialog, params (GameObject page, string message)[] pages)
    {
        var holder = new GameObject("Tabs");
        holder.transform.SetParent(dialog.transform, false);
        return pages.Select((p, i) =>
        {
            var tab = Fill(new GameObject(p.page.name + "Tab"), typeof(SVTab), typeof(RalmeBex.TabSelect), typeof(UIButtonMessage));
            tab.transform.SetParent(holder.transform, false);
            tab.GetComponent<RalmeBex.TabSelect>().target = p.page;
            tab.GetComponent<UIButtonMessage>().target = dialog;
            tab.GetComponent<UIButtonMessage>().functionName = p.message;
            tab.SetActive(true);
            p.page.SetActive(i == 0);
            return tab.GetComponent<RalmeBex.TabSelect>();
        }).ToArray();
    }

    // The friends dialog's message tab: its page (a prefab of its own, made when the tab is first chosen) lists the
    // notices that the server sent, each with its buttons.
    static void NoticePage()
    {
        var friends = Resources.Load<SVDialog>("uiprefabfolder/friendPanel").GetComponent<FriendMainDialog>();
        friends.messageTab.targetPrefab = Prefab("NotifyPage", typeof(NotifyPageScript));
    }

    // The family panel's welfare page: its ranking gift is the reward of the family's rank of last week, shown in the
    // rank bonus dialog (a prefab of its own; the placeholders take a dialog field inside a dialog for its own frame); its
    // sign-in gift and the welfare gift of the member's job are daily.
    static void FamilyWelfarePage()
    {
        var welfare = Resources.Load<SVDialog>("FamilyMainPanel").GetComponent<RalmeBex.FamilyMainPanel>().fuli;
        welfare.rankGift.giftType = RalmeBex.FamilyGiftType.RankingGift;
        welfare.signGift.giftType = RalmeBex.FamilyGiftType.SigninGift;
        welfare.fuliGift.giftType = RalmeBex.FamilyGiftType.WelfareGift;
        // The daily gifts wake once the page has the server's date (they go by its day).
        foreach (var gift in new[] { welfare.signGift, welfare.fuliGift, welfare.rankGift }) gift.enabled = false;
        // A gift's take button tells its gift, with itself (the weekly gift marks its button taken).
        foreach (var gift in welfare.weekGiftBtn.Concat(new[] { welfare.signGift, welfare.fuliGift, welfare.rankGift }))
        {
            Button(gift.positveBtn.AddComponent<UIButtonMessage>(), gift.gameObject, "OnCollect");
        }
        welfare.jz_RankBonusDialog = Prefab("jz_RankBonusDialog", typeof(SVDialog), typeof(RankAwardPanle)).GetComponent<SVDialog>();
    }

    // A HUD counter of one resource.
    static void Display(GameObject go, string resource, Type type)
    {
        var d = (SVHudResourceDisplay)go.AddComponent(type);
        Placeholders.Fill(d);
        d.ResourceName = resource;
    }

    // A buyer's wallet, a prefab of its own that opens at the cashier and shuts: its animation's events hand over the
    // money, then the reputation.
    static void Wallet(MarketNpcBuyer buyer)
    {
        Blank(buyer, "wallet");
        buyer.wallet = Prefab("Wallet", typeof(MarketNpcWallet)).GetComponent<MarketNpcWallet>();
        var wallet = buyer.wallet.gameObject.AddComponent<Animation>();
        wallet.clip = new AnimationClip { name = "wallet" };
        wallet.clip.AddEvent(new AnimationEvent { functionName = "PlayWalletOpenAnim", time = 0.5f });
        wallet.clip.AddEvent(new AnimationEvent { functionName = "PlayWalletCloseAnim", time = 1f });
        wallet.AddClip(wallet.clip, wallet.clip.name);
    }

    // A market prefab: the market dialog with its drag background, its paths (door, cashier, born and back points)
    // and one shelf for each shelf of the config open at this market level.
    static void Market(MarketLevel level)
    {
        var go = Resources.Load<SVDialog>(MarketConfManager.instance.GetMarketPrebpath(level)).gameObject;
        var market = go.AddComponent<SuperMarket>();
        market.marketLevel = level;
        market.PathMgr = Child<MarketPathMgr>(market, "Paths");
        market.Bg = Child<MarketDragBg>(market, "Bg");
        // The door is the welcome point (buyers who pass it from inside have left; the stars' fans gather at it).
        var door = Point(market.PathMgr, "welcome", MarketLocation.Men);
        door.posType = LocationType.Welcome;
        Point(market.PathMgr, "ShouYinTai", MarketLocation.ShouYinTai);
        // The star comes out of its car at the near point, and goes back to it.
        Point(market.PathMgr, "nearpos1", MarketLocation.Out);
        // Buyers are born at the door (the near-born points as many as are made at once) and leave by it.
        market.BornPos.Add(door);
        for (int i = 0; i < MarketConst.immediatelyGenNpcNum; i++) market.NearBornPos.Add(door);
        market.BurstBornPos.Add(door);
        market.BackPos.Add(door);
        market.buyer = Npc("Buyer", typeof(MarketNpcBuyer));
        market.buyer.GetComponent<MarketNpcBuyer>().startState = BuyState.Null;   // a new buyer: chooses what to buy
        var buyer = market.buyer.GetComponent<MarketNpcBuyer>();
        Wallet(buyer);
        // Its click bubble, hidden until it shows, hands the buyer its tap.
        buyer.ClickBubble.SetActive(false);
        Button(buyer.ClickBubble.AddComponent<UIButtonMessage>(), market.buyer, "OnBubbleClicked");
        market.Pedestrian = Npc("Pedestrian", typeof(MarketNpcPedestrain));
        // The pedestrians' points outside, as many as the shipped pedestrian paths name (0-3); no truck paths.
        for (int i = 0; i < 4; i++) market.mPedestrianPos.Add(Point(market.PathMgr, "Pedestrian" + i, MarketLocation.Out));
        market.truckpath = new CTruckPath[0];
        foreach (var conf in MarketConfManager.instance.marketShelfLevels)
        {
            if (conf.level != 1 || conf.marketLevel > (int)level) continue;
            // The tutorial's racks (kinds 3 and 4) carry the names its guides point at; a shelf takes taps (its click handler
            // called with it), and its restock's end plays its reaction.
            var shelf = Child<MarketShelf>(market, conf.kind == 3 ? "LanHuojia_FTUE01" : conf.kind == 4 ? "MuHuojia_FTUE02" : "Shelf_" + conf.id);
            shelf.gameObject.AddComponent<BoxCollider>();
            shelf.gameObject.AddComponent<UIButtonMessage>().functionName = "OnClickShelf";
            shelf.gameObject.AddComponent<TapReactionBehaviour>();
            shelf.shelfId = conf.id;
            shelf.wayPoint = Point(market.PathMgr, "ShelfPoint_" + conf.id, MarketLocation.Out);
            // The shelf's art that the decoration skins by kind.
            foreach (var part in ShelfParts[conf.kind - 1].Split(' ')) Child<UISprite>(shelf, part);
            // The goods on show, four places that fill as the shelf holds more.
            for (int i = 0; i < 4; i++) Child<UISprite>(shelf, "Goods" + i).gameObject.AddComponent<MarketShelfGoods>();
            Fill(shelf.gameObject, typeof(MarketShelf)).SetActive(true);
        }
        ShopsAndHouses(market);
        // The hired robot, a prefab that the market makes while the robot is hired; it comes out at a point of its own.
        market.NpcRobot = Npc("Robot", typeof(MarketNpcRobot));
        market.robotBornPos = Point(market.PathMgr, "RobotBorn", MarketLocation.Out);
        // The buyers' first route (tutorial) starts at the transfer point Transfer3; every point reaches every other.
        Child<MarketTransferpoint>(market.PathMgr, "Transfer3").mCanArrivedPoint = new List<MarketPathWaypoint>();
        var points = market.PathMgr.GetComponentsInChildren<MarketPathWaypoint>(true);
        foreach (var p in points) p.mCanArrivedPoint.AddRange(Array.FindAll(points, q => q != p));
        // The rubbish spots, as many as the market level lets lie at once, each with the point the robot sweeps it
        // from; the rubbish is animated and its broom is a prefab of its own.
        for (int i = 0; i < MarketConst.arrRubbishNum[(int)level - 1]; i++)
        {
            var spot = Child<MarketRubbishContainer>(market, "RubbishSpot" + i);
            spot.wayPoint = Point(market.PathMgr, "RubbishPoint" + i, MarketLocation.Out);
            market.poses.Add(spot.transform);
        }
        // The cashier's desk, its art a sprite that the decoration skins.
        Fill(Child<MarketCashier>(market, "Cashier").gameObject, typeof(MarketCashier)).SetActive(true);
        market.rubbish = Prefab("Rubbish", typeof(MarketRubbish), typeof(Animation)).GetComponent<MarketRubbish>();
        FillDeep(Fill(go, typeof(SuperMarket), typeof(MarketDecorationSetting))).SetActive(true);
    }

    // Round the market: a shop of each category that the shop data lists (its id the category's number + 1), with the
    // points where buyers go in and come out; the house (id 1) at its point; the parks' place (the parks are the server's,
    // its manager sets them in when they come); the employees' booths by the shops.
    static void ShopsAndHouses(SuperMarket market)
    {
        market.ShopsManager = Child<MarketShopsManager>(market, "Shops");
        market.ShopsManager.MarketShops = MarketConfManager.instance.marketShops.Select(s => s.category).Distinct().Select(category =>
        {
            var shop = Child<MarketShopControl>(market.ShopsManager, "Shop_" + category);
            shop.ShopID = (int)category + 1;
            shop.shopCategory = category;
            shop.shopPoint = Point(market.PathMgr, "ShopPoint_" + category, MarketLocation.Out);
            shop.endPoint = Point(market.PathMgr, "ShopEnd_" + category, MarketLocation.Out);
            shop.gameObject.AddComponent<BoxCollider>();
            return shop;
        }).ToArray();
        var houses = Child<MarketHousesManager>(market, "Houses");
        var house = Child<MarketHouseControl>(houses, "House_1");
        house.HouseID = 1;
        house.wayPoint = Point(market.PathMgr, "HousePoint", MarketLocation.House);
        house.gameObject.AddComponent<BoxCollider>();
        houses.MarketHouses = new[] { house };
        var parks = Child<MarketParksManager>(market, "Parks");
        parks.CurSupermarket = market;
        parks.ParkPrefab = Prefab("Park", typeof(MarketParkControl));
        ParkParts(parks.ParkPrefab.GetComponent<MarketParkControl>());
        Child<EmployeeManager>(market, "Employees");
        // A booth's dialog (its prefab, loaded by its path) has the work button.
        var employeeHud = Resources.Load<SVDialog>("prefab_res/Resources/supermarket/EmployeeHud");
        Button(Child<UIButtonMessage>(employeeHud, "WorkButton"), employeeHud.gameObject, "OnWork");
    }

    // A park: its locked part (its art and the line that tells whether it can be unlocked) takes the tap that unlocks it,
    // by its unlock panel's button; its idle part the tap that upgrades it (the player's, by its upgrade dialog's button) or
    // parks a car there (a friend's, by the idle car's button in the cars' dialog).
    static void ParkParts(MarketParkControl park)
    {
        Child<UISprite>(park.Lock.transform, "bg");
        Child<UILabel>(park.Lock.transform, "desc");
        Button(park.Lock.AddComponent<UIButtonMessage>(), park.gameObject, "OnUnlockPark");
        Button(park.Idle.AddComponent<UIButtonMessage>(), park.gameObject, "OnPark");
        var unlock = Fill(park.parkUnlockPanel, typeof(MarketParkUnlockPanel));
        Button(Child<UIButtonMessage>(unlock.transform, "UnlockButton"), unlock, "OnUnlock");
        unlock.SetActive(true);
        var upgrade = park.ParkUpGradeDialog.GetComponent<MarketParkUpGradePanel>();
        Button(upgrade.btnUpGrade.AddComponent<UIButtonMessage>(), upgrade.gameObject, "OnConfirm");
        var car = Fill(park.CarsIdelDialog.GetComponent<MarketCarsIdlePanel>().CarItem, typeof(MarketCarIdleItem));
        Button(Child<UIButtonMessage>(car.transform, "ParkButton"), car, "OnPark");
        car.SetActive(true);
    }

    // A button that calls its target's handler.
    static void Button(UIButtonMessage button, GameObject target, string handler)
    {
        button.target = target;
        button.functionName = handler;
    }

    static readonly string[] ShelfParts = { "Guizi bingxiangjia Boli", "Guizi Boli", "Huojia Boli geban", "Huojia Boli geban", "Shuiguo ShuiguoBg" };

    static MarketWaypoint Point(MarketPathMgr paths, string name, MarketLocation location)
    {
        var p = Child<MarketWaypoint>(paths, name);
        p.Location = location;
        // Each at a place of its own along the market (a walk between two takes people a moment).
        p.transform.localPosition = new Vector3(40 * paths.transform.childCount, 0, 0);
        p.mCanArrivedPoint = new List<MarketPathWaypoint>();
        return p;
    }

    // An NPC prefab: its market and targets are set when it is made, not in the prefab.
    static GameObject Npc(string name, Type type)
    {
        return FillDeep(Prefab(name, type));
    }

    // Fills the fields of the game's scripts of a prefab's blank parts too (a few levels down), except the links to the
    // market's own pieces (the market, its shelves and shops, people and waypoints, the HUD), which are set when the game runs.
    static readonly Type[] RunTimeLinks = { typeof(SuperMarket), typeof(MarketShelf), typeof(MarketShopControl), typeof(MarketHud),
        typeof(MarketNpcBuyer), typeof(MarketNpcPedestrain), typeof(MarketPathWaypoint) };
    static GameObject FillDeep(GameObject root)
    {
        for (int pass = 0; pass < 3; pass++)
        {
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!c || c.GetType().Assembly != typeof(SuperMarket).Assembly) continue;   // skips the placeholders blanked just now
                Placeholders.Fill(c);
                foreach (var f in c.GetType().GetFields())
                {
                    if (Array.Exists(RunTimeLinks, t => t.IsAssignableFrom(f.FieldType)) && f.GetValue(c) is Component p && p.transform.parent == c.transform && p.name == f.Name) Blank(c, f.Name);
                }
            }
        }
        return root;
    }

    // Leaves a field that the prefab holds empty (its placeholder made by Fill goes again).
    static void Blank(Component c, string field)
    {
        var f = c.GetType().GetField(field);
        if (f.GetValue(c) is Component placeholder) UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        f.SetValue(c, null);
    }

    // What the registration dialog's scene holds beyond blank art: a role grid for each sex (0 male, 1 female),
    // a role card prefab, and the animated or scripted objects that it drives.
    static void Register(GameRegister r)
    {
        r.iconGridList = new[] { Child<UIGrid>(r, "MaleGrid"), Child<UIGrid>(r, "FemaleGrid") };
        r.iconPrefab = Prefab("CharacterCard", typeof(CharacterCard), typeof(UIButtonPlayAnimation), typeof(Animation));
        r.httpmanager = null;   // left empty in the scene: the dialog adds its own and starts it
        r.startBtn.AddComponent<ShowOrHideUI>();
        r.roleNameObj.AddComponent<Animation>();
        r.netNameObj.AddComponent<Animation>();
        // The model stand sits in a panel of its own, which the dialog hides while a model shows.
        var modelPanel = new GameObject("ModelPanel");
        modelPanel.transform.SetParent(r.transform, false);
        r.modelPos.transform.SetParent(modelPanel.transform, false);
        // The role models that the dialog shows (modelUI of the shipped icon list) are animated prefabs.
        var icons = Resources.Load<TextAsset>("IconManager/Asset_Icon").text;
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(icons, "modelUI=\"([^\"]+)\""))
        {
            var model = Resources.Load<GameObject>(m.Groups[1].Value);
            if (model.GetComponent<Animation>() == null) model.AddComponent<Animation>();
        }
    }

    static T Child<T>(Component owner, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.AddComponent<T>();
    }

    // A prefab: an inactive template whose game scripts have their fields filled.
    static GameObject Prefab(string name, params Type[] components)
    {
        var holder = new GameObject("[Prefab " + name + "]");
        holder.SetActive(false);
        var go = Fill(new GameObject(name), components);
        go.transform.SetParent(holder.transform, false);
        go.SetActive(true);
        return go;
    }

    // An active object of the first scene with its components, their fields filled before Awake.
    static GameObject SceneObject(string name, params Type[] components)
    {
        var go = Fill(new GameObject(name), components);
        go.SetActive(true);
        return go;
    }

    // Adds the components to an inactive object and hands their TextAsset fields the shipped file
    // Resources/<Type>/<field>, their other Unity-object fields blank placeholders.
    static GameObject Fill(GameObject go, params Type[] components)
    {
        go.SetActive(false);
        foreach (var type in components)
        {
            var c = go.GetComponent(type) ?? go.AddComponent(type);
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(TextAsset) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Resources.Load<TextAsset>(type.Name + "/" + f.Name));
                }
            }
            Placeholders.Fill(c);
        }
        return go;
    }
}
