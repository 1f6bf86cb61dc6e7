/*
 * Shows a localized tip on a parking slot for an Unlock or Offline state and forwards input on it
 * to the drag background.
 */
using UnityEngine;

public class MarketParkTips : MonoBehaviour
{
    private ParkTipsType tipsType;

    public UILabel lblTipsDesc;

    private MarketDragBg Bg;

    public void SetUp(ParkTipsType type, MarketDragBg bg)
    {
        tipsType = type;
        Bg = bg;
        updateMsg();
    }

    private void updateMsg()
    {
        // Any other type leaves the label text unchanged.
        switch (tipsType)
        {
            case ParkTipsType.Unlock:
                lblTipsDesc.text = LanguageConfManager.Instance.GetLanguageStrByKey("ParkUnlockTips");
                break;
            case ParkTipsType.Offline:
                lblTipsDesc.text = LanguageConfManager.Instance.GetLanguageStrByKey("ParkOfflineTips");
                break;
            default:
                break;
        }
        UIForwardEvents eventForward = GetComponent<UIForwardEvents>();
        if (eventForward != null)
        {
            eventForward.target = Bg.gameObject;
        }
    }

    /// <summary>
    /// Only Unlock clicks react. In visit mode a lock tip is shown, otherwise the system unlock
    /// info (id 8) is shown. Offline clicks do nothing.
    /// </summary>
    private void OnClick()
    {
        if (tipsType == ParkTipsType.Unlock)
        {
            if (MarketHud.isVisitMode)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ParkLockTips"), 1.5f, false);
            }
            else
            {
                ToasterHelper.ShowUnockInfoToaster(8, 1.5f);
            }
        }
        else if (tipsType == ParkTipsType.Offline)
        {
        }
    }
}
