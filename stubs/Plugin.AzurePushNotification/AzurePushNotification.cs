// Stand-in for Plugin.AzurePushNotification: no Azure Notification Hub or Firebase is reached. It keeps the
// settings and the handler given to Initialize; host side, a push message arriving goes to the handler as
// the plugin's messaging service hands it on, and ProcessIntent reports a tapped notification's intent.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Plugin.AzurePushNotification
{
    public interface IPushNotificationHandler
    {
        void OnError(string error);

        void OnOpened(NotificationResponse response);

        void OnReceived(IDictionary<string, object> parameters);
    }

    public class NotificationResponse
    {
        public NotificationResponse(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class AzurePushNotificationResponseEventArgs : EventArgs
    {
        public AzurePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public delegate void AzurePushNotificationResponseEventHandler(object source, AzurePushNotificationResponseEventArgs e);

    public class AzurePushNotificationManager
    {
        private static IPushNotificationHandler _Handler;

        public static ActivityFlags NotificationActivityFlags { get; set; }
        public static string DefaultNotificationChannelId { get; set; }
        public static string DefaultNotificationChannelName { get; set; }

        public event AzurePushNotificationResponseEventHandler OnNotificationOpened;

        public static void Initialize(Context context, string notificationHubConnectionString, string notificationHubPath,
            IPushNotificationHandler pushNotificationHandler, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
        {
            _Handler = pushNotificationHandler;
        }

        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            var data = intent?.Extras.Values.ToDictionary(e => e.Key, e => e.Value);
            if (data == null || data.Count == 0)
            {
                return;
            }
            CrossAzurePushNotification.Current.OnNotificationOpened?.Invoke(CrossAzurePushNotification.Current, new AzurePushNotificationResponseEventArgs(data));
            _Handler?.OnOpened(new NotificationResponse(data));
        }

        // Host side: a push message arrives, as the plugin's messaging service gets it.
        public static void OnMessageReceived(IDictionary<string, object> data)
        {
            Console.WriteLine($"push received: {string.Join(", ", data.Select(d => $"{d.Key}={d.Value}"))}");
            _Handler.OnReceived(data);
        }
    }

    public static class CrossAzurePushNotification
    {
        public static AzurePushNotificationManager Current { get; } = new AzurePushNotificationManager();
    }
}
