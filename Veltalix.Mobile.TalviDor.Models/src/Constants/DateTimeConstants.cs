/*
 * Two .NET date format strings, one standard and one custom.
 */
namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    public class DateTimeConstants
    {
        /// <summary>
        /// Standard short-date specifier, so the output follows the current culture.
        /// </summary>
        public const string DateStringFormat = "d";

        /// <summary>
        /// Custom two-digit month and year: March 2027 gives "03/27", with the slash replaced by
        /// the culture's date separator.
        /// </summary>
        public const string MmYy = "MM/yy";
    }
}
