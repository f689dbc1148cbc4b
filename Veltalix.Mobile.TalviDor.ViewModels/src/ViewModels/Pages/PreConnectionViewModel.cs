/*
 * Drives the screen shown before sign-in. On load it handles a deep-link workflow parameter,
 * fetches remote config when none is cached, resets the stored rating version for the platform and
 * warns once per load on a rooted or jailbroken device. It then either raises the forced-update
 * dialog or resumes a previous session and navigates home. The connect button runs StartLoginAsync
 * under SafeExecute, and the finished external flow comes back through
 * CompleteLoginWorkflowCommand, which exchanges the returned code for a token, initializes the
 * wallet and routes to the e-shop, onboarding or home. IsLoading, workflowParameter and the
 * "AutoConfigReady" preference are shared across these paths.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Plugin.BreachDetector;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public partial class PreConnectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Code value that CompleteLoginWorkflowAsync treats as a cancelled login: it clears
        /// IsLoading and returns without any token exchange.
        /// </summary>
        private const string OperationCanceled = "Cancel";

        private readonly IWalletManager _walletManager;
        private readonly IAnalyticsService analyticsService;
        private readonly IRatingService ratingService;

        private bool isLoading;
        private bool _hasError = false;
        private UserDto currentUser;
        private WorkflowParameter workflowParameter = null;

        /// <summary>
        /// Backing field filled on first read of PerformSegueReverseAsyncCommand, so every later
        /// read returns the same instance.
        /// </summary>
        private ReverseAsyncCommand<(string, string)> _performSegueReverseAsyncCommand;

        public event EventHandler<string> OnIOSVersionBelow11Detected;
        public event EventHandler ShowUpdateDialog;
        public event EventHandler ShowRootJailbreakWarningDialog;

        private string _languageSelected = "fr-BE";

        public ReverseCommand GoToMainScreenReverseCommand { get; private set; } = new ReverseCommand();

        public PreConnectionViewModel(IDeviceInformations deviceInfoService,
                                   ILoginService loginService,
                                   ILogoutService logoutService,
                                   IAuthenticationService authenticationService,
                                   IRatingService ratingService,
                                   IWalletManager walletManager,
                                   IUniverseManager universeManager,
                                   CacheRepository cacheRepository,
                                   ReferentialRepository referentialRepository,
                                   IErrorHandler errorHandler,
                                   IAnalyticsService analyticsService) : base(logoutService,
                                                                              universeManager,
                                                                              cacheRepository,
                                                                              referentialRepository,
                                                                              errorHandler,
                                                                              analyticsService)
        {
            _walletManager = walletManager;
            this.analyticsService = analyticsService;
            this.ratingService = ratingService;

            // Only these three dependencies are null-checked; the exception carries the parameter
            // name as its message argument.
            DeviceInfoService = deviceInfoService ?? throw new ArgumentNullException($"{nameof(deviceInfoService)}");
            LoginService = loginService ?? throw new ArgumentNullException($"{nameof(loginService)}");
            AuthenticationService = authenticationService ?? throw new ArgumentNullException($"{nameof(authenticationService)}");
        }

        /// <summary>
        /// Created lazily and then reused, so HandleDeeplinkToPerformReverseAsyncCommandSegue
        /// executes the same instance that was read earlier.
        /// </summary>
        public ReverseAsyncCommand<(string, string)> PerformSegueReverseAsyncCommand =>
                            _performSegueReverseAsyncCommand ?? (_performSegueReverseAsyncCommand = new ReverseAsyncCommand<(string, string)>());

        public ILoginService LoginService { get; }
        public IAuthenticationService AuthenticationService { get; }
        public IDeviceInformations DeviceInfoService { get; }
        public WorkflowParameter WorkflowParameter => workflowParameter;

        public bool IsLoading
        {
            get => isLoading;
            set => Set(ref isLoading, value);
        }

        public bool HasError
        {
            get => _hasError;
            set => Set(ref _hasError, value);
        }

        public string LanguageSelected
        {
            get => _languageSelected;
            set => Set(ref _languageSelected, value);
        }

        public bool IsFirstRun { get; set; } = false;

        #region Command

        /// <summary>
        /// A new command is built on every read; CanStartLogin keeps it unavailable while IsLoading
        /// is true.
        /// </summary>
        public AsyncCommand ConnectAsyncCommand => new AsyncCommand(StartLoginSafeAsync, CanStartLogin);

        /// <summary>
        /// Hands the returned workflow to CompleteLoginWorkflow, which starts the async completion
        /// without awaiting it.
        /// </summary>
        public SyncCommand<WorkflowParameter> CompleteLoginWorkflowCommand => new SyncCommand<WorkflowParameter>(CompleteLoginWorkflow);

        public SyncCommand GoToForgotPasswordCommand => new SyncCommand(() => Navigate<AccountIssueForgotPasswordInitViewModel>());
        public SyncCommand GoToForgotUsernameCommand => new SyncCommand(() => Navigate<AccountIssueForgotUsernameInitViewModel>());
        #endregion

        /// <summary>
        /// The cast throws InvalidCastException for any other type; a null argument is stored and
        /// makes LoadDataAsync skip deep-link handling.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            workflowParameter = (WorkflowParameter)parameter;
        }

        public override void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.RaisePropertyChanged(propertyName);
        }

        protected override async Task LoadDataAsync()
        {
            // Deep link management
            // 1- This code check if a deep link has been pushed and set a flag
            // if that flag is already set, we don't do the check anymore.
            if (workflowParameter is not null)
            {
                // The e-shop deep link without a code starts login at most once: the flag is set
                // before awaiting, and the early return skips config, the root check and the
                // session check.
                if (workflowParameter.State == "eshopFeature" && string.IsNullOrEmpty(workflowParameter.Code) && !Preferences.Get("AutoConfigReady", false))
                {
                    Preferences.Set("AutoConfigReady", true);
                    await StartLoginAsync();
                    return;
                }

                // A main-feature link only sets the flag, so a later e-shop link no longer starts
                // login automatically; loading then continues normally.
                if (workflowParameter.State == "mainFeature")
                {
                    Preferences.Set("AutoConfigReady", true);
                }

            }
            IsLoading = true;

            // Look for config only when needed
            if (ExpiringInstances.RemoteConfigInstance == null)
            {
                await ExpiringInstances.InitOrRefreshRemoteConfig();
            }

            if (DeviceInfoService.Platform == DevicePlatform.iOS)
            {
                // The null-conditional passes null to the rating service if the config is still
                // missing after the fetch.
                ratingService.ResetVersionFromConfigIfNeeded(ExpiringInstances.RemoteConfigInstance?.ResetIosRatingVersion);
            }
            else
            {
                ratingService.ResetVersionFromConfigIfNeeded(ExpiringInstances.RemoteConfigInstance?.ResetAndroidRatingVersion);
            }

            var isRootedOrJailbroken = CrossBreachDetector.Current.IsRooted();
            var userAlreadyAcknowledged = Preferences.Get("UserAcknowledgedRootOrJailbreak", false);

            // This class only reads the acknowledgement preference, so the dialog is raised on
            // each load while it stays false.
            if (isRootedOrJailbroken is true && userAlreadyAcknowledged is false)
            {
                ShowRootJailbreakWarningDialog?.Invoke(this, new EventArgs());
            }


            // Force update
            if (ExpiringInstances.RemoteConfigInstance.IsForceUpdate)
            {
                // IsLoading was set true above and is not cleared on this path, so CanStartLogin
                // keeps the connect command disabled behind the update dialog.
                RaiseLoadedEvent();
                ShowUpdateDialog?.Invoke(this, new EventArgs());
            }
            else
            {
                await CheckAuthenticationAndRedirect();
            }
        }

        private async Task CheckAuthenticationAndRedirect()
        {
            // A previous session counts only when Data is true and HasError is false; any other
            // result clears IsLoading so the user can connect manually.
            var authentication = await AuthenticationService.DoesUserPreviouslyAuthenticated();

            if (authentication.Data && !authentication.HasError)
            {
                // The resumed session sets up the wallet as the sign-in does.
                await _walletManager.Initialize();
                await GoToMainScreen();
            }
            else
            {
                IsLoading = false;
            }
        }

        private async Task GoToMainScreen()
        {
            // Android keeps the spinner during navigation while iOS clears it; on other platforms
            // IsLoading keeps its current value.
            if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
            {
                IsLoading = true;
            }
            else if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
            {
                IsLoading = false;
            }
            Navigate<HomeViewModel>();
        }

        private bool CanStartLogin() => !IsLoading;

        /// <summary>
        /// The click is tracked before SafeExecute, so it is counted even when the login then
        /// fails.
        /// </summary>
        private Task StartLoginSafeAsync() 
        {
            analyticsService.TrackEvent(AnalyticsStrings.ClickHomeConnect);
            return SafeExecute(StartLoginAsync);
        }

        private void CompleteLoginWorkflow(WorkflowParameter workflowParam)
        {
            // Not awaited; the handler receives any fault, though CompleteLoginWorkflowAsync
            // already catches its own exceptions.
            TaskUtilities.FireAndForgetSafeAsync(CompleteLoginWorkflowAsync(workflowParam), ErrorHandler);
        }


        private async Task CompleteLoginWorkflowAsync(WorkflowParameter workflowParam)
        {
            try
            {
                IsLoading = true;

                // Replaces any deep-link parameter, so the State checks below and the
                // WorkflowParameter property reflect the returned flow.
                workflowParameter = workflowParam;

                if (workflowParameter.Code == OperationCanceled)
                {
                    IsLoading = false;
                    return;
                }

                // Any code containing "Segue" is routed as a navigation request instead of being
                // exchanged; for example "SegueHome/abc" becomes the pair ("SegueHome", "abc").
                if (workflowParam.Code.Contains("Segue"))
                {
                    IsLoading = false;
                    await HandleDeeplinkToPerformReverseAsyncCommandSegue(workflowParam.Code);
                    return;
                }

                // Nothing here cancels the source; it only supplies a token to the exchange and is
                // disposed when the block ends.
                using (var cts = new CancellationTokenSource())
                {
                    var response = await this.AuthenticationService.GetTokenFromAuthenticationCode(workflowParam.Code, cts.Token);

                    if (!response.HasError && response.Data)
                    {
                        // The wallet is initialized before any navigation, matching the
                        // resumed-session path in CheckAuthenticationAndRedirect.
                        await _walletManager.Initialize();

                        if (workflowParameter.State == "eshopFeature")
                        {
                            if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                            {
                                IsLoading = true;
                            }
                            else if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                            {
                                IsLoading = false;
                            }
                            // The e-shop command runs after the same per-platform spinner rule
                            // that GoToMainScreen applies.
                            await EshopButtonCommand.ExecuteAsync();
                        }
                        else
                        {
                            // Equivalent to IsFirstRun or a splash screen not yet shown; the async
                            // splash check is awaited only when IsFirstRun is false.
                            if (IsFirstRun || (!IsFirstRun && !await OnBoardingHelper.WasInAppOnBoardingSplashScreenShown()))
                            {
                                IsLoading = true;
                                // The spinner covers the onboarding request and is cleared whether
                                // or not a page is shown.
                                var onBoardingShown = await OnBoardingHelper.RequestOnBoardingAsync();
                                IsLoading = false;
                                // With no onboarding page to show, the user goes to home.
                                if (!onBoardingShown)
                                {
                                    await GoToMainScreen();
                                }
                            }
                            else
                            {
                                await GoToMainScreen();
                            }
                        }
                    }
                    else
                    {
                        // A failed or false token response is rethrown so the catch below reports
                        // it as a login error.
                        throw new AuthenticationException("Authentication exception");
                    }
                }

            }
            catch (Exception ex)
            {
                // Every failure, including the AuthenticationException thrown above and a null or
                // malformed code, is reported here; IsLoading is not reset on this path.
                RaiseLoadingErrorEvent(this, ex);
            }
        }

        /// <summary>
        /// The serial number fills both identifier arguments of With, and the description is
        /// AppleModel() on iOS and Model elsewhere.
        /// </summary>
        private Device CurrentDeviceInfos()
        {
            var instanceId = DeviceInfoService.SerialNumber();
            var model = DeviceInfoService.Manufacturer;
            var description = DeviceInfoService.Platform == DevicePlatform.iOS ? DeviceInfoService.AppleModel() : DeviceInfoService.Model;
            var os = DeviceInfoService.VersionString;
            return new Device().With(instanceId, instanceId, model, description, os);
        }

        private async Task HandleDeeplinkToPerformReverseAsyncCommandSegue(string code)
        {
            // The code must hold at least one '/': a code without one throws
            // IndexOutOfRangeException, which the caller's catch reports, and segments after the
            // second are ignored.
            string[] segments = code.Split('/');

            string page = segments[0];
            string track = segments[1];

            await PerformSegueReverseAsyncCommand.ExecuteAsync((page, track));
        }
    }
}
