using System;
using System.IO;
using Android.App;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tapp.Droid.Tests
{
    // The tests share the app's static singletons, as one device would: MainActivity is launched once, with a
    // new temporary data folder and a stored TOKEN.
    public static class Device
    {
        public const string TOKEN = "to\"ken";

        private static readonly Lazy<MainActivity> _Activity = new Lazy<MainActivity>(() =>
        {
            var home = Path.Combine(Path.GetTempPath(), "tapp-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(home, "Documents", "shared_prefs"));
            File.WriteAllText(Path.Combine(home, "Documents", "shared_prefs", "preferences.xml"), $"<map><string name=\"TOKEN\">{TOKEN.Replace("\"", "&quot;")}</string></map>");
            Environment.SetEnvironmentVariable("HOME", home);
            return Activity.Launch<MainActivity>();
        });

        public static MainActivity Start() => _Activity.Value;

        public static Android.Webkit.WebView WebView => (Android.Webkit.WebView)Start().ContentView;
    }
}
