using System.Globalization;
using System.Threading;
using Veltalix.Mobile.TalviDor.Localization.Interfaces;

namespace Veltalix.Mobile.TalviDor.Android.Localization
{
    /// <summary>
    /// Applies the chosen culture to the main thread and to every thread started afterwards, so the strings
    /// and the number and date formats follow it.
    /// </summary>
    public class AndroidLocalize : ILocalize
    {
        public void SetAppCultureInfoManually(string language)
        {
            var culture = new CultureInfo(language);
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
