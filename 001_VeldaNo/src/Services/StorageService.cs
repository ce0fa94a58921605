/*
 * Tracks whether storage access is allowed, keeping the flag in application properties and asking
 * the permission plugin when needed.
 */
using VeldaNo.Helpers;

using Plugin.Permissions;

using System;
using Plugin.Permissions.Abstractions;

namespace VeldaNo.Services
{
    public static class StorageService
    {
        public static bool StorageEnabled
        {
            // With no stored value, the getter falls back to a blocking live permission check and
            // does not store its result.
            get { return Xamarin.Forms.Application.Current.Properties.ContainsKey("StorageEnabled") ? (bool)Xamarin.Forms.Application.Current.Properties["StorageEnabled"] : HasStorageServicesPermisssions(); }
            set { Xamarin.Forms.Application.Current.Properties["StorageEnabled"] = value; }
        }

        public async static void RequestStorageServicesPermissions()
        {
            var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);

            // The flag is updated only when the result contains a Storage entry; being async void,
            // callers cannot await the outcome.
            if (results.ContainsKey(Permission.Storage))
                StorageEnabled = results[Permission.Storage] == PermissionStatus.Granted;
        }
   
        static bool HasStorageServicesPermisssions()
        {
            var status = CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage).Result;

            return status == PermissionStatus.Granted;
        }
    }
}
