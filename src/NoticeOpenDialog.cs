// Notice-driven dialog opening: when set, a notice opens the order board even while other dialogs wait in the queue.
public static class NoticeOpenDialog
{
    public static bool forceOpenOrderBoard;
}
