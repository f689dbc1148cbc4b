/*
 * Builds and runs the onboarding sequence. SetNavigationData unpacks an OnBoardingParameter, turns
 * each onboarding entry into a page model through OnBoardingHelper and loads them into
 * OnBoardingViewModels through LoadViewModelCommand. It also remembers which flows were shown and
 * which preference keys mark them as done. RegisterGeneralOnBoardingAsCompleteCommand later writes
 * those keys, so it only has an effect after navigation data has been set. Two other commands
 * leave the flow, toward card payment provisioning or the card list.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding
{
    public class OnBoardingMainViewModel : ViewModelBase
    {
        private readonly IPreferences _preferences;
        private ILocationService _locationService;
        private bool _showGeneral;
        private bool _showInApp;
        private string _generalPreferenceValue;
        private string _inAppPreferenceValue;
        private IPaymentFacade _paymentFacade;
        private SyncCommand<List<OnBoardingViewModelBase>> _loadViewModelCommand;
        private SyncCommand _registerGeneralOnBoardingAsComplete;
        private SyncCommand _getPhoneLocationActiveSyncCommand;
        /// <summary>
        /// Cached after the first access, unlike the two navigation commands below, which build a
        /// new command on every read.
        /// </summary>
        public SyncCommand<List<OnBoardingViewModelBase>> LoadViewModelCommand => _loadViewModelCommand ?? (_loadViewModelCommand = new SyncCommand<List<OnBoardingViewModelBase>>(LoadViewModel));
        public SyncCommand RegisterGeneralOnBoardingAsCompleteCommand => _registerGeneralOnBoardingAsComplete ?? (_registerGeneralOnBoardingAsComplete = new SyncCommand(RegisterGeneralOnBoardingAsComplete));
        /// <summary>
        /// Starts the payment navigation without awaiting it and hands the task to
        /// FireAndForgetSafeAsync together with ErrorHandler; CancellationToken.None means it
        /// cannot be cancelled.
        /// </summary>
        public SyncCommand<string> GoFromOnBoardingToInAppProvisioningCommand => new SyncCommand<string>(cardUrl => TaskUtilities.FireAndForgetSafeAsync(_paymentFacade.NavigateToPaymentAsync(cardUrl, CancellationToken.None), ErrorHandler));
        public SyncCommand GoFromOnBoardingToCardListManagerCommand => new SyncCommand(() => Navigate<CardsListManagerViewModel, string>(CardManagementStartPoint.FromOverdraftLocation.ToString()));

        public List<OnBoardingViewModelBase> OnBoardingViewModels { get; set; } = new List<OnBoardingViewModelBase>();
        public OnBoardingMainViewModel(
            IPreferences preference,
            ILogoutService logoutService,
            ILocationService locationService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IPaymentFacade paymentFacade,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService) :
            base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _preferences = preference ?? throw new ArgumentNullException(nameof(preference));
            _locationService = locationService ?? throw new ArgumentNullException(nameof(locationService));
            _paymentFacade = paymentFacade ?? throw new ArgumentNullException(nameof(paymentFacade));
        }

        public int CurrentIndex { get; set; }
        public bool ShouldFinish { get; set; }
        public bool AppLocationInitiallyDisabled { get; set; }

        private string _inAppCsnToAddToWallet;
        public string InAppCsnToAddToWallet
        {
            get => _inAppCsnToAddToWallet;
            set => _inAppCsnToAddToWallet = value;
        }

        public override void SetNavigationData(object parameter)
        {
            var currentOnBoardingViewModels = new List<OnBoardingViewModelBase>();

            // A direct cast: a parameter of another type throws InvalidCastException, while null
            // passes and skips the whole setup, leaving the current page list untouched.
            var param = (OnBoardingParameter)parameter;

            if (param != null)
            {
                _generalPreferenceValue = param.GeneralPreferenceValue;
                _inAppPreferenceValue = param.InAppPreferenceValue;

                _showGeneral = param.ShowGeneral;
                _showInApp = param.ShowInApp;
                _inAppCsnToAddToWallet = param.InAppCsnToAddToWallet;

                // A null OnBoardings list on a non-null parameter throws NullReferenceException in
                // this loop.
                foreach (var ob in param.OnBoardings)
                {
                    // AppLocationInitiallyDisabled is never reset here, so once set it stays true
                    // over later calls that lack the location-disabled entry.
                    if (ob.Code == ScreenName.OnBoardingAppLocationDisabled.Code)
                        AppLocationInitiallyDisabled = true;

                    currentOnBoardingViewModels.Add(OnBoardingHelper.GetOnBoardingViewModel(ob));
                }

                // This is the only place in the class that sets ShouldFinish to true; the empty
                // list is still loaded below.
                if (!currentOnBoardingViewModels.Any())
                    ShouldFinish = true;

                LoadViewModelCommand.Execute(currentOnBoardingViewModels);
            }
        }

        /// <summary>
        /// Asks the location service on every call rather than caching, so the result reflects the
        /// device setting at that moment.
        /// </summary>
        public bool IsPhoneLocationEnabledOnPhone()
        {
            return _locationService.IsLocationEnabledOnTheDevice();
        }

        private void LoadViewModel(List<OnBoardingViewModelBase> vms)
        {
            // Clears before adding, so repeated navigation data replaces the pages instead of
            // duplicating them.
            OnBoardingViewModels.Clear();
            OnBoardingViewModels.AddRange(vms);
        }
        private void RegisterGeneralOnBoardingAsComplete()
        {
            // Each flag comes from the last navigation parameter, and true is stored under the key
            // that parameter supplied. With no parameter yet, both flags are false and nothing is
            // written.
            if(_showGeneral)
                _preferences.Set(_generalPreferenceValue, true);
            if (_showInApp)
                _preferences.Set(_inAppPreferenceValue, true);
        }
    }
}
