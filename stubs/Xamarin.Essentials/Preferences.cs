// Stand-in for Xamarin.Essentials.Preferences (the served package throws off a phone):
// the values that Get and Set take, kept in memory for as long as the process runs.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string Get(string key, string defaultValue) => Get<string>(key, defaultValue);

        public static int Get(string key, int defaultValue) => Get<int>(key, defaultValue);

        public static void Set(string key, string value) => Set<string>(key, value);

        public static void Set(string key, int value) => Set<int>(key, value);

        static T Get<T>(string key, T defaultValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var value) && value is T found ? found : defaultValue;
            }
        }

        static void Set<T>(string key, T value)
        {
            lock (values)
            {
                values[key] = value;
            }
        }
    }
}
