/*
 * Reads latitude and longitude from a single "lat|long" string, e.g. "48.85|2.35" gives 48.85 and
 * 2.35; text without exactly one separator, or a part that does not parse, yields 0 because
 * TryParse leaves its out value at zero.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    public class LocationHelper
    {
        public static double ExtractLatFromLatLongString(string latLong)
        {
            // This TryParse overload reads the decimal separator of the current culture.
            double.TryParse(ExtractGeoValFromLatLongString(latLong, 0), out double lat);
            return lat;
        }

        public static double ExtractLongFromLatLongString(string latLong)
        {
            double.TryParse(ExtractGeoValFromLatLongString(latLong, 1), out double longt);
            return longt;
        }

        public static string ExtractGeoValFromLatLongString(string latLong, int valPos)
        {
            char separatorChar = '|';

            if (latLong.Contains(separatorChar.ToString()))
            {
                var split = latLong.Split(separatorChar);

                if (split.Length == 2 && valPos < 2)
                {
                    return split[valPos];
                }
            }

            return string.Empty;
        }
    }
}
