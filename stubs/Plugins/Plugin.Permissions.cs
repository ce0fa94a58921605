// Stands in for Plugin.Permissions: each permission has a status that the user's answers set (granted until then).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location,
        LocationAlways,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        /// <summary>
        /// The user's answer for a permission; every later check and request gets it.
        /// </summary>
        public void SetStatus(Permission permission, PermissionStatus status)
        {
            lock (_statuses)
            {
                _statuses[permission] = status;
            }
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(GetStatus(permission));
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, GetStatus));
        }

        /// <summary>
        /// Android hands the activity's permission results here. Requests are answered at once from the
        /// statuses set above, so none is left waiting for them.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }

        PermissionStatus GetStatus(Permission permission)
        {
            lock (_statuses)
            {
                return _statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted;
            }
        }
    }
}
