/*
 * Hands out named folders under the cache root that the platform's IDeviceSpecificFeaturesService
 * gives through DependencyService. Both properties check for the folder on each read and create it
 * if missing, so callers can write into the returned path at once.
 */
using System.IO;
using tapp.Services;
using Xamarin.Forms;

namespace tapp.Helpers
{
    public static class ZENSALIODirectorys
    {
        public static string Image => GetDirectory("Image");

        public static string CacheSettings => GetDirectory("CacheSettings");

        private static string GetDirectory(string name)
        {
            var directory = Path.Combine(DependencyService.Get<IDeviceSpecificFeaturesService>().CacheStorage, name);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            return directory;
        }
    }
}
