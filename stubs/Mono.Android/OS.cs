// Stand-in for Mono.Android's Android.OS: the device's API level (Android 10) and Bundle as a plain map.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        O = 26,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public override string ToString()
        {
            return "{" + string.Join(", ", Values.Select(v => $"{v.Key}={Show(v.Value)}")) + "}";
        }

        private static string Show(object value)
        {
            return value is object[] items ? "[" + string.Join(", ", items.Select(Show)) + "]" : value?.ToString();
        }
    }

    public static class Environment
    {
        // The device's shared storage: a folder in the app's data folder here.
        public static Java.IO.File ExternalStorageDirectory
            => new Java.IO.File(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "sdcard"));
    }
}
