/*
 * Attaches a bearer token from secure storage to outgoing requests, refreshing through the token
 * manager first when it reports expiry. After each response, a 401 is reported and starts the
 * logout service's connection-expired flow. Any failed response, including that 401, is then
 * reported with its correlation id. After a refresh, the header value is read again from the
 * "LoginToken" storage entry.
 */
using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Services.Extensions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services.Net
{
    public class AuthenticatedSharedClientHandler : ISharedClientHandler
    {
        private readonly ILogoutService _logoutService;
        private readonly ISecureStorage _secureStorage;
        private readonly ITokenManager _tokenManager;
        private readonly IAnalyticsService analyticsService;

        public AuthenticatedSharedClientHandler(
            ISecureStorage secureStorage,
            ITokenManager tokenManager,
            ILogoutService logoutService,
            IAnalyticsService analyticsService)
        {
            // Every dependency is required, so a null argument fails at construction instead of at
            // the first request.
            _secureStorage = secureStorage ?? throw new ArgumentNullException(nameof(secureStorage));
            _tokenManager = tokenManager ?? throw new ArgumentNullException(nameof(tokenManager));
            _logoutService = logoutService ?? throw new ArgumentNullException(nameof(logoutService));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
        }

        public async Task AfterRequestAsync(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                analyticsService.TrackError(new UnauthorizedAccessException(response.ReasonPhrase));
                await _logoutService.ConnectionExpiredAsync(CancellationToken.None).ConfigureAwait(false);
            }

            // This is not an else branch, so a 401 is handled above and also reported here.
            if (!response.IsSuccessStatusCode)
            {
                await TrackErrorAsync(response, analyticsService).ConfigureAwait(false);
            }
        }

        internal static Task TrackErrorAsync(
            HttpResponseMessage message,
            IAnalyticsService analyticsService)
        {
            // The header lookup and reporting run on the thread pool rather than on the awaiting
            // caller's context.
            return Task.Run(() => TrackError(message, analyticsService));
        }

        internal static void TrackError(HttpResponseMessage response, IAnalyticsService analyticsService)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            // A failed response without an x-correlation-id header is not reported at all.
            var (result, firstValueFromHeader) = response.Headers.ToDictionary(x => x.Key.ToLower(), x => x.Value)
                .TryGetValue("x-correlation-id");

            if (result)
            {
                var firstHeaderValue = firstValueFromHeader.FirstOrDefault();
                // The request URI is read through response.RequestMessage, so the response must
                // carry the request that produced it.
                var properties = new System.Collections.Generic.Dictionary<string, string>() {
                    { "X-Correlation-Id", firstHeaderValue },
                    { "RequestUri", response.RequestMessage.RequestUri.ToString() },
                    { "StatusCode", response.StatusCode.ToString() },
                };

                analyticsService.TrackError(new ApiFailureException(string.Empty, "An Error has occured when requesting JALBEBEX service", response.StatusCode), properties);
            }
        }

        public async Task PrepareRequestAsync(HttpRequestMessage request)
        {
            request.Headers.Authorization = await RefreshTokenIfNeededAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// An AuthenticationException during refresh starts logout but still falls through to
        /// return whatever token is stored. Any other exception is reported and rethrown to the
        /// caller.
        /// </summary>
        public async Task<AuthenticationHeaderValue> RenewAuthorizationAsync()
        {
            try
            {
                await _tokenManager.RefreshAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (AuthenticationException ex)
            {
                analyticsService.TrackError(ex);
                await _logoutService.ConnectionExpiredAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                analyticsService.TrackError(ex);
                throw ex;
            }

            return await GetTokenAsync().ConfigureAwait(false);
        }

        private async Task<AuthenticationHeaderValue> GetTokenAsync()
        {
            // Storage is read on every call rather than cached in this handler, so each request
            // sees the current stored value.
            var tokenValue = await _secureStorage.GetAsync("LoginToken").ConfigureAwait(false);

            return new AuthenticationHeaderValue("Bearer", tokenValue);
        }

        /// <summary>
        /// A refresh happens only for an expired token; otherwise the stored token is used as is.
        /// </summary>
        private async Task<AuthenticationHeaderValue> RefreshTokenIfNeededAsync()
        {
            if (await _tokenManager.IsTokenExpiredAsync().ConfigureAwait(false))
            {
                return await RenewAuthorizationAsync();
            }

            return await GetTokenAsync().ConfigureAwait(false);
        }
    }
}
