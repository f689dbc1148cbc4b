/*
 * Backs the final account-creation step, where the user accepts the terms and conditions, can open
 * the legal or GDPR web pages, and creates the account. The toggle flips the acceptance flag,
 * which re-queries the create command, and then fires a reverse command toward the view. The
 * create command stays disabled until the terms are accepted and runs the supplied callback
 * through SafeExecute. The web-page commands pick a URL from InAppConfig by terms code and the
 * stored language, then open it in the system browser.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class CreationAccountOptinsViewModel
        : ViewModelBase
    {
        #region --- Constants ---
        /// <summary>
        /// These codes select which document ShowWebPageFromTermsAndConditionsAsync opens.
        /// </summary>
        private const string Legal = "legal";
        private const string Gdpr = "gdpr";
        #endregion --- Constants ---

        #region --- Private members ---

        private bool _areTermsAndConditionsAccepted;
        private bool _isWaiting;

        private SyncCommand _toggleTermsAndConditionsCommand;
        private AsyncCommand _showLegalWebPageCommand;
        private AsyncCommand _showGdprWebPageCommand;
        private AsyncCommand _createAccountCommand;
        private ReverseCommand _checkTermsAndConditionsReverseCommand;

        private readonly Func<Task> _createAccountAsync;

        #endregion --- Private members ---

        #region --- Public properties ---

        public bool AreTermsAndConditionsAccepted
        {
            get => _areTermsAndConditionsAccepted;
            set
            {
                if (Set(ref _areTermsAndConditionsAccepted, value))
                {
                    // Only a real change of the flag makes the create command re-evaluate
                    // CanCreateAccount.
                    CreateAccountCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsWaiting
        {
            get => _isWaiting;
            set => Set(ref _isWaiting, value);
        }

        public SyncCommand ToggleTermsAndConditionsCommand => _toggleTermsAndConditionsCommand ?? (_toggleTermsAndConditionsCommand = new SyncCommand(ToggleTermsAndConditions));
        public AsyncCommand ShowLegalWebPageCommand => _showLegalWebPageCommand ?? (_showLegalWebPageCommand = new AsyncCommand(() => ShowWebPageFromTermsAndConditionsAsync(Legal)));
        public AsyncCommand ShowGdprWebPageCommand => _showGdprWebPageCommand ?? (_showGdprWebPageCommand = new AsyncCommand(() => ShowWebPageFromTermsAndConditionsAsync(Gdpr)));
        public AsyncCommand CreateAccountCommand => _createAccountCommand ?? (_createAccountCommand = new AsyncCommand(SafeExecuteCreateAccountAsync, CanCreateAccount));
        public ReverseCommand CheckTermsAndConditionsReverseCommand => _checkTermsAndConditionsReverseCommand ?? (_checkTermsAndConditionsReverseCommand = new ReverseCommand());

        #endregion --- Public properties ---

        public CreationAccountOptinsViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService,
            Func<Task> createAccountAsync)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _createAccountAsync = createAccountAsync ?? throw new ArgumentNullException(nameof(createAccountAsync));
        }

        private void ToggleTermsAndConditions()
        {
            // The flag is flipped through the property rather than the field, so the setter's
            // change notification and command re-evaluation both run.
            AreTermsAndConditionsAccepted = !AreTermsAndConditionsAccepted;
            // This runs after the flag has flipped, so whatever the reverse command triggers sees
            // the new value.
            CheckTermsAndConditionsReverseCommand.Execute();
        }

        private async Task ShowWebPageFromTermsAndConditionsAsync(string termsCode)
        {
            // Reads the stored language preference, falling back to "fr-BE" when none is stored,
            // and keeps its first two characters; for example, "nl-BE" becomes "nl".
            var language = Preferences.Get("language", "fr-BE").Substring(0, 2);
            if (string.IsNullOrWhiteSpace(language) || language.Length != 2)
            {
                return;
            }

            // The legal page uses one configured URL for every language. The GDPR page has entries
            // only for "fr" and "nl", so any other language, or an unknown code, yields an empty
            // string and nothing opens.
            var uri = termsCode switch
            {
                Legal => InAppConfig.Legal,
                Gdpr when language == "fr" => InAppConfig.Gdpr_fr,
                Gdpr when language == "nl" => InAppConfig.Gdpr_nl,
                _ => string.Empty,
            };

            if (!string.IsNullOrWhiteSpace(uri))
            {
                // Any "{lang}" placeholder in the configured URL is replaced with the two-letter
                // code before Browser.OpenAsync passes it to the platform browser.
                await Browser.OpenAsync(uri.Replace("{lang}", language));
            }
        }

        private Task SafeExecuteCreateAccountAsync()
            => SafeExecute(_createAccountAsync);

        private bool CanCreateAccount()
            => AreTermsAndConditionsAccepted;
    }

}
