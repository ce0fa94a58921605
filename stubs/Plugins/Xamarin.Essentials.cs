// Stands in for the device features of Xamarin.Essentials that the app calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugins;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public static class Browser
    {
        /// <summary>
        /// Raised for every page opened in the browser, for the screen to print.
        /// </summary>
        public static event Action<string, BrowserLaunchMode> Opened;

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Opened?.Invoke(uri, launchMode);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        /// <summary>
        /// Raised for every URI handed to another app, for the screen to print.
        /// </summary>
        public static event Action<Uri> Opened;

        public static Task OpenAsync(Uri uri)
        {
            Opened?.Invoke(uri);
            return Task.CompletedTask;
        }

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Opened?.Invoke(uri);
            return Task.FromResult(true);
        }
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }

    /// <summary>
    /// Kept in its own file apart from the preferences, like the device's key store.
    /// </summary>
    public static class SecureStorage
    {
        static readonly DeviceStorage _storage = new DeviceStorage("securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(_storage.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            _storage.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return _storage.Remove(key);
        }
    }

    public static class Permissions
    {
        static readonly Dictionary<Type, PermissionStatus> _statuses = new Dictionary<Type, PermissionStatus>();

        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        /// <summary>
        /// The user's answer for a permission; every later check and request gets it (granted until then).
        /// </summary>
        public static void SetStatus<TPermission>(PermissionStatus status) where TPermission : BasePermission
        {
            lock (_statuses)
            {
                _statuses[typeof(TPermission)] = status;
            }
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (_statuses)
            {
                return Task.FromResult(_statuses.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Granted);
            }
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return CheckStatusAsync<TPermission>();
        }
    }
}
