/*
 * Shows a badge when any star NPC has met its unlock condition but is not unlocked yet. It
 * rechecks at Start, on every NPC unlock event and on every market praise change; both
 * subscriptions are removed in OnDestroy.
 */
using System;
using UnityEngine;

public class StarNpcUnlockEnabledTip : MonoBehaviour
{
    public GameObject _alertBadge;

    void AutoUpdate()
    {
        bool flag = false;

        // Without a badge assigned, nothing is checked at all.
        if (_alertBadge != null)
        {
            foreach (MarketStarNpcConf conf in MarketConfManager.instance.marketStarNpcs.Values)
            {
                // The loop stops at the first star that is unlockable but still locked. An empty
                // config set leaves the badge off.
                if (conf.isUnlockConditionAchieved && !MarketStarNpcManager.instance.isNpcUnlocked(conf.id))
                {
                    flag = true;
                    break;
                }
            }

            _alertBadge.SetActive(flag);
        }
    }

    void OnDestroy()
    {
        MarketStarNpcManager.OnNpcUnlockedEvent -= new Action(MarketStarNpcManager_OnNpcUnlockedEvent);
        MarketNotifications.MarketPraise -= new MarketNotifications.MarketPraiseHandler(this.PriseChange);
    }

    void Start()
    {
        MarketStarNpcManager.OnNpcUnlockedEvent += new Action(MarketStarNpcManager_OnNpcUnlockedEvent);
        MarketNotifications.MarketPraise += new MarketNotifications.MarketPraiseHandler(this.PriseChange);
        AutoUpdate();
    }

    void MarketStarNpcManager_OnNpcUnlockedEvent()
    {
        AutoUpdate();
    }

    void PriseChange(int value)
    {
        AutoUpdate();
    }
}
