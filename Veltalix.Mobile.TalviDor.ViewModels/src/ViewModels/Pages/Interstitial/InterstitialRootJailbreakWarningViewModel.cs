/*
 * Backs the warning shown on a rooted or jailbroken device. Its texts come from Strings, read once
 * at construction, and it shows no image. AcknowledgeRootOrJailbreakCommand writes true under the
 * UserAcknowledgedRootOrJailbreak key in Xamarin.Essentials Preferences, so the acknowledgement
 * persists across app restarts.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;
using Veltalix.Mobile.TalviDor.Localization;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial 
{
    public class InterstitialRootJailbreakWarningViewModel : InterstitialViewModelBase
    {
        /// <summary>
        /// Public so other code can read the same Preferences key. Changing the value would leave
        /// previously stored acknowledgements under the old key.
        /// </summary>
        public const string UserAcknowledgedRootOrJailbreak = "UserAcknowledgedRootOrJailbreak";

        public override string TitleLabel { get; } = Strings.Root_Jailbreak_Warning_Title;
        public override string BundleImage { get; } = null;
        public override string DescriptionHtmlLabel { get; } = Strings.Root_Jailbreak_Warning_Message;
        public override string CloseButtonLabel { get; } = Strings.Button_Ok_Text;

        private SyncCommand _acknowledgeRootOrJailbreakCommand;
        /// <summary>
        /// Created once on first read and cached in the field, so every binding gets the same
        /// command. Running it again only rewrites the same true value.
        /// </summary>
        public SyncCommand AcknowledgeRootOrJailbreakCommand => _acknowledgeRootOrJailbreakCommand ?? (_acknowledgeRootOrJailbreakCommand = new SyncCommand(()=> 
        { 
            Preferences.Set(UserAcknowledgedRootOrJailbreak, true); 
        }));

        public InterstitialRootJailbreakWarningViewModel(
                IDeviceInformations deviceInformations, 
                ILogoutService logoutService,
                IUniverseManager universeManager,
                ReferentialRepository referentialRepository,
                CacheRepository cacheRepository,
                IErrorHandler errorHandler,
                IAnalyticsService analyticsService
                )
            : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
        }
    }
}
