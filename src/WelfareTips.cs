/*
 * Shows or hides a welfare alert badge for the tab that CurType names. updateMsg runs at Start and
 * on every AlertManagerUpdate notification, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class WelfareTips : MonoBehaviour
{
    public WTipsType CurType;
    public GameObject _alertBadge;
    public UILabel lblAlert;
	void Start () {
        updateMsg();
        SVEngineNotifications.AlertManagerUpdate += AlertUpdateCallback;
	}

    void AlertUpdateCallback()
    {
        updateMsg();
    }

    void OnDestroy()
    {
        SVEngineNotifications.AlertManagerUpdate -= AlertUpdateCallback;
    }

    void GiftPayCallback()
    {
        updateMsg();
    }
    void updateMsg()
    {
        bool visible = true;
        if (CurType == WTipsType.AllTabTip)
        {
            // The all-tabs badge shows while any of three checks is pending: Chengzhang not
            // bought, Xinshou not bought, or IsSignReward false.
            visible = !WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang) ||
                !WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Xinshou) || !MonthCardRewardManager.IsSignReward;
            if (lblAlert != null)
            {
                // The label shows how many of those same three checks are pending, from 0 to 3;
                // for example, only Xinshou bought with IsSignReward false gives 2.
                lblAlert.text = string.Format("{0}", GetAllTabTipNum());
            }
        }
        else
            if (CurType == WTipsType.TabGrowUp)
            {
                visible = !WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang);
            }
            else
                if (CurType == WTipsType.TabFresh)
                {
                    visible = !WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Xinshou);
                }
                else
                    if (CurType == WTipsType.TabSign)
                    {
                        visible = !MonthCardRewardManager.IsSignReward;
                    }

        // Any other CurType leaves visible at its default of true, so the badge shows.
        _alertBadge.SetActive(visible);
    }

    int GetAllTabTipNum()
    {
        int result = 0;
        if (!WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang))
        {
            result += 1;
        }
        if (!WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Xinshou))
        {
            result += 1;
        }
        if (!MonthCardRewardManager.IsSignReward)
        {
            result += 1;
        }
        return result;
    }
}
