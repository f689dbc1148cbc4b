using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Platform
{
    /// <summary>
    /// Implements IPreferences over the static Preferences so they can be injected.
    /// </summary>
    public class PreferencesService : Xamarin.Essentials.Interfaces.IPreferences
    {
        public bool ContainsKey(string key)
        {
            return Preferences.ContainsKey(key);
        }

        public void Set(string key, bool value)
        {
            Preferences.Set(key, value);
        }
    }
}
