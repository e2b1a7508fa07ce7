// The host's part: Android launches MainActivity, as when the launcher icon is tapped, and the device's
// events come from standard input, one a line. What the device shows is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Plugin.AzurePushNotification;
using tapp.CustomWebView;
using tapp.Droid;
using Xamarin.Forms;

namespace Host
{
    public static class Program
    {
        private const string USAGE = "usage: js <data> | push <json> | tap <id> | choose <accept type> | pick <uri>|camera|cancel | permission <origin> <resource>... | get <url>";

        public static void Main()
        {
            // Launch runs MainActivity.OnCreate, which loads the Forms app, so
            // Application.Current.MainPage is read only after this line; the cast below relies on
            // the activity having set a WebView as its content.
            var activity = Activity.Launch<MainActivity>();
            var webView = (Android.Webkit.WebView)activity.ContentView;
            // What the app's page code would do with the data is not part of this project: it is printed.
            var hybridWebView = (HybridWebView)((ContentPage)Xamarin.Forms.Application.Current.MainPage).Content;
            hybridWebView.RegisterAction(data => Console.WriteLine($"action got: {data}"));

            string line;
            // Reads until standard input ends, one device event per line.
            while ((line = Console.ReadLine()) != null)
            {
                // Splitting at most once keeps spaces in the argument: "permission <origin> camera
                // mic" gives the command "permission" and the argument "<origin> camera mic"; a
                // bare word gets an empty argument.
                var parts = line.Split(' ', 2);
                var argument = parts.Length > 1 ? parts[1] : "";
                switch (parts[0])
                {
                    case "js":
                        // The whole argument goes to the exported invokeAction as one string.
                        webView.CallJavascriptInterface("jsBridge", "invokeAction", argument);
                        break;
                    case "push":
                        AzurePushNotificationManager.OnMessageReceived(new Dictionary<string, object> { { "message", argument } });
                        break;
                    case "tap":
                        // The id must parse as an int, or int.Parse throws.
                        NotificationManagerCompat.Tap(int.Parse(argument));
                        break;
                    case "choose":
                        webView.ShowFileChooser(argument);
                        break;
                    // These guarded cases come before the plain "pick" case so that camera and
                    // cancel are not parsed as URIs; camera returns Ok with no data, which
                    // MainActivity answers with the captured image URI.
                    case "pick" when argument == "camera":
                        activity.ReturnActivityResult(Result.Ok, null);
                        break;
                    case "pick" when argument == "cancel":
                        activity.ReturnActivityResult(Result.Canceled, null);
                        break;
                    case "pick":
                        activity.ReturnActivityResult(Result.Ok, new Intent().SetData(Android.Net.Uri.Parse(argument)));
                        break;
                    case "permission":
                        // The first word is the origin, the rest are the resources.
                        var permission = argument.Split(' ');
                        webView.RequestPermission(permission[0], permission.Skip(1).ToArray());
                        break;
                    case "get":
                        webView.Request(argument);
                        break;
                    default:
                        Console.WriteLine(USAGE);
                        break;
                }
            }
        }
    }
}
