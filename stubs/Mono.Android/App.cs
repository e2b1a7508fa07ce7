// Stand-in for Mono.Android's Android.App: activities, notifications and pending intents. No device runs
// here: what Android would show goes to standard output, and the host's part (launching an activity,
// handing it a result) is marked "Host side".
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        private static readonly List<Activity> _Running = new List<Activity>();
        private int _RequestCode;

        public Intent Intent { get; private set; }

        // Host side: what is on the screen, and the activities started for a result.
        public View ContentView { get; private set; }
        public List<Intent> StartedForResult { get; } = new List<Intent>();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public void RunOnUiThread(Action action)
        {
            action();
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            _RequestCode = requestCode;
            StartedForResult.Add(intent);
            Console.WriteLine($"activity started for result {requestCode}: {intent}");
        }

        // Host side: Android launches the activity, as when its launcher icon is tapped.
        public static T Launch<T>() where T : Activity
        {
            return (T)Start(new Intent(Application.Context, typeof(T)) { Action = Intent.ActionMain });
        }

        // Host side: the activity started for a result finishes with this result.
        public void ReturnActivityResult(Result resultCode, Intent data)
        {
            Console.WriteLine($"activity result {_RequestCode}: {resultCode} {data}");
            OnActivityResult(_RequestCode, resultCode, data);
        }

        // Host side: Android sends an intent to its activity; a SingleTop activity on top gets it as a new intent.
        internal static void Deliver(Intent intent)
        {
            var top = _Running.LastOrDefault();
            var attribute = (ActivityAttribute)Attribute.GetCustomAttribute(intent.Component, typeof(ActivityAttribute));
            var singleTop = attribute?.LaunchMode == LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0;
            if (top != null && top.GetType() == intent.Component && singleTop)
            {
                Console.WriteLine($"new intent to {intent.Component.Name}: {intent}");
                top.OnNewIntent(intent);
            }
            else
            {
                Start(intent);
            }
        }

        private static Activity Start(Intent intent)
        {
            // The app's data folder (Personal: $HOME/Documents here) is there once the app is installed.
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
            var activity = (Activity)System.Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            _Running.Add(activity);
            Console.WriteLine($"activity started: {intent.Component.FullName}");
            activity.OnCreate(null);
            return activity;
        }
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        // Host side: the channels created.
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            Channels[channel.Id] = channel;
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public int SmallIcon { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public string Group { get; internal set; }
        public bool GroupSummary { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public NotificationCompat.Style Style { get; internal set; }

        public override string ToString()
        {
            return $"group {Group}, summary {(GroupSummary ? "yes" : "no")}, title \"{ContentTitle}\", text \"{ContentText}\", style {Style?.ToString() ?? "none"}";
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> _PendingIntents = new List<PendingIntent>();

        private readonly int _RequestCode;

        private PendingIntent(int requestCode, Intent intent)
        {
            _RequestCode = requestCode;
            Intent = intent;
        }

        // Host side: the intent that Android sends when the pending intent fires.
        public Intent Intent { get; private set; }

        // As on Android: the same request code and an equal intent give the same pending intent, which
        // UpdateCurrent gives the new intent's extras.
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var pendingIntent = _PendingIntents.FirstOrDefault(p => p._RequestCode == requestCode && p.Intent.FilterEquals(intent));
            if (pendingIntent == null)
            {
                pendingIntent = new PendingIntent(requestCode, intent);
                _PendingIntents.Add(pendingIntent);
            }
            else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
            {
                pendingIntent.Intent = intent;
            }
            return pendingIntent;
        }

        internal void Send()
        {
            Activity.Deliver(Intent);
        }
    }
}
