/*
 * Title and text of one push merged into a PushNotificationGenerator.
 */
namespace tapp.Droid.NotificationsManager
{
    public class PushNotificationGeneratorInfo
    {
        public string Value { get; set; }
        public string Title { get; set; }
    }


}
