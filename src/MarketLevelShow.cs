/*
 * Keeps a label showing the market level as a plain number, once at start and again on each
 * MarketLevelUp notification.
 */
using UnityEngine;
using LTComm;

public class MarketLevelShow : MonoBehaviour
{

    public UILabel market_LevelLable;

    // Use this for initialization
    void Start()
    {
        OnLevelUp(SuperMarketMgr.Instance.mMarketLevel);
        MarketNotifications.MarketLevelUp += OnLevelUp;
    }

    void OnLevelUp(MarketLevel level)
    {
        market_LevelLable.text = string.Format("{0}", (int)level);
    }

    void OnDestroy()
    {
        MarketNotifications.MarketLevelUp -= OnLevelUp;
    }
}
