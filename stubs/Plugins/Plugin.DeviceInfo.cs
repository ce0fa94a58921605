// Stands in for Plugin.DeviceInfo: the device's OS version, model and platform.
using System;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        /// <summary>
        /// Host values as defaults; the plugin's own properties have no setters.
        /// </summary>
        public string Version { get; set; } = Environment.OSVersion.Version.ToString();

        public string Model { get; set; } = Environment.MachineName;

        public Platform Platform { get; set; } = Platform.Android;
    }
}
