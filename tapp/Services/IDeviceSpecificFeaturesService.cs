/*
 * Storage roots the platform supplies; ZENSALIODirectorys builds its folders under CacheStorage.
 */
namespace tapp.Services
{
    public interface IDeviceSpecificFeaturesService
    {
        string ExternalStorage { get; }

        string CacheStorage { get; }
    }
}
