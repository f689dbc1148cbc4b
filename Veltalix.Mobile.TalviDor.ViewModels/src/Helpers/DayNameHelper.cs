/*
 * Maps an English day name, matched case-insensitively by lower-casing, to DayOfWeek and returns
 * that day's name as the requested culture writes it; null or unknown names give an empty string.
 */
using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    public class DayNameHelper
    {
        public static Dictionary<string, DayOfWeek> Days = new Dictionary<string, DayOfWeek>()
        {
            { "monday", DayOfWeek.Monday },
            { "tuesday", DayOfWeek.Tuesday },
            { "wednesday", DayOfWeek.Wednesday },
            { "thursday", DayOfWeek.Thursday },
            { "friday", DayOfWeek.Friday},
            { "saturday", DayOfWeek.Saturday},
            { "sunday", DayOfWeek.Sunday}
        };


        public static string TranslateDayNameIntoWantedCulture(string dayNameStr, string culture)
        {
            if (dayNameStr != null && Days.TryGetValue(dayNameStr.ToLowerInvariant(), out DayOfWeek dayOfWeek))
            {
                // The CultureInfo constructor throws CultureNotFoundException for an unknown
                // culture name; with "fr-FR", "Monday" comes back as "lundi".
                var wantedCulture = new System.Globalization.CultureInfo(culture);
                return wantedCulture.DateTimeFormat.GetDayName(dayOfWeek);
            }

            return string.Empty;
        }
    }
}
