/*
 * Backs the side menu. It supplies a fixed list of menu entries and exposes commands that navigate
 * to account, card and terms pages, open help or general-conditions pages in the browser, or log
 * the user out. LoadDataAsync should run before the browser commands are used: it records a
 * page-view event, reads the stored user name and caches the help and conditions URL templates.
 * Both the CanExecute checks and the browser calls read those cached templates. Before a template
 * is opened, its {lang} placeholder is replaced with the first two characters of the saved
 * language preference.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using GalaSoft.MvvmLight.Command;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public class BurgerMenuViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Source of the displayed user name, read in LoadDataAsync under the key "Username".
        /// </summary>
        private readonly ISecureStorage _secureStorage;
        /// <summary>
        /// Kept here as well as passed to the base class, so this class can record its own
        /// page-view and disconnect events.
        /// </summary>
        private readonly IAnalyticsService analyticsService;

        private string _username;
        /// <summary>
        /// URL templates copied from the in-app configuration; they stay null until LoadDataAsync
        /// runs, or when no configuration is present.
        /// </summary>
        private string _helpUri;
        private string _generalConditionsUri;

        private List<BurgerMenuItemViewModel> _menuItems;

        private AsyncCommand _showHelpCommand;
        private AsyncCommand _showCardManagementCommand;
        private AsyncCommand _showGeneralConditionsWebViewCommand;
        private int _selectedMenuItem;

        #endregion

        public BurgerMenuViewModel(ISecureStorage secureStorage, IUniverseManager universeManager, ILogoutService logoutService, ReferentialRepository referentialRepository, CacheRepository cacheRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            _secureStorage = secureStorage ?? throw new ArgumentNullException(nameof(secureStorage));
        }

        #region Binded properties

        public string Username
        {
            get => _username;
            set
            {
                _username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// These navigation commands are expression-bodied, so each read of the property builds a
        /// new SyncCommand, unlike the cached AsyncCommands below.
        /// </summary>
        public SyncCommand GoToDeleteAccountCommand => new SyncCommand(Navigate<DeleteAccountViewModel>);

        public SyncCommand OpenCardManagementCommand => new SyncCommand(() => Navigate<CardsListManagerViewModel, string>(CardManagementStartPoint.Home.ToString()));

        public SyncCommand OpenTermsAcceptanceCommand => new SyncCommand(() => Navigate<HomeTermsAcceptanceViewModel>());

        /// <summary>
        /// Created on first access and reused afterwards; its CanExecute reads _helpUri, so the
        /// outcome depends on LoadDataAsync having stored an address.
        /// </summary>
        public AsyncCommand ShowHelpCommand => _showHelpCommand ?? (_showHelpCommand = new AsyncCommand(ShowHelp, CanShowHelp));
        public AsyncCommand ShowCardManagementCommand => _showCardManagementCommand ?? (_showCardManagementCommand = new AsyncCommand(ShowHelp, CanShowHelp));
        public AsyncCommand ShowGeneralConditionsWebViewCommand => _showGeneralConditionsWebViewCommand ?? (_showGeneralConditionsWebViewCommand = new AsyncCommand(ShowGeneralConditions, CanShowGeneralConditions));

        public IAsyncCommand DisconnectAsyncCommand => new AsyncCommand(SafeDisconnectAsync);

        #endregion

        #region Interface members

        /// <summary>
        /// Builds a new list on each call, with five entries in fixed order and titles taken from
        /// the localized Strings.
        /// </summary>
        public List<BurgerMenuItemViewModel> GetMenuItems()
        {
            return new List<BurgerMenuItemViewModel>
            {
                new BurgerMenuItemViewModel { IconName = "home_icon", Title = Strings.BM_Home, Type = BurgerMenuType.Home },
                new BurgerMenuItemViewModel { IconName = "card_icon", Title = Strings.BM_Cards_management, Type = BurgerMenuType.CardsManager },
                new BurgerMenuItemViewModel { IconName = "help_icon", Title = Strings.BM_Help, Type = BurgerMenuType.Help },
                new BurgerMenuItemViewModel { IconName = "conditions_icon", Title = Strings.BM_Terms, Type = BurgerMenuType.TermsAndConditions },
                new BurgerMenuItemViewModel { IconName = "logout_icon", Title = Strings.BM_Logout, Type = BurgerMenuType.Logout }
            };
        }

        #endregion

        #region Overrides

        protected async override Task LoadDataAsync()
        {
            analyticsService.TrackEvent(AnalyticsStrings.PageViewMenu);

            // Assigning through the Username setter raises PropertyChanged, so a bound header
            // picks up the value read from secure storage.
            Username = await _secureStorage.GetAsync("Username");
            // The null-conditional access leaves both templates null when Instances.InAppConfig is
            // null, and the CanShowHelp and CanShowGeneralConditions checks then test a null
            // value.
            _helpUri = Instances.InAppConfig?.HelpUri;
            _generalConditionsUri = Instances.InAppConfig?.GeneralConditionsUri;
        }

        #endregion

        #region Private methods

        private bool CanShowHelp() => !_helpUri.IsNullOrWhiteSpace();
        private bool CanShowGeneralConditions() => !_generalConditionsUri.IsNullOrWhiteSpace();

        /// <summary>
        /// Routes the disconnect through the base class SafeExecute instead of awaiting
        /// DisconnectAsync directly.
        /// </summary>
        private Task SafeDisconnectAsync() => SafeExecute(DisconnectAsync);

        private async Task ShowHelp()
        {
            // Keeps the first two characters of the saved language, which defaults to "fr-BE". For
            // "fr-BE", lang is "fr", and a template such as ".../{lang}/help" becomes
            // ".../fr/help". The check below skips opening the browser when those characters are
            // blank.
            var lang = Preferences.Get("language", "fr-BE").Substring(0, 2);

            if (!lang.IsNullOrWhiteSpace() && lang.Length == 2)
            {
                await Browser.OpenAsync(_helpUri.Replace("{lang}", lang));
            }
        }

        private async Task ShowGeneralConditions()
        {
            // Same language handling as ShowHelp, applied to the general-conditions template.
            var lang = Preferences.Get("language", "fr-BE").Substring(0, 2);

            if (!lang.IsNullOrWhiteSpace() && lang.Length == 2)
            {
                await Browser.OpenAsync(_generalConditionsUri.Replace("{lang}", lang));
            }
        }

        private async Task DisconnectAsync()
        {
            // The event is recorded before the logout action starts, so it is tracked whatever
            // that action then does.
            analyticsService.TrackEvent(AnalyticsStrings.ClickMenuDisconnect);

            await LogoutButtonActionAsync();
        }

        #endregion
    }
}
