/*
 * Chrome client that hands page file-input requests to a supplied callback and decides page
 * permission requests by the requesting origin.
 */
using Android.App;
using Android.Webkit;
using Java.Lang;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using tapp.Helpers;
using Xamarin.Forms;

namespace tapp.Droid.CustomRenderes
{
    public class FileChooserWebChromeClient : WebChromeClient
    {
        public Action<IValueCallback, string,string> CallBack;
        public FileChooserWebChromeClient(Action<IValueCallback,string, string> callBack) 
        {
            CallBack = callBack;
        }
        public override bool OnShowFileChooser(Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            try
            {
                // Only the first accept type is passed, or null when there is none. Exceptions are
                // reported to App Center and true is still returned.
                CallBack(filePathCallback, fileChooserParams.GetAcceptTypes().FirstOrDefault(), null);
            }
            catch (System.Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return true;
        }


        public override void OnPermissionRequest(PermissionRequest request)
        {
            // The requested resources are granted on the UI thread only when the origin's scheme,
            // host and port equal those of AppConstants.WebAppUrl. Any other origin is denied.
            if (new System.Uri(request.Origin.ToString()).GetLeftPart(UriPartial.Authority) == new System.Uri(AppConstants.WebAppUrl).GetLeftPart(UriPartial.Authority))
                ((Activity)Forms.Context).RunOnUiThread(()=> request.Grant(request.GetResources()));
            else
                request.Deny();
        }
    }
}
