using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.User.Base;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Login;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services.User
{
    /// <summary>
    /// Obtains and refreshes tokens through ITokenService and keeps the results in secure storage
    /// under LoginToken, RefreshToken, Username and ExpiresAtToken.
    /// </summary>
    public class TokenManager : ITokenManager
    {
        private const string ScopeParameterName = "scope";

        private const string ClientIdParameterName = "client_id";

        private const string ClientSecretParameterName = "client_secret";

        private readonly ITokenService _tokenService;
        private readonly ISecureStorage _secureStorage;
        private readonly IAnalyticsService analyticsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenManager"/> class.
        /// </summary>
        /// <param name="tokenService">The token service.</param>
        /// <param name="secureStorage">The <see cref="SecureStorage"/>.</param>
        /// <param name="analyticsService">Application analytics service</param>
        /// <exception cref="ArgumentNullException"></exception>
        public TokenManager(ITokenService tokenService, ISecureStorage secureStorage, IAnalyticsService analyticsService)
        {
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
            _secureStorage = secureStorage ?? throw new ArgumentNullException(nameof(secureStorage));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
        }

        /// <summary>
        /// The semaphore slim used to protect the refreshing within multiple tasks creation
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Retrieves the a new token and save it on secure storage.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <param name="cancellationToken">optional</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="AuthenticationException">Could not get token</exception>
        public async Task RetrieveAsync(string code, string codeVerifier, CancellationToken cancellationToken)
        {
            var semaphoreAcquired = false;
            try
            {
                // WaitAsync is inside the try, so a cancelled wait is still wrapped by the catch;
                // the finally calls Release only when the semaphore was taken.
                await _semaphoreSlim.WaitAsync(cancellationToken).ConfigureAwait(false);
                semaphoreAcquired = true;

                TokenDto result = await GetTokenAsync(code, codeVerifier, cancellationToken).ConfigureAwait(false);

                if (result == null)
                {
                    // A null response becomes an AuthenticationException, which the catch below
                    // then wraps in a second AuthenticationException.
                    throw new AuthenticationException();
                }

                var username = GetUserNameFromToken(result);
                await SaveAsync(result, username).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                analyticsService.TrackError(ex);
                // Every failure, including cancellation and argument checks, reaches callers as
                // AuthenticationException with the cause as inner exception.
                throw new AuthenticationException("Could not get token", ex);
            }
            finally
            {
                if (semaphoreAcquired)
                {
                    _semaphoreSlim.Release();
                }
            }
        }

        /// <summary>
        /// Refreshes the token and save it on secure storage.
        /// </summary>
        /// <param name="cancellationToken">optional</param>
        /// <exception cref="AuthenticationException"></exception>
        public async Task RefreshAsync(CancellationToken cancellationToken)
        {
            var semaphoreAcquired = false;
            try
            {
                await _semaphoreSlim.WaitAsync(cancellationToken).ConfigureAwait(false);
                semaphoreAcquired = true;

                TokenDto result = await GetRefreshTokenAsync(cancellationToken).ConfigureAwait(false);

                if (result == null)
                {
                    // Thrown only to be wrapped by the catch below; callers see
                    // AuthenticationException, not InvalidOperationException.
                    throw new InvalidOperationException("token");
                }

                var username = GetUserNameFromToken(result);
                await SaveAsync(result, username).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                analyticsService.TrackError(ex);
                throw new AuthenticationException("Could not get refresh token", ex);
            }
            finally
            {
                if (semaphoreAcquired)
                {
                    _semaphoreSlim.Release();
                }
            }
        }

        /// <summary>
        /// Compares the stored Unix-seconds expiry with now; no stored value is reported as not
        /// expired, and a non-numeric value throws from Convert.ToInt64.
        /// </summary>
        public async Task<bool> IsTokenExpiredAsync()
        {
            var expiresStr = await _secureStorage.GetAsync("ExpiresAtToken").ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(expiresStr))
            {
                // False here means nothing is stored to expire, not that a usable token exists.
                return false;
            }

            var nowInUnixSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Strictly less than, so a token is still treated as valid during the very second it
            // expires.
            return Convert.ToInt64(expiresStr) < nowInUnixSeconds;
        }

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// code
        /// or
        /// codeVerifier
        /// </exception>
        private async Task<TokenDto> GetTokenAsync(string code, string codeVerifier, CancellationToken cancellationToken)
        {
            if (code == null)
            {
                throw new ArgumentNullException(nameof(code));
            }
            if (codeVerifier == null)
            {
                throw new ArgumentNullException(nameof(codeVerifier));
            }

            Dictionary<string, string> formData = await BuildTokenFormDataAsync(cancellationToken).ConfigureAwait(false);
            return await _tokenService.GetTokenAsync(code, codeVerifier, formData, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the token form data.
        /// </summary>
        /// <returns></returns>
        private async Task<Dictionary<string, string>> BuildTokenFormDataAsync(CancellationToken cancellationToken)
        {
            // Contains no await and ignores the cancellation token; the async signature only keeps
            // callers uniform.
            return new Dictionary<string, string>
            {
                { ClientIdParameterName, Instances.InAppConfig.LoginClientId },
                { ClientSecretParameterName, Instances.InAppConfig.LoginAppSecret }
            };
        }

        /// <summary>
        /// Builds the refresh form data with scope.
        /// </summary>
        /// <returns>A dictionary containing the form data</returns>
        private async Task<Dictionary<string, string>> BuildRefreshFormDataWithScopeAsync(CancellationToken cancellationToken)
        {
            // Refresh sends the configured scope as well, which the authorization code request
            // leaves out.
            return new Dictionary<string, string>
            {
                { ClientIdParameterName, Instances.InAppConfig.LoginClientId },
                { ClientSecretParameterName, Instances.InAppConfig.LoginAppSecret },
                { ScopeParameterName, Instances.InAppConfig.LoginScope }
            };
        }

        /// <summary>
        /// Gets the refresh token.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<TokenDto> GetRefreshTokenAsync(CancellationToken cancellationToken)
        {
            // A missing stored refresh token passes through as null; the server rejection then
            // becomes an AuthenticationException in RefreshAsync.
            var refreshToken = await _secureStorage.GetAsync("RefreshToken").ConfigureAwait(false);
            Dictionary<string, string> formData = await BuildRefreshFormDataWithScopeAsync(cancellationToken).ConfigureAwait(false);
            return await _tokenService.RefreshTokenAsync(refreshToken, formData, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Saves the login token, refresh token, username and expiration on secure storage.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="username">The username.</param>
        /// <exception cref="ArgumentNullException">
        /// token
        /// or
        /// username
        /// </exception>
        private async Task SaveAsync(TokenDto token, string username)
        {
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }
            // Username is decoded from the ID token, so an ID token without a username stops the
            // save before any key is written.
            if (username.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException(nameof(username));
            }

            // The absolute expiry read from the ID token, in Unix seconds; for example 1700000000
            // gives "1700000000", the value IsTokenExpiredAsync compares against.
            var expireAt = GetExpirationFromToken(token).ToString();

            // Saves the login token
            await _secureStorage.SetAsync("LoginToken", token.AccessToken).ConfigureAwait(false);

            // Saves the refresh token
            await _secureStorage.SetAsync("RefreshToken", token.RefreshToken).ConfigureAwait(false);

            // Saves the username
            await _secureStorage.SetAsync("Username", username).ConfigureAwait(false);

            // Saves expiration
            await _secureStorage.SetAsync("ExpiresAtToken", expireAt).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the user name from token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">token</exception>
        private static string GetUserNameFromToken(TokenDto token)
        {
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // Read from the Id token, not the access token, so a response missing Id fails here.
            return token.Id.DecodeUsernameFromJwtToken();
        }

        /// <summary>
        /// Gets the login token expiration time.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">token</exception>
        private static long GetExpirationFromToken(TokenDto token)
        {
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            return token.Id.DecodeExpiresAtFromJwtToken();
        }
    }
}
