// Stand-in for Mono.Android's Android.Content: contexts and intents, kept as plain data.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        /// <summary>
        /// One manager is shared by all contexts; any other service name gives null here, where
        /// Android returns its other system services.
        /// </summary>
        private static readonly NotificationManager _NotificationManager = new NotificationManager();

        public Java.Lang.Object GetSystemService(string name)
        {
            return name == NotificationService ? _NotificationManager : null;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        SingleTop = 536870912
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";

        private readonly List<string> _Categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// The context is ignored here; only the class is kept as the component.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; internal set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        /// <summary>
        /// Never null here, unlike Android, whose Extras is null until an extra is put.
        /// </summary>
        public Bundle Extras { get; } = new Bundle();
        internal Type Component { get; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            // Duplicates are kept and their order counts in FilterEquals, unlike Android, which
            // keeps categories as a set.
            _Categories.Add(category);
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, Java.Lang.Object value) => Put(name, value);

        public Intent PutExtra(string name, Java.Lang.Object[] value) => Put(name, value);

        public Java.Lang.Object GetParcelableExtra(string name) => Extras.Values.GetValueOrDefault(name) as Java.Lang.Object;

        public Java.Lang.Object[] GetParcelableArrayExtra(string name) => Extras.Values.GetValueOrDefault(name) as Java.Lang.Object[];

        private Intent Put(string name, object value)
        {
            Extras.Values[name] = value;
            return this;
        }

        // As on Android: intents are equal for resolution when all but their extras and flags are.
        public bool FilterEquals(Intent other)
        {
            return Action == other.Action && Type == other.Type && Data?.ToString() == other.Data?.ToString()
                && Component == other.Component && _Categories.SequenceEqual(other._Categories);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add($"act={Action}");
            if (_Categories.Count > 0) parts.Add($"cat=[{string.Join(",", _Categories)}]");
            if (Data != null) parts.Add($"dat={Data}");
            if (Type != null) parts.Add($"typ={Type}");
            if (Flags != 0) parts.Add($"flg=0x{(int)Flags:x}");
            if (Component != null) parts.Add($"cmp={Component.FullName}");
            if (Extras.Values.Count > 0) parts.Add($"extras={Extras}");
            return $"Intent {{ {string.Join(" ", parts)} }}";
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1
    }
}
