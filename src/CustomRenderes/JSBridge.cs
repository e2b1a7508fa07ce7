/*
 * Object exposed to page script as jsBridge. Its invokeAction method relays the page's string to
 * the renderer that created it.
 */
using Android.Runtime;
using Android.Webkit;
using Java.Interop;
using System;
using tapp.Droid.Helpers;
using Xamarin.Forms;

namespace tapp.Droid.CustomRenderes
{
    public class JSBridge : Java.Lang.Object
    {
        /// <summary>
        /// Held weakly so the bridge does not keep the renderer alive. Once the renderer has been
        /// collected, calls are dropped silently.
        /// </summary>
        readonly WeakReference<CustomWebViewRenderer> _CustomWebViewRenderer;


        public JSBridge(CustomWebViewRenderer customWebViewRenderer)
        {
            _CustomWebViewRenderer = new WeakReference<CustomWebViewRenderer>(customWebViewRenderer);
        }


        /// <summary>
        /// Both attributes are needed for page script to call this method under the name
        /// invokeAction.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            CustomWebViewRenderer hybridWebViewRenderer;

            if (_CustomWebViewRenderer != null && _CustomWebViewRenderer.TryGetTarget(out hybridWebViewRenderer))
            {
                hybridWebViewRenderer.InvokeAction(data);
            }

        }
    }
}
