/*
 * Fills an upgrade dialog that compares a good's current level with the next: cost, icon, sell
 * price and stars. Both icon and price for the next level come from pipe-separated configuration
 * strings indexed by the current level. OnUpGrade pays upgradeCost, runs the callback passed to
 * SetUp and closes the dialog, so SetUp must be called first.
 */
using UnityEngine;
using System;

public class MarketGoodsUpGradeDetails : MonoBehaviour
{
    MarketGoodConf goodsConf;
    Action upgradeCallback;
    public GoodsUpgradeInfo CurrentInfo;
    public GoodsUpgradeInfo NextInfo;
    public UILabel lblCost;
    public void SetUp(MarketGoodConf conf, Action callback = null)
    {
        // A null configuration is ignored, so the dialog keeps whatever it showed before.
        if (conf == null)
        {
            return;
        }
        goodsConf = conf;
        upgradeCallback = callback;
        updateMsg();
    }

    void updateMsg()
    {
        if (lblCost != null)
        {
            lblCost.text = goodsConf.upgradeCost.amount.ToString();
        }

        CurrentInfo.icon.SetSprite(goodsConf.IconForCurrentLanguage());
        if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
        {
            // The next icon is the entry at index level. For example, at level 1 with "a|b|c" it
            // is "b", and if the list is too short it falls back to the first entry. From level 3
            // up, the next icon is left unchanged.
            if (goodsConf.level < 3)
            {
                string m_nextIcon = string.Empty;
                string[] _iconStr = goodsConf.iconStr.Split('|');
                if (_iconStr.Length > goodsConf.level)
                {
                    m_nextIcon = _iconStr[goodsConf.level];
                }
                else
                {
                    m_nextIcon = _iconStr[0];
                }
                NextInfo.icon.SetSprite(m_nextIcon);
            }
        }
        else
        {
            if (goodsConf.level < 3)
            {
                string m_nextIcon = string.Empty;
                string[] _iconStr = goodsConf.iconUSStr.Split('|');
                if (_iconStr.Length > goodsConf.level)
                {
                    m_nextIcon = _iconStr[goodsConf.level];
                }
                else
                {
                    m_nextIcon = _iconStr[0];
                }
                NextInfo.icon.SetSprite(m_nextIcon);
            }
        }

        CurrentInfo.lblSellPrice.text = goodsConf.sellPrice.ToString();
        int nextSellPrice = 0;
        // Uses the same indexing for sell prices; Convert.ToInt32 throws if the chosen entry is
        // not numeric.
        string[] _sellprice = goodsConf.sellPriceStr.Split('|');
        if (_sellprice.Length > goodsConf.level)
        {
            nextSellPrice = Convert.ToInt32(_sellprice[goodsConf.level]);
        }
        else
        {
            nextSellPrice = Convert.ToInt32(_sellprice[0]);
        }
        NextInfo.lblSellPrice.text = nextSellPrice.ToString();

        // Star i is lit while level > i, so level 2 lights the first two; the next-level row
        // lights one more.
        if (CurrentInfo.stars != null && CurrentInfo.stars.Length > 0)
        {
            for (int i = 0; i < CurrentInfo.stars.Length; i++)
            {
                if (goodsConf.level > i)
                {
                    CurrentInfo.stars[i].transform.Find("Show").gameObject.SetActive(true);
                    CurrentInfo.stars[i].transform.Find("Hide").gameObject.SetActive(false);
                }
                else
                {
                    CurrentInfo.stars[i].transform.Find("Show").gameObject.SetActive(false);
                    CurrentInfo.stars[i].transform.Find("Hide").gameObject.SetActive(true);
                }
            }
        }

        if (NextInfo.stars != null && NextInfo.stars.Length > 0)
        {
            for (int i = 0; i < NextInfo.stars.Length; i++)
            {
                if (goodsConf.level+1 > i)
                {
                    NextInfo.stars[i].transform.Find("Show").gameObject.SetActive(true);
                    NextInfo.stars[i].transform.Find("Hide").gameObject.SetActive(false);
                }
                else
                {
                    NextInfo.stars[i].transform.Find("Show").gameObject.SetActive(false);
                    NextInfo.stars[i].transform.Find("Hide").gameObject.SetActive(true);
                }
            }
        }
    }

    void OnUpGrade()
    {
        Currency.Item _cur = goodsConf.upgradeCost;
        // Charges only when the player holds enough; the callback runs before the dialog closes,
        // and a shortfall shows a toast naming the localized currency.
        if(InventoryHelper.Currency.GetCount(_cur.key) >= _cur.amount)
        {
            InventoryHelper.Currency.Remove(_cur.key, _cur.amount, "GoodsUpGrade");
            if(upgradeCallback != null)
            {
                upgradeCallback();
            }
            OnClose();
        }
        else
        {
            MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZXNotEnouth"), LanguageConfManager.Instance.GetLanguageStrByKey(_cur.key)), 1.5f);
        }
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }
}

/// <summary>
/// Serializable so each info group can be filled in the Unity inspector.
/// </summary>
[System.Serializable]
public class GoodsUpgradeInfo
{
    public UISprite icon;
    public UILabel lblSellPrice;
    public GameObject[] stars;
}
