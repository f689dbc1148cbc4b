using System;

namespace Veltalix.Mobile.TalviDor.Services.Extentions
{
    public class DateTimeExtensions
    {
        /// <summary>
        /// The result is in UTC, to match the UTC comparison the cache uses for expiry.
        /// </summary>
        public static DateTime CreateExpirationDateTime(int cacheDrationMinutes)
        {
            return DateTime.UtcNow.AddMinutes(cacheDrationMinutes);
        }
    }
}
