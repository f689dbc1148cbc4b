/*
 * Opens the login page in a Chrome Custom Tab, or in the system browser through IBrowser when
 * Custom Tabs is not supported. The Custom Tabs wrapper is created lazily from CurrentContext, so
 * that property must be set before StartLoginWebView. EndLoginSession clears the context and
 * disposes the wrapper, so the next login builds a fresh one.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.User.Base;
using Veltalix.Mobile.Tracking;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    public class LoginService : LoginServiceBase
    {
        private CustomTabsService _customTabsService;
        private readonly IBrowser _browserService;
        private readonly ITrackingService _trackingService;

        private string _currentUri;

        /// <summary>
        /// Created on first access with the context present at that moment; a later change to
        /// CurrentContext does not reach an existing instance.
        /// </summary>
        private CustomTabsService CustomTabsService => _customTabsService ?? (_customTabsService = new CustomTabsService(CurrentContext));

        public global::Android.Content.Context CurrentContext { get; set; }

        public LoginService(
            IBrowser browserService,
            ITokenManager tokenManager,
            ITrackingService trackingService
            )
            : base(tokenManager)
        {
            _browserService = browserService ?? throw new ArgumentNullException(nameof(browserService));
            _trackingService = trackingService ?? throw new ArgumentNullException(nameof(trackingService));
        }

        public override void StartLoginWebView(string uri, Action<string> onFinishAction)
        {
            _currentUri = uri;

            HasCustomTabs = CustomTabsService.IsChromeCustomTabsSupported(CurrentContext);
            if (HasCustomTabs)
            {
                // Removing the handler before adding it keeps a single subscription when login
                // starts more than once.
                CustomTabsService.SessionStarted -= OnSessionStarted;
                CustomTabsService.SessionStarted += OnSessionStarted;

                // On first use this binds the service and waits for SessionStarted to open the
                // tab. An already initialized service opens the tab immediately with its current
                // session.
                if (!CustomTabsService.IsInitialized)
                    CustomTabsService.Initialize();
                else
                    StartCustomTabs();
            }
            else
                _browserService.OpenAsync(_currentUri, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
        }

        public void EndLoginSession()
        {
            CurrentContext = null;

            if (!HasCustomTabs)
                return;

            _customTabsService?.Dispose();
            _customTabsService = null;
        }

        private void OnSessionStarted(object sender, EventArgs args)
        {
            StartCustomTabs();

            // The handler unsubscribes itself, so each subscription opens the page only once.
            CustomTabsService.SessionStarted -= OnSessionStarted;
        }

        private void StartCustomTabs()
        {
            CustomTabsService.Start(_currentUri);
        }

        public override async Task SetUserIdAsync(string userID)
        {
            await _trackingService.SetUserIdAsync(userID);
            // The same ID is also stored as a user property under a custom key.
            await _trackingService.SetUserPropertyAsync("user_id_talvidor", userID);
        }
    }
}
