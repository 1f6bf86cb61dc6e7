// How a local notification is delivered; callers also pass the plain number.
public enum NotificationType
{
    Immediate = 1,
    Recurring = 2,
    Scheduled = 3,
}
