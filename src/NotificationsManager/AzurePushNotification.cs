/*
 * Wires up Azure push notifications. Received messages are parsed into a PushNotification and
 * scheduled through the Android notification manager. Opening a notification whose data has
 * SaveInfo sends that link to the page as a deep-link message, then removes the matching generator
 * from its notification group. Initialize must be called with a context before notifications are
 * handled.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Plugin.AzurePushNotification;
using System;
using System.Linq;
using System.Threading.Tasks;
using tapp.Droid.Helpers;
using tapp.Helpers;
using tapp.ModelsFromXamarin;
using tapp.models;
using tapp.modelsfromserver;
using Xamarin.Forms;

namespace tapp.Droid.NotificationsManager
{
    public class AzurePushNotification
    {
        public static AzurePushNotification Instance = new AzurePushNotification();
        private Context _Context;
        private PushNotificationHandler _PushNotificationHandler = new PushNotificationHandler();



        public void Initialize(Context context)
        {
            _Context = context;
            AzurePushNotificationManager.NotificationActivityFlags = ActivityFlags.SingleTop;

            // The default channel id and name are set only on versions newer than O.
            if (Android.OS.Build.VERSION.SdkInt > BuildVersionCodes.O)
            {
                AzurePushNotificationManager.DefaultNotificationChannelId = "DefaultChannel";
                AzurePushNotificationManager.DefaultNotificationChannelName = "General";
            }
            AzurePushNotificationManager.Initialize(context, AppConstants.ListenConnectionString, AppConstants.NotificationHubName, _PushNotificationHandler, false, true, true);
            CrossAzurePushNotification.Current.OnNotificationOpened += Current_OnNotificationOpened;
        }
        private void Current_OnNotificationOpened(object source, AzurePushNotificationResponseEventArgs e)
        {
            // When StartParametr is non-empty, this event only clears it, so the next opened
            // notification is processed.
            if (string.IsNullOrEmpty(AppConstants.StartParametr))
            {
                if (e.Data.ContainsKey("SaveInfo"))
                {
                    // Type holds the full type name of DeepLinking, matching the object placed in
                    // Content.
                    SaveInfo saveInfo = new SaveInfo()
                    {
                        Type = new DeepLinking().GetType().FullName,
                        Content = new DeepLinking() { Link = e.Data["SaveInfo"].ToString() }
                    };

                    AndroidAngularConnector.Instance.SendToAngular(Newtonsoft.Json.Linq.JObject.FromObject(saveInfo).ToString());
                    // NotificationGroup and NotificationId must accompany SaveInfo. A missing key
                    // throws, and a non-numeric id throws a FormatException.
                    ClearPushNotificationAsync(e.Data["NotificationGroup"].ToString(), int.Parse(e.Data["NotificationId"].ToString()));

                }
            }
            else
            {
                AppConstants.StartParametr = "";
            }



        }
        /// <summary>
        /// async void, so the caller does not wait and exceptions are not returned to it.
        /// </summary>
        private async void ClearPushNotificationAsync(string group, int id)
        {
            await Task.Run(() => {
                if (group != null && AndroidNotificationManager.NotificationGenerators.TryGetValue(group, out var lPushNotificationGenerator))
                {
                    // If no generator has the id, FirstOrDefault yields null and Remove finds
                    // nothing, so the list stays unchanged.
                    lPushNotificationGenerator.Remove(lPushNotificationGenerator.FirstOrDefault(x => x.ID == id));
                }
            });
        }

    }
    public class PushNotificationHandler : IPushNotificationHandler
    {
        private const string INITARGS = "message";
        
        public void OnError(string error)
        {
        }


        public void OnOpened(NotificationResponse response)
        {

        }


        public void OnReceived(System.Collections.Generic.IDictionary<string, object> parameters)
        {
            // The payload's message entry must hold a JSON object. A missing key or invalid JSON
            // throws here.
            PushNotification pushNotification = Newtonsoft.Json.Linq.JObject.Parse(parameters[INITARGS].ToString()).ToObject<PushNotification>();

            AndroidNotificationManager.Instance.ScheduleNotification(pushNotification);
        }
    }
}
