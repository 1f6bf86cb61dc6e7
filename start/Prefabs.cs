// What the game's prefabs hold that no code asks of them. The stand-in engine brings a blank prefab up as the prefab
// would (the script that the game asks of it, the parts that its scripts bind or look up, art blank); this table adds
// the script of a dialog that is only opened, never asked for, and the length of a prefab's array that the data indexes.
// It is in place before the first scene is made.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

static class Prefabs
{
    [ModuleInitializer]
    internal static void Hold()
    {
        // Every dialog's prefab holds the dialog frame (SVDialog), every toaster's the toaster, beside its own script.
        Placeholders.Shell(typeof(SVDialog), typeof(SVToaster));
        // The market HUD's dialogs that its buttons open.
        Placeholders.Hold(typeof(MarketHud), "settingDialog", typeof(GameSettingsDialog));
        Placeholders.Hold(typeof(MarketHud), "everydayWrokDialogPrefab", typeof(EverydayWorkDialog));
        Placeholders.Hold(typeof(MarketHud), "GiftLimitDialog", typeof(TimeLimitMgr));
        Placeholders.Hold(typeof(MarketHud), "MarketSkillDialog", typeof(MarketSkillPanel));
        // The skill panel's info editor: the player's city, birthday (year, month, day) and signature.
        Placeholders.Hold(typeof(MarketSkillPanel), "RoleInfoEditorPanel", typeof(RoleInfoEditor));
        Placeholders.Hold(typeof(RoleInfoEditor), "birthdayInput", () => 3);
        Placeholders.Hold(typeof(MarketHud), "DecorateDialog", typeof(MarketDecoratePanel));
        Placeholders.Hold(typeof(MarketHud), "GoodsUpGradeDialog", typeof(MarketGoodsUpGradePanel));
        Placeholders.Hold(typeof(MarketHud), "MarketJzUpGradeDialog", typeof(MarketJzUpGradePanel));
        Placeholders.Hold(typeof(MarketHud), "starNpcDialog", typeof(MarketStarNpcPanel));
        Placeholders.Hold(typeof(MarketHud), "CarDialog", typeof(MarketCarsPanel));
        // The icon manager's new register dialog (a change of role in the game): the register dialog with the dress-up;
        // a register dialog has a role grid for each sex.
        Placeholders.Hold(typeof(IconManager), "new_registerDialogPrefab", typeof(GameRegister), typeof(LTCharactor));
        Placeholders.Hold(typeof(GameRegister), "iconGridList", () => 2);
        // A friend's cell opens the friend's details.
        Placeholders.Hold(typeof(FriendSystemCell), "friendDetailsDialog", typeof(FriendDetails));
        // The family main panel's chat tab holds the family chat; its member rows and info page scroll.
        Placeholders.Hold(typeof(RalmeBex.FamilyMainPanel), "liaotian", typeof(FamilyChatScript));
        Placeholders.Hold(typeof(FamilyMemberContent), "memberItemPrefab", typeof(UIForwardEvents));
        Placeholders.Hold(typeof(RalmeBex.FamilyInfoContent), "dragPanel", typeof(UIDraggablePanel));
        // The welfare page's weekly contribution gifts, one for each of its five levels (50 to 250), and their stars.
        Placeholders.Hold(typeof(FamilyWelfarerContent), "weekGiftBtn", () => 5, (gift, i) =>
        {
            ((FamilyGift)gift).giftType = RalmeBex.FamilyGiftType.ConWeekGift;
            ((FamilyGift)gift).gameObject.AddComponent<FamilyConWeek>().level = i + 1;
        });
        Placeholders.Hold(typeof(FamilyWelfarerContent), "weekGiftXing", () => 5);
        // The ranks' award of the player's rank.
        Placeholders.Hold(typeof(RanklistPanel), "awardPrefab", typeof(RankAwardPanle));
        // The family list's create button opens the family creation.
        Placeholders.Hold(typeof(RalmeBex.FamilyListPanel), "CreateFamilyDialog", typeof(RalmeBex.FamilyCreatePanel));
        // The pay confirm, a dialog opened as a GameObject (its frame asked for after its script).
        Placeholders.Hold("prefab_res/Resources/ui/prefabs/friend/erciqueren", typeof(SVDialog), typeof(CharacterConfirm));
        // The rename dialog's tooltip, whose label tells why a name is refused.
        Placeholders.Hold(typeof(GiveNameDialog), "TooltipPrefab", typeof(UILabel));
        Placeholders.Hold(typeof(MarketHud), "WelfareDialog", typeof(WelfareDialog));
        Placeholders.Hold("uiprefabfolder/friendPanel", typeof(FriendMainDialog));
        // A player's info card's message button opens the friends' main dialog (its private chats).
        Placeholders.Hold(typeof(FriendInfoDialogScript), "messageDialog", typeof(FriendMainDialog));
        // The missions dialog's pages (main task, daily missions, achievements); the discount gifts dialog.
        Placeholders.Hold(typeof(MarketHud), "MissionDialog", typeof(MarketMainMissionsPanel), typeof(MarketDailyMissionsPanel), typeof(MarketAchievementMissionsPanel));
        Placeholders.Hold(typeof(MarketHud), "GiftTeHuiDialog", typeof(MarketDiscountGiftsDialog));
        // The house's look of each level of the house data.
        Placeholders.Hold(typeof(MarketHouseControl), "arrLevels", () => MarketConfManager.instance.marketHouses.Count);
        // A park's dialogs: its upgrade (the player's park), the idle cars to park (a friend's).
        Placeholders.Hold(typeof(MarketParkControl), "ParkUpGradeDialog", typeof(MarketParkUpGradePanel));
        Placeholders.Hold(typeof(MarketParkControl), "CarsIdelDialog", typeof(MarketCarsIdlePanel));
        // The HUD's dialog of the friends' help (asked for its SVDialog first).
        Placeholders.Hold(typeof(HUD), "stealHelpPrefab", typeof(HaoYouBangZhuDialog));
        // The character button's role dialog, whose buy-role button opens the buy-role dialog; its three feed items'
        // icon, owned and price slots, and the two labels of each cost.
        Placeholders.Hold(typeof(MarketHud), "CharacterDialog", typeof(JueseUpDialog));
        Placeholders.Hold(typeof(JueseUpDialog), "buyRoleDialogPrefab", typeof(BuyRoleDialog));
        foreach (var item in new[] { "itemIcon", "itemBuy", "itemKey" }) Placeholders.Hold(typeof(JueseUpDialog), item, () => 3);
        foreach (var cost in new[] { "levelUpCost", "levelUpSpCost", "label_buyCost" }) Placeholders.Hold(typeof(JueseUpDialog), cost, () => 2);
        // The rank list's award dialog, opened on a tab whose last week's rank award is waiting.
        Placeholders.Hold(typeof(RanklistPanel), "awardPrefab", typeof(RankAwardPanle));

        // The farm's friends dialog (opened as a GameObject by the everyday work's friend task): the friend list, whose card
        // prefab is a friend's card.
        Placeholders.Hold("ui/prefabs/friend/FriendMainDialog", typeof(SVDialog), typeof(Haoyou));
        Placeholders.Hold(typeof(Haoyou), "friendCardPrefab", typeof(FriendCard));

        // The market's decoration places, one for each container id of the config (of any market level).
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrFloorContainer", () => Containers(DecorateType.Floor));
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrWallContainer", () => Containers(DecorateType.Wall));
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrGuaContainer", () => Containers(DecorateType.Guajian));
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrBaiContainer", () => Containers(DecorateType.Baijian));
        // The storehouse's goods kind tabs (by the kind's number) and their red points (by the kind's number - 1).
        // A tab shows its kind's goods; the first kind's is the one selected as the panel opens.
        Placeholders.Hold(typeof(StoreHousePanel), "ItemTable", () => Enum.GetValues(typeof(MarketGoodsKind)).Cast<int>().Max() + 1, (tab, kind) =>
        {
            UIEventListener.Get((GameObject)tab).onClick += go => NGUITools.FindInParents<StoreHousePanel>(go).UpdateItemForType(kind);
            if (kind == (int)MarketGoodsKind.Juice) NGUITools.FindInParents<StoreHousePanel>((GameObject)tab).DefaultSelectTab = (GameObject)tab;
        });
        Placeholders.Hold(typeof(StoreHousePanel), "RedPoint", () => Enum.GetValues(typeof(MarketGoodsKind)).Length);
        // Its goods menu scrolls: a drag panel above the menu's grid, which brings a chosen good into view.
        Placeholders.Hold(typeof(StoreHousePanel), "StoreHouseMenuCreator", typeof(UIDraggablePanel));
        // The storehouse's expansion dialog (opened by its path when the storehouse is full).
        Placeholders.Hold("uiprefabfolder/StoreHouseExpand", typeof(StoreHouseExpandPanel));
        // The welfare dialog's tabs by their type's number, side by side in one row (a tab hides the others' pages); the
        // sign tab (0) shows the month's daily sign rewards, the growth and newbie tabs their gift's page, the robot tab the robot shop. A page is a prefab of its own.
        Placeholders.Hold(typeof(WelfareDialog), "arrTabs", () => Enum.GetValues(typeof(EnumTabType)).Cast<int>().Max() + 1, (tab, i) =>
        {
            var t = ((GameObject)tab).transform;
            if (i > 0) t.SetParent(t.parent.parent.Find("arrTabs0"), false);
            var page = t.GetComponent<RalmeBex.TabSelect>().targetPrefab;
            page.SetActive(false);
            if (i == 0) page.GetComponent<MonthCardRrwardDialog>();
            if (i == (int)EnumTabType.Robot) RobotDurations(page.GetComponent<WelfareRobot>().robotPayDialog.GetComponent<RobotPayUI>());
            if (i != (int)EnumTabType.GrowUp && i != (int)EnumTabType.FreshMan) return;
            page.GetComponent<WelfareDialog_GiftPackage>().mGiftType = i == (int)EnumTabType.GrowUp ? WelfareGiftType.Chengzhang : WelfareGiftType.Xinshou;
        });
        Placeholders.Hold(typeof(WelfareRobot), "robotPayDialog", typeof(RobotPayUI));
        // The hired robot's model holds its vacuum cleaner, shown while it sweeps.
        Placeholders.Hold(typeof(MarketNpcRobot), "robotPrefab", typeof(roleRobot));
        // The sign page's calendar: a line of seven day cells (its grid) for each week shown.
        Placeholders.Hold(typeof(MonthCardRrwardDialog), "GridListLinePrefab", typeof(UIGrid));
        // The time-limited gift dialog's gifts, one of each kind.
        Placeholders.Hold(typeof(TimeLimitMgr), "arrGifts", () => Enum.GetValues(typeof(LimitType)).Length, (gift, i) => ((GiftTimeLimit)gift).CurType = (LimitType)(i + 1));
        // The market upgrade dialog's figures of this level and the next (area; each shelf kind's title, now, next) and
        // its shelf kinds' arrows, the reputation stars of the next level; a skill's additions at its level.
        Placeholders.Hold(typeof(UpgradeMarket), "arrLblArea", () => 2);
        foreach (var shelf in new[] { "arrLblIce", "arrLblDrank", "arrLblSnacks", "arrLblDaily", "arrLblFruits" })
            Placeholders.Hold(typeof(UpgradeMarket), shelf, () => 4);
        Placeholders.Hold(typeof(UpgradeMarket), "arrObjArrowUpTips", () => Enum.GetValues(typeof(MarketGoodsKind)).Length);
        Placeholders.Hold(typeof(UpgradeMarket), "iconObjArr", () => MarketConfManager.instance.marketPriseLevels.Max(l => l.smallLevel));
        Func<int> additions = () => MarketSkillManager.Instance.MarketSkillAdditionList.GroupBy(a => (a.id, a.level)).Max(g => g.Count());
        Placeholders.Hold(typeof(MarketSkillItem), "arrEffectDescLabel", additions);
        Placeholders.Hold(typeof(MarketSkillItem), "arrEffectValueLabel", additions);
        // The catch-the-cow game (daily work's TinyGame/CatchCow): its cows run, and it shows the day's three free throws.
        Placeholders.Hold("TinyGame/CatchCow", typeof(CatchCow));
        Placeholders.Hold(typeof(CatchCowiOS), "cowPrefab", typeof(CowBehaivor));
        Placeholders.Hold(typeof(CatchCowiOS), "lifeObjs", () => 3);
        // The daily bonus wheel's slots, one for each prize it assigns (2 coin, 2 key and 8 goods prizes).
        Placeholders.Hold(typeof(SocialDailyBonusWheel), "Slots", () => 2 + 2 + 8);
        // The in-app purchase dialog of the HUD's VIP button: its recharge cells, the VIP pages, the dialog of a role that a
        // new VIP level unlocks.
        Placeholders.Hold(typeof(ButtonOpenInAppPurchaseDialog), "dialogPrefab", typeof(IAPDialog_New));
        Placeholders.Hold(typeof(IAPDialog_New), "currencyCellPrefab", typeof(IAPCell_Currency));
        Placeholders.Hold(typeof(IAPDialog_New), "vipCellPrefab", typeof(IAPCell_VIP));
        Placeholders.Hold(typeof(IAPDialog_New), "unlockRolePrefab", typeof(UnLockRoleDialog));
        // The alliance dialog (opened by its type) and its create panel's banner cells.
        Placeholders.Hold("AllianceV2ManagerDialog", typeof(AllianceV2ManagerDialog));
        Placeholders.Hold(typeof(AllianceV2FlagSelector), "CellPrefab", typeof(AllianceV2FlagSelectorCell));
        // The order board's merchant dialog.
        Placeholders.Hold(typeof(MerchantBehavior), "MerchantDialogPrefab", typeof(OrderBoardMerchantDialog));
        // The event dialog's tabs, one for each tab of an event's data.
        Placeholders.Hold(typeof(EventMainDialog), "Tabs", () => SVProtoDatabase.GetDataByType<ProtoEvent>().Values.Max(e => e.gemTabs.Length));
        // The event's orders tab: a place for each order that an event's merchant holds.
        Placeholders.Hold(typeof(EventOfferPanel), "OfferCellAnchors", () => SVProtoDatabase.GetDataByType<ProtoMerchant>()
            .Where(m => m.Key.StartsWith(EventMerchantComponent.EventMerchantIDPrefix)).Max(m => m.Value.maxOffers));
        // The locked or closed feature's dialog (the event's building when no event is on): an icon of each kind.
        Placeholders.Hold(typeof(GenericLockedPanel), "IconObjects", () => (int)GenericLockedPanel.IconType.Length);
        // The small gift dialog's buy and collect buttons, and its rows for a gift of two items and of three.
        Placeholders.Hold(typeof(GiftPackageDialog_Small), "clickBtnObj", () => 2);
        Placeholders.Hold(typeof(GiftPackageDialog_Small), "itemList_2", () => 2);
        Placeholders.Hold(typeof(GiftPackageDialog_Small), "itemList_3", () => 3);
        // The trading stall's free slot opens the goods picker of the barn (its chosen goods' dials put them on sale).
        Placeholders.Hold(typeof(TradeSellOfferCell_New), "valutFlowPrefab", typeof(TradeValutDialog));
        Placeholders.Hold(typeof(TradeValutDialog), "dialsPanel", typeof(TradeDialsDialog));
        // The game centre's catch-the-cow card opens the catch-the-cow game.
        Placeholders.Hold(typeof(GameCenterCard), "catchCowDialog", typeof(CatchCow));
        // The crafting dialog: its wheel's six places on each side (an empty one shows its icon), and an ingredient group
        // of its recipe for each number of ingredients that a recipe has.
        Placeholders.Hold(typeof(PositionInfoContainer), "_posList", () => 6, (place, i) => ((GameObject)place).transform.Find("Icon").gameObject.AddComponent<UISprite>());
        Func<int> ingredients = () => SVProtoDatabase.GetDataByType<ProtoInventoryItem>().Values.Max(i => i.purchaseCosts.Length);
        Placeholders.Hold(typeof(CraftingDialog), "RequirementGrid", ingredients);
        Placeholders.Hold(typeof(CraftingDialog), "IngredientGroups", ingredients);
        // Its workshop queue's waiting slots, two lines of three, and its main cell: the running job's collect button.
        Placeholders.Hold(typeof(WorkshopQueue), "_waitingJobsSlots", () => 6);
        Placeholders.Hold(typeof(WorkshopQueue), "_mainCell", typeof(SVButtonCallDelegate));
        // Its magic-card card opens the magic-card game.
        Placeholders.Hold(typeof(GameCenterCard), "magicCardDialog", typeof(MagicCardDialog));
    }

