/*
 * Starts the app on one page whose only content is a HybridWebView aimed at the web app's address.
 */
using tapp.CustomWebView;
using tapp.Helpers;
using Xamarin.Forms;

namespace tapp
{
    public class App : Application
    {
        public App()
        {
            MainPage = new ContentPage
            {
                Content = new HybridWebView { Uri = AppConstants.WebAppUrl }
            };
        }
    }
}
