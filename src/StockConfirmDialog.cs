/*
 * Confirms restocking a number of units of one market good.
 * StoreHouseManager.ShowStockConfirmDialog opens the dialog and calls SetUp. SetUp computes the
 * coin price from restockPrice and shows both the full restock time and the time reduced by the
 * JinhuoShijian skill rate. OnConfirm closes the dialog. It then either raises the
 * need-more-currency notification or deducts the coins and runs the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StockConfirmDialog : MonoBehaviour
{
	public UILabel DescTexttitle;

    public UILabel DescTextdis;

    public UISprite CostIcon;

    public UISprite ItemSp;

    public UILabel CostCount;

    public GameObject[] timeBlock;

    public UILabel initTime0;

    public UILabel initTime1;

    public UILabel time;

    public static StockConfirmDialog instance;

    private int coin;

    private Action conformCallback;

    public void Awake()
    {
        instance = this;
    }

    public void SetUp(MarketGoodConf good, int number, Action conformCallback)
    {
        this.conformCallback = conformCallback;
        // The price is number times the float restockPrice, rounded by Convert.ToInt32, which
        // rounds halves to even. For example, 3 units at 2.5 gives 7.5, which becomes 8, while 1
        // unit at 2.5 becomes 2.
        coin = Convert.ToInt32((float)number * good.restockPrice);
        string titleText = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StockConfirmDesc"));
        DescTexttitle.text = titleText;
        string descriptionText = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StockConfirmDesc1"), number, good.NameForCureentLanguage());
        DescTextdis.text = descriptionText;
        CostCount.text = coin.ToString();
        ItemSp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(good.IconForCurrentLanguage());
        ItemSp.spriteName = good.IconForCurrentLanguage();
        int rate = MarketSkillManager.Instance.GetRate(SkillEffectType.JinhuoShijian);
        // timeBlock[0] is shown when no JinhuoShijian rate applies and timeBlock[1] when one does.
        // An empty array skips this step, but a non-empty array needs at least two entries.
        if (timeBlock.Length > 0)
        {
            timeBlock[0].SetActive(rate == 0);
            timeBlock[1].SetActive(rate != 0);
        }
        // The rate is a percentage cut. For example, 600 seconds with rate 20 gives 600 * 0.8 =
        // 480 seconds in time, while both initTime labels keep the full 600.
        string reducedTimeText = SVTime.SecondsAsFormattedStringNew(Convert.ToInt32((float)good.timeConsuming * (1f - (float)rate / 100f)), GameCenter.Instance.GameLanguage);
        string fullTimeText = SVTime.SecondsAsFormattedStringNew(Convert.ToInt32((float)good.timeConsuming), GameCenter.Instance.GameLanguage);
        initTime0.text = fullTimeText;
        initTime1.text = fullTimeText;
        time.text = reducedTimeText;
    }

    public void OnConfirm()
    {
        OnClose();
        // The dialog is already closed in both branches, so a player short on coins sees the
        // notification without the dialog staying open.
        if (InventoryHelper.Currency.GetCount("coin") < coin)
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, coin, null, false, "coin");
        }
        else
        {
            GameCenter.Instance.SendPageTypeLog(PageType.Market, 22.ToString(), "确认进货");
            InventoryHelper.Currency.Remove("coin", coin);
            conformCallback();
        }
    }

    public void OnClose()
    {
        SVUIManager.Instance.CloseDialog(base.gameObject);
    }
}
