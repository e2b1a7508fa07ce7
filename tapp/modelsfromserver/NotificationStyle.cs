/*
 * Layouts a push can ask for; the tests map three of them to support-library styles.
 */
namespace tapp.modelsfromserver
{
    public enum NotificationStyle
    {
        BigStyle,
        MessageStyle,
        InboxStyle,
        MediaStyle
    }
}
