// Stands in for the device's private app storage: a folder of small JSON files, one per store.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugins
{
    public class DeviceStorage
    {
        /// <summary>
        /// The folder that holds the stores. A test or the launcher may point it elsewhere before the app starts.
        /// </summary>
        public static string Folder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VeldaNo");

        readonly string _fileName;
        readonly object _lock = new object();

        public DeviceStorage(string fileName)
        {
            _fileName = fileName;
        }

        string FilePath => Path.Combine(Folder, _fileName);

        public string Get(string key)
        {
            lock (_lock)
            {
                return Read().TryGetValue(key, out var value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (_lock)
            {
                var values = Read();
                values[key] = value;
                Write(values);
            }
        }

        public bool Remove(string key)
        {
            lock (_lock)
            {
                var values = Read();
                if (!values.Remove(key))
                    return false;
                Write(values);
                return true;
            }
        }

        Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }

        void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
