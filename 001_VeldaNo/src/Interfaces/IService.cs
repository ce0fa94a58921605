/*
 * Checks or enables a ServiceType, each optionally with a Delegate that defaults to null. It also
 * reports whether notifications are enabled and can open the device settings.
 */
using System;

namespace VeldaNo.Interfaces
{
    public interface IService
    {
        bool IsServiceEnabled(VeldaNo.Enums.ServiceType serviceName, Delegate _delegate = null);
        bool EnableService(VeldaNo.Enums.ServiceType location, Delegate del = null);
        bool AreNotificationsEnabled();
        void OpenDeviceSettings();
    }
}
