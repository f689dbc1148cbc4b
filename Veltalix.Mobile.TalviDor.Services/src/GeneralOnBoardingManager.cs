/*
 * Decides for each signed-in user whether the general and in-app onboarding should be shown. It
 * checks for a preference key built from a PreferenceKey display name, a slash and the username
 * read from secure storage. The Has methods and the key methods build identical strings, so
 * storing any preference under a returned key makes the matching Has method answer false.
 */
using System;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services
{
    public class GeneralOnBoardingManager : IGeneralOnBoardingManager
    {
        private readonly ISecureStorage _secureStorage;
        private readonly IUniverseManager _universeManager;
        private readonly IPreferences _preferences;

        public GeneralOnBoardingManager(IPreferences preferences, IUniverseManager universeManager,
            ISecureStorage secureStorage)
        {
            _preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));
            _universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
            _secureStorage = secureStorage ?? throw new ArgumentNullException(nameof(secureStorage));
        }

        public async Task<bool> HasToShowGeneralAsync()
        {
            var username = await _secureStorage.GetAsync("Username").ConfigureAwait(false);
            // Only the key's presence matters, not its value; a missing username concatenates as
            // empty, which gives a key ending in the slash.
            return !_preferences.ContainsKey(PreferenceKey.OnBoardingGeneral.DisplayName + '/' + username);
        }


        public async Task<bool> HasToShowInAppAsync()
        {
            var username = await _secureStorage.GetAsync("Username").ConfigureAwait(false);
            return !_preferences.ContainsKey(PreferenceKey.OnBoardingInApp.DisplayName + '/' + username);
        }

        public async Task<string> GetShowGeneralPreferencesKeyAsync()
        {
            var username = await _secureStorage.GetAsync("Username").ConfigureAwait(false);
            return PreferenceKey.OnBoardingGeneral.DisplayName + '/' + username;
        }

        public async Task<string> GetShowInAppPreferencesKeyAsync()
        {
            var username = await _secureStorage.GetAsync("Username").ConfigureAwait(false);
            return PreferenceKey.OnBoardingInApp.DisplayName + '/' + username;
        }
    }
}
