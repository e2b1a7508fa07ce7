/*
 * Checks how the web chrome client answers the page's file inputs and permission requests. Each
 * test opens a chooser on the shared WebView, inspects the intent that the activity started for a
 * result, returns a result and reads what the page's callback received.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Provider;
using tapp.Helpers;
using Xunit;

namespace tapp.Droid.Tests
{
    public class FileUploadTests
    {
        [Fact]
        public void ImageChooserOffersCameraAndPhotoReachesPage()
        {
            var activity = Device.Start();
            // The returned callback records in Values whatever the page is handed.
            var page = Device.WebView.ShowFileChooser("image/*");

            var chooser = activity.StartedForResult.Last();
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            Assert.Equal("image/*", ((Intent)chooser.GetParcelableExtra(Intent.ExtraIntent)).Type);
            // The camera is the chooser's only extra option, next to the picker for the accept
            // type.
            var camera = (Intent)Assert.Single(chooser.GetParcelableArrayExtra(Intent.ExtraInitialIntents));
            Assert.Equal(MediaStore.ActionImageCapture, camera.Action);
            var photo = camera.GetParcelableExtra(MediaStore.ExtraOutput).ToString();
            // The trailing separator makes the prefix match only files inside the Image folder,
            // not a sibling folder whose name starts the same.
            Assert.StartsWith(new System.Uri(ZENSALIODirectorys.Image + Path.DirectorySeparatorChar).AbsoluteUri, photo);

            // A camera result comes with no data intent, so the page has to get the output Uri
            // that was chosen up front.
            activity.ReturnActivityResult(Result.Ok, null);

            Assert.Equal(photo, Assert.Single(page.Values).ToString());
        }

        [Fact]
        public void OtherTypeGetsContentAndPickedUriReachesPage()
        {
            var activity = Device.Start();
            var page = Device.WebView.ShowFileChooser("application/pdf");

            var getContent = activity.StartedForResult.Last();
            Assert.Equal(Intent.ActionGetContent, getContent.Action);
            // Any accept type other than images opens GetContent for all types, not for the
            // requested application/pdf.
            Assert.Equal("*/*", getContent.Type);

            activity.ReturnActivityResult(Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://media/external/images/1")));

            Assert.Equal("content://media/external/images/1", Assert.Single(page.Values).ToString());
        }

        [Fact]
        public void CancelGivesPageNull()
        {
            var activity = Device.Start();
            var page = Device.WebView.ShowFileChooser("image/*");

            activity.ReturnActivityResult(Result.Canceled, null);

            // Cancelling still answers the page, with one null value.
            Assert.Null(Assert.Single(page.Values));
        }

        [Fact]
        public void PermissionRequestIsGrantedToAppPageOnly()
        {
            // Only the app's own origin is granted, and it gets every resource it asked for.
            var request = Device.WebView.RequestPermission(AppConstants.WebAppUrl, "android.webkit.resource.VIDEO_CAPTURE", "android.webkit.resource.AUDIO_CAPTURE");
            var other = Device.WebView.RequestPermission("https://other.example/", "android.webkit.resource.VIDEO_CAPTURE");

            Assert.Equal(new[] { "android.webkit.resource.VIDEO_CAPTURE", "android.webkit.resource.AUDIO_CAPTURE" }, request.Granted);
            // For another origin, nothing is granted and the request is denied outright.
            Assert.Null(other.Granted);
            Assert.True(other.Denied);
        }
    }
}
