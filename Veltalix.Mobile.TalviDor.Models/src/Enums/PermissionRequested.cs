/*
 * Permissions that can be requested; Geolocation is the only value.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum PermissionRequested
    {
        Geolocation,
    }
}
