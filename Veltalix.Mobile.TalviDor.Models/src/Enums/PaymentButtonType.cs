/*
 * Button kinds held by PaymentCardVisual, from add-to-wallet variants to added, available, prolong
 * and reordered states; None is zero.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum PaymentButtonType
    {
        None,
        GPay,
        AddToWallet,
        AddToIPhone,
        AddToWatch,
        AddedToWallet,
        AvailableInWallet,
        ProlongPeriod,
        CardReordered,
    }
}
