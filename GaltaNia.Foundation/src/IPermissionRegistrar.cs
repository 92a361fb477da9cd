/*
 * Contract for registering the app's location permission.
 */
namespace GaltaNia
{
    public interface IPermissionRegistrar
    {
        void RegisterLocationPermission();
    }
}
