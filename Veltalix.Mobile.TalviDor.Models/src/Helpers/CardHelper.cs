/*
 * Decides payment support from a card's CSN.
 */
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.Models.Helpers
{
    public static class CardHelper
    {
        /// <summary>
        /// True only when the second character is '1'. Null, empty or one-character values give
        /// false, so "71x" is true and "7" is false.
        /// </summary>
        public static bool IsCsnSupportedForPayment(string csn)
        {
            return !(string.IsNullOrEmpty(csn) || csn.ElementAtOrDefault(1) != '1');
        }

        /// <summary>
        /// A null card yields a null CSN and therefore false.
        /// </summary>
        public static bool IsCardSupportedForPayment(UserCard card)
        {
            return IsCsnSupportedForPayment(card?.Csn);
        }
    }
}
