using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tapp.Droid.Tests
{
    // The tests share the app's static singletons, as one device would; its data folder is a new temporary one.
    public static class Device
    {
        public static readonly string DataFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tapp-tests-" + Guid.NewGuid())).FullName;

        static Device()
        {
            Environment.SetEnvironmentVariable("HOME", DataFolder);
        }

        public static void Start()
        {
        }
    }
}
