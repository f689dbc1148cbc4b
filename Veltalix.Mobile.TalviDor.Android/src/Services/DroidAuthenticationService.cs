/*
 * Starts and ends the Android login web session, preferring Chrome Custom Tabs and otherwise
 * opening the system browser through IBrowser. StartLoginWebView records the URI, then either
 * starts custom tabs at once or initializes them and waits for SessionStarted, whose handler opens
 * the stored URI. EndLoginSession drops the context and, if custom tabs were used, disposes the
 * tabs service.
 */
using System;
using System.Net.Http;
using Android.Content;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Platform;
using Veltalix.Mobile.TalviDor.Services.User;
using Xamarin.Essentials.Interfaces;
using Http = Veltalix.Mobile.TalviDor.Services.Http;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    public class DroidAuthenticationService : AuthenticationService
    {
        private readonly IBrowser _browserService;
        private bool _hasCustomTabs;
        private string _currentUri;

        private CustomTabsService _customTabsService;
        /// <summary>
        /// The service is built lazily from CurrentContext as it stands on first access, so
        /// CurrentContext must be set before StartLoginWebView. After EndLoginSession, the next
        /// access builds a new instance.
        /// </summary>
        private CustomTabsService CustomTabsService
        {
            get
            {
                if (_customTabsService == null)
                    _customTabsService = new CustomTabsService(CurrentContext);
                return _customTabsService;
            }
        }

		public Context CurrentContext { get; set; }

        public DroidAuthenticationService(IBrowser browserService, Xamarin.Essentials.Interfaces.ISecureStorage secureStorage, Http.AuthenticationHttpService authenticationHttpService,
            IAnalyticsService analyticsService) : base(secureStorage, authenticationHttpService, analyticsService)
        {
            _browserService = browserService;
        }

        public override void StartLoginWebView(string uri, Action<WorkflowParameter> onFinishAction)
        {
            _currentUri = uri;
            _hasCustomTabs = CustomTabsService.IsChromeCustomTabsSupported(CurrentContext);

            if (_hasCustomTabs)
            {
                // Removing the handler before adding it keeps repeated login starts from
                // subscribing twice and opening the URI more than once.
                CustomTabsService.SessionStarted -= OnSessionStarted;
                CustomTabsService.SessionStarted += OnSessionStarted;

                // Before initialization, OnSessionStarted opens the URI once the session exists;
                // otherwise the session already exists and the tabs start now.
                if (!CustomTabsService.IsInitialized)
                    CustomTabsService.Initialize();
                else
                    StartCustomTabs();
            }

            else
            {
                if (string.IsNullOrEmpty(_currentUri))
                {
                    throw new LinkException(_currentUri, false);
                }
                _browserService.OpenAsync(_currentUri);
            }
        }

        public void EndLoginSession()
        {
			CurrentContext = null;

            if (_hasCustomTabs)
            {
                _customTabsService?.Dispose();
                _customTabsService = null;
            }
        }

        private void StartCustomTabs()
        {
            if(string.IsNullOrEmpty(_currentUri))
            {
                throw new LinkException(_currentUri, false);
            }
            CustomTabsService.Start(_currentUri);
        }

        private void OnSessionStarted(object sender, EventArgs args) 
        {
            StartCustomTabs();
            // Unsubscribing after the first start keeps a later SessionStarted from reopening the
            // login page.
            CustomTabsService.SessionStarted -= OnSessionStarted;
        }
    }
}
