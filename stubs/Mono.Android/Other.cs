// Stand-in for the rest of Mono.Android that the app uses: Android.Net.Uri, Android.Provider.MediaStore,
// Android.Util.Log, Android.Views, Android.Graphics.Paint, Android.Runtime.ResourceIdManager, and one
// type each of Android.Media and Android.Widget, which the app only imports.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _Uri;

        private Uri(string uri)
        {
            _Uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public override string ToString() => _Uri;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Util
{
    public static class Log
    {
        // Android's log is not what the device shows: it goes to the debug output.
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine($"D/{tag}: {msg}");
            return 0;
        }
    }
}

namespace Android.Views
{
    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2
    }

    public class View : Java.Lang.Object
    {
    }
}

namespace Android.Graphics
{
    public class Paint : Java.Lang.Object
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The ids of this app's resources are final here; nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Media
{
    public class RingtoneManager : Java.Lang.Object
    {
    }
}

namespace Android.Widget
{
    public class Toast : Java.Lang.Object
    {
    }
}
