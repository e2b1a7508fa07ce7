/*
 * Android renderer for the hybrid web view. Once the native control exists, it exposes a bridge
 * object named jsBridge and enables scripting, DOM storage, file access and zoom. It installs a
 * page client that defines invokeCSharpAction after every load, so page calls reach JSBridge, then
 * InvokeAction here, then the element. It also installs a chrome client that turns file-input
 * requests into Android picker activities started with request code FILECHOOSER_RESULTCODE, after
 * storing the page's upload callback on MainActivity.
 */
using Android.App;
using tapp.CustomWebView;
using tapp.Droid.Helpers;
using tapp.Helpers;
using tapp.models;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using IOPath = System.IO.Path;
using Java.IO;
using Android.Content;
using Android.Provider;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(tapp.Droid.CustomRenderes.CustomWebViewRenderer))]

namespace tapp.Droid.CustomRenderes
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        Activity _Activity;
        /// <summary>
        /// Injected after each page load, this gives page code a named function that hands its
        /// argument to the registered jsBridge object.
        /// </summary>
        private const string JAVASCRIPTFUNCTION = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";

        public CustomWebViewRenderer() : base()
        {
            _Activity = (Activity)Forms.Context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
       
            base.OnElementChanged(e);
            // Control is null until the native view is created, so configuration and loading run
            // only once it exists.
            if (Control != null)
            {
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                Control.Settings.SetAppCacheEnabled(true);
                Control.Settings.DomStorageEnabled = true;
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.AllowFileAccess = true;
                Control.Settings.AllowFileAccessFromFileURLs = true;
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                Control.Settings.AllowContentAccess = true;
                Control.Settings.SetSupportZoom(true);
                Control.Settings.BuiltInZoomControls = true;
                Control.Settings.DisplayZoomControls = true;
                Control.SetLayerType(Android.Views.LayerType.Hardware, null);


                Control.SetWebViewClient(new AndroidCustomWebViewClient($"javascript:{JAVASCRIPTFUNCTION}"));

                 FileChooserWebChromeClient webChromeClient = new FileChooserWebChromeClient((uploadMsg, acceptType, capture) =>
                {
                    MainActivity.UploadMessage = uploadMsg;
                    switch (acceptType)
                    {
                        
                        case "image/*":
                            
                            ((Activity)Xamarin.Forms.Forms.Context).StartActivityForResult(CreateChooserForImages(uploadMsg), FILECHOOSER_RESULTCODE);
                            break;

                        default:

                            ((Activity)Xamarin.Forms.Forms.Context).StartActivityForResult(CreateGetContent(), FILECHOOSER_RESULTCODE);
                            break;
                    }


                });


                Control.SetWebChromeClient(webChromeClient);


                // The first page comes from the element's Uri. The client installed above injects
                // the bridge function and token once it finishes.
                Control.LoadUrl(((HybridWebView)Element).Uri);
            }
        }
        private Intent CreateChooserForImages(Android.Webkit.IValueCallback uploadMsg)
        {

            // The file name is IMG_ followed by the current tick count and .jpg, so each call gets
            // a new name. The URI is kept on MainActivity as the camera's output target.
            File file = new File(IOPath.Combine(ZENSALIODirectorys.Image, "IMG_" + DateTime.Now.Ticks.ToString() + ".jpg"));
            MainActivity.MCapturedImageURI = Android.Net.Uri.FromFile(file);
            // Camera capture image intent
            Intent captureIntent = new Intent(MediaStore.ActionImageCapture);
            captureIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            captureIntent.PutExtra(MediaStore.ExtraOutput, MainActivity.MCapturedImageURI);

            // File system

            Intent i = new Intent(Intent.ActionGetContent);
            i.AddCategory(Intent.CategoryOpenable);
            i.SetType("image/*");
            // Create file chooser intent
            Intent chooserIntent = Intent.CreateChooser(i, "Choose image");
            // Passing the camera intent as an initial intent lists it next to the gallery and file
            // apps in one chooser.
            chooserIntent.PutExtra(Intent.ExtraInitialIntents, new Intent[] { captureIntent });
            return chooserIntent;
        }
        private Intent CreateGetContent()
        {
            // File system
            Intent i = new Intent(Intent.ActionGetContent);
            i.AddCategory(Intent.CategoryOpenable);
            // Any MIME type may be picked.
            i.SetType("*/*");
            return i;
        }

        /// <summary>
        /// Request code sent with both picker activities.
        /// </summary>
        private static int FILECHOOSER_RESULTCODE = 1;
        /// <summary>
        /// Called by JSBridge with the page's string, which is passed unchanged to the element's
        /// handler.
        /// </summary>
        internal void InvokeAction(string data)
        {


            ((HybridWebView)Element).InvokeAction(data);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }
}
