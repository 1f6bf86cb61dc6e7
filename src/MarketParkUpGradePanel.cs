/*
 * Opens a dialog for upgrading a parking slot by one level, up to level 10. Awake raises the HUD
 * disperse tween and OnDestroy resets it. SetUp stores the park, and init loads its config for the
 * current level and refreshes the labels. OnConfirm checks the local currency and sends an upgrade
 * request. The success callback deducts the cost, bumps the local park level, reloads the config,
 * refreshes the view and plays the level-up effect.
 */
using LTComm;
using AlnoLor;
using UnityEngine;

public class MarketParkUpGradePanel : MonoBehaviour
{
    public static MarketParkUpGradePanel Instance;

    public UILabel lblLevel;
    public UILabel lblCost;
    public UISprite iconCost;
    public ParkUpGradeMsg CurMsg;
    public ParkUpGradeMsg NextMsg;
    public GameObject btnUpGrade;
    public GameObject btnMaxLevel;
    public GameObject layoutCurMsg;
    public GameObject layoutJiantou;
    public GameObject layoutNextMsg;
    public ParticleSystem ParticleEffect;
    public AudioClip soundLvUp;
    private Park parkData;
    private ParkConf parkConf;
    /// <summary>
    /// Position for the single info block at max level, where it is shown alone.
    /// </summary>
    private Vector3 nextMsgPos = new Vector3(60,55,0);

    private void Awake()
    {
        Instance = this;
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }

    public void SetUp(Park park)
    {
        if (park != null)
        {
            parkData = park;
            init();
        }
    }

    private void updateMsg()
    {
        lblLevel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkLevel"), parkData.level);
        // Below level 10, shows the current and next level side by side. If no config exists for
        // the next level, the next labels keep their previous text.
        if (parkData.level < 10)
        {
            btnUpGrade.SetActive(true);
            btnMaxLevel.SetActive(false);
            lblCost.text = parkConf.upgradeCurrency.amount.ToString();
            iconCost.SetSprite(parkConf.upgradeCurrency.Icon, true, false, false, null);
            layoutCurMsg.SetActive(true);
            layoutJiantou.SetActive(true);
            layoutNextMsg.SetActive(true);
            CurMsg.lblLevel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkLevel"), parkConf.level);
            // Rounds the rate to a whole percent; for example 0.125 gives 13%.
            CurMsg.lblEarn.text = string.Format("{0}%", (int)(parkConf.earnRate * 100f + 0.5f));
            ParkConf nextParkConf = MarketConfManager.instance.GetParkConf(parkData.id, parkData.level + 1);
            if (nextParkConf != null)
            {
                NextMsg.lblLevel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkLevel"), nextParkConf.level);
                NextMsg.lblEarn.text = string.Format("{0}%", (int)(nextParkConf.earnRate * 100f + 0.5f));
            }
        }
        else
        {
            // At max level, reuses the next layout to show the current level's data at nextMsgPos
            // and hides the current layout and the arrow.
            btnUpGrade.SetActive(false);
            btnMaxLevel.SetActive(true);
            layoutCurMsg.SetActive(false);
            layoutJiantou.SetActive(false);
            layoutNextMsg.SetActive(true);
            NextMsg.lblLevel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkLevel"), parkConf.level);
            NextMsg.lblEarn.text = string.Format("{0}%", (int)(parkConf.earnRate * 100f + 0.5f));
            layoutNextMsg.transform.localPosition = nextMsgPos;
        }
    }

    private void OnConfirm()
    {
        if (parkData.level >= 10)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ParkLevelMaxLevel"), 1.5f, false);
        }
        else if (InventoryHelper.Currency.GetCount(parkConf.upgradeCurrency.key) >= parkConf.upgradeCurrency.amount)
        {
            FmRequest.SendWithReconnect(657752u, 657752, delegate(int p)
            {
                if (parkConf.upgradeCurrency.key.Contains("coin"))
                {
                    LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeCoin += parkConf.upgradeCurrency.amount;
                }
                else if (parkConf.upgradeCurrency.key.Contains("key"))
                {
                    LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeKey += parkConf.upgradeCurrency.amount;
                }
                InventoryHelper.Currency.Remove(parkConf.upgradeCurrency.key, parkConf.upgradeCurrency.amount, "UpGradePark");
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ParkLevelUpSuccess"), 1.5f, false);
                // The level is raised locally after the server answers, so the following init
                // loads the config and cost for the new level.
                parkData.level++;
                init();
                PlayEffect();
            }, null, "i", new object[] { parkData.id });
        }
        else
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, parkConf.upgradeCurrency.amount, null, false, parkConf.upgradeCurrency.key);
        }
    }

    private void OnClose()
    {
        SVUIManager.Instance.CloseDialog(base.gameObject, false, false);
    }

    /// <summary>
    /// Does nothing until SetUp has supplied a park.
    /// </summary>
    private void init()
    {
        if (parkData != null)
        {
            parkConf = MarketConfManager.instance.GetParkConf(parkData.id, parkData.level);
            updateMsg();
        }
    }

    private void OnDestroy()
    {
        MarketHudTween.RaiseReset(HUDTweenType.disperse);
    }

    private void PlayEffect()
	{
        NGUITools.PlaySound(this.soundLvUp);
        if (this.ParticleEffect != null)
        {
            this.ParticleEffect.Play(true);
        }
    }

    /// <summary>
    /// Pair of labels for one level's number and earn rate, filled by updateMsg.
    /// </summary>
    [System.Serializable]
    public class ParkUpGradeMsg
    {
        public UILabel lblLevel;
        public UILabel lblEarn;
    }
}
