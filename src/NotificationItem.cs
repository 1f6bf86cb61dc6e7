// A local notification waiting for its time (or sent).
public class NotificationItem
{
    public NotificationSubtype subtype;
    public NotificationType type;
    public string uniqueId;
    public string message;
    public long triggerTimeSeconds;
    public NotificationAggregation aggregation;
    public string trackingPhylum = string.Empty;
    public string trackingClass = string.Empty;
}
