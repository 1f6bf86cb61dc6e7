/*
 * Shows its GameObject only while the market's praise level is at least showLevel. It checks once
 * in Awake and again on each MarketPraise notification, then repositions a parent UIGrid if there
 * is one.
 */
using UnityEngine;

public class ShowByPriseLevel : MonoBehaviour
{
    public int showLevel;

    void Awake()
    {
        MarketNotifications.MarketPraise += this.PriseChange;
        this.PriseChange(SuperMarketMgr.Instance.mPrise);
    }

    void OnDestroy()
    {
        MarketNotifications.MarketPraise -= this.PriseChange;
    }

    public void PriseChange(int value)
    {
        int priseLevel = MarketConfManager.instance.GetPriseLevel(value);
        gameObject.SetActive(priseLevel >= showLevel);
        UIGrid grid = transform.parent.GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();
    }
}
