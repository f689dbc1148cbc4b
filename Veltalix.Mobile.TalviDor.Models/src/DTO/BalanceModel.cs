/*
 * Turns raw decimal amounts and an optional date into current-culture display strings once, in the
 * constructor; after that only the two text properties can change.
 */
using System;
using System.Globalization;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class BalanceModel
    {
        public BalanceModel(decimal remainingAmount, decimal fleAmount, DateTimeOffset? fleAmountDate)
        {
            // "C2" is currency with two decimals in the current culture, e.g. 12.5 under en-US
            // becomes "$12.50".
            RemainingAmount = remainingAmount.ToString("C2", CultureInfo.CurrentCulture);
            FirstLoadToExpireAmount = fleAmount.ToString("C2", CultureInfo.CurrentCulture);
            // A null date becomes an empty string, so the validity text below still formats
            // without failing.
            FirstLoadToExpireDate = fleAmountDate.HasValue ? fleAmountDate.Value.ToString("d", CultureInfo.CurrentCulture) : string.Empty;
            // Visibility follows the remaining amount, not fleAmount; zero or a negative amount
            // hides it.
            FirstLoadToExpireIsVisible = remainingAmount > 0;
            BalanceValidityText = string.Format(Strings.Balance_Headband_validity_text, FirstLoadToExpireAmount, FirstLoadToExpireDate);
        }

        public string RemainingAmount { get; private set; }

        public string FirstLoadToExpireAmount { get; private set; }

        public string FirstLoadToExpireDate { get; private set; }

        public bool FirstLoadToExpireIsVisible { get; private set; }

        public string BalanceValidityText { get; set; }

        public string BalanceAmountText { get; set; }
    }
}