    // The robot's pay dialog: its durations are a radio group in its check list (the week's checked), each checkbox telling
    // the dialog its choice.
    static void RobotDurations(RobotPayUI pay)
    {
        RadioGroup(pay.checklist.transform, pay.gameObject, (pay.SixHours, "SixHoursCheck"), (pay.OneDay, "OneDayCheck"), (pay.ThreeDay, "ThreeDayCheck"), (pay.SevenDay, "SevenDayCheck"));
        pay.SixHours.startsChecked = pay.OneDay.startsChecked = pay.ThreeDay.startsChecked = false;
    }

    // Checkboxes made a radio group under their root, each telling the receiver's handler of its own that it changed.
    internal static void RadioGroup(Transform root, GameObject receiver, params (UICheckbox box, string handler)[] boxes)
    {
        foreach (var (box, handler) in boxes)
        {
            box.transform.SetParent(root, false);
            box.radioButtonRoot = root;
            box.eventReceiver = receiver;
            box.functionName = handler;
        }
    }

    static int Containers(DecorateType kind)
    {
        return MarketConfManager.instance.marketContainers.Where(c => c.kind == (int)kind)
            .SelectMany(c => c.ContainerId.Split(',')).Select(int.Parse).DefaultIfEmpty(-1).Max() + 1;
    }
}
