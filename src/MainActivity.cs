using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Plugin.AzurePushNotification;
using tapp.Droid.NotificationsManager;
using Xamarin.Forms;

namespace tapp.Droid
{
    [Activity(Label = "tapp", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static IValueCallback UploadMessage;
        public static Android.Net.Uri MCapturedImageURI;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Forms.Init(this, bundle);
            AndroidNotificationManager.Instance.Initialize();
            AzurePushNotification.Instance.Initialize(this);
            LoadApplication(new App());
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            AzurePushNotificationManager.ProcessIntent(this, intent);
        }
    }
}
