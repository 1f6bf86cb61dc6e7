/*
 * Forwards hot-sell, restock, upgrade and video actions to callbacks set by its owner; every
 * action except hot-sell then destroys the object. Each action runs only if its callback is set.
 * Start subscribes to UI freezing and raises the market progress event with false, and OnDestroy
 * unsubscribes and raises it with true, so the pair brackets the component's lifetime.
 */
using System;
using UnityEngine;

public class MarketShelfOpreration : MonoBehaviour
{
    public static MarketShelfOpreration Instance;

    public System.Action hotSell;
    public System.Action restock;
    public System.Action upgrade;
    public System.Action video;

    public static Action TanchuangDestroy;
    public static Action TanchuangShow;
    
    /// <summary>
    /// Instance points to the most recently awakened copy.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SVEngineNotifications.UIFrozen += UIFrozenCallback;
        MarketNotifications.RaiseMarketProgressEvt(false);
    }

    /// <summary>
    /// Destroys the object when UI freezing ends, that is when obj is false.
    /// </summary>
    void UIFrozenCallback(bool obj)
    {
        if (!obj)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        hotSell = null;
        restock = null;
        upgrade = null;
        SVEngineNotifications.UIFrozen -= UIFrozenCallback;
        MarketNotifications.RaiseMarketProgressEvt(true);
    }

    private void OnHotSell()
    {
        if (hotSell != null)
        {
            hotSell();
        }
    }

    private void OnRestock()
    {
        if (restock != null)
        {
            restock();
            Destroy(gameObject);
        }
    }

    private void OnUpgrade()
    {
        if (upgrade != null)
        {
            upgrade();
            Destroy(gameObject);
        }
    }

    private void OnVideo()
    {
        if (video != null)
        {
            video();
            Destroy(gameObject);
        }
    }
}
