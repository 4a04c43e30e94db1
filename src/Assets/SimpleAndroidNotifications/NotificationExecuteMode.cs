/*
 * Lists the three execution modes for a notification: Schedule, Exact, and ExactAndAllowWhileIdle.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationExecuteMode
    {
        Schedule,
        Exact,
        ExactAndAllowWhileIdle
    }
}
