// Stand-in for the Android support library's notifications (Android.Support.V4.App): the builder and
// styles keep what they are given, and NotificationManagerCompat prints each notification as the
// device would show it. Host side: tapping a posted notification.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification _Notification = new Notification();

            /// <summary>
            /// The context is ignored here, and the channel id is all the builder keeps from its
            /// arguments.
            /// </summary>
            public Builder(Context context, string channelId)
            {
                _Notification.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon) { _Notification.SmallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { _Notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _Notification.ContentText = text; return this; }
            public Builder SetGroup(string groupKey) { _Notification.Group = groupKey; return this; }
            public Builder SetGroupSummary(bool isGroupSummary) { _Notification.GroupSummary = isGroupSummary; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _Notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _Notification.ContentIntent = intent; return this; }
            public Builder SetStyle(Style style) { _Notification.Style = style; return this; }

            /// <summary>
            /// Build hands back the builder's one Notification, so setters called after Build
            /// change that already built object; the support library's build() creates a new
            /// Notification on each call.
            /// </summary>
            public Notification Build()
            {
                return _Notification;
            }
        }

        public abstract class Style
        {
        }

        public class BigTextStyle : Style
        {
            public string Text { get; private set; }

            public BigTextStyle BigText(string cs) { Text = cs; return this; }

            public override string ToString() => $"BigTextStyle \"{Text}\"";
        }

        public class InboxStyle : Style
        {
            public string BigContentTitle { get; private set; }
            public string SummaryText { get; private set; }
            public List<string> Lines { get; } = new List<string>();

            public InboxStyle SetBigContentTitle(string title) { BigContentTitle = title; return this; }
            public InboxStyle SetSummaryText(string cs) { SummaryText = cs; return this; }
            public InboxStyle AddLine(string cs) { Lines.Add(cs); return this; }

            public override string ToString()
                => $"InboxStyle title \"{BigContentTitle}\", lines [{string.Join(", ", Lines.Select(l => $"\"{l}\""))}], summary \"{SummaryText}\"";
        }

        public class MessagingStyle : Style
        {
            public MessagingStyle(Person user)
            {
                User = user;
            }

            public Person User { get; }
            public List<Message> Messages { get; } = new List<Message>();

            public MessagingStyle AddMessage(Message message) { Messages.Add(message); return this; }

            public override string ToString()
                => $"MessagingStyle user \"{User?.Name}\", messages [{string.Join(", ", Messages.Select(m => $"{m.Person?.Name}: \"{m.Text}\""))}]";

            public class Message
            {
                public Message(string text, long timestamp, Person person)
                {
                    Text = text;
                    Timestamp = timestamp;
                    Person = person;
                }

                public string Text { get; }
                public long Timestamp { get; }
                public Person Person { get; }
            }
        }
    }

    public class NotificationManagerCompat
    {
        // Host side: the notifications on the device, by id.
        public static Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        /// <summary>
        /// Only records the notification under its id and prints it, where Android shows it; an
        /// earlier notification with the same id is replaced, as on Android.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            Posted[id] = notification;
            Console.WriteLine($"notification {id}: {notification}");
        }

        // Host side: the user taps a posted notification; Android sends its content intent.
        public static void Tap(int id)
        {
            var notification = Posted[id];
            Console.WriteLine($"notification {id} tapped");
            if (notification.AutoCancel)
            {
                Posted.Remove(id);
            }
            notification.ContentIntent?.Send();
        }
    }

    public class Person
    {
        private Person(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public class Builder
        {
            private string _Name;

            public Builder SetName(string name) { _Name = name; return this; }

            public Person Build() => new Person(_Name);
        }
    }
}
