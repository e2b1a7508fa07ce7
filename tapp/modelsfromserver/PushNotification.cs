/*
 * Push body, sent as JSON under the "message" key. Group and CombiningPattern decide which
 * notifications merge, and SaveInfo carries the link that a tap sends to the page.
 */
namespace tapp.modelsfromserver
{
    public class PushNotification
    {
        public string Group { get; set; }
        public string CombiningPattern { get; set; }
        public string Title { get; set; }
        public string Value { get; set; }
        public string ContentTitle { get; set; }
        public string SaveInfo { get; set; }
        public NotificationStyle NotificationStyle { get; set; }
    }
}
