// Stand-in for the Android platform: the system settings screens' actions and the secure settings the app reads.
using Android.Content;
using Android.Host;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionManageApplicationsSettings = "android.settings.MANAGE_APPLICATIONS_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            public const string LocationMode = "location_mode";

            public static string GetString(ContentResolver resolver, string name)
                => name == AndroidId ? Phone.DeviceId : null;

            /// <summary>Location mode 3 (high accuracy) when the phone's location is on, 0 (off) otherwise.</summary>
            public static int GetInt(ContentResolver resolver, string name)
                => name == LocationMode ? (Phone.LocationEnabled ? 3 : (int)SecurityLocationMode.Off) : 0;
        }
    }

    public enum SecurityLocationMode
    {
        Off = 0,
        SensorsOnly = 1,
        BatterySaving = 2,
        HighAccuracy = 3
    }
}
