/*
 * Payment flow kinds: none, native, or through a link.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum PaymentFlow
    {
        None,
        Native,
        Link
    }
}
