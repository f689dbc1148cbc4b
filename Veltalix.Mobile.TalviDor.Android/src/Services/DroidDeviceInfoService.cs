/*
 * Supplies Android device details: an empty Apple model, and a serial number that falls back to
 * the secure Android ID when Build.Serial is blank, "unknown" or "0".
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using Veltalix.Mobile.TalviDor.Services.Platform;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    public class DroidDeviceInfoService : DeviceInfoService
    {
        public Context CurrentContext { get; set; }

        public override string AppleModel()
        {
            return string.Empty;
        }

        public override string SerialNumber()
        {
            var serial = Build.Serial;
            if (string.IsNullOrWhiteSpace(serial) || serial == "unknown" || serial == "0")
            {
                try
                {
                    // This needs CurrentContext. If the context is null or the lookup fails, the
                    // exception is logged and the unusable Build.Serial value is returned.
                    serial = Settings.Secure.GetString(CurrentContext.ContentResolver, Settings.Secure.AndroidId);
                }
                catch (System.Exception ex)
                {
                    global::Android.Util.Log.Warn("DeviceInfo", "Unable to get id: " + ex);
                }
            }
            return serial;
        }
    }
}
