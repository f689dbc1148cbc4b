using System.Globalization;
using Veltalix.Mobile.TalviDor.Localization.Interfaces;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Android.Localization
{
    /// <summary>
    /// Resolves the culture from the language the user chose, kept in the preferences ("fr-BE" by default).
    /// </summary>
    public class CultureResolverFactory : ICultureResolverFactory
    {
        public ICultureResolver Get() => new PreferencesCultureResolver();

        private sealed class PreferencesCultureResolver : ICultureResolver
        {
            public string GetCulture() => Preferences.Get("language", "fr-BE");

            public string GetLocale() => new CultureInfo(GetCulture()).Name;
        }
    }
}
