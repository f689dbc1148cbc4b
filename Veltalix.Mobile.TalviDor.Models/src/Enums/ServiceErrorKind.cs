/*
 * Service call failure kinds; None is zero and means no error.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum ServiceErrorKind
    {
        None,
        NoNetwork,
        NoService,
        Timeout,
        Logout,
        ChangePin,
        Unknown,
    }
}
