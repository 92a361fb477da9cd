// Stand-in for the Plugin.Permissions package (not served here): this machine asks nobody, so every permission
// is granted.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location, LocationAlways, LocationWhenInUse, Photos, Camera }

    public enum PermissionStatus { Unknown, Granted }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        Task<PermissionStatus> RequestPermissionAsync<T>() where T : Plugin.Permissions.BasePermission, new();
        bool CanRequestPermission(Permission permission);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;

    public class BasePermission
    {
    }

    public class LocationPermission : BasePermission
    {
    }

    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new Granter();

        class Granter : IPermissions
        {
            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
                Task.FromResult(PermissionStatus.Granted);

            public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

            /// <summary>
            /// Distinct keeps ToDictionary from throwing when the same permission is asked for
            /// twice.
            /// </summary>
            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
                Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));

            public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new() =>
                Task.FromResult(PermissionStatus.Granted);

            public bool CanRequestPermission(Permission permission) => true;

            /// <summary>
            /// Opens nothing and returns false, where the package opens the app's settings page.
            /// </summary>
            public bool OpenAppSettings() => false;
        }
    }
}
