/*
 * Contactless wallet providers, plus None and Error; None is the zero default.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum ContactLessPayment
    {
        None,
        GooglePay,
        ApplePay,
        Error,
    }
}
