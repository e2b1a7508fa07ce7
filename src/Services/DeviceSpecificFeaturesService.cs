/*
 * Registers an Android implementation with the Xamarin.Forms DependencyService that exposes the
 * external-storage root and the Personal special folder as path strings for shared code.
 */
[assembly: Xamarin.Forms.Dependency(typeof(tapp.Droid.Services.DeviceSpecificFeaturesService))]

namespace tapp.Droid.Services
{
    using global::Android.OS;
    using System;
    using tapp.Services;
    
    public class DeviceSpecificFeaturesService : IDeviceSpecificFeaturesService
    {
        public string ExternalStorage => global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

        public string CacheStorage => System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        public DeviceSpecificFeaturesService()
        {
        }
    }
}
