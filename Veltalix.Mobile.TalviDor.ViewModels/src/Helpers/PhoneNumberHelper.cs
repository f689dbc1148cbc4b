/*
 * Formats a phone number as pairs of digits: dots and spaces are removed, the text is cut to 10
 * characters, then AddSpaces strips all other non-digits and joins groups of two with spaces, e.g.
 * "01.23.45.67.89" gives 01 23 45 67 89.
 */
using System.Linq;
using System.Text.RegularExpressions;

using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.ViewModels.Extensions;

using static System.String;

namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    internal static class PhoneNumberHelper
    {
        internal static string Format(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // The cut comes before the digit filter, so a leading "+" takes one of the 10 places:
            // "+33 1 23 45 67 89" keeps "+331234567", which leaves nine digits, and the last group
            // is a lone "7".
            return value.Replace(".", string.Empty)
                        .Replace(" ", string.Empty)
                        .Into(x => x.Length <= 10 ? x : x.Substring(0, 10))
                        .Into(AddSpaces)
                        .Invoke();
        }

        internal static string AddSpaces(string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return Regex.Replace(value, @"\D", "")
                             .ToList()
                             .Split(2)
                             .Select(x => x.Join())
                             .Aggregate((x, acc) => x + " " + acc, () => string.Empty);
            }

            return string.Empty;
        }
    }

}
