/*
 * A dialog that shows an offline income result and pays it out. SetUp fills the labels, stores the
 * praise and coin amounts, and keeps optional confirm and close callbacks. Confirm runs its
 * callback and closes without paying. The video button pays the stored amounts once, after the
 * video on iPhone, and the triple option pays twice the stored amounts after a confirmation; both
 * then run the close callback. Opening raises the camera depth and disperses the HUD, and
 * OnDestroy restores both only when no other dialog or visit mode is active.
 */
using UnityEngine;

using System;



public class MarketOfflineRewards : MonoBehaviour
{

    public UILabel label_prises;
    public UILabel label_coins;
    public UILabel label_energy;
    public UILabel label_title;
    public UILabel label_rewards_desc;
    public Action actionConfirm;
    public Action actionClose;

    public static MarketOfflineRewards instance = null;

    public GameObject RobotPayEntrance;

    public SVDialog welfareDialog;

    private int m_prise = 0;
    private int m_coins = 0;

    void Awake() {
        instance = this;
        // Runs in Awake, so the robot entrance already reflects RobotAlreadyBuy before SetUp or
        // Start.
        SetRobotPayEntrance();
    }

    void Start() {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        GameObject.Find("Camera").GetComponent<Camera>().depth = 4f;
        MarketNotifications.RobotExpire += RobotExpireCallback;

    }

    /// <summary>
    /// 设置界面数值
    /// </summary>
    /// <param name="prise">Prise.</param>
    /// <param name="coins">Coins.</param>
    /// <param name="energy">Energy.</param>
    public void SetUp(int prise,int coins,int energy, Action confirmCallback=null,Action closeCallback=null
        , MarketRewardType type = MarketRewardType.OFFLINE) {

        // Only the OFFLINE type sets title text; any other type leaves the title labels as they
        // are.
        m_prise = prise;
        m_coins = coins;
        switch (type) {
            case MarketRewardType.OFFLINE:
                if (GameCenter.Instance.GameLanguage == SystemLanguage.English)
                {
                    label_title.text = "Offline Income";
                    label_rewards_desc.text = "Your Offline Income:";
                }
                else
                {
                    label_title.text = "离线收益";
                    label_rewards_desc.text = "您本次离线后的收益:";
                }
                break;
        }

        if (label_prises != null) {
            label_prises.text = prise.ToString();
        }

        if (label_coins != null) {
            label_coins.text = coins.ToString();
        }

        if (label_energy != null) {
            label_energy.text = energy.ToString();
        }

        actionConfirm = confirmCallback;
        actionClose = closeCallback;
    }

    /// <summary>
    /// Unlike Close, this path runs actionConfirm and not actionClose, and it pays nothing itself.
    /// </summary>
    public void OnConfirmClick() {
        if (actionConfirm != null) {
            actionConfirm();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }
    /// <summary>
    /// 奇葩的视频，播放完之后必须左上角按x关闭才能播放完成，感觉设计的不合理
    /// 所以单独处理了
    /// </summary>
    void VideoSuccessIOS() {
        SuperMarketMgr.AddPrise(m_prise,true);
        SuperMarketMgr.AddIncome(m_coins);
        Close();
    }

    public void OnVideoClick() {
        Debug.Log("OnVideoClick");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iPhone, payment waits for the video callback; on other platforms it happens at
            // once.
            IOSSDKExction.ShowCommonDomobVideo(-12,()=>{
            VideoSuccessIOS();
            },string.Empty);
        }
        else {
            VideoSuccessIOS();
        }
    }

    public void OnX3Click() {
        SVGenericDialog.OpenLocalized(string.Empty, "Offline3XConfirm", "AllianceCommon_OK",()=>{
            // Twice the stored amounts are added. For example, 30 praise and 500 coins become 60
            // and 1000.
            SuperMarketMgr.AddPrise(m_prise * 2, true);
            SuperMarketMgr.AddIncome(m_coins * 2);
            Close();
        });
    }

    void Close() {
        if (actionClose != null) {
            actionClose();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }
    public void OnCloseClick() {
        Close();
    }


    void OnDestroy() {
        // The camera depth returns to 2 and the HUD resets only when there is no welfare dialog,
        // no queued dialog and no visit mode; otherwise both are left as they are.
        if (WelfareDialog.instance == null && DialogManager.Instance != null && 
            !DialogManager.Instance.AnyQueuedDialogs() && !MarketHud.isVisitMode) {
            GameObject.Find("Camera").GetComponent<Camera>().depth = 2f;
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        MarketNotifications.RobotExpire -= RobotExpireCallback;
    }

    private void RobotExpireCallback() {
        if (RobotPayEntrance != null) {
            RobotPayEntrance.SetActive(false);
        }
       
    }

    private void SetRobotPayEntrance() {
        if (LTComm.Singleton<SuperMarketMgr>.Instance != null && RobotPayEntrance != null) {
            RobotPayEntrance.SetActive(!LTComm.Singleton<SuperMarketMgr>.Instance.RobotAlreadyBuy);
        }
    }

    /// <summary>
    /// This dialog is closed first, which runs the close callback, and then the welfare dialog
    /// opens on the robot tab.
    /// </summary>
    void OnWelfareRobotDialog() {
        OnCloseClick();
        GameObject go = SVUIManager.Instance.OpenDialog(welfareDialog);
        go.GetComponent<WelfareDialog>().SetTab(EnumTabType.Robot);
    }

}
