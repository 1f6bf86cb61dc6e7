using System;
using UnityEngine;

namespace Economy
{
    // Settings of the economy for this game, user and device; the checkpoints persist in PlayerPrefs.
    public class EconomyConfiguration
    {
        private static readonly EconomyConfiguration instance = new EconomyConfiguration();

        public static EconomyConfiguration GetInstance()
        {
            return instance;
        }

        // Game
        public int GameId;
        public int GameSkuId;
        public string GameVersion;
        public string ReceiptKey;
        public PurchaseProcessingMode PurchaseProcessingMode = PurchaseProcessingMode.None;
        public TestEnvironment TestEnvironment = TestEnvironment.None;
        public bool IsDeveloperMode;
        public bool UseCurrentTime;
        public DateTime ClientTime = DateTime.MinValue;
        public string OverrideApiUrl;

        // User
        public Snid Snid = Snid.None;
        public string Snuid;
        public string Zid;
        public string Token;
        public string PlayerId;
        public Snid TrackSnid = Snid.None;
        public int TrackClientId;
        public string PushNotificationToken;

        public GameConfigData GameConfig
        {
            get { return LocalStorageFactory.GetInstance().GetGameConfig(); }
        }

        public int LastSyncedCheckpoint
        {
            get { return PlayerPrefs.GetInt("Economy_LastSyncedCheckpoint", -1); }
            set { PlayerPrefs.SetInt("Economy_LastSyncedCheckpoint", value); }
        }

        public int CurrentCheckpoint
        {
            get { return PlayerPrefs.GetInt("Economy_CurrentCheckpoint", -1); }
            set { PlayerPrefs.SetInt("Economy_CurrentCheckpoint", value); }
        }

        // Device
        public string DeviceID { get { return SystemInfo.deviceUniqueIdentifier; } }
        public string DeviceOS { get { return Application.platform.ToString(); } }
        public string DeviceOSVersion { get { return SystemInfo.operatingSystem; } }
        public string DeviceManufacturer { get { return SVPlugin.GetManufacturer(); } }
        public string DeviceModel { get { return SystemInfo.deviceModel; } }
        public string DeviceLayoutSize { get { return Screen.width >= 1280 ? "large" : "normal"; } }
        public string DeviceScreenResolution { get { return Screen.width + "x" + Screen.height; } }
        public string DeviceScreenDensity { get { return Screen.dpi.ToString(); } }
        public string DeviceCarrier { get { return string.Empty; } }
        public string DeviceLocale { get { return CYRINO.Dravalin.ZLocalization.ZLocManager.DefaultLocale; } }
        public string DeviceLanguage { get { return Application.systemLanguage.ToString(); } }
        public int DeviceTimeZoneOffset { get { return (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes; } }
        public string DeviceTimeZone { get { return TimeZoneInfo.Local.Id; } }
    }
}
