/*
 * Actions offered on a card, numbered from Payment 0 to Activation 6.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum CardManagementAction
    {
        Payment,
        Balance,
        Check,
        Remove,
        PinReveal,
        Opposition,
        Activation,
    }
}
