/*
 * Event payload for a card's digitalization state: the constructor copies its four arguments into
 * get-only properties, so handlers can read the values but never change them after the event is
 * raised.
 */
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using System;

namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    public class PaymentDigitalizationEventArgs : EventArgs
    {
        public PaymentDigitalizationEventArgs(
            string csn,
            DigitalCardStatus digitalCardStatus,
            bool isDefault,
            CardDigitalizationStatus cardDigitalizationProgressStatus)
        {
            Csn = csn;
            DigitalCardStatus = digitalCardStatus;
            IsDefault = isDefault;
            CardDigitalizationProgressStatus = cardDigitalizationProgressStatus;
        }

        public string Csn { get; }
        public DigitalCardStatus DigitalCardStatus { get; }
        public bool IsDefault { get; }
        /// <summary>
        /// Filled from the cardDigitalizationProgressStatus argument; it is a separate enum from
        /// DigitalCardStatus and carries the progress of the digitalization rather than the card's
        /// digital state.
        /// </summary>
        public CardDigitalizationStatus CardDigitalizationProgressStatus { get; }
    }
}
