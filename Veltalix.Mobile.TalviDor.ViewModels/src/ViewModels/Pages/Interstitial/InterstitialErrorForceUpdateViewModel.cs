/*
 * Drives the forced-update error interstitial: its texts come from the localized Strings
 * resources, and its store command opens the store page for the running platform. GoToStore reads
 * the link from the remote configuration each time it runs, whereas GetStoreUri returns fixed
 * addresses without touching that configuration.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;
using System;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialErrorForceUpdateViewModel : InterstitialViewModelBase
    {
        public InterstitialErrorForceUpdateViewModel(
            IDeviceInformations deviceInformations,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService) { }

        public override string TitleLabel => Strings.Error_Force_Update_Title;
        public override string BundleImage => "error_forceupdate";
        public override string DescriptionHtmlLabel => Strings.Error_Force_Update_Description;
        public override string CloseButtonLabel => Strings.Error_Force_Update_Btn;

        private AsyncCommand _goToStoreCommand;
        /// <summary>
        /// Created on first access and then reused, so the view always binds to the same command
        /// instance.
        /// </summary>
        public override AsyncCommand GoToStoreCommand => _goToStoreCommand ?? (_goToStoreCommand = new AsyncCommand(GoToStore, CanGoToStore));

        private async Task GoToStore()
        {
            var storeUri = "";

            // Only iOS and Android set a link; on any other platform storeUri stays empty and the
            // check below throws.
            var platform = DeviceInfo.Platform;
            if (platform == DevicePlatform.iOS)
                storeUri = ExpiringInstances.RemoteConfigInstance?.StoreIosLink;
            else if (platform == DevicePlatform.Android)
                storeUri = ExpiringInstances.RemoteConfigInstance?.StoreGoogleLink;

            if (string.IsNullOrEmpty(storeUri))
                throw new ArgumentNullException(nameof(storeUri));

            await Browser.OpenAsync(storeUri);
        }

        /// <summary>
        /// Returns a constant store address for iOS or Android and an empty string on any other
        /// platform, without reading the remote configuration.
        /// </summary>
        public static string GetStoreUri()
        {
            var uri = "";

            var platform = DeviceInfo.Platform;
            if (platform == DevicePlatform.iOS)
                uri = "https://apps.apple.com/app/id0000000000";
            else if (platform == DevicePlatform.Android)
                uri = "https://play.google.com/store/apps/details?id=com.example.benefitsapp";

            return uri;
        }

        /// <summary>
        /// Always returns true, so the store command is never disabled.
        /// </summary>
        private bool CanGoToStore()
        {
            return true;
        }
    }
}
