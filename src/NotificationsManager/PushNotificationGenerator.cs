/*
 * Merges one or more pushes of the same group into a single Android notification. The constructor
 * stores the first push's shared settings and its title and value as the first entry, and AddPush
 * appends later entries. Builden renders the entries according to NotificationStyle and attaches a
 * tap intent. The intent reopens MainActivity with the SaveInfo, NotificationId and
 * NotificationGroup extras.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using tapp.modelsfromserver;
using System;
using System.Collections.Generic;
using System.Linq;
using tapp.models;

namespace tapp.Droid.NotificationsManager
{
    public class PushNotificationGenerator
    {
        public int ID { get; set; }
        public string CombiningPattern { get; set; }
        public string ContentTitle { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// Number of merged entries, which is at least 1 because the constructor adds the first.
        /// </summary>
        public int SubNotificationCount
        {
            get
            {
                return PushNotificationGeneratorInfos.Count;
            }
        }
        public NotificationStyle NotificationStyle { get; set; }
        /// <summary>
        /// Entries in arrival order. Wherever only one entry is shown, it is the first.
        /// </summary>
        public List<PushNotificationGeneratorInfo> PushNotificationGeneratorInfos = new List<PushNotificationGeneratorInfo>();
        public string SaveInfo { get; set; } = "";

        public PushNotificationGenerator(PushNotification pushNotification, int id)
        {
            this.CombiningPattern = pushNotification.CombiningPattern;
            this.Group = pushNotification.Group;
            this.NotificationStyle = pushNotification.NotificationStyle;
            this.SaveInfo = pushNotification.SaveInfo;
            this.ID = id;
            ContentTitle = pushNotification.ContentTitle;
            PushNotificationGeneratorInfos.Add(new PushNotificationGeneratorInfo() { Title = pushNotification.Title, Value = pushNotification.Value });
        }

        public void AddPush(PushNotificationGeneratorInfo pushNotificationGeneratorInfo)
        {
            PushNotificationGeneratorInfos.Add(pushNotificationGeneratorInfo);
        }

        public NotificationCompat.Builder Builden()
        {
            Intent intent = new Intent(Application.Context, typeof(MainActivity));
            intent.PutExtra("SaveInfo", SaveInfo);
            intent.PutExtra("NotificationId", ID);
            intent.PutExtra("NotificationGroup", Group);
            // Using ID as the request code keeps each notification's pending intent distinct.
            // UpdateCurrent replaces the extras of an existing one with the same ID.
            PendingIntent pendingIntent = PendingIntent.GetActivity(Application.Context, ID, intent, PendingIntentFlags.UpdateCurrent);
            NotificationCompat.Style styleMessage = null;
            // This local shadows the property, so the per-style titles below never change the
            // stored ContentTitle.
            var ContentTitle = this.ContentTitle;
            switch (NotificationStyle)
            {
                case NotificationStyle.BigStyle:
                    styleMessage = GetBigTextStyle(PushNotificationGeneratorInfos);
                    // BigStyle shows only the first entry, with its Title as the header and its
                    // Value as the expanded text.
                    ContentTitle = PushNotificationGeneratorInfos.First().Title;
                    break;
                case NotificationStyle.MessageStyle:
                    styleMessage = GetMessagingStyle(PushNotificationGeneratorInfos);
                    // For example, three entries give the title "3 neue Nachrichten".
                    ContentTitle = $"{PushNotificationGeneratorInfos.Count} neue Nachrichten";
                    break;
                case NotificationStyle.InboxStyle:

                    // With a single entry, InboxStyle leaves the style null, so the stored
                    // ContentTitle and the first entry's text are shown.
                    if (PushNotificationGeneratorInfos.Count > 1)
                    {
                        styleMessage = GetInboxStyle(PushNotificationGeneratorInfos);
                        ContentTitle = $"{PushNotificationGeneratorInfos.Count} neue Benachrichtigungen";
                    }
                    break;
                // MediaStyle and unlisted styles also leave the style null and fall back to plain
                // text.
                case NotificationStyle.MediaStyle:
                   
                    break;
                default:
                    break;
            }

           
            var notificationBuilder = new NotificationCompat.Builder(Application.Context, "default");
            notificationBuilder.SetGroup(Group);
            notificationBuilder.SetContentTitle(ContentTitle);
            notificationBuilder.SetSmallIcon(Resource.Drawable.bigotrans);
            notificationBuilder.SetAutoCancel(true);
            notificationBuilder.SetContentIntent(pendingIntent);
            // Without a style, the body is the first entry's Value, and later entries are not
            // shown.
            if (styleMessage != null)
            {
                notificationBuilder.SetStyle(styleMessage);
            }
            else
            {
                notificationBuilder.SetContentText(PushNotificationGeneratorInfos.First().Value);
            }
            return notificationBuilder;
        }



        private NotificationCompat.MessagingStyle GetMessagingStyle(List<PushNotificationGeneratorInfo> pushNotificationGeneratorInfos)
        {
            List<NotificationCompat.MessagingStyle.Message> messages = new List<NotificationCompat.MessagingStyle.Message>();
            // The first entry's person becomes the style's user. Every entry becomes a message
            // from a person named by its Title, stamped with the current time.
            Android.Support.V4.App.Person pers=null;
            pushNotificationGeneratorInfos.ForEach(pngi => {
                Android.Support.V4.App.Person person = new Android.Support.V4.App.Person.Builder().SetName(pngi.Title).Build();
                if (pers == null)
                {
                    pers = person;
                }
                messages.Add(new NotificationCompat.MessagingStyle.Message(pngi.Value, DateTimeOffset.Now.ToUnixTimeMilliseconds(), person));
            });
            NotificationCompat.MessagingStyle messagingStyle = new NotificationCompat.MessagingStyle(pers);
            messages.ForEach(m => messagingStyle.AddMessage(m));
            return messagingStyle;
        }

        /// <summary>
        /// mit diesem Style wird es möglich mehre Nachrichten anzuzeigen.
        /// Nutzungsszenario:  vergangene Spielergebnisse / Web-Site-Alerts.
        /// </summary>
        public NotificationCompat.InboxStyle GetInboxStyle(List<PushNotificationGeneratorInfo> pushNotificationGeneratorInfos)
        {
            // The summary shows the entry count, the header shows the first Title, and each
            // entry's Value becomes one line.
            var inboxStyle = new NotificationCompat.InboxStyle();
            inboxStyle.SetSummaryText($"{pushNotificationGeneratorInfos.Count} neue Benachrichtigungen");
            inboxStyle.SetBigContentTitle(pushNotificationGeneratorInfos.First().Title);
            pushNotificationGeneratorInfos.ForEach(pngi => {
                inboxStyle.AddLine(pngi.Value);
            });
            return inboxStyle;
        }

        public NotificationCompat.BigTextStyle GetBigTextStyle(List<PushNotificationGeneratorInfo> pushNotificationGeneratorInfos)
        {

            // Only the first entry's Value is expanded, and later entries are ignored.
            NotificationCompat.BigTextStyle bigTextStyle = new NotificationCompat.BigTextStyle().BigText(pushNotificationGeneratorInfos.First().Value);

            return bigTextStyle;
        }


    }
}
