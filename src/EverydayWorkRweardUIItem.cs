/*
 * Displays one daily-activity reward cell. It looks up its reward config by rewardId, fills in the
 * point threshold, icon and count, and switches the cell between locked, claimable and claimed
 * looks. Init recomputes the look on Start (only if the config was found), on OnEnable, and
 * whenever EverydayWorkManager raises a task-done or reward-got event. Both subscriptions are
 * removed in OnDestroy. A reward is claimable when the manager's point total reaches needPoint and
 * its id is not yet marked as got. getUngetIndex scans the sibling cells so that only the first
 * claimable one shows tipObj.
 */
using UnityEngine;

public class EverydayWorkRweardUIItem : MonoBehaviour
{
    public UILabel pointText;
    public UILabel numText;
    public UISprite itemSp;

    public string pointTextFormat = "{0}活跃";
    public string nunTextFormat = "{0}个";

    /// <summary>
    /// Key into EverydayWorkConfigManager.instance.workReward, set per cell in the scene; if the
    /// key is absent, showReward stays null and Start skips Init.
    /// </summary>
    public int rewardId;

    public GameObject ReceiveEnabled;
    public GameObject AlreadyGetTip;
    public Animation ReceiveAniEnabledAni;  // 领取可用动画

    public TweenRotation tweenAni;
    public UISprite cellBg;

    public UILabel rewardCountLbl;

    /// <summary>
    /// Config entry resolved from rewardId, either in Start or lazily by a sibling's getUngetIndex
    /// scan.
    /// </summary>
    private EverydayWorkReward showReward;

    public GameObject tipObj;

    public void Start()
    {
        // Falls back to the first Animation found on this object or its children.
        if (ReceiveAniEnabledAni == null)
            ReceiveAniEnabledAni = transform.GetComponentInChildren<Animation>();

        if (EverydayWorkConfigManager.instance.workReward.ContainsKey(rewardId))
        {
            showReward = EverydayWorkConfigManager.instance.workReward[rewardId];
        }
        if (showReward != null)
        {
            Init();
        }
        // Each event reruns Init on this cell until OnDestroy removes the handlers.
        EverydayWorkManager.instance.OnWorkItemDoneEvent += instance_OnWorkItemDoneEvent;
        EverydayWorkManager.instance.OnWorkRewardGetEvent += instance_OnWorkRewardGetEvent;
    }

    void instance_OnWorkRewardGetEvent(int obj)
    {
        Init();
    }

    public void OnEnable()
    {
        // On the very first enable, Start has not yet resolved showReward, so the initial refresh
        // comes from Start; later re-enables refresh here.
        if (showReward != null)
        {
            Init();
        }
    }

    public void OnDestroy()
    {
        EverydayWorkManager.instance.OnWorkItemDoneEvent -= instance_OnWorkItemDoneEvent;
        EverydayWorkManager.instance.OnWorkRewardGetEvent -= instance_OnWorkRewardGetEvent;
    }

    void instance_OnWorkItemDoneEvent(EverydayWorkManager.EverydayWorkType obj)
    {
        Init();
    }

    /// <summary>
    /// Returns the reward id of the first sibling cell, in hierarchy order, that is claimable
    /// (needPoint &lt;= current points and not yet got), or -1 if none. Example: with 45 points and
    /// siblings needing 20 (already got), 30 and 40 (both unclaimed), it returns the id of the 30
    /// cell.
    /// </summary>
    private int getUngetIndex()
    {
        int p = EverydayWorkManager.instance.getPoint();
        EverydayWorkRweardUIItem[] celllist = transform.parent.GetComponentsInChildren<EverydayWorkRweardUIItem>();
        foreach (EverydayWorkRweardUIItem cell in celllist)
        {
            // A sibling whose Start has not run yet may still lack showReward, so it is resolved
            // here before its needPoint is read.
            if (cell.showReward == null && EverydayWorkConfigManager.instance.workReward.ContainsKey(cell.rewardId))
                cell.showReward = EverydayWorkConfigManager.instance.workReward[cell.rewardId];
            if (cell.showReward.needPoint <= p && !EverydayWorkManager.instance.isWorkRewardGet(cell.showReward.id))
            {
                return cell.showReward.id;
            }
        }
        return -1;
    }

