/*
 * Shared holder of the current Android web view, also registered as the dependency-service
 * implementation, that runs script in that view on the main thread.
 */
using Android.Content;
using Android.Util;
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using tapp.Helpers;
using tapp.models;
using Xamarin.Forms;

[assembly: Dependency(typeof(tapp.Droid.Helpers.AndroidAngularConnector))]

namespace tapp.Droid.Helpers
{
    public class AndroidAngularConnector : IAngularConnectorService
    {
        public static AndroidAngularConnector Instance = new AndroidAngularConnector();
        public Android.Webkit.WebView WebView { get; private set; }

        public void SendDatasTurn()
        {

        }

        public void SendToAngular(string data)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Uses the static Instance's view, so any instance reaches the view set by the
                // page client. data is inserted raw as the call's argument, so it must be a valid
                // JavaScript expression such as a JSON object.
                Instance.WebView.EvaluateJavascript($"window.invokeJSFromCSharpAction({data})", null);
            });

        }

        public void SetWebView(Android.Webkit.WebView webView)
        {
            WebView = webView;
        }

        public void WriteToLocalStorage(string jsCommand)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Instance.WebView.EvaluateJavascript(jsCommand, null);
            });
        }

    }
}
