/*
 * Provides the shared page base: the constructor stores the logout, universe, cache and
 * referential dependencies, and the command properties turn view actions into calls on the
 * protected navigation helpers, which all go to one statically shared navigation service.
 * ReportExceptionCommand goes through ShowInterstitialCommand to open the generic interstitial,
 * with the screen chosen by the exception's error type. LogoutButtonActionAsync clears local
 * state, signs out and then fires DisconnectReverseCommand. The e-shop action either opens the URL
 * fetched from the referential repository or, without the auto-config flag, hooks that reverse
 * command for one logout so the app lands on pre-connection.
 */
using System;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Extensions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.ViewModels.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base
{
    /// <summary>
    /// Base for all pages: navigation shortcuts, error interstitials, logout and the e-shop and
    /// eco-shop links.
    /// </summary>
    public class ViewModelBase : CustomViewModelBase
    {
        #region Attributes

        /// <summary>
        /// The constructor null-checks these four services, so any instance can use them without
        /// further tests.
        /// </summary>
        private readonly ILogoutService logoutService;
        private readonly IUniverseManager universeManager;
        private readonly ReferentialRepository referentialRepository;
        private readonly CacheRepository cacheRepository;
        /// <summary>
        /// Unlike the four fields above, this one is stored without a null check.
        /// </summary>
        private readonly IAnalyticsService analyticsService;

        /// <summary>
        /// A static field, so the instance resolved the first time is reused by every view model in
        /// the process.
        /// </summary>
        private static INavigationService navigationService;
        /// <summary>
        /// These reverse commands are created on first read and then cached, so code that
        /// subscribes to Executed and code that calls Execute use the same object.
        /// </summary>
        private ReverseCommand disconnectReverseCommand;
        private ReverseCommand _nextStepReverseCommand;
        private ReverseCommand _beforeNavigationReverseCommand;
        /// <summary>
        /// Copied into each error interstitial's parameter by ReportExceptionCommand.
        /// </summary>
        private bool _goBackToMainScreenAfterPushingErrorScreenCloseButton;

        #endregion

        #region Constructors

        /// <summary>
        /// Passing null for any dependency except analyticsService throws ArgumentNullException
        /// before the instance can be used.
        /// </summary>
        public ViewModelBase(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(errorHandler)
        {
            this.analyticsService = analyticsService;
            this.logoutService = logoutService ?? throw new ArgumentNullException(nameof(logoutService));
            this.universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
            this.cacheRepository = cacheRepository ?? throw new ArgumentNullException(nameof(cacheRepository));
            this.referentialRepository = referentialRepository ?? throw new ArgumentNullException(nameof(referentialRepository));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolved lazily from the IoC container and shared by every view model through a static
        /// field.
        /// </summary>
        public static INavigationService NavigationService
        {
            get
            {
                // Only the first read calls SimpleIoc.Default; later reads return the cached
                // service.
                if (navigationService == null)
                {
                    navigationService = SimpleIoc.Default.GetInstance<INavigationService>();
                }

                return navigationService;
            }
        }

        /// <summary>
        /// The look of the page's product (header, logo, footer, colour), set by the pages that show one.
        /// </summary>
        public PageStyleModel Style { get; protected set; }

        /// <summary>
        /// Empty and virtual, so a page that does not override it ignores any parameter it is
        /// given.
        /// </summary>
        public virtual void SetNavigationData(object parameter)
        {
        }

        /// <summary>
        /// Only stored here; its single reader is the interstitial parameter built in
        /// ReportExceptionCommand.
        /// </summary>
        public bool GoBackToMainScreenAfterPushingErrorScreenCloseButton
        {
            get => _goBackToMainScreenAfterPushingErrorScreenCloseButton;
            set => _goBackToMainScreenAfterPushingErrorScreenCloseButton = value;
        }

        /// <summary>
        /// Caching matters here: EshopButtonActionAsync adds and removes its handler on this
        /// instance, and LogoutButtonActionAsync executes the same one.
        /// </summary>
        public IReverseCommand DisconnectReverseCommand => disconnectReverseCommand ?? (disconnectReverseCommand = new ReverseCommand());

        #endregion

        #region Commands

        /// <summary>
        /// These command properties return a new command on each read, unlike the reverse commands,
        /// which are cached.
        /// </summary>
        public SyncCommand CloseCommand => new SyncCommand(() => { Back(); });

        /// <summary>
        /// Passes false for shouldAlsoNavigateBackFromInterstitial, while CloseCommand keeps the
        /// default true.
        /// </summary>
        public SyncCommand CloseInterstitialCommand => new SyncCommand(() => { Back(false); });

        public SyncCommand GoToHomeCommand => new SyncCommand(Navigate<HomeViewModel>);

        /// <summary>
        /// Uses BackAndRedirect, so the current screen is popped before home is pushed instead of
        /// being stacked under it.
        /// </summary>
        public SyncCommand LeaveCurrentScreenAndGoHomeCommand => new SyncCommand(BackAndRedirect<HomeViewModel>);

        public SyncCommand OpenMenuCommand => new SyncCommand(() => { Navigate<BurgerMenuViewModel>(); });

        /// <summary>
        /// Cached per instance like DisconnectReverseCommand, so listeners stay attached across
        /// reads.
        /// </summary>
        public ReverseCommand NextStepReverseCommand => _nextStepReverseCommand ?? (_nextStepReverseCommand = new ReverseCommand());

        public ReverseCommand BeforeNavigationReverseCommand => _beforeNavigationReverseCommand ?? (_beforeNavigationReverseCommand = new ReverseCommand());

        public SyncCommand<OnBoardingParameter> GoToOnBoardingCommand => new SyncCommand<OnBoardingParameter>((e) => { Navigate<OnBoardingMainViewModel, OnBoardingParameter>(e); });

        public SyncCommand<InterstitialParameter> ShowInterstitialCommand => new SyncCommand<InterstitialParameter>((e) => { Navigate<GenericInterstitialViewModel, InterstitialParameter>(e); });

        public SyncCommand<Exception> ReportExceptionCommand
        {
            get
            {
                return new SyncCommand<Exception>((ex) =>
                {
                    // A null exception throws here, inside the command, and no interstitial is
                    // shown.
                    if (ex == null)
                        throw new ArgumentNullException(nameof(ex));

                    // The interstitial's DoNotGoBackAfterClickingCloseButton flag takes its value
                    // from GoBackToMainScreenAfterPushingErrorScreenCloseButton.
                    ShowInterstitialCommand.Execute(new InterstitialParameter()
                    {
                        ScreenName = ex.GetErrorType(),
                        DoNotGoBackAfterClickingCloseButton = _goBackToMainScreenAfterPushingErrorScreenCloseButton
                    });

                });
            }
        }

        public SyncCommand GoToPreConnectCommand => new SyncCommand(() => { Navigate<PreConnectionViewModel>(); });

        public SyncCommand<WorkflowParameter> GoToPreConnectWithWorkflowParamCommand => new SyncCommand<WorkflowParameter>((workflowParameter) => { Navigate<PreConnectionViewModel, WorkflowParameter>(workflowParameter); });

        public SyncCommand NavigateToTransactionsCommand => new SyncCommand(() => { Navigate<CardTransactionsViewModel>(); });

        public AsyncCommand EshopButtonCommand => new AsyncCommand(EshopButtonActionAsync);

        public AsyncCommand EcoShopButtonCommand => new AsyncCommand(EcoShopButtonActionAsync);
        #endregion

        #region Navigation methods

        protected void Navigate<TViewModel>() where TViewModel : ViewModelBase
        {
            NavigationService.Navigate<TViewModel>();
        }

        /// <summary>
        /// Returns true by default, so commands using it can always execute unless a page overrides
        /// it.
        /// </summary>
        public virtual Task<bool> DefaultCanExecuteAsync()
        {
            return Task.FromResult(true);
        }

        public virtual Task<bool> DefaultCanExecuteAsync<T>(T parameter)
        {
            // The parameter is ignored, so overriding only the parameterless overload changes the
            // answer for both.
            return DefaultCanExecuteAsync();
        }

        /// <summary>
        /// The class constraint on TParameter limits navigation parameters to reference types.
        /// </summary>
        protected void Navigate<TViewModel, TParameter>(TParameter parameter)
            where TViewModel : ViewModelBase
            where TParameter : class
        {
            NavigationService.Navigate<TViewModel, TParameter>(parameter);
        }

        protected void Back(bool shouldAlsoNavigateBackFromInterstitial = true)
        {
            // The default true asks the service to leave an interstitial too, which
            // CloseInterstitialCommand turns off.
            NavigationService.Back(shouldAlsoNavigateBackFromInterstitial);
        }

        protected void BackTo<TViewModel>()
            where TViewModel : ViewModelBase
        {
            NavigationService.BackTo<TViewModel>();
        }

        protected void BackTo<TViewModel, TParameter>(TParameter parameter)
            where TViewModel : ViewModelBase
            where TParameter : class
        {
            NavigationService.BackTo<TViewModel, TParameter>(parameter);
        }

        /// <summary>
        /// Pops the current screen, including an interstitial, before pushing the target.
        /// </summary>
        protected void BackAndRedirect<TViewModel>()
            where TViewModel : ViewModelBase
        {
            NavigationService.Back(true);
            NavigationService.Navigate<TViewModel>();
        }
        #endregion

        #region Logout
        /// <summary>
        /// DisconnectReverseCommand fires in the finally block, so listeners are told even when
        /// clearing the cache or the logout call throws.
        /// </summary>
        protected async Task LogoutButtonActionAsync()
        {
            try
            {
                // Order matters: local data and user identity are cleared before the server
                // logout. If any step throws, the later steps are skipped and the exception still
                // propagates after the finally block.
                cacheRepository.DeleteDatabase();
                universeManager.ReInit();
                UserRepository.ResetUserIdentifier();
                // The token from GetCancellationToken lets the logout call be cancelled with the
                // view model's other work.
                await logoutService.LogoutAsync(GetCancellationToken());
            }
            finally
            {
                DisconnectReverseCommand.Execute();
            }
        }
        #endregion

        #region Eshop
        private async Task EshopButtonActionAsync()
        {
            IsLoading = true;
            // Without the auto-config flag the user is logged out and sent to pre-connection with
            // the "eshopFeature" state, so the flow can resume after signing in.
            if (Preferences.Get("AutoConfigReady", false))
            {
                // The URL is fetched on each press and not cached, so each press makes one
                // repository call.
                ResponseContainer<string> response = await referentialRepository.GetEshopUrl();
                if (!response.HasError)
                {
                    // Loading is cleared before the browser opens so the spinner does not stay up
                    // behind it. On an error the browser is not opened and only the final reset
                    // runs.
                    IsLoading = false;
                    // response.Data is passed as it is, with no check beyond HasError.
                    await Browser.OpenAsync(response.Data);
                }
            }
            else
            {
                analyticsService.TrackEvent(AnalyticsStrings.AutoConnectNotReadyDisconnect);
                // The handler is attached only for this logout, so other logouts do not redirect
                // to pre-connection. It also runs when the logout throws, because the command
                // fires in finally, but then it stays attached.
                DisconnectReverseCommand.Executed += DisconnectReverseCommandOnExecuted;
                await LogoutButtonActionAsync();
                // Removed after the await, when the handler has already run during the logout's
                // finally block.
                DisconnectReverseCommand.Executed -= DisconnectReverseCommandOnExecuted;
            }
            // Covers the error response, the logout branch and the success path, where IsLoading
            // was already false.
            IsLoading = false;
        }

        /// <summary>
        /// Its only call site is EshopButtonActionAsync, which attaches it during the logout of the
        /// non-auto-config branch.
        /// </summary>
        private void DisconnectReverseCommandOnExecuted(object o, EventArgs eventArgs)
        {
            GoToPreConnectWithWorkflowParamCommand.Execute(new WorkflowParameter()
            {
                State = "eshopFeature"
            });
        }

        /// <summary>
        /// Unlike the e-shop action, it has no AutoConfigReady check and no logout branch, so an
        /// error response only ends with IsLoading reset.
        /// </summary>
        private async Task EcoShopButtonActionAsync()
        {
            IsLoading = true;
            ResponseContainer<string> response = await referentialRepository.GetEcoShopUrl();
            if (!response.HasError)
            {
                IsLoading = false;
                await Browser.OpenAsync(response.Data);
            }
            IsLoading = false;
        }
        #endregion
    }
}
