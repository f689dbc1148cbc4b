/*
 * Talks to the login server's token and user-info endpoints. It exchanges an authorization code
 * for tokens, renews tokens with a stored refresh token, creates an auto-connect token from the
 * current access token, and reads user info with a bearer token. Form data comes from InAppConfig
 * values plus tokens read from secure storage. RenewToken, GenerateEshopAutoConnectToken and
 * ObtainUserInfo use the base Post and Get helpers on a factory client. GetTokenAsync sends its
 * own request. Failures come back as AppError entries in a ResponseContainer.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.TalviDor.Services.Data.Http.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.User.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services.Http
{
    public class AuthenticationHttpService : HttpServiceBase
    {
        #region Constants

        /// <summary>
        /// Form field names posted to TokenUrl. The grant_type value selects the flow:
        /// authorization_code, refresh_token or autoconnect.
        /// </summary>
        private const string ScopeParameterName = "scope";

        private const string ClientIdParameterName = "client_id";

        private const string ClientSecretParameterName = "client_secret";

        private const string TargetIdParameterName = "target_id";

        private const string TokenGrantType = "authorization_code";

        private const string RefreshGrantType = "refresh_token";

        private const string AutoconnectGrantType = "autoconnect";

        private const string CurrentAccessTokenFormField = "token";

        private const string CodeFormField = "code";

        private const string RefreshTokenFormField = "refresh_token";

        private const string GrantTypeFormField = "grant_type";

        private const string RedirectUriFormField = "redirect_uri";

        private const string CodeVerifierFormField = "code_verifier";

        /// <summary>
        /// Relative paths, resolved against LoginUriBase.
        /// </summary>
        private const string TokenUrl = "connect/token";

        private const string UserInfoUrl = "connect/userinfo";

        #endregion Constants

        #region Fields

        private readonly ISecureStorage secureStorage;

        #endregion Fields

        #region Constructors

        public AuthenticationHttpService(ISecureStorage secureStorage, ILogService logService, 
            IAnalyticsService analyticsService)
            : base(logService, analyticsService) 
        {
            this.secureStorage = secureStorage;
        }

        #endregion Constructors

        /// <summary>
        /// Renews the token.
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseContainer<TokenDto>> RenewToken()
        {
            // Sends a refresh_token grant built from the "RefreshToken" secure-storage entry. The
            // result holds either the new TokenDto or one generic AppError; errors inside the base
            // result are not copied over.
            var response = new ResponseContainer<TokenDto>();
            HttpClient httpClient = HttpClientFactory.DefaultHttpClient(Instances.InAppConfig.LoginUriBase);

            var parameters = await BuildRefreshFormDataWithScopeAsync(CancellationToken.None);

            var result = await Post<TokenDto>(httpClient, TokenUrl, parameters, null);
            if (!result.HasError && result.Data != null)
            {
                response.Data = result.Data;
            }
            else
            {
                response.Errors.Add(new AppError
                {
                    Name = "Can't Renew token",
                    Detail = "An errors occurs or token is null."
                });
            }
            return response;
        }

        /// <summary>
        /// Returns the base Get result unchanged, errors included.
        /// </summary>
        public async Task<ResponseContainer<UserInfoDto>> ObtainUserInfo(string token)
        {
            var httpClient = HttpClientFactory.DefaultHttpClient(Instances.InAppConfig.LoginUriBase);

            // Setting the header on DefaultRequestHeaders applies it to every request sent by this
            // client instance.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

            var response = await Get<UserInfoDto>(httpClient, UserInfoUrl);
            return response;
        }

        /// <summary>
        /// Same pattern as RenewToken but with the autoconnect grant, and it reports failure under
        /// the same error name and detail.
        /// </summary>
        public async Task<ResponseContainer<AutoConnectTokenDto>> GenerateEshopAutoConnectToken()
        {
            var response = new ResponseContainer<AutoConnectTokenDto>();
            var httpClient = HttpClientFactory.DefaultHttpClient(Instances.InAppConfig.LoginUriBase);

            var parameters = await BuildEshopAutoConnectTokenGenerationFormDataAsync(CancellationToken.None);
            
            var result = await Post<AutoConnectTokenDto>(httpClient, TokenUrl, parameters, null);
            if (!result.HasError && result.Data != null)
            {
                response.Data = result.Data;
            }
            else
            {
                response.Errors.Add(new AppError
                {
                    Name = "Can't Renew token",
                    Detail = "An errors occurs or token is null."
                });
            }
            return response;
        }

        /// <summary>
        /// Gets the token asynchronous.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="isRefresh">if set to <c>true</c> [is refresh].</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">code</exception>
        /// <exception cref="ArgumentNullException">codeVerifier</exception>
        public async Task<ResponseContainer<TokenDto>> GetTokenAsync(string code, string codeVerifier, CancellationToken cancellationToken, bool isRefresh)
        {
            // Authorization-code exchange: an error container is returned for HTTP or content
            // failures, while null arguments throw.
            var response = new ResponseContainer<TokenDto>();
            // These checks run before any network work. A null code is reported under the form
            // field name "code".
            if (code == null)
            {
                throw new ArgumentNullException(CodeFormField);
            }

            if (codeVerifier == null)
            {
                throw new ArgumentNullException(nameof(codeVerifier));
            }

            // Builds its own client instead of using HttpClientFactory, asks for a JSON response,
            // and disposes the client when the method returns.
            using (var httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(Instances.InAppConfig.LoginUriBase);

                var parameters = await this.BuildTokenFormDataAsync(code, codeVerifier, cancellationToken)
                    .ConfigureAwait(false);

                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // Exceptions from the request or from deserializing the body are not caught here;
                // they propagate to the caller.
                var tokenResponse = await httpClient.PostAsync(TokenUrl, new FormUrlEncodedContent(parameters));

                // On a non-success status the HTTP error is logged and an error is added to the
                // returned container.
                if (tokenResponse.IsSuccessStatusCode)
                {
                    var contentString = await tokenResponse.Content.ReadAsStringAsync();

                    // A body of JSON null deserializes to null, which is reported as a "Token is
                    // null" error.
                    var result = JsonConvert.DeserializeObject<TokenDto>(contentString);
                    if(result != null)
                    {
                        response.Data = result;
                    }
                    else
                    {
                        response.Errors.Add(new AppError { Name = "Token is null", Detail = $"AuthenticationHttpService - GetTokenAsync" });
                    }
                }
                else
                {
                    await this.LogService.LogHttpError(tokenResponse);
                    // The detail ends with the numeric status code, for example 400.
                    response.Errors.Add(new AppError { Name = "Can't get token", Detail = $"AuthenticationHttpService - GetTokenAsync - {(int)tokenResponse.StatusCode}" });
                }

                return response;
            }
        }

        /// <summary>
        /// Each request in this class supplies its own client, so this factory hook is not
        /// supported and throws if it is reached.
        /// </summary>
        protected override Task<HttpClient> GetHttpClientFromFactoryAsync()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// PKCE code exchange. The redirect URI must match the callback used when the code was
        /// requested, or the server rejects the exchange.
        /// </summary>
        private async Task<Dictionary<string, string>> BuildTokenFormDataAsync(string code, string codeVerifier, CancellationToken cancellationToken)
        {
            return new Dictionary<string, string>
            {
                { ClientIdParameterName, Instances.InAppConfig.LoginClientId },
                { ClientSecretParameterName, Instances.InAppConfig.LoginAppSecret },
                { GrantTypeFormField, TokenGrantType },
                { RedirectUriFormField, LoginServiceBase.CallBackScheme },
                { CodeFormField, code },
                { CodeVerifierFormField, codeVerifier }
            };
        }

        private async Task<Dictionary<string, string>> BuildRefreshFormDataWithScopeAsync(CancellationToken cancellationToken)
        {
            // Reads the refresh token saved earlier; when no entry exists the value is null.
            var refreshToken = await secureStorage.GetAsync("RefreshToken");
            // The tenant is sent in acr_values alongside the scope.
            return new Dictionary<string, string>
            {
                { ClientIdParameterName, Instances.InAppConfig.LoginClientId },
                { ClientSecretParameterName, Instances.InAppConfig.LoginAppSecret },
                { ScopeParameterName, Instances.InAppConfig.LoginScope },
                { "acr_values", Instances.InAppConfig.LoginTenant },
                { RefreshTokenFormField, refreshToken },
                { GrantTypeFormField, RefreshGrantType }
            };
        }

        /// <summary>
        /// Sends the current access token, stored as "LoginToken", with the client id and target
        /// id. Unlike the other two grants, it carries no client secret.
        /// </summary>
        private async Task<Dictionary<string, string>> BuildEshopAutoConnectTokenGenerationFormDataAsync(CancellationToken cancellationToken)
        {
            var token = await secureStorage.GetAsync("LoginToken")
                .ConfigureAwait(false);

            return new Dictionary<string, string>
            {
                { GrantTypeFormField, AutoconnectGrantType },
                { CurrentAccessTokenFormField, token },
                { ClientIdParameterName, Instances.InAppConfig.LoginClientId },
                { TargetIdParameterName, Instances.InAppConfig.EdnConnectTargetEkivita },
            };
        }
    }
}
