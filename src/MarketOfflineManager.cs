/*
 * Tracks when the market is left and settles offline sales. When entities finish loading, it logs
 * the last session length and, unless MarketOnRails holds, asks SuperMarket to settle sales for a
 * quit and shows the collect panel. On pause it stamps pause and offline times in SuperMarketMgr
 * and saves the user blob; on resume it settles sales for a home-button return. A PlayerPrefs flag
 * written on quit and cleared on start lets the next launch log whether OnApplicationQuit ran. It
 * also accumulates positive coin and key gains into persisted totals.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class MarketOfflineManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance, so a second instance replaces the
    /// first.
    /// </summary>
    public static MarketOfflineManager Instance;
    [HideInInspector]
    public int sellDuration = 10;
    [HideInInspector]
    public int offlineTimeMin = 60;
    /// <summary>
    /// Seconds since the last SendLastInGameTime call, accumulated each frame from Time.deltaTime.
    /// It therefore follows the time scale and does not grow while Update is not running.
    /// </summary>
    public float inGameTime = 0f;

    /// <summary>
    /// True while the on-rails flow runs and the named quest is not yet completed. The load and
    /// pause settlement paths both return early while it holds.
    /// </summary>
    public bool MarketOnRails{get
        {
            return FTUEManager.IsOnRails() && !MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_05");
        
        }
    }

    void Awake() {
        Instance = this;
    }

    void Start() {
        // Both events are reached through their type names and are removed again in OnDestroy;
        // without the removal they would keep this object referenced.
        SVEntityChunkManager.LoadAddedEntitiesComplete += EntitiesLoaded;
        SVEngineNotifications.ResourceChanged += ResourceChangedCallback;
        // Reads the flag left by the previous run's OnApplicationQuit and logs it if present. The
        // flag is then cleared, so the next launch sees a value only if quit runs again.
        var quitManager = PlayerPrefs.GetString("MarketOfflineManager", string.Empty);
        if (!string.IsNullOrEmpty(quitManager)) {
            LtLog.Info("上次退出调用了 MarketOfflineManager的 OnApplicationQuit 值为 : " + quitManager);
        }
        PlayerPrefs.SetString("MarketOfflineManager", string.Empty);
        PlayerPrefs.Save();
    }
    void ResourceChangedCallback(string inventoryName, string itemName, int amount, int delta
                                                    ,bool allowMaxOverflow) {
        // Only gains count, so spending never lowers the totals. For example, a coin delta of +50
        // raises AllCoin by 50, while -50 is ignored. Each addition writes and saves PlayerPrefs.
        if (itemName.Equals("coin") && delta > 0) {
            AllCoin += delta;
        } else if(itemName.Equals("key") && delta > 0) {
            AllCash += delta;

        }
    }

    void Update() {
        inGameTime += Time.deltaTime;
    }


    void EntitiesLoaded() {
        // Called before the on-rails check, so session time is reported and reset even when
        // settlement is skipped.
        SendLastInGameTime();
        if (MarketOnRails)return;
        if (SuperMarket.Instance != null && MarketHud.Instance != null) {
            SuperMarket.Instance.HandleOfflineSold(OfflineType.QUIT);
            MarketHud.Instance.ShowOffLineSoldCollect();
        }
    }

    void OnApplicationQuit() {
        LTComm.Singleton<SuperMarketMgr>.Instance.mOfflineTime = SVTime.CurrentUnix();
        LtLog.Info("ApplicationQuit_mOfflineTime:" + LTComm.Singleton<SuperMarketMgr>.Instance.mOfflineTime);
        SVGameManager.Instance.SaveUserBlob(true, false);

        // The flag is written after the save; the next Start logs it and then clears it.
        PlayerPrefs.SetString("MarketOfflineManager", "QuitTrue");
        PlayerPrefs.Save();
    }

    void OnApplicationPause(bool pause) {
        if (MarketOnRails) return;

        // Pauses and resumes while the store or the small gift dialog is open are ignored in both
        // directions, so neither a time stamp nor a settlement happens.
        if (StorePanel.Instance != null || GiftPackageDialog_Small.Instance != null) {
            return;
        }
        if (SuperMarket.Instance != null && MarketHud.Instance != null)
        {
            if (pause)
            {
                SendLog();
                // Pause and offline time are stamped with the same moment.
                LTComm.Singleton<SuperMarketMgr>.Instance.mPauseTime = SVTime.CurrentUnix();
                LTComm.Singleton<SuperMarketMgr>.Instance.mOfflineTime = SVTime.CurrentUnix();
                LtLog.Info("offline_pause_true!!!!!!" + LTComm.Singleton<SuperMarketMgr>.Instance.mPauseTime);
                LtLog.Info("ApplicationQuit_mOfflineTime:" + LTComm.Singleton<SuperMarketMgr>.Instance.mOfflineTime);

                SVGameManager.Instance.SaveUserBlob(true, false);
            }
            else
            {
                // While PaymentSDK reports a current pay id above zero, a resume settles nothing.
                if (PaymentSDK.getInstance.curPayId > 0) {
                    return;
                }
                LtLog.Info("offline_pause_false!!!!!!" + LTComm.Singleton<SuperMarketMgr>.Instance.mPauseTime);
                SuperMarket.Instance.HandleOfflineSold(OfflineType.HOME);
                MarketHud.Instance.ShowOffLineSoldCollect();
            }

        }
    }

    void SendLastInGameTime() {
        // Hour and minute format is used from 3600 seconds up, and minute and second format below
        // that. For example, 4000 seconds takes the hm% branch and 125 seconds takes the ms%
        // branch.
        string mode = (int)inGameTime >= 3600 ? "hm%" : "ms%";
        string formatStr;
        formatStr = SVTime.SecondsAsFormattedString((int)inGameTime, int.MaxValue, mode).Replace("分钟", "分");

        LtLog.Info("online 超市在线时长 : " + formatStr);

        GameCenter.Instance.SendPageTypeLog(2, 13.ToString(), "上一次在线" + formatStr, string.Empty);

        // Reset so that the next report covers only the time after this one.
        inGameTime = 0f;
    }

    void OnDestroy() {
        SVEntityChunkManager.LoadAddedEntitiesComplete -= EntitiesLoaded;
        SVEngineNotifications.ResourceChanged -= ResourceChangedCallback;
    }

    #region 市场总金币
    /// <summary>
    /// Stored in PlayerPrefs rather than a field, so the totals survive restarts; every set also
    /// calls Save.
    /// </summary>
    public int AllCoin {
        get {
            return PlayerPrefs.GetInt("Market_all_coin", 0);
        }
        set {
            PlayerPrefs.SetInt("Market_all_coin", value);
            PlayerPrefs.Save();
        }
    }
    public int AllCash {
        get{
            return PlayerPrefs.GetInt("Market_all_cash", 0);
        }
        set {
            PlayerPrefs.SetInt("Market_all_cash", value);
            PlayerPrefs.Save();
        }
    }
    #endregion

    public void SendLog(){
        // Each of the five counters starts as a zero report and is replaced only when
        // SuperMarketMgr has log data for that ConsumeType.
        string speedLog = string.Format("加速{0}次，消耗钻石{1}", 0, 0);
        MarketConsumeLogData speedData = LTComm.Singleton<SuperMarketMgr>.Instance.GetLogData(ConsumeType.Upspeed);
        if (speedData != null) {
            speedLog = string.Format("加速{0}次，消耗钻石{1}", speedData.time, speedData.count);
        }

        string expandLog = string.Format("扩建{0}次，消耗钻石{1}", 0, 0);

        MarketConsumeLogData expData = LTComm.Singleton<SuperMarketMgr>.Instance.GetLogData(ConsumeType.Expand);
        if (expData != null) {
            expandLog = string.Format("扩建{0}次，消耗钻石{1}", expData.time, expData.count);
        }

        string upgradeLog = string.Format("升级{0}次，消耗钻石{1}", 0, 0);

        MarketConsumeLogData upData = LTComm.Singleton<SuperMarketMgr>.Instance.GetLogData(ConsumeType.Upgrade);
        if (upData != null) {
            upgradeLog = string.Format("升级{0}次，消耗钻石{1}", upData.time, upData.count);
        }

        string authorizeLog = string.Format("授权{0}次，消耗钻石{1}", 0, 0);
        MarketConsumeLogData authorizeData = LTComm.Singleton<SuperMarketMgr>.Instance.GetLogData(ConsumeType.Authorize);
        if (authorizeData != null) {
            authorizeLog = string.Format("授权{0}次，消耗钻石{1}", authorizeData.time, authorizeData.count);
        }

        string unlockLog = string.Format("解锁{0}次，消耗钻石{1}", 0, 0);
        MarketConsumeLogData unlockData = LTComm.Singleton<SuperMarketMgr>.Instance.GetLogData(ConsumeType.Unlock);
        if (unlockData != null) {
            unlockLog = string.Format("解锁{0}次，消耗钻石{1}", unlockData.time, unlockData.count);
        }

        LtLog.Info(speedLog + " || " + expandLog + " || " + upgradeLog + " || " + authorizeLog + " || " + unlockLog);
        GameCenter.Instance.SendPageTypeLog(2, 14.ToString(), speedLog + " || " + expandLog + " || " + upgradeLog + " || " + authorizeLog + " || " + unlockLog , "Home键退出，统计钻石消耗");

        // Builds id:name pairs for the authorized goods. The second log is sent only when at least
        // one authorized good exists.
        string result = string.Empty;
        List<MarketGoodConf> goods = MarketConfManager.instance.GetAuthorizeGoods();
        if (goods != null && goods.Count > 0) {
            foreach (MarketGoodConf i in goods) {
                result += i.id + ":" + i.NameForCureentLanguage() + "  ";
            }
            LtLog.Info("已授权商品："+ result);
            GameCenter.Instance.SendPageTypeLog(2, 14.ToString(), "已授权商品：" + result, "按Home键");
        }
    }
}
