/*
 * Opens the account-creation web page, using Chrome Custom Tabs when the device supports them and
 * the injected IBrowser otherwise. StartCreationAccountWebView stores the URI, then either starts
 * tabs directly or initializes them and waits for SessionStarted, whose one-shot handler opens the
 * stored URI. EndLoginSession clears CurrentContext and disposes the tabs service when
 * HasCustomTabs is set. A later call then creates a fresh service from the context set at that
 * time.
 */
using System;
using Android.Content;
using Veltalix.Mobile.TalviDor.Services.Base;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
	public class DroidWebCreationAccountService : WebCreationAccountServiceBase
	{
        private CustomTabsService _customTabsService;
        private readonly IBrowser _browserService;
        private string _currentUri;

        private CustomTabsService CustomTabsService
        {
            get
            {
                if (_customTabsService == null)
                    _customTabsService = new CustomTabsService(CurrentContext);
                return _customTabsService;
            }
        }

        public bool HasCustomTabs { get; set; }

		public Context CurrentContext { get; set; }

        public DroidWebCreationAccountService(IBrowser browserService)
        {
            _browserService = browserService ?? throw new ArgumentNullException(nameof(browserService));
        }

        public void EndLoginSession()
        {
			CurrentContext = null;

            if (HasCustomTabs)
            {
                _customTabsService?.Dispose();
                _customTabsService = null;
            }
        }

        private void OnSessionStarted(object sender, EventArgs args) 
        {
            StartCustomTabs();
            CustomTabsService.SessionStarted -= OnSessionStarted;
        }

        private void StartCustomTabs()
        {
            CustomTabsService.Start(_currentUri);
        }

        public override void StartCreationAccountWebView(string uri, Action<string> onFinishAction)
        {
            _currentUri = uri;
			// Reading the support check also creates the tabs service from CurrentContext on first
			// use, so the context must be set before this call.
			HasCustomTabs = CustomTabsService.IsChromeCustomTabsSupported(CurrentContext);

			if (HasCustomTabs)
            {
                // Detaching first stops repeated calls from stacking handlers and opening the page
                // twice.
                CustomTabsService.SessionStarted -= OnSessionStarted;
                CustomTabsService.SessionStarted += OnSessionStarted;

                if(!CustomTabsService.IsInitialized)
                    CustomTabsService.Initialize();
                else
                    StartCustomTabs();

            }
            else
            {
                _browserService.OpenAsync(_currentUri);
            }
        }
    }
}
