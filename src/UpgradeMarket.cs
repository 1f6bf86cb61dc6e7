/*
 * Drives the market upgrade dialog. Start registers the instance, tweens the HUD away and fills in
 * the cost, the prestige icons and a current-versus-next comparison of area and shelf counts from
 * MarketConfManager. OnUpgrade checks CanUpgrade and the currency inventory, spends the configured
 * upgrade item, logs the spend and advances mission and main-task progress, then closes the dialog
 * and calls onConfirm. On Google builds, Awake requests a banner and shrinks and lifts the first
 * child when it shows. OnDestroy clears Instance, resets the HUD tween and hides the banner.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LTComm;

public class UpgradeMarket : MonoBehaviour {

    public static UpgradeMarket Instance;

    public SVTooltip TooltipPrefab;
    public GameObject TooltipContainer;
    private SVTooltip _tooltip;

    public UILabel needPriseLable;
    public UILabel needKeyLable;
    public UISprite needPayIcon;

    public UISprite levelIcon;
    public UILabel levelDesc;
    public UILabel levelNum;

    int needKey = 0;
    bool createBykey = false;
    bool createBycoin = false;

    /// <summary>
    /// Called after a paid upgrade, once the dialog has been closed. It is invoked without a null
    /// check, so the opener must set it.
    /// </summary>
    public Action onConfirm;

    public GameObject objUnlock;//解锁，显示以解锁图标状态
    public GameObject objLock;//未解锁，显示需要的图标 
    public GameObject[] iconObjArr;//图标prise，level

    public UILabel[] arrLblArea;//市场规模  [0]当前，[1]下一等级
    /// <summary>
    /// Index 3 of each shelf-label array receives a fixed caption, so each of these arrays needs at
    /// least four entries.
    /// </summary>
    public UILabel[] arrLblIce;//冰柜货架数值 [1]当前，[2]下一等级
    public UILabel[] arrLblDrank;//[1]当前，[2]下一等级
    public UILabel[] arrLblSnacks;//[1]当前，[2]下一等级
    public UILabel[] arrLblDaily;//[1]当前，[2]下一等级
    public UILabel[] arrLblFruits;//[1]当前，[2]下一等级

    public GameObject[] arrObjArrowUpTips;//货架箭头[货架从左到右] 0：冰柜 1：冰箱 2：零食 3：日用 4：水果

    public UITexture curLevelIcon;
    public UITexture nextLevelIcon;

    public UILabel curLevelName;
    public UILabel nextLevelName;

	/// <summary>
	/// Instance is set here rather than in Awake, so it stays null until this object's Start has
	/// run.
	/// </summary>
	void Start () {
        GMGSDKAssist.ShowCommonDomobVideo(9);
        Instance = this;
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        UpdateMsg();
    }

    void Awake()
    {
        if (GoogleSymble.isGoogle)
        {
            // On a successful banner, the first child is scaled to 90% and moved up 50 units. A
            // failure only logs.
            GMGSDK.ShowBanner(0, "0x00000000", true, (bool _result) => {
                if (_result)
                {
                    Debug.Log("Banner is Success");
                    transform.GetChild(0).localScale = Vector3.one * 0.9f;
                    transform.GetChild(0).localPosition = new Vector3(0, 50, 0);
                }
                else
                {
                    Debug.Log("Banner is Failed");
                }
            });
        }
    }

    /// <summary>
    /// At Market_LV_10 nothing is filled in, and the widgets keep their prefab state. Below that
    /// level, every value describes the upgrade to the next level.
    /// </summary>
    void UpdateMsg()
    {
        int desPrise = 0;
        MarketLevel curLevel = SuperMarket.Instance.marketLevel;
        if (curLevel!= MarketLevel.Market_LV_10)
        {
            // The next level's required prestige value is turned into a prestige level. That
            // level's conf supplies the icon sprite and how many icons are shown: smallLevel 3
            // with five icon objects shows the first three.
            desPrise = MarketConfManager.instance.GetPriseByLevel((MarketLevel)(curLevel+1));
            int desprislevel = MarketConfManager.instance.GetPriseLevel(desPrise);

            objUnlock.SetActive(true);
            objLock.SetActive(true);
            //  补充图标
            MarketPriseLevelConf priseLevelConf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(desprislevel);
            for (int i = 0; i < iconObjArr.Length; i++)
            {
                if (i < priseLevelConf.smallLevel)
                {
                    iconObjArr[i].SetActive(true);
                    iconObjArr[i].GetComponent<UISprite>().spriteName = priseLevelConf.icon;
                }
                else
                {
                    iconObjArr[i].SetActive(false);
                }
            }
            Currency.Item needItem = MarketConfManager.instance.GetMarketLevelConf((MarketLevel)(curLevel + 1)).upgradeItems;
            // Only the keys "coin" and "key" change the sprite, so any other key keeps the
            // previous spriteName. The amount is written in every case.
            if (needItem.key.Equals("coin"))
            {
                needPayIcon.spriteName = "coin";
            }
            else if (needItem.key.Equals("key"))
            {
                needPayIcon.spriteName = "key";
            }
            needKeyLable.text = needItem.amount.ToString();
            MarketAndShelfMsg(curLevel);
        }
    }

    /// <summary>
    /// Compares the conf of a level with the conf of the level after it. Each shelf's up-arrow
    /// shows only when the two counts differ: 2 freezer shelves now and 3 next turns arrow 0 on.
    /// </summary>
    void MarketAndShelfMsg(MarketLevel level)
    {
        MarkeLevelConf curLevelConf = MarketConfManager.instance.GetMarketLevelConf(level);
        MarkeLevelConf nextLevelConf = MarketConfManager.instance.GetMarketLevelConf(level + 1);
        //市场规模
        arrLblArea[0].text = curLevelConf.areaValue.ToString();
        arrLblArea[1].text = nextLevelConf.areaValue.ToString();
        //冰柜
        arrLblIce[1].text = curLevelConf.iceShelf.ToString();
        arrLblIce[2].text = nextLevelConf.iceShelf.ToString();
        // The captions are fixed Chinese strings for the freezer, fridge, snack, daily-goods and
        // fruit shelves.
        arrLblIce[3].text = "冰柜货架";
        arrObjArrowUpTips[0].SetActive(!curLevelConf.iceShelf.Equals(nextLevelConf.iceShelf));
        //冰箱
        arrLblDrank[1].text = curLevelConf.drankShelf.ToString();
        arrLblDrank[2].text = nextLevelConf.drankShelf.ToString();
        arrLblDrank[3].text = "冰箱货架";
        arrObjArrowUpTips[1].SetActive(!curLevelConf.drankShelf.Equals(nextLevelConf.drankShelf));
        //零食
        arrLblSnacks[1].text = curLevelConf.snacksShelf.ToString();
        arrLblSnacks[2].text = nextLevelConf.snacksShelf.ToString();
        arrLblSnacks[3].text = "零食货架";
        arrObjArrowUpTips[2].SetActive(!curLevelConf.snacksShelf.Equals(nextLevelConf.snacksShelf));
        //日用
        arrLblDaily[1].text = curLevelConf.dailyShelf.ToString();
        arrLblDaily[2].text = nextLevelConf.dailyShelf.ToString();
        arrLblDaily[3].text = "日用品货架";
        arrObjArrowUpTips[3].SetActive(!curLevelConf.dailyShelf.Equals(nextLevelConf.dailyShelf));
        //水果
        arrLblFruits[1].text = curLevelConf.fruitsShelf.ToString();
        arrLblFruits[2].text = nextLevelConf.fruitsShelf.ToString();
        arrLblFruits[3].text = "水果货架";
        arrObjArrowUpTips[4].SetActive(!curLevelConf.fruitsShelf.Equals(nextLevelConf.fruitsShelf));

        // Level icons load from Resources under ui/res/SuperMarket/ by the conf's icon name. Names
        // fill the localized SimpLevel format with the conf name.
        curLevelIcon.mainTexture = Resources.Load<Texture>("ui/res/SuperMarket/" + curLevelConf.icon);
        nextLevelIcon.mainTexture = Resources.Load<Texture>("ui/res/SuperMarket/" + nextLevelConf.icon);
        curLevelName.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("SimpLevel"), curLevelConf.name);
        nextLevelName.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("SimpLevel"),nextLevelConf.name);
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }

    void OnDestroy()
    {
        Instance = null;
        MarketHudTween.RaiseReset(HUDTweenType.disperse);
        if (GoogleSymble.isGoogle)
        {
            GMGSDK.HideBanner();
        }
    }

    void OnUpgrade()
    {
        string msg = string.Empty;
        // A refused upgrade shows the message filled in by CanUpgrade as a toaster and changes
        // nothing.
        if (!MarketConfManager.instance.CanUpgrade(ref msg))
        {
            MarketTools.ShowMarketToaster(msg);
            return;
        }

        SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
        MarketLevel curLevel = SuperMarket.Instance.marketLevel;
        Currency.Item needItem = MarketConfManager.instance.GetMarketLevelConf(curLevel + 1).upgradeItems;
        // Paying removes the amount from the currency inventory and logs an Expand consume. It
        // then reports the current level + 1 to missions and the main task, so an upgrade from
        // level 4 reports 5.
        if (inventory.GetCount(needItem.key) >= needItem.amount)
        {
            inventory.Remove(needItem.key, needItem.amount, "UpgradeSumpermarket");
            LTComm.Singleton<SuperMarketMgr>.Instance.SaveConsumeLog(ConsumeType.Expand, needItem.amount, 1, needItem.key);
            MarketMissionManager.instance.OnMissionMarketLevelUp(10, (int)SuperMarket.Instance.marketLevel + 1);
            //添加主线任务监听
            MainTaskManager.instance.SetTaskLevelBykind(1, (int)SuperMarket.Instance.marketLevel + 1);
            // The page log text gives the amount, labelled 金币 for coin and 现金 for any other key.
            GameCenter.Instance.SendPageTypeLog(2, 11.ToString(), "扩建花费" + needItem.amount + (needItem.key == "coin" ? "金币" : "现金"), "");
            createBykey = true;
        }
        else
        {
            // When the balance is short, the need-more-currency notification is raised for the
            // item's key. createBykey stays false in that case, so the dialog stays open.
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("", "", needKey, null, false, needItem.key);
        }

        if (createBykey)
        {
            SVUIManager.Instance.CloseDialog(this.gameObject);
            onConfirm();
        }
    }

    /// <summary>
    /// Adds a tooltip to container only when both the prefab and container fields are set, and
    /// keeps the new tooltip in _tooltip.
    /// </summary>
    private void showTip(GameObject container, string tip)
    {
        if (TooltipPrefab != null && TooltipContainer != null)
        {
            _tooltip = SVTooltip.AddTooltip(container, TooltipPrefab.gameObject, tip);
        }
    }
}
