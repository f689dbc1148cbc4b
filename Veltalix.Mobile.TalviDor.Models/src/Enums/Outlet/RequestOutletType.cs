/*
 * Whether outlets are requested for the map or for the list.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Outlet
{
    public enum RequestOutletType
    {
        Map,
        List,
    }
}
