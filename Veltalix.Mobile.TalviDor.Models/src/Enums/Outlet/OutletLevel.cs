/*
 * Outlet detail levels, with Geolocation as the zero default.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Outlet
{
    public enum OutletLevel
    {
        Geolocation,
        Full,
        Location,
        Partner,
    }
}
