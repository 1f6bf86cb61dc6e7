using UnityEngine;

// The "go" buttons of the market missions: closes the mission dialog and opens the panel, or points the
// guide arrow at the object, where the mission is done.
public class MarketMissionGuideManager
{
    // Kinds of main missions (MainTask.TaskKind) that have a "go" button.
    public bool ShowMainMissionGuideButton(int taskKind)
    {
        return taskKind >= 0 && taskKind <= 9;
    }

    static MarketHud Hud
    {
        get
        {
            SVUIManager.Instance.CloseAllDialogs(false);
            return MarketHud.Instance;
        }
    }

    static void PointAt(Component target)
    {
        if (target != null)
        {
            BouncyArrow.AttachArrow(target.gameObject);
        }
    }

    // Reputation comes from selling: go restock.
    public void GuideMainMissionPrise()
    {
        Hud.OnStoreHouse();
    }

    public void GuideMainMissionMarketLevel()
    {
        Hud.OnBuid();
    }

    public void GuideMainMissionGoodsJinHuo(MarketGoodConf conf)
    {
        if (conf != null)
        {
            Hud.OnStoreHouse(conf);
        }
        else
        {
            Hud.OnStoreHouse();
        }
    }

    // Put a good on a shelf: point at the first empty shelf.
    public void GuideMainMissionGoodsShangJia(MarketGoodConf conf)
    {
        SVUIManager.Instance.CloseAllDialogs(false);
        PointAt(SuperMarket.Instance.shelfList.Find(v => v.cur_GoodsOffer == null || v.cur_GoodsOffer.remainNum <= 0));
    }

    public void GuideMainMissionGoodsUpGrade(MarketGoodConf conf)
    {
        if (conf != null)
        {
            Hud.OnFactory(conf);
        }
        else
        {
            Hud.OnFactory();
        }
    }

    // Point at a shelf that is still below the wanted level.
    public void GuideMainMissionShelfUpGrade(int level)
    {
        SVUIManager.Instance.CloseAllDialogs(false);
        PointAt(SuperMarket.Instance.shelfList.Find(v => (int)v.Level < level));
    }

    public void GuideMainMissionJianZhu(MarketJzCategory category)
    {
        Hud.OnJz(category);
    }

    public void GuideMainMissionStarNpc()
    {
        Hud.OnStarNpcClick();
    }

    public void GuideMainMissionDecorate(MarketDecorateConf conf)
    {
        if (conf != null)
        {
            Hud.OpenDecorateDialog(conf);
        }
        else
        {
            Hud.OpenDecorateDialog();
        }
    }

    public void GuideDailyMission(RandomMission mission)
    {
        if (mission == null)
        {
            return;
        }
        switch ((RandomMissionType)mission.missionType)
        {
            case RandomMissionType.售出物品:
                GuideMainMissionGoodsJinHuo(MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(mission.missionName)));
                break;
            case RandomMissionType.清理垃圾:
                SVUIManager.Instance.CloseAllDialogs(false);
                PointAt(SuperMarket.Instance.rubbish);
                break;
            case RandomMissionType.邀请明星:
                GuideMainMissionStarNpc();
                break;
            case RandomMissionType.商业街获得金币:
            case RandomMissionType.升级商店:
                GuideMainMissionJianZhu(MarketJzCategory.Shop);
                break;
            case RandomMissionType.住宅获得好评:
            case RandomMissionType.升级住宅:
                GuideMainMissionJianZhu(MarketJzCategory.House);
                break;
            case RandomMissionType.设置热卖:
                GuideMainMissionGoodsShangJia(null);
                break;
            default:
                Hud.OnStoreHouse();
                break;
        }
    }
}
