// Whether the game schedules its own local notifications (a channel SDK that sends its own turns this off).
public static class LTLocalNotifications
{
    public static bool needLocalNotifications = true;
}
