/*
 * Lowercase text forms of card statuses, one for each of UserCardStatus codes 1 to 15 and in the
 * same order, from Activated through Issued; codes 0 and 16 to 24 have no text here.
 */
namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    public class CardStatusConstants
    {
        public const string Activated = "activated";

        public const string Active = "active";

        public const string Activating = "activating";

        /// <summary>
        /// Multi-word statuses keep a plain space, as in "delivery exception", so text compared
        /// against these with ordinal comparison must use that exact spacing and casing.
        /// </summary>
        public const string DeliveryException = "delivery exception";

        public const string DeliveryPending = "delivery pending";

        public const string Delivered = "delivered";

        public const string Suspended = "suspended";

        public const string Created = "created";

        public const string ReadyForProduction = "ready for production";

        public const string ProductionException = "production exception";

        public const string InProduction = "in production";

        public const string ShippingException = "shipping exception";

        public const string Expired = "expired";

        public const string Blocked = "blocked";

        public const string Issued = "issued";
    }
}
