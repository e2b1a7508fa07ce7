// Stand-in for Microsoft.AppCenter.Crashes: no AppCenter service is reached; each error reported goes to standard error.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"crash reported: {exception}");
        }
    }
}
