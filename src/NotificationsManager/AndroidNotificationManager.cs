/*
 * Posts grouped Android notifications built from PushNotification objects. ScheduleNotification
 * keys generators by the push's Group, merges a push into an existing generator when their
 * CombiningPattern matches, and otherwise adds a new generator with a fresh ID. One counter hands
 * out IDs for both generators and group summaries, so each notification in a group gets its own
 * ID. When a group holds more than one generator, every generator is posted again and an
 * inbox-style summary with the combined sub-notification count is posted for the group; a lone
 * generator is posted by itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Support.V4.App;
using tapp.modelsfromserver;
using Xamarin.Essentials;

namespace tapp.Droid.NotificationsManager
{
    public class AndroidNotificationManager
    {
        public static AndroidNotificationManager Instance = new AndroidNotificationManager();
        /// <summary>
        /// Static and shared across instances: maps each group name to the generators already
        /// posted for it, for the life of the process.
        /// </summary>
        public static Dictionary<string, List<PushNotificationGenerator>> NotificationGenerators
            = new Dictionary<string, List<PushNotificationGenerator>>();

        public const string CHANNELID = "default";
        public const int PENDINGINTENTID = 0;
        public const string NOTIFICATIONGENERATORRESULT = "SaveInfo";
        public const string NOTIFICATIONID = "NotificationId";
        public const string NOTIFICATIONGROUP = "NotificationGroup";

        /// <summary>
        /// Last issued notification ID; pre-increment makes the first ID 0, then 1, 2, and so on
        /// for generators and summaries alike.
        /// </summary>
        private int _MessageID = -1;

        /// <summary>
        /// Keeps one summary ID per group, so a later summary replaces the earlier one instead of
        /// stacking.
        /// </summary>
        private Dictionary<string, int> _SummaryIDs = new Dictionary<string, int>();

        private bool _ChannelInitialized = false;

        public void Initialize()
        {
            CreateNotificationChannel();
        }


        private void CreateNotificationChannel()
        {

            // Channels exist only from API 26; on older versions the flag stays false and this
            // check runs again on each schedule, doing nothing.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(CHANNELID, "Default", NotificationImportance.Default)
                {
                    Description = "Default Chanel"
                };

                var notificationManager = (NotificationManager)Application.Context.GetSystemService(Application.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
                _ChannelInitialized = true;

            }
        }

        public void ScheduleNotification(PushNotification obj)
        {
            if (!_ChannelInitialized)
                CreateNotificationChannel();

            PushNotificationGenerator genrator;
            // A null Group throws here, since Dictionary keys cannot be null.
            if(!NotificationGenerators.TryGetValue(obj.Group, out List<PushNotificationGenerator> gList))
            {
                genrator = new PushNotificationGenerator(obj, ++_MessageID);
                gList = new List<PushNotificationGenerator> { genrator };
                NotificationGenerators.Add(obj.Group, gList);
            }
            else
            {
                // Pushes whose pattern is the empty-GUID string are never merged; each gets its
                // own notification.
                genrator = gList.FirstOrDefault(x => x.CombiningPattern != Guid.Empty.ToString() && x.CombiningPattern.Equals(obj.CombiningPattern));
                if (genrator == null)
                {
                    genrator = new PushNotificationGenerator(obj, ++_MessageID);
                    gList.Add(genrator);
                }
                else
                {
                    genrator.AddPush(new PushNotificationGeneratorInfo { Title = obj.Title, Value = obj.Value });
                }
            }

            var nm = NotificationManagerCompat.From(Application.Context);

                // Example: generators with 3 and 1 sub-notifications are both posted again, plus a
                // summary reading "4 neue ".
                if (gList.Count > 1)
                {
                    var notificationCounts = 0;
                    gList.ForEach(g =>
                    {
                        nm.Notify(g.ID, g.Builden().Build());
                        notificationCounts += g.SubNotificationCount;
                    });

                    var lastStringPart = "";

                    var sumNot = new NotificationCompat.Builder(Application.Context, CHANNELID)
                        .SetSmallIcon(Resource.Drawable.icon)
                        .SetStyle(new NotificationCompat.InboxStyle()
                        .SetSummaryText($"{notificationCounts} neue {lastStringPart}"))
                        .SetGroup(obj.Group)
                        .SetGroupSummary(true)
                        .Build();

                    if (!_SummaryIDs.TryGetValue(obj.Group, out int sumID))
                    {
                        sumID = ++_MessageID;
                        _SummaryIDs.Add(obj.Group, sumID);
                    }

                    nm.Notify(sumID, sumNot);
                }
                else
                {
                    nm.Notify(genrator.ID, genrator.Builden().Build());
                }
            

        }

    }
}
