/*
 * Checks the WebView that the launch set up: its settings, the bridge named jsBridge, its clients
 * and its URL, and the startup scripts that store the stored TOKEN in localStorage and define
 * invokeCSharpAction. Then checks both directions of the bridge, page to HybridWebView and
 * connector to page.
 */
using System.Linq;
using tapp.CustomWebView;
using tapp.Droid.CustomRenderes;
using tapp.Helpers;
using Xamarin.Forms;
using Xunit;

namespace tapp.Droid.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchLoadsWebAppWithTokenAndBridge()
        {
            var webView = Device.WebView;

            Assert.True(webView.Settings.JavaScriptEnabled);
            Assert.True(webView.Settings.DomStorageEnabled);
            Assert.IsType<JSBridge>(webView.JavascriptInterfaces["jsBridge"]);
            Assert.IsType<AndroidCustomWebViewClient>(webView.WebViewClient);
            Assert.IsType<FileChooserWebChromeClient>(webView.WebChromeClient);
            Assert.Equal(AppConstants.WebAppUrl, webView.Url);
            // The TOKEN to"ken arrives as a JSON-escaped string, so its quote cannot break the
            // script.
            Assert.Contains("window.localStorage.setItem('at', \"to\\\"ken\")", webView.Scripts);
            Assert.Contains("javascript:function invokeCSharpAction(data){jsBridge.invokeAction(data);}", webView.Scripts);
        }

        [Fact]
        public void PageInvokeActionReachesRegisteredAction()
        {
            var webView = Device.WebView;
            // The HybridWebView is reached through the running application's page, the same one
            // the renderer drew.
            var hybridWebView = (HybridWebView)((ContentPage)Application.Current.MainPage).Content;
            string received = null;
            hybridWebView.RegisterAction(data => received = data);

            // Plays the page calling jsBridge.invokeAction with a JSON string.
            webView.CallJavascriptInterface("jsBridge", "invokeAction", "{\"a\":1}");

            Assert.Equal("{\"a\":1}", received);
        }

        [Fact]
        public void AngularConnectorRunsScriptsOnPage()
        {
            var webView = Device.WebView;
            var connector = DependencyService.Get<IAngularConnectorService>();

            connector.SendToAngular("{\"x\":2}");
            // SendToAngular wraps the data in a call to the page's invokeJSFromCSharpAction, while
            // WriteToLocalStorage runs its command unchanged.
            Assert.Equal("window.invokeJSFromCSharpAction({\"x\":2})", webView.Scripts.Last());

            connector.WriteToLocalStorage("window.localStorage.setItem('k', 'v')");
            Assert.Equal("window.localStorage.setItem('k', 'v')", webView.Scripts.Last());
        }
    }
}
