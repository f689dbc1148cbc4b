using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Platform
{
    /// <summary>
    /// Implements IPhoneDialer over the static PhoneDialer so the dialer can be injected.
    /// </summary>
    public class DialerService : Xamarin.Essentials.Interfaces.IPhoneDialer
    {
        public void Open(string number)
        {
            PhoneDialer.Open(number);
        }
    }
}
