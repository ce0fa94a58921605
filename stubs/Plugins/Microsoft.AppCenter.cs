// Stands in for Microsoft.AppCenter (+ Analytics, Crashes): a kept install id and tracked events that the screen prints.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugins;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly DeviceStorage _storage = new DeviceStorage("appcenter.json");

        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
        }

        /// <summary>
        /// The id made on the first call after install, kept for later runs.
        /// </summary>
        public static Task<Guid?> GetInstallIdAsync()
        {
            var installId = _storage.Get("InstallId");
            if (installId == null)
            {
                installId = Guid.NewGuid().ToString();
                _storage.Set("InstallId", installId);
            }
            return Task.FromResult<Guid?>(Guid.Parse(installId));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Raised for every tracked event (name and properties), for the screen to print.
        /// </summary>
        public static event Action<string, IDictionary<string, string>> EventTracked;

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            EventTracked?.Invoke(name, properties);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
