/*
 * Formats a card number for display: spaces are removed, the text is cut to 12 characters, then
 * AddSpaces strips every non-digit and joins groups of four digits with spaces.
 */
using System.Linq;
using System.Text.RegularExpressions;

using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.ViewModels.Extensions;

namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    internal static class CardNumberHelper
    {
        internal static string Format(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // The 12-character cut happens before non-digits other than spaces are stripped, so
            // "1234-5678-9012" is cut to "1234-5678-90", which leaves ten digits grouped as 1234,
            // 5678 and 90.
            return value.Replace(" ", string.Empty)
                .Into(x => x.Length <= 12 ? x : x.Substring(0, 12))
                .Into(AddSpaces)
                .Invoke();
        }

        internal static string AddSpaces(string rawCardNumber)
        {
            if (!string.IsNullOrWhiteSpace(rawCardNumber))
            {
                return Regex.Replace(rawCardNumber, @"\D", "")
                             .ToList()
                             .Split(4)
                             .Select(x => x.Join())
                             .Aggregate((x, acc) => x + " " + acc, () => string.Empty);
            }

            return string.Empty;

        }
    }
}
