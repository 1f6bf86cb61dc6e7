/*
 * Controls a limited-time gift panel. On start it uses the stored six-hour window and GameCenter's
 * current limit to pick which gift to show, and it follows limit changes and purchases through
 * MarketNotifications. Awake registers the static Instance and disperses the market HUD. OnDestroy
 * either runs DestoryAction or resets the HUD, then closes its dialog and unsubscribes.
 */
using System;
using AlnoLor;
using UnityEngine;

public class TimeLimitMgr : MonoBehaviour
{
    public static TimeLimitMgr Instance;

    public Action DestoryAction;

    public GiftTimeLimit[] arrGifts;

    [HideInInspector]
    public bool MarketHudReset = true;

    private void Awake()
    {
        Instance = this;
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }

    private void Start()
    {
        // An unset end time opens a new six-hour window and shows the current gift, and an
        // unexpired one keeps showing it. An expired one opens a new window and shows the gift
        // after the current one. The user blob is saved whenever the end time changes.
        if(LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime.Equals(0))
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime = SVTime.CurrentUnix() + 6 * 3600;
            SVGameManager.Instance.SaveUserBlob(true, false);
            Showlibao(GameCenter.Instance.CurLimit);
        }
        else if(SVTime.CurrentUnix() < LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime)
        {
            Showlibao(GameCenter.Instance.CurLimit);
        }
        else
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime = SVTime.CurrentUnix() + 6 * 3600;
            SVGameManager.Instance.SaveUserBlob(true, false);
            Showlibao(GameCenter.Instance.GetNextLimit(GameCenter.Instance.CurLimit));
        }
        // These subscriptions are matched by the removals in OnDestroy.
        MarketNotifications.LimitChange += LimitChangeCallback;
        MarketNotifications.LimitBuyed += LimitBuyedCallback;
    }

    private void LimitBuyedCallback(LimitType type)
    {
        GameCenter.Instance.CurLimit = GameCenter.Instance.GetNextLimit(type);
        // Stores a purchase flag for each type in PlayerPrefs and writes it out at once with Save.
        PlayerPrefs.SetInt("buyed_limit_gift_" + type, 1);
        PlayerPrefs.Save();
    }

    private void LimitChangeCallback(LimitType type)
    {
        GameCenter.Instance.CurLimit = GameCenter.Instance.GetNextLimit(type);
    }

    private void OnDestroy()
    {
        // A non-null DestoryAction replaces the HUD reset, so MarketHudReset matters only when
        // DestoryAction is null.
        if (DestoryAction != null)
        {
            DestoryAction();
        }
        else if(MarketHudReset)
            MarketHudTween.RaiseReset(HUDTweenType.disperse);

        SVUIManager.Instance.CloseDialog(base.gameObject);
        MarketNotifications.LimitChange -= LimitChangeCallback;
        MarketNotifications.LimitBuyed -= LimitBuyedCallback;
    }

    private void Showlibao(LimitType type)
    {
        for (int i = 0; i < arrGifts.Length; i++)
        {
            // The array index is the enum value minus one, so a type of value 2 shows arrGifts[1]
            // and hides every other entry.
            arrGifts[i].gameObject.SetActive((i + 1) == (int)type);
        }
    }
}
