// Stand-in for Mono.Android's Android.Webkit. No browser engine runs here: the WebView keeps its settings,
// clients and JavaScript interfaces, prints each page load and script run, and the page's own doings
// (calling a JavaScript interface, requesting a URL, asking for a file or a permission) are host side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool AppCacheEnabled { get; private set; }
        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool SupportZoom { get; private set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }

        public void SetAppCacheEnabled(bool flag)
        {
            AppCacheEnabled = flag;
        }

        public void SetSupportZoom(bool support)
        {
            SupportZoom = support;
        }
    }

    public class WebView : View
    {
        public WebView(Context context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public LayerType LayerType { get; private set; }
        public WebViewClient WebViewClient { get; private set; }
        public WebChromeClient WebChromeClient { get; private set; }

        // Host side: the interfaces the page sees, and the scripts run on the page.
        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();
        public List<string> Scripts { get; } = new List<string>();

        /// <summary>
        /// The object is reachable at once here; on Android a page sees it only after its next
        /// load.
        /// </summary>
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            JavascriptInterfaces[interfaceName] = obj;
        }

        /// <summary>
        /// The paint argument is ignored.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint)
        {
            LayerType = layerType;
        }

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        public void SetWebChromeClient(WebChromeClient client)
        {
            WebChromeClient = client;
        }

        /// <summary>
        /// OnPageFinished runs at once, inside LoadUrl, with nothing fetched; on Android loading is
        /// asynchronous and the client hears of it later.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
            Console.WriteLine($"page loaded: {url}");
            WebViewClient?.OnPageFinished(this, url);
        }

        /// <summary>
        /// No script runs and resultCallback is never called, unlike Android, which runs the script
        /// and passes its result to the callback.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Scripts.Add(script);
            Console.WriteLine($"script run: {script}");
        }

        // Host side: the page calls window.<interfaceName>.<method>(args); only [Export]ed methods are seen.
        public void CallJavascriptInterface(string interfaceName, string method, params object[] args)
        {
            var target = JavascriptInterfaces[interfaceName];
            var exported = target.GetType().GetMethods().First(m =>
                m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                && m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method);
            exported.Invoke(target, args);
        }

        // Host side: the page requests a URL; the client may answer it, else it goes to the network.
        public WebResourceResponse Request(string url)
        {
            var response = WebViewClient?.ShouldInterceptRequest(this, new WebResourceRequest(url));
            if (response == null)
            {
                Console.WriteLine($"request to network: {url}");
            }
            else
            {
                var bytes = new MemoryStream();
                response.Data?.CopyTo(bytes);
                response.Data?.Dispose();
                var headers = string.Join(", ", (response.ResponseHeaders ?? new Dictionary<string, string>()).Select(h => $"{h.Key}: {h.Value}"));
                Console.WriteLine($"response to {url}: {response.MimeType}, {response.StatusCode}, headers {{{headers}}}, {bytes.Length} bytes");
                response.Bytes = bytes.ToArray();
            }
            return response;
        }

        // Host side: the page's file input opens; the returned callback is the page's, printing what it gets.
        public FileChooserCallback ShowFileChooser(params string[] acceptTypes)
        {
            var callback = new FileChooserCallback();
            WebChromeClient?.OnShowFileChooser(this, callback, new FileChooserParamsFromPage(acceptTypes));
            return callback;
        }

        // Host side: a page (or a frame) from the origin asks for the given resources (camera, microphone, ...).
        public PermissionRequest RequestPermission(string origin, params string[] resources)
        {
            var request = new PermissionRequest(Android.Net.Uri.Parse(origin), resources);
            WebChromeClient?.OnPermissionRequest(request);
            return request;
        }

        public class FileChooserCallback : Java.Lang.Object, IValueCallback
        {
            public List<Java.Lang.Object> Values { get; } = new List<Java.Lang.Object>();

            public void OnReceiveValue(Java.Lang.Object value)
            {
                Values.Add(value);
                Console.WriteLine($"page got file: {value?.ToString() ?? "null"}");
            }
        }

        private class FileChooserParamsFromPage : WebChromeClient.FileChooserParams
        {
            private readonly string[] _AcceptTypes;

            public FileChooserParamsFromPage(string[] acceptTypes)
            {
                _AcceptTypes = acceptTypes;
            }

            public override string[] GetAcceptTypes() => _AcceptTypes;
        }

        private class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
        {
            public WebResourceRequest(string url)
            {
                Url = Android.Net.Uri.Parse(url);
            }

            public Android.Net.Uri Url { get; }
        }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        public WebResourceResponse(string mimeType, string encoding, Stream data)
            : this(mimeType, encoding, 200, "OK", null, data)
        {
        }

        public WebResourceResponse(string mimeType, string encoding, int statusCode, string reasonPhrase, IDictionary<string, string> responseHeaders, Stream data)
        {
            MimeType = mimeType;
            Encoding = encoding;
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
            ResponseHeaders = responseHeaders;
            Data = data;
        }

        public string MimeType { get; }
        public string Encoding { get; }
        public int StatusCode { get; }
        public string ReasonPhrase { get; }
        public IDictionary<string, string> ResponseHeaders { get; }
        public Stream Data { get; }

        // Host side: the bytes the page got.
        public byte[] Bytes { get; internal set; }
    }

    public class PermissionRequest : Java.Lang.Object
    {
        private readonly string[] _Resources;

        internal PermissionRequest(Android.Net.Uri origin, string[] resources)
        {
            Origin = origin;
            _Resources = resources;
        }

        public Android.Net.Uri Origin { get; }

        // Host side: the resources granted, and whether the request was denied.
        public string[] Granted { get; private set; }
        public bool Denied { get; private set; }

        public string[] GetResources() => _Resources;

        public void Grant(string[] resources)
        {
            Granted = resources;
            Console.WriteLine($"permission granted: {string.Join(" ", resources)}");
        }

        public void Deny()
        {
            Denied = true;
            Console.WriteLine($"permission denied: {string.Join(" ", _Resources)}");
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request)
        {
            return null;
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            return false;
        }

        public virtual void OnPermissionRequest(PermissionRequest request)
        {
        }

        public abstract class FileChooserParams : Java.Lang.Object
        {
            public abstract string[] GetAcceptTypes();
        }
    }
}
