// Stand-in for Xamarin.Essentials' Preferences (its served build throws here): reads the app's
// preferences file, kept as Android keeps it, at <app data folder>/shared_prefs/preferences.xml
// (the app data folder being the Personal folder, $HOME/Documents here):
// <map><string name="TOKEN">...</string></map>
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        public static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "shared_prefs", "preferences.xml");

        public static string Get(string key, string defaultValue)
        {
            if (!File.Exists(FilePath))
            {
                return defaultValue;
            }
            var value = XDocument.Load(FilePath).Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == key);
            return value == null ? defaultValue : value.Value;
        }
    }
}
