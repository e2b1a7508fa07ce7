/*
 * Starts the Forms app after setting up local notifications and push, passes each intent that
 * reaches the running activity to the push plugin, and hands the file chooser's result to the
 * callback stored in UploadMessage.
 */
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
        /// <summary>
        /// If this is null when the chooser's result arrives, the result is dropped; it is cleared
        /// after each result, so a callback is answered once.
        /// </summary>
        public static IValueCallback UploadMessage;
        public static Android.Net.Uri MCapturedImageURI;
        private const int FILECHOOSER_RESULTCODE = 1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Forms.Init(this, bundle);
            AndroidNotificationManager.Instance.Initialize();
            AzurePushNotification.Instance.Initialize(this);
            LoadApplication(new App());
        }

        /// <summary>
        /// With SingleTop, an intent for the activity already on top, such as a tapped
        /// notification's, arrives here instead of creating a new activity.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            AzurePushNotificationManager.ProcessIntent(this, intent);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Results of activities started with another request code go to the base class
            // untouched.
            if (requestCode != FILECHOOSER_RESULTCODE)
            {
                base.OnActivityResult(requestCode, resultCode, data);
                return;
            }
            // Ohne Daten kommt ein Foto der Kamera zurück, in die Datei von MCapturedImageURI.
            var result = resultCode == Result.Ok ? data?.Data ?? MCapturedImageURI : null;
            UploadMessage?.OnReceiveValue(result);
            UploadMessage = null;
        }
    }
}
