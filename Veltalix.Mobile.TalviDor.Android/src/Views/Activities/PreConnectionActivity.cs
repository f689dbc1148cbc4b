/*
 * Runs the pre-login screen, with buttons to log in, create an account or switch between French
 * and Dutch, and receives the browser's OAuth redirect through its intent filters. On creation it
 * finds the views, applies the localized texts and, when the launching URI contains the login
 * callback scheme, ends the browser login sessions and passes the returned code and state to the
 * view model. Handlers are attached in SubscribeToEvents and detached in UnsubscribeFromEvents.
 * While the view model is loading, the buttons are hidden and a progress dialog shows. The
 * browser-based services get this activity as their current context before a connect starts.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Views;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Localization.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Xamarin.Essentials;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Services.User.Base;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Account;
using GalaSoft.MvvmLight.Messaging;
using Android.OS;
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.Android.Services;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.Android.Localization;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Android.Widget;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities
{
    /// <summary>
    /// Exported so the browser can hand back the sign-in redirect; the two filters accept the
    /// oauth-callback host under both the talvidor-be and talvidor-lu schemes.
    /// </summary>
    [Activity(Label = "PreConnectionActivity", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView},  Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault}, DataScheme = "talvidor-be", DataHost = "oauth-callback")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault }, DataScheme = "talvidor-lu", DataHost = "oauth-callback")]
    public class PreConnectionActivity : ActivityBase<PreConnectionViewModel>
    {
        // Resolved from the IoC container in OnCreate only if still null, and used by the two
        // language buttons.
        IAnalyticsService analyticsService;
        private CustomButton _connectButton;
        private CustomButton _createButton;
        private Button _frenchButton;
        private Button _dutchButton;
        private LinearLayout _languageSelectionLayout;
        // Reset to false on every OnCreate and later set to the Validated value of each
        // CguRgpdMessage received.
        private bool _hasProcessedCguRgpd;
        private string _version;
        protected override int ActivityLayoutId => Resource.Layout.activity_pre_connection;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Window features are requested before base.OnCreate, because Android rejects
            // requestWindowFeature once content has been added.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.AddFlags(WindowManagerFlags.Fullscreen);

            if(analyticsService == null)
            {
                analyticsService = SimpleIoc.Default.GetInstance<IAnalyticsService>();
            }

            _hasProcessedCguRgpd = false;
            base.OnCreate(savedInstanceState);
            
            // Restores the saved language, or "fr-BE" when none has been stored yet;
            // OnChangeLanguage writes this same key.
            ViewModel.LanguageSelected = Preferences.Get("language", "fr-BE");
            // SetUI must run before SetLocalization, which writes to the buttons SetUI looks up;
            // in the other order those fields would still be null.
            SetUI();
            SetLocalization();

            // DataString is empty when the activity is opened without a URI, such as from the
            // splash screen; only a URI that contains the callback scheme anywhere in its text is
            // parsed.
            if (!Intent.DataString.IsNullOrWhiteSpace())
            {
                if (Intent.DataString.Contains(LoginServiceBase.CallBackScheme))
                {
                    ExtractCodeFromQuery(Intent.DataString);
                }
            }
        }

        #region SetUp

        public void SetUI()
        {
            _connectButton = FindViewById<CustomButton>(Resource.Id.connectButton);
            _createButton = FindViewById<CustomButton>(Resource.Id.createButton);
            _frenchButton = FindViewById<Button>(Resource.Id.frenchButton);
            _dutchButton = FindViewById<Button>(Resource.Id.dutchButton);

            _languageSelectionLayout = FindViewById<LinearLayout>(Resource.Id.languageSelectionLayout);
        }

        public void SetLocalization()
        {
            // Only these two buttons carry translated text, and this runs again after each
            // language change so they pick up the new culture.
            _connectButton.Text = Strings.Button_Login_Text;
            _createButton.Text = Strings.Button_Create_Account;

        }
        
        #endregion

        #region Event managmement

        protected override void OnResume()
        {
            // When the pending workflow is the "eshopFeature" one, the browser services are
            // pointed back at this resumed activity.
            if (ViewModel.WorkflowParameter != null && ViewModel.WorkflowParameter.State == "eshopFeature")
            {
                SetContextForBrowserNavigationServices();
            }

            // A missing "IsFirstRun" key counts as the first run.
            ViewModel.IsFirstRun = SharedPreferences.GetBoolean("IsFirstRun", true);

            base.OnResume();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // Registered with this activity as recipient, so the Unregister call in
            // UnsubscribeFromEvents removes exactly this handler.
            Messenger.Default.Register<CguRgpdMessage>(this, OnChguRgpdMessageProcessed);

            _connectButton.Click += ConnectButtonClick;
            _createButton.Click += OnCreateBtnClick;
            _frenchButton.Click += OnFrenchButtonClick;
            _dutchButton.Click += OnDutchButtonClick;
            // Running this command starts the same connect flow as the login button.
            ViewModel.GoToMainScreenReverseCommand.Executed += GoToMainScreenExecuted;
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            ViewModel.ShowUpdateDialog += ShowUpdateDialog;
            ViewModel.ShowRootJailbreakWarningDialog += ShowRootJailbreakWarningDialog;
        }

        

        // Detaches every handler attached in SubscribeToEvents; base runs last here, the reverse
        // of its position there.
        protected override void UnsubscribeFromEvents()
        {
            Messenger.Default.Unregister<CguRgpdMessage>(this);
            _connectButton.Click -= ConnectButtonClick;
            _createButton.Click -= OnCreateBtnClick;
            _frenchButton.Click -= OnFrenchButtonClick;
            _dutchButton.Click -= OnDutchButtonClick;
            ViewModel.GoToMainScreenReverseCommand.Executed -= GoToMainScreenExecuted;
            ViewModel.ShowUpdateDialog -= ShowUpdateDialog;
            ViewModel.ShowRootJailbreakWarningDialog -= ShowRootJailbreakWarningDialog;
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            base.UnsubscribeFromEvents();
        }

        // The language row is hidden along with the buttons, so nothing can be tapped during
        // loading.
        private void SetButtonsVisibility(bool hidden)
        {
            if (hidden)
            {
                _connectButton.Visibility = ViewStates.Gone;
                _createButton.Visibility = ViewStates.Gone;
                _languageSelectionLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                _connectButton.Visibility = ViewStates.Visible;
                _createButton.Visibility = ViewStates.Visible;
                _languageSelectionLayout.Visibility = ViewStates.Visible;
            }
       
        }

        #endregion

        #region Callbacks

        private void OnChguRgpdMessageProcessed(CguRgpdMessage message)
        {
            _hasProcessedCguRgpd = message.Validated;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsLoading changes matter: true hides the buttons and shows the progress dialog,
            // and false does the reverse.
            if (e.PropertyName == nameof(ViewModel.IsLoading))
            {
                SetButtonsVisibility(ViewModel.IsLoading);

                if (ViewModel.IsLoading)
                {
                    ShowProgressDialog();
                }
                else
                {
                    HideProgressDialog();
                }
            }
        }

        // After an error the screen leaves the loading state and shows the buttons again so the
        // user can retry.
        protected override void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
        {
            base.OnViewModelErrorRaised(sender, args);

            ViewModel.IsLoading = false;
            ViewModel.HasError = true;
            SetButtonsVisibility(false);

            HideProgressDialog();
        }

        private void OnCreateBtnClick(object sender, EventArgs e)
        {
            StartActivity(typeof(CreationAccountTabBarActivity));
        }

        void ConnectButtonClick(object sender, EventArgs e)
        {
            // The services must have this activity as their context before the connect command
            // runs.
            SetContextForBrowserNavigationServices();

            // The command's task is not awaited; ViewModel.ErrorHandler is passed in to deal with
            // any failure.
            TaskUtilities.FireAndForgetSafeAsync(
                ViewModel.ConnectAsyncCommand.ExecuteAsync(),
                ViewModel.ErrorHandler);
        }

        // The casts expect the Android implementations; any other registered type makes them throw
        // InvalidCastException.
        private void SetContextForBrowserNavigationServices()
        {
            ((DroidDeviceInfoService)ViewModel.DeviceInfoService).CurrentContext = this;
            ((LoginService)ViewModel.LoginService).CurrentContext = this;
            ((DroidAuthenticationService)ViewModel.AuthenticationService).CurrentContext = this;
        }

        private void OnFrenchButtonClick(object sender, EventArgs e)
        {
            analyticsService.TrackEvent(AnalyticsStrings.ClickHomeLanguage(AnalyticsStrings.Fr));
            OnChangeLanguage("fr-BE");
        }

        private void OnDutchButtonClick(object sender, EventArgs e)
        {
            analyticsService.TrackEvent(AnalyticsStrings.ClickHomeLanguage(AnalyticsStrings.Nl));
            OnChangeLanguage("nl-BE");
        }

        // The "as" cast yields null if the registered ILocalize is not AndroidLocalize, in which
        // case the culture change is skipped but the preference and view model are still updated.
        private void OnChangeLanguage(string language)
        {
            var localize = SimpleIoc.Default.GetInstance<ILocalize>() as AndroidLocalize;

            localize?.SetAppCultureInfoManually(language);

            Preferences.Set("language", language);
            ViewModel.LanguageSelected = language;

            SetLocalization();
        }

        private void GoToMainScreenExecuted(object sender, EventArgs args)
        {
            TaskUtilities.FireAndForgetSafeAsync(
                    ViewModel.ConnectAsyncCommand.ExecuteAsync(),
                    ViewModel.ErrorHandler);
        }

        // Both dialog handlers show an interstitial screen chosen by ScreenName, here the forced
        // update.
        private void ShowUpdateDialog(object sender, EventArgs e)
        {
            ViewModel.ShowInterstitialCommand.Execute(
                new InterstitialParameter
                {
                    ScreenName = ScreenName.ForceUpdate
                });
        }

        private void ShowRootJailbreakWarningDialog(object sender, EventArgs e)
        {
            ViewModel.ShowInterstitialCommand.Execute(
                new InterstitialParameter
                {
                    ScreenName = ScreenName.RootJailbreakWarning
                });
        }

        // ClearTop with NewTask brings up the target activity and clears any activities above it
        // in its task; the Java-backed Intent is disposed once StartActivity has used it.
        private void StartActivity(Type activityType)
        {
            using (var intent = new Intent(this, activityType))
            {
                intent.AddFlags(ActivityFlags.ClearTop |
                                      ActivityFlags.NewTask);
                StartActivity(intent);
            }
        }

        private void ExtractCodeFromQuery(string data)
        {
            var uri = global::Android.Net.Uri.Parse(data);
            var actionCode = uri?.GetQueryParameter("code");
            var forgotUsername = uri?.GetQueryParameter("forgotUsername");
            var forgotPassword = uri?.GetQueryParameter("forgotPassword");
            var state = uri?.GetQueryParameter("state");

            ((LoginService)ViewModel.LoginService).EndLoginSession();
            ((DroidAuthenticationService)ViewModel.AuthenticationService).EndLoginSession();

            // A redirect that carries forgotUsername or forgotPassword, or has no code, does not
            // complete a login.
            if (forgotUsername.IsNullOrEmpty() &&
                forgotPassword.IsNullOrEmpty()
                && !string.IsNullOrWhiteSpace(actionCode))
            {
                ViewModel?.CompleteLoginWorkflowCommand?.Execute(
                    new WorkflowParameter
                    {
                        Code = actionCode,
                        State = state
                    });
            }			
        }
        #endregion
    }
}
