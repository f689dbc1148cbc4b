/*
 * Display item for one of the user's cards: it keeps the card's status and Csn, and derives a
 * grouped Csn, an expiry label and an upper-case status text for the view.
 */
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using System.Text.RegularExpressions;
using System;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel
{
    public class UserCardsItemViewModel : ItemViewModelBase
    {

        #region - Constructors -

        public UserCardsItemViewModel(UserCardStatus userCardStatus, string csn, DateTimeOffset expirationDate)
        {
            UserCardStatus = userCardStatus;
            Csn = csn;
            // Appends a space after every full group of four characters: "ABCDEFGHIJ" becomes
            // "ABCD EFGH IJ", and an eight-character value ends with a trailing space. A null csn
            // makes Regex.Replace throw.
            DispayCsn = Regex.Replace(csn, ".{4}", "$0 ");
            // In a custom format "/" stands for the current culture's date separator, so the label
            // may not contain a slash.
            ExpirationDate = "EXP " + expirationDate.ToString("MM/yy");
        }

        #endregion

        #region - Properties -

        public UserCardStatus UserCardStatus { get; private set; }
      
        public string Csn { get; private set; }

        public string DispayCsn { get; private set; }

        public string ExpirationDate { get; private set; }

        public string StatusText
        {
            get
            {
                // Three delivery states share DeliveryPending; any other value, NotActive and Closed
                // among them, gives an empty string.
                var status = UserCardStatus switch
                {
                    UserCardStatus.Suspended => Strings.CM_Status_Suspended,
                    UserCardStatus.Blocked => Strings.CM_Status_Blocked,
                    UserCardStatus.Active => Strings.CM_Status_Active,
                    UserCardStatus.DeliveryPending => Strings.CM_Status_DeliveryPending,
                    UserCardStatus.Dispatched => Strings.CM_Status_DeliveryPending,
                    UserCardStatus.Created => Strings.CM_Status_DeliveryPending,
                    _ => string.Empty
                };
                // ToUpper uses the current culture; the empty string for unmapped statuses stays
                // empty.
                return status.ToUpper();
            }
        }
        #endregion
    }
}
