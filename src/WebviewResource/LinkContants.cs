/*
 * Holds the URL path segment that marks avatar image requests for the WebView image cache.
 */
namespace tapp.Droid.WebviewResource
{
    using Android.Util;

    public class LinkContants
    {
        public const string AVATARS = "avatars";
    }
}
