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
        // The market HUD's dialogs that its buttons open.
        Placeholders.Hold(typeof(MarketHud), "settingDialog", typeof(GameSettingsDialog));
        Placeholders.Hold(typeof(MarketHud), "everydayWrokDialogPrefab", typeof(EverydayWorkDialog));
        Placeholders.Hold(typeof(MarketHud), "GiftLimitDialog", typeof(TimeLimitMgr));
        Placeholders.Hold(typeof(MarketHud), "MarketSkillDialog", typeof(MarketSkillPanel));
        Placeholders.Hold(typeof(MarketHud), "DecorateDialog", typeof(MarketDecoratePanel));
        Placeholders.Hold(typeof(MarketHud), "GoodsUpGradeDialog", typeof(MarketGoodsUpGradePanel));
        Placeholders.Hold(typeof(MarketHud), "MarketJzUpGradeDialog", typeof(MarketJzUpGradePanel));

        // The market's decoration places, one for each container id of the config (of any market level).
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrFloorContainer", () => Containers(DecorateType.Floor));
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrWallContainer", () => Containers(DecorateType.Wall));
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrGuaContainer", () => Containers(DecorateType.Guajian));
        Placeholders.Hold(typeof(MarketDecorationSetting), "arrBaiContainer", () => Containers(DecorateType.Baijian));
        // The storehouse's goods kind tabs (by the kind's number) and their red points (by the kind's number - 1); the
        // welfare dialog's tabs by their type's number.
        Placeholders.Hold(typeof(StoreHousePanel), "ItemTable", () => Enum.GetValues(typeof(MarketGoodsKind)).Cast<int>().Max() + 1);
        Placeholders.Hold(typeof(StoreHousePanel), "RedPoint", () => Enum.GetValues(typeof(MarketGoodsKind)).Length);
        Placeholders.Hold(typeof(WelfareDialog), "arrTabs", () => Enum.GetValues(typeof(EnumTabType)).Cast<int>().Max() + 1);
        // The daily bonus wheel's slots, one for each prize it assigns (2 coin, 2 key and 8 goods prizes).
        Placeholders.Hold(typeof(SocialDailyBonusWheel), "Slots", () => 2 + 2 + 8);
        // The small gift dialog's buy and collect buttons.
        Placeholders.Hold(typeof(GiftPackageDialog_Small), "clickBtnObj", () => 2);
    }

    static int Containers(DecorateType kind)
    {
        return MarketConfManager.instance.marketContainers.Where(c => c.kind == (int)kind)
            .SelectMany(c => c.ContainerId.Split(',')).Select(int.Parse).DefaultIfEmpty(-1).Max() + 1;
    }
}
