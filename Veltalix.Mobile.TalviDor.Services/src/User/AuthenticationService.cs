/*
 * Handles the OAuth authorization-code login with a PKCE challenge and keeps the resulting tokens
 * in secure storage. GetLoginUriAsync builds the authorize URL and holds the code verifier in a
 * field until GetTokenFromAuthenticationCode exchanges the returned code with it. SaveTokenClaims
 * then stores the access and refresh tokens, plus the username and expiry read from the ID token.
 * GetToken returns the stored access token, renews it under a static semaphore once the stored
 * expiry has passed, and signs the user out when renewal yields nothing. Platform subclasses
 * supply the web view that shows the login page.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.Models.DTO.AppConfiguration;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Http;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Login;
using Xamarin.Essentials.Interfaces;
using static Veltalix.Mobile.TalviDor.Services.Extentions.CryptographyExtensions;
using Localize = Veltalix.Mobile.TalviDor.Localization.AnalyticsStrings;

namespace Veltalix.Mobile.TalviDor.Services.User
{
    public abstract class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Held by the one caller of GetToken that renews an expired token; the others wait for it
        /// to be released.
        /// </summary>
        private static readonly SemaphoreSlim _mutex = new SemaphoreSlim(1, 1);
        private readonly AuthenticationHttpService _httpService;
        private readonly ISecureStorage _secureStorage;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Verifier from the latest GetLoginUriAsync call; GetTokenFromAuthenticationCode reads and
        /// clears it, so each verifier serves at most one exchange and a newer login URI overwrites
        /// an older one.
        /// </summary>
        private string _verificationCode;

        // Only used on Android or IOS
        public static string CallBackScheme { get; set; }

        // This method is calling the authentication web page
        public abstract void StartLoginWebView(string uri, Action<WorkflowParameter> onFinishAction);

        protected AuthenticationService(
            ISecureStorage secureStorage,
            AuthenticationHttpService httpService,
            IAnalyticsService analyticsService)
        {
            _secureStorage = secureStorage;
            _httpService = httpService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Reports true only when both a username and a login token are stored; the expiry is not
        /// checked. A stored username is pushed to UserRepository even when no token exists, and
        /// storage failures become an AppError with message and stack trace instead of throwing.
        /// </summary>
        public async Task<ResponseContainer<bool>> DoesUserPreviouslyAuthenticated()
        {
            var response = new ResponseContainer<bool>();

            try
            {
                var userName = await _secureStorage.GetAsync("Username");
                var loginToken = await _secureStorage.GetAsync("LoginToken");

                if (!string.IsNullOrWhiteSpace(userName))
                {
                    UserRepository.SetUserIdentifier(userName);
                }

                response.Data = !string.IsNullOrEmpty(loginToken) && !string.IsNullOrEmpty(userName);
            }
            catch (Exception ex)
            {
                response.Errors.Add(new AppError() { Name = ex.Message, Detail = ex.StackTrace });
            }

            return response;
        }

        // Used on Android or on iOS
        public async Task<string> GetLoginUriAsync(string language, WorkflowParameter workflowParameter, CancellationToken ct)
        {
            // The method contains no await, so it completes synchronously; ConstructLoginUri hands
            // back the same verifier it was given, and that verifier is kept for the token
            // exchange.
            var verificationCode = GenerateCodeVerifier();
            (var loginUri, var codeVerifier) = ConstructLoginUri(Instances.InAppConfig, verificationCode, language, workflowParameter);
            _verificationCode = codeVerifier;
            return loginUri;
        }

        /// <summary>
        /// Valid means the user-info call succeeds, returns a username and reports the tenant
        /// configured for login; GetToken may renew the token or sign out first.
        /// </summary>
        public async Task<bool> CheckTokenValidity()
        {
            string token = await GetToken();
            var response = await _httpService.ObtainUserInfo(token);
            return !response.HasError && !string.IsNullOrEmpty(response.Data.Username) && response.Data.Tenant == Instances.InAppConfig.LoginTenant;
        }

        public async Task<string> GetToken()
        {
            var token = string.Empty;
            // When the token has not expired it is read without taking the semaphore.
            if (await IsTokenExpiredAsync())
            {
                await _mutex.WaitAsync();
                try
                {
                    // Checked again under the semaphore: callers that waited while another renewed
                    // find the fresh expiry and return the newly stored token instead of renewing
                    // again.
                    if (!await IsTokenExpiredAsync())
                    {
                        token = await _secureStorage.GetAsync("LoginToken").ConfigureAwait(false);
                        return token;
                    }

                    token = await RenewToken();
                }
                finally
                {
                    // Released even when the renewal throws, so later callers can renew again.
                    _mutex.Release();
                }
                // A refused renewal signs the user out and throws AuthorizationExpiredException, as
                // the ApiClient handler does, so the session-expired screen shows.
                if (string.IsNullOrEmpty(token))
                {
                    // The logout service is resolved from the global container at call time, not
                    // injected.
                    await SimpleIoc.Default.GetInstance<ILogoutService>().ConnectionExpiredAsync(CancellationToken.None);
                }
            }
            else
            {
                token = await _secureStorage.GetAsync("LoginToken").ConfigureAwait(false);
            }

            return token;
        }

        public async Task<string> GenerateEshopAutoConnectToken()
        {
            // Any error or missing data yields an empty string instead of throwing.
            var response = await _httpService.GenerateEshopAutoConnectToken();
            if (!response.HasError && response.Data != null)
            {
                return response.Data.AutoConnectToken;
            }

            return string.Empty;
        }

        public async Task<ResponseContainer<bool>> GetTokenFromAuthenticationCode(string code, CancellationToken ct)
        {
            ResponseContainer<bool> response = new ResponseContainer<bool>();
            // The verifier is cleared before the request, so a retry of this exchange would send a
            // null verifier until a new login URI is built.
            var verifier = _verificationCode;
            _verificationCode = null;

            try
            {
                var httpResponse = await _httpService.GetTokenAsync(code, verifier, ct, false).ConfigureAwait(false);
                if (!httpResponse.HasError && httpResponse.Data != null)
                {
                    // Tokens are stored only on success; otherwise the HTTP errors are copied into
                    // the result and the stored tokens stay as they were.
                    await SaveTokenClaims(httpResponse.Data);
                    response.Data = true;
                }
                else
                {
                    response.Errors.AddRange(httpResponse.Errors);
                }
            }
            catch (Exception ex)
            {
                response.Errors.Add(AppError.FromException(ex));
            }

            return response;
        }

        public async Task<string> RenewToken()
        {
            var httpResponse = await _httpService.RenewToken();
            // The renewal event is tracked whether the call succeeds or fails.
            _analyticsService.TrackEvent(Localize.TokenRenewal);
            if (!httpResponse.HasError && httpResponse.Data != null)
            {
                await SaveTokenClaims(httpResponse.Data);
                return httpResponse.Data.AccessToken;
            }

            // A failed renewal returns an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Only spaces in the scope are percent-encoded; the other values go in as they are.
        /// Example: language "fr-FR" gives ui_locales=fr, and a null workflowParameter gives
        /// state=mainFeature; a language shorter than two characters makes Substring throw. The
        /// challenge is the S256 form of the verifier, and a new GUID nonce is made on every call.
        /// </summary>
        private static (string, string) ConstructLoginUri(InAppConfiguration configuration, string verificationCode, string language, WorkflowParameter workflowParameter)
        {
            string loginUri = configuration.LoginUriBase;

            var scope = configuration.LoginScope.Replace(" ", "%20");
            var state = workflowParameter?.State ?? "mainFeature";
            var nonce = Guid.NewGuid();
            var prompt = "login";
            var display = "wap";
            var redirectUrl = Instances.InAppConfig.LinkScheme + "://" + Instances.InAppConfig.OAuthCallbackScheme;
            
            var challenge = CreateCodeChallenge(verificationCode);
            var locales = language.Substring(0, 2);

            loginUri += "/connect/authorize" +
              $"?response_type=code&client_id={configuration.LoginClientId}&scope={scope}&prompt={prompt}&display={display}&redirect_uri={redirectUrl}&state={state}&nonce={nonce}&acr_values=tenant%3A{configuration.LoginTenant}&ui_locales={locales}&code_challenge={challenge}&code_challenge_method=S256";

            return (loginUri, verificationCode);
        }

        /// <summary>
        /// A missing or blank expiry counts as not expired, so GetToken just reads whatever token
        /// is stored. Example: stored 1700000000 with the clock at 1700000001 is expired, while
        /// equal values are not; a non-numeric value makes Convert.ToInt64 throw.
        /// </summary>
        private async Task<bool> IsTokenExpiredAsync()
        {
            var expiresAtString = await _secureStorage.GetAsync("ExpiresAtToken").ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(expiresAtString))
            {
                return false;
            }

            var unixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var isTokenExpired = Convert.ToInt64(expiresAtString) < unixTimestamp;
            return isTokenExpired;
        }

        /// <summary>
        /// Writes all four storage keys, then updates UserRepository; the username comes from the
        /// ID token, not the access token.
        /// </summary>
        private async Task SaveTokenClaims(TokenDto token)
        {
            var userName = token.Id.DecodeUsernameFromJwtToken();
            // The stored expiry is the ID token's exp claim, in Unix seconds.
            var expireAt = token.Id.DecodeExpiresAtFromJwtToken().ToString();

            await _secureStorage.SetAsync("LoginToken", token.AccessToken).ConfigureAwait(false);
            await _secureStorage.SetAsync("RefreshToken", token.RefreshToken).ConfigureAwait(false);
            await _secureStorage.SetAsync("Username", userName).ConfigureAwait(false);
            await _secureStorage.SetAsync("ExpiresAtToken", expireAt).ConfigureAwait(false);

            UserRepository.SetUserIdentifier(userName);
        }
    }
}
