/*
 * Card statuses with explicit codes 0 to 24; Unknown is 0, so an unset or default value reads as
 * Unknown.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum UserCardStatus
    {
        Unknown = 0,
        Activated = 1,
        Active = 2,
        Activating = 3,
        DeliveryException = 4,
        DeliveryPending = 5,
        Delivered = 6,
        Suspended = 7,
        Created = 8,
        ReadyForProduction = 9,
        ProductionException = 10,
        InProduction = 11,
        ShippingException = 12,
        Expired = 13,
        Blocked = 14,
        Issued = 15,
        /// <summary>
        /// Codes 16 to 24 have no lowercase text in CardStatusConstants, which stops at Issued
        /// (15).
        /// </summary>
        ToActivateByWeb = 16,
        ToActivateByPhone = 17,
        NotActive = 18,
        Closed = 19,
        Dispatched = 20,
        Expiring = 21,
        Replaced = 22,
        ReplacePending = 23,
        StockPending = 24,
    }
}
