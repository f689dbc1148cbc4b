/*
 * Turns a minute count into a UTC instant; for example, 30 gives now plus thirty minutes.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Services.Extentions
{
    public static class DateTimeExtensions
    {
        public static DateTime CreateExpirationDateTime(this int cacheDrationMinutes)
        {
            return DateTime.UtcNow.AddMinutes(cacheDrationMinutes);
        }
    }
}
