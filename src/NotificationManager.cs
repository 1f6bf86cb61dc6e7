using System.Collections.Generic;
using UnityEngine;

// Local notifications (kept until their time, then shown in the log as the device would show them) and push
// notifications to other players (sent through the publisher's API).
public class NotificationManager : LTComm.UnitySingleton<NotificationManager>
{
    private const string kSoftPromptShownKey = "PushNotifSoftPromptShown";
    private const string kPushEnabledKey = "PushNotifEnabled";

    private readonly List<NotificationItem> scheduled = new List<NotificationItem>();
    public readonly LocalNotifDebugDialogDataTracker DebugTracker = new LocalNotifDebugDialogDataTracker();

    public void AddLocalNotification(NotificationSubtype subtype, NotificationType type, string uniqueId, string message, long fireTimeSeconds,
        NotificationAggregation aggregation, string trackingPhylum = "", string trackingClass = "")
    {
        NotificationItem item = new NotificationItem
        {
            subtype = subtype, type = type, uniqueId = uniqueId, message = message, triggerTimeSeconds = fireTimeSeconds,
            aggregation = aggregation, trackingPhylum = trackingPhylum, trackingClass = trackingClass,
        };
        if (fireTimeSeconds <= SVTime.CurrentUnix())
        {
            DebugTracker.AddSkippedNotif(item, "time already passed");
            return;
        }
        // One notification a unique id: the earliest wins.
        NotificationItem same = scheduled.Find(n => n.subtype == subtype && n.uniqueId == uniqueId);
        if (same != null)
        {
            if (same.triggerTimeSeconds <= fireTimeSeconds)
            {
                DebugTracker.AddAggregatedNotif(item);
                return;
            }
            scheduled.Remove(same);
        }
        scheduled.Add(item);
        DebugTracker.AddScheduledNotif(item);
    }

    public void AddLocalNotification(NotificationSubtype subtype, int type, string uniqueId, string message, long fireTimeSeconds,
        NotificationAggregation aggregation, string trackingPhylum = "", string trackingClass = "")
    {
        AddLocalNotification(subtype, (NotificationType)type, uniqueId, message, fireTimeSeconds, aggregation, trackingPhylum, trackingClass);
    }

    public void RemoveLocalNotification(NotificationSubtype subtype, string uniqueId)
    {
        scheduled.RemoveAll(n => n.subtype == subtype && n.uniqueId == uniqueId);
    }

    void Update()
    {
        long now = SVTime.CurrentUnix();
        for (int i = scheduled.Count - 1; i >= 0; i--)
        {
            NotificationItem item = scheduled[i];
            if (item.triggerTimeSeconds <= now)
            {
                scheduled.RemoveAt(i);
                DebugTracker.AddSentNotif(item);
                Debug.Log("Notification: " + item.message);
            }
        }
    }

    // A push notification to another player (by player id).
    public void PushNotification(string toZid, int appId, string message, string eventName, string trackData)
    {
        if (string.IsNullOrEmpty(toZid) || string.IsNullOrEmpty(message))
        {
            return;
        }
        Dictionary<string, object> args = new Dictionary<string, object>
        {
            { "to", toZid }, { "appId", appId }, { "message", message }, { "event", eventName ?? string.Empty }, { "track", trackData ?? string.Empty },
        };
        DapiClientV2.Singleton.CallImmediate("Push.send", args, response =>
        {
            if (response.Error)
            {
                LtLog.Warning("NotificationManager: push to " + toZid + " failed: " + response.ErrorMessage);
            }
        });
    }

    // Asks once (or again when forced) whether the player wants push notifications.
    public void ShowPushNotifSoftPrompt(bool force)
    {
        if (!force && PlayerPrefs.GetInt(kSoftPromptShownKey, 0) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(kSoftPromptShownKey, 1);
        SVGenericDialog.OpenLocalized("PushNotif_SoftPrompt_Title", "PushNotif_SoftPrompt_Body", "OK", () => PlayerPrefs.SetInt(kPushEnabledKey, 1));
    }
}
