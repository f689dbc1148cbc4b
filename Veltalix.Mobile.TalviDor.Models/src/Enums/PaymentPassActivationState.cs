/*
 * Activation states of a payment pass, with None as the zero default.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum PaymentPassActivationState
    {
        None,
        Activated,
        RequiresActivation,
        Activating,
        Suspended,
        Deactivated,
    }
}
