using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    /// <summary>
    /// Adds a serial number, an Apple model and platform flags to the Xamarin.Essentials device
    /// info.
    /// </summary>
    public interface IDeviceInformations : IDeviceInfo
    {
        /// <summary>
        /// Obtains the serial number of the device
        /// </summary>
        /// <returns>string representing the device serial number </returns>
        string SerialNumber();
        /// <summary>
        /// Obtains the model of the device
        /// </summary>
        /// <returns>string representing the device model </returns>
        string AppleModel();
        /// <summary>
        /// Lets callers test the platform without comparing DevicePlatform values.
        /// </summary>
        bool IsIos { get; }
        bool IsAndroid { get; }
    }
}
