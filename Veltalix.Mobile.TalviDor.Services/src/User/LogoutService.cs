using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Services.Data.Http.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.Tracking;
using Veltalix.Mobile.TalviDor.Models;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services.User
{
    /// <seealso cref="Veltalix.Mobile.TalviDor.Services.Data.Http.Base.AuthenticatedHttpServiceBase" />
    /// <seealso cref="Veltalix.Mobile.TalviDor.Services.Interfaces.User.ILogoutService" />
    public class LogoutService : AuthenticatedHttpServiceBase, ILogoutService
    {
        private const string PartialRevocationUrl = "/connect/revocation";

        private const string FullRevocationUrl = "/connect/fullrevocation";

        private readonly ISecureStorage _secureStorage;

        private readonly ITrackingService _trackingService;

        private readonly UserRepository _userRepository;

        private readonly IErrorHandler _errorHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogoutService" /> class.
        /// </summary>
        /// <param name="secureStorage">The secure storage.</param>
        /// <param name="trackingService">The tracking service.</param>
        /// <param name="logService">The log service.</param>
        /// <param name="analyticsService">The analytics service.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public LogoutService(
            IAuthenticationService authenticationService,
            ILogService logService,
            IAnalyticsService analyticsService,
            ISecureStorage secureStorage,
            ITrackingService trackingService,
            UserRepository userRepository,
            IErrorHandler errorHandler) : base(authenticationService, logService, analyticsService)
        {
            _secureStorage = secureStorage ?? throw new ArgumentNullException(nameof(secureStorage));
            _trackingService = trackingService ?? throw new ArgumentNullException(nameof(trackingService));
            _userRepository = userRepository ?? throw new ArgumentNullException(nameof(userRepository));
            _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
        }
        private readonly ILogService _logService;

        /// <summary>
        /// Logout from WebApi services
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task LogoutAsync(CancellationToken cancellationToken)
        {
            // Cancellation and any other failure during revocation are absorbed here, so tracking
            // and storage clearing below always run and a logout never fails because the server
            // could not be reached.
            try
            {
                // The stored access token is revoked hinted as access_token, then the stored
                // refresh token hinted as refresh_token.
                var token = await _secureStorage.GetAsync("LoginToken").ConfigureAwait(false);
                var refreshToken = await _secureStorage.GetAsync("RefreshToken").ConfigureAwait(false);
                
                // Access token is revoked first while it is still valid, then the refresh token
                // follows; an exception in the first call skips the second.
                await PartialRevocationAsync(token, cancellationToken, "access_token").ConfigureAwait(false);
                await PartialRevocationAsync(refreshToken, cancellationToken, "refresh_token").ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                _errorHandler.Handle(ex);
            }

            // Keys listed here survive the storage wipe below; with the array empty, every secure
            // storage entry is removed on logout.
            var devicesKeys = new string[]
            {
            };

            // Tracking runs after revocation but before storage is cleared, and outside the try
            // block, so a tracking failure propagates and leaves secure storage uncleared.
            await _trackingService.TrackEventAsync("deconnexion", new Dictionary<string, string>());

            await RemoveAllExceptSpecificsKeysAsync(devicesKeys).ConfigureAwait(false);
        }

        /// <summary>
        /// Clears the secure storage while keeping the given keys.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <returns></returns>
        private async Task RemoveAllExceptSpecificsKeysAsync(IReadOnlyCollection<string> keys)
        {
            // Get all values to keep
            var setTasks = new List<Task>(keys.Count);
            // All kept values are read before RemoveAll; reading after the wipe would return
            // nothing to restore.
            var getTasks = new Dictionary<string, Task<string>>();
            foreach (var key in keys)
            {
                getTasks.Add(key, _secureStorage.GetAsync(key));
            }

            // Every read must finish before RemoveAll, otherwise a pending GetAsync could race the
            // wipe.
            await Task.WhenAll(getTasks.Values).ConfigureAwait(false);

            // RemoveAll is synchronous, so the re-writes below start only after the wipe has
            // finished.
            _secureStorage.RemoveAll();

            // Set values to keep
            foreach (var kv in getTasks)
            {
                // The tasks already completed in the WhenAll above, so this await only unwraps the
                // value.
                var value = await kv.Value;
                // A null value means the key was absent; writing it back is skipped rather than
                // storing a null.
                if (value != null)
                {
                    setTasks.Add(_secureStorage.SetAsync(kv.Key, value));
                }
            }

            await Task.WhenAll(setTasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Logout from WebApi services
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <returns></returns>
        /// <exception cref="Veltalix.Mobile.TalviDor.Models.Exceptions.AuthorizationExpiredException"></exception>
        public async Task ConnectionExpiredAsync(CancellationToken ct)
        {
            // Tokens are revoked and storage cleared before the exception is thrown, so callers
            // catching it find the user already signed out.
            await LogoutAsync(ct).ConfigureAwait(false);
            throw new AuthorizationExpiredException();
        }

        /// <summary>
        /// Revokes the token
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns></returns>
        private async Task PartialRevocationAsync(string token, CancellationToken ct, string tokenTypeHint)
        {
            // The client comes from the login factory through the override below, so relative
            // revocation paths resolve against the login server.
            var httpClient = await GetHttpClientAsync();

            var keyValues = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("token", token),
                new KeyValuePair<string, string>("client_id", Instances.InAppConfig.LoginClientId),
                new KeyValuePair<string, string>("client_secret", Instances.InAppConfig.LoginAppSecret),
                new KeyValuePair<string, string>("token_type_hint", tokenTypeHint)
            };

            var content = new FormUrlEncodedContent(keyValues);

            // Only PartialRevocationUrl is posted to; FullRevocationUrl is declared but this
            // method does not send to it.
            var response = await httpClient.PostAsync(PartialRevocationUrl, content).ConfigureAwait(false);

            // A non-success status is only logged, not thrown, so a rejected revocation does not
            // stop logout.
            if (!response.IsSuccessStatusCode)
            {
                await _logService.LogHttpError(response);
            }
        }

        /// <summary>
        /// Gets the HTTP client provided by the factory.
        /// </summary>
        protected override Task<HttpClient> GetHttpClientFromFactoryAsync()
        {
            // Overridden so revocation goes to the login host instead of the default API host of
            // the base class.
            return HttpClientFactory.LoginHttpClient();
        }
    }
}
