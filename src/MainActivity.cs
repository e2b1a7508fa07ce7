using Android.App;
using Android.Content.PM;
using Android.Webkit;

namespace tapp.Droid
{
    [Activity(Label = "tapp", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static IValueCallback UploadMessage;
        public static Android.Net.Uri MCapturedImageURI;
    }
}
