/*
 * Shows the alert when praise, mapped to a level by MarketConfManager, is above the market's
 * current level. Praise updates can only show it; a level-up recomputes from the stored mPrise and
 * hides it once the new level has caught up.
 */
using UnityEngine;

public class MarketUpLevelAleat : MonoBehaviour {
    public GameObject alert;
    void Start() {
        alert.SetActive(false);
        MarketNotifications.MarketPraise += UpdateAleat;
        MarketNotifications.MarketLevelUp += OnlevelUp;
        // Checks once at start against the current praise, since the handlers only react to later
        // notifications; OnDestroy unsubscribes both.
        UpdateAleat(LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
    }
    void OnlevelUp(MarketLevel level)
    {
        var level2 = MarketConfManager.instance.GetMarketLevel(LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
        if (level2>level)
        {
            alert.SetActive(true);
        }
        else
        {
            alert.SetActive(false);
        }
    }
    void UpdateAleat(int value)
    {
        var level2 = MarketConfManager.instance.GetMarketLevel(value);
        if (level2 > LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel)
        {
            alert.SetActive(true);
        }
    }
    void OnDestroy()
    {
        MarketNotifications.MarketLevelUp -= OnlevelUp;
        MarketNotifications.MarketPraise -= UpdateAleat;
    }
}
