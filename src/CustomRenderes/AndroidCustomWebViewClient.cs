/*
 * Sets up page loading for the Android web view. After each page finishes, it saves the stored
 * token in the page's localStorage under 'at', registers the view with the shared connector and
 * runs the injected script. Every resource request is first offered to a cache lookup.
 */
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Webkit;
using tapp.Droid.Helpers;
using tapp.Droid.WebviewResource;
using tapp.models;
using Xamarin.Essentials;
using IOPath = System.IO.Path;

namespace tapp.Droid.CustomRenderes
{
    public class AndroidCustomWebViewClient : WebViewClient
    {
        string _Javascript;
        public AndroidCustomWebViewClient(string javascript)
        {
            _Javascript = javascript;
        }


        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            WriteData(view);
            SetConnector(view);
        }


        public override WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request)
        {
            // A non-null cached response is served. A null result falls through to normal loading.
            return WebviewResourceMappingHelper.Instance.UseCacheObject(request.Url.ToString()) ?? base.ShouldInterceptRequest(view, request);
        }

        void SetConnector(WebView view)
        {
          AndroidAngularConnector.Instance.SetWebView(view);
          view.EvaluateJavascript(_Javascript, null);
        }
        void WriteData(WebView view)
        {
            // Serializing the token as JSON quotes and escapes it into a valid JavaScript string
            // literal. A missing preference becomes an empty string.
            view.EvaluateJavascript($"window.localStorage.setItem('at', {Newtonsoft.Json.JsonConvert.SerializeObject(Preferences.Get("TOKEN", ""))})", null);
        }
    }
}
