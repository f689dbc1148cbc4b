/*
 * Two string extensions for display text: RemoveHtmlTags strips tag markup with a regular
 * expression, and FirstCharToUpperCase upper-cases only the first character using invariant rules.
 */
using System.Text.RegularExpressions;

using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.Framework.Extensions;

namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    public static class StringHelper
    {
        public static string RemoveHtmlTags(this string htmlString)
        {
            // Removes anything between "<" and the nearest ">", non-greedily. Entities such as
            // "&amp;" are left as they are.
            return new Regex("<.*?>", RegexOptions.Compiled).Replace(htmlString, string.Empty);
        }

        /// <summary>
        /// Blank input gives an empty string, "hello world" gives "Hello world", and a single
        /// character is upper-cased on its own.
        /// </summary>
        public static string FirstCharToUpperCase(this string str)
        {
            return str
                .Match()
                .With(x => x.IsNullOrWhiteSpace(), x => string.Empty)
                .With(x => x.Length > 1, x => x[0].ToString().ToUpperInvariant() + x.Substring(1))
                .Else(x => x.ToUpperInvariant())
                .Do();
        }
    }
}
