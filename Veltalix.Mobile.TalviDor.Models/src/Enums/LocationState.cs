/*
 * Location availability states, with None as zero and Exception last.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum LocationState
    {
        None,
        Unsupported,
        NotEnabled,
        PermissionDisabled,
        NoNetwork,
        Active,
        Exception,
    }
}