    public void Init()
    {
        if (tipObj != null)
        {
            tipObj.SetActive(false);
        }
        int p = EverydayWorkManager.instance.getPoint();
        // needPoint fills pointTextFormat, e.g. needPoint 40 with the default format gives "40活跃".
        pointText.text = string.Format(pointTextFormat, showReward.needPoint.ToString());
        ProtoInventoryItem item = ItemManager.Instance.GetItem(showReward.rewardItem);
        string icon = item.icon;
        itemSp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(icon, string.Empty);
        itemSp.spriteName = icon;
        
        if (numText != null)
        {
            numText.text = string.Format(nunTextFormat, showReward.rewardCount);
        }

        rewardCountLbl.text = string.Format("x{0}", showReward.rewardCount);
        // Threshold reached: the cell is either claimed (tip shown, animations stopped) or
        // claimable (tween and animation running).
        if (showReward.needPoint <= p)
        {
            if (EverydayWorkManager.instance.isWorkRewardGet(showReward.id))
            {
                AlreadyGetTip.SetActive(true);
                tweenAni.enabled = false;
                // Disabling the tween leaves the icon at whatever angle it stopped, so rotation is
                // reset to upright.
                tweenAni.transform.localRotation = Quaternion.identity;
                if (ReceiveAniEnabledAni.isPlaying)
                {
                    ReceiveAniEnabledAni.Stop();
                    ReceiveAniEnabledAni.transform.localRotation = Quaternion.identity;
                }
            }
            else
            {
                tweenAni.enabled = true;
                AlreadyGetTip.SetActive(false);
                ReceiveAniEnabledAni.Play();
                if (tipObj != null)
                {
                    // Only the first claimable cell among its siblings shows the tip, so at most
                    // one tip is visible.
                    tipObj.SetActive(showReward.id == getUngetIndex());
                }
            }
            // Claimed and claimable cells share this background; locked cells get the other sprite
            // below.
            cellBg.SetSprite("haoyoutoubangzhudi");
        }
        else
        {
            AlreadyGetTip.SetActive(false);
            tweenAni.enabled = false;
            tweenAni.transform.localRotation = Quaternion.identity;
            if (ReceiveAniEnabledAni.isPlaying)
            {
                ReceiveAniEnabledAni.Stop();
            }
            cellBg.SetSprite("haoyoutoubangzhudi1");
        }
    }

    /// <summary>
    /// Re-checks the claim condition, so a tap on a locked or already claimed cell only refreshes
    /// and saves. On success it logs the click, shows the reward popup and marks the id got before
    /// refreshing.
    /// </summary>
    public void OnClickedGetReward()
    {
        int p = EverydayWorkManager.instance.getPoint();

        if (showReward.needPoint <= p && !EverydayWorkManager.instance.isWorkRewardGet(showReward.id))
        {
            GameCenter.Instance.SendPageTypeLog(2, 4.ToString(), "领取按钮_" + showReward.id, string.Empty);

            MarketRewardsManager.Instance.ShowRewards(showReward.rewardItem, showReward.rewardCount);
            EverydayWorkManager.instance.SetWrokRewardGet(showReward.id);
        }
        Init();
        SVGameManager.Instance.SaveUserBlob();
    }
    /// <summary>
    /// Editor context-menu helper that spawns the flying reward for workReward key 1, overwriting
    /// this cell's showReward.
    /// </summary>
    [ContextMenu("测试")]
    public void ShowFirstRewardDoober()
    {
        showReward = EverydayWorkConfigManager.instance.workReward[1];
        DooberReward(transform.position + new Vector3(0, 0, -1), showReward.rewardItem, showReward.rewardCount);
    }
    /// <summary>
    /// Creates a doober through SVUIManager at loc and sets it up for the market HUD: one-second
    /// pause, fixed fly position, no size scaling and the current language.
    /// </summary>
    protected MyDoober DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject obj = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0f, false, doorAmount, index, true);

        MyDoober doobler = obj.GetComponent<MyDoober>();
        doobler.transform.position = loc;
        doobler.pauseTime = 1f;
        doobler.enableDooberSize = false;
        doobler.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        doobler.flyPos = new Vector3(0.6f, -0.1f, -1f);
        doobler.inMarketHud = true;
        return doobler;
    }
}
