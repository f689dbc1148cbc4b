/*
 * Opens a legal or GDPR web page in the device browser, chosen from Code and the stored app
 * language. The constructor logs a page-view analytics event. The command can run only while Code
 * holds text. When it runs, it reads the "language" preference, keeps its first two letters, picks
 * a URL from InAppConfig, puts the language into the URL's {lang} placeholder and hands the URL to
 * Xamarin.Essentials Browser.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public class HomeTermsAcceptanceViewModel : ViewModelBase
    {
        #region Private Properties

        private readonly IAnalyticsService analyticsService;

        private AsyncCommand _showWebPageFromTermsAndConditionsCommand;

        private string _code;

        #endregion

        #region Lifecycle

        public HomeTermsAcceptanceViewModel(ILogoutService logoutService,
                                            IUniverseManager universeManager,
                                            CacheRepository cacheRepository,
                                            ReferentialRepository referentialRepository,
                                            IErrorHandler errorHandler,
                                            IAnalyticsService analyticsService) : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {

            this.analyticsService = analyticsService;
            this.analyticsService.TrackEvent(AnalyticsStrings.PageViewLegacy);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Plain backing-field property: setting it raises no property change, so the view sets the
        /// code before the command is used.
        /// </summary>
        public string Code
        {
            get
            {
                return _code;
            }

            set
            {
                _code = value;
            }
        }
        #endregion

        #region Commands

        public AsyncCommand ShowWebPageFromTermsAndConditionsCommand
        {
            // Cached on first read; CanShowPage acts as the can-execute check, so a null or empty
            // Code disables the command.
            get { return _showWebPageFromTermsAndConditionsCommand ?? (_showWebPageFromTermsAndConditionsCommand = new AsyncCommand(ShowWebPageFromTermsAndConditionsSafeAsync, CanShowPage)); }
        }
        #endregion

        #region Actions

        private bool CanShowPage()
        {
            return !Code.IsNullOrEmpty();
        }

        private Task ShowWebPageFromTermsAndConditionsSafeAsync()
        {
            return ShowWebPageFromTermsAndConditions();
        }

        private async Task ShowWebPageFromTermsAndConditions(CancellationToken? ct = null)
        {
            if (ct == null)
            {
                ct = GetCancellationToken();
            }

            // Falls back to "fr-BE" when nothing is stored, giving "fr"; "nl-BE" gives "nl". The
            // stored value must have at least two characters for Substring to succeed.
            var language = Preferences.Get("language", "fr-BE").Substring(0, 2);

            if (!language.IsNullOrWhiteSpace() && language.Length == 2)
            {
                string url = "";

                // "legal" uses one URL for every language, while "gdpr" has a URL only for "fr" or
                // "nl". Any other code or language leaves url empty, and nothing opens.
                if (Code == "legal")
                {
                   url = InAppConfig.Legal;
                }
                else if (Code == "gdpr" && language.ToLower() == "fr")
                {
                    url = InAppConfig.Gdpr_fr;
                }
                else if (Code == "gdpr" && language.ToLower() == "nl")
                {
                    url = InAppConfig.Gdpr_nl;
                }

                if (!url.IsNullOrWhiteSpace())
                {
                    // The placeholder takes the two letters exactly as stored, e.g. "nl"; the
                    // case-insensitive check above does not change their case.
                    await Browser.OpenAsync(url.Replace("{lang}", language));
                }
            }
        }
        #endregion
    }
}
