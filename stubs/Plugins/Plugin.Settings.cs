// Stands in for Plugin.Settings (Xam.Plugins.Settings): values kept in a JSON file, like the device's preferences.
using System.Globalization;
using Plugin.Settings.Abstractions;
using Plugins;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only int and bool are kept here, with no file name; the library's ISettings also handles
    /// other types, such as string, and takes an optional file name.
    /// </summary>
    public interface ISettings
    {
        int GetValueOrDefault(string key, int defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, bool value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        readonly DeviceStorage _storage = new DeviceStorage("settings.json");

        public int GetValueOrDefault(string key, int defaultValue)
        {
            var value = _storage.Get(key);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            var value = _storage.Get(key);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return Update(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return Update(key, value.ToString());
        }

        // True when the stored value was added or changed.
        bool Update(string key, string value)
        {
            if (_storage.Get(key) == value)
                return false;
            _storage.Set(key, value);
            return true;
        }
    }
}
