using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Platform
{
    /// <summary>
    /// Describes the device from the static DeviceInfo; each platform supplies its serial number and model name.
    /// </summary>
    public abstract class DeviceInfoService : IDeviceInformations
    {
        public string Model => DeviceInfo.Model;

        public string Manufacturer => DeviceInfo.Manufacturer;

        public string VersionString => DeviceInfo.VersionString;

        public DevicePlatform Platform => DeviceInfo.Platform;

        public bool IsIos => Platform == DevicePlatform.iOS;

        public bool IsAndroid => Platform == DevicePlatform.Android;

        public abstract string SerialNumber();

        public abstract string AppleModel();
    }
}
