/*
 * Reports whether location services are switched on. From API 28 it reads
 * LocationManager.IsLocationEnabled; below that it reads the LocationMode secure setting, where
 * any mode other than Off counts as enabled.
 */
using Veltalix.Mobile.TalviDor.Services.Platform;
using Android.OS;
using Android.Provider;
using Android.Locations;
using Android.App;
using Android.Content;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    public class DroidLocationService : LocationService
    {
        public override bool IsLocationEnabledOnTheDevice()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
            {
                var locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
                return locationManager.IsLocationEnabled;
            }
            else
            {
                var mode = Settings.Secure.GetInt(Application.Context.ContentResolver, Settings.Secure.LocationMode);
                return mode != (int)SecurityLocationMode.Off;
            }
        }
    }
}
