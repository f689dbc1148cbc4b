using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Base;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.User.Base;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;

namespace Veltalix.Mobile.TalviDor.Services.User
{
    /// <summary>
    /// Manages all operations related to the mobile token.
    /// </summary>
    /// <seealso cref="ConnectedServiceBase" />
    /// <seealso cref="ITokenService" />
    public class TokenService : ConnectedServiceBase, ITokenService
    {
        private const string TokenGrantType = "authorization_code";

        private const string RefreshGrantType = "refresh_token";

        private const string CodeFormField = "code";

        private const string RefreshTokenFormField = "refresh_token";

        private const string GrantTypeFormField = "grant_type";

        private const string RedirectUriFormField = "redirect_uri";

        private const string CodeVerifierFormField = "code_verifier";

        private const string TokenUrl = "connect/token";

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedServiceBase" /> class.
        /// </summary>
        /// <param name="apiClientFactory">The api client factory.</param>
        /// <param name="connectivity">The service used to check internet accessibility.</param>
        /// <param name="errorHandler"></param>
        /// <param name="secureStorage">The secure storage.</param>
        /// <exception cref="System.ArgumentNullException">
        /// logService
        /// or
        /// apiClientFactory
        /// or
        /// connectivity
        /// </exception>
        ///
        public TokenService(
            IApiClientFactory<ApiClientType> apiClientFactory,
            IConnectivity connectivity,
            IErrorHandler errorHandler,
            ISecureStorage secureStorage) : base(apiClientFactory, connectivity, errorHandler, secureStorage)
        {
            // Exposed as delegates rather than methods, so the members can be replaced where a
            // Func is accepted without subclassing.
            GetTokenAsync = (code, codeVerifier, localFormData, ct) => GetTokenAsyncCore(code, codeVerifier, localFormData, ct);
            RefreshTokenAsync = (refreshToken, localFormData, ct) => RefreshTokenAsyncCore(refreshToken, localFormData, ct);
        }

        public Func<string, string, Dictionary<string, string>, CancellationToken, Task<TokenDto>> GetTokenAsync { get; }

        public Func<string, Dictionary<string, string>, CancellationToken, Task<TokenDto>> RefreshTokenAsync { get; }

        /// <summary>
        /// Retrieves the token in asynchronous core mode.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <param name="localFormData">Additional formData parameters</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns></returns>
        private async Task<TokenDto> GetTokenAsyncCore(string code, string codeVerifier, Dictionary<string, string> localFormData, CancellationToken ct)
        {
            var formData = BuildGetTokenFormData(code, codeVerifier, localFormData).GetFormUrlEncodedString();
            // The inner await gets the Login API client, the outer posts the form; only Result is
            // returned and the HTTP status is dropped.
            return (await (await ApiClientFactory.GetAsync(ApiClientType.EDC, ct).ConfigureAwait(false))
                           .SetBody(HttpMediaType.FormUrlEncoded, formData)
                           .Create()
                           .PostAsyncWithHttpStatus<TokenDto>(TokenUrl, ct).ConfigureAwait(false)).Result;
        }

        /// <summary>
        /// Retrieves the refresh token in asynchronous core mode.
        /// </summary>
        /// <param name="refreshToken">The refresh token.</param>
        /// <param name="localFormData">Additional formData parameters</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns></returns>
        private async Task<TokenDto> RefreshTokenAsyncCore(string refreshToken, Dictionary<string, string> localFormData, CancellationToken ct)
        {
            var formData = BuildRefreshTokenFormData(refreshToken, localFormData).GetFormUrlEncodedString();
            return (await (await ApiClientFactory.GetAsync(ApiClientType.EDC, ct).ConfigureAwait(false))
                                       .SetBody(HttpMediaType.FormUrlEncoded, formData)
                                       .Create()
                                       .PostAsyncWithHttpStatus<TokenDto>(TokenUrl, ct).ConfigureAwait(false)).Result;
        }

        /// <summary>
        /// Builds the get token form data.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <param name="localFormData">Additional formData parameters</param>
        /// <returns></returns>
        private static Dictionary<string, string> BuildGetTokenFormData(string code, string codeVerifier, Dictionary<string, string> localFormData)
        {
            // Dictionary.Add throws on a duplicate key, so extra form data must not repeat
            // grant_type, redirect_uri, code or code_verifier.
            Dictionary<string, string> localDictionary= new Dictionary<string, string>
            {
                { GrantTypeFormField, TokenGrantType },
                { RedirectUriFormField, LoginServiceBase.CallBackScheme },
                { CodeFormField, code },
                { CodeVerifierFormField, codeVerifier }
            };

            // A null extra dictionary is allowed and sends only the base fields.
            if (localFormData != null)
            {
                foreach (var pair in localFormData)
                {
                    localDictionary.Add(pair.Key, pair.Value);
                }
            }

            return localDictionary;
        }

        /// <summary>
        /// Builds the refresh token form data.
        /// </summary>
        /// <param name="refreshToken">The refresh token.</param>
        /// <param name="localFormData">Additional formData parameters</param>
        /// <returns></returns>
        private static Dictionary<string, string> BuildRefreshTokenFormData(string refreshToken, Dictionary<string, string> localFormData)
        {
            // Here too Add throws on a duplicate, so extra fields must not contain refresh_token
            // or grant_type.
            Dictionary<string, string> localDictionary= new Dictionary<string, string>
            {
                { RefreshTokenFormField, refreshToken },
                { GrantTypeFormField, RefreshGrantType }
            };

            if (localFormData != null)
            {
                foreach (var pair in localFormData)
                {
                    localDictionary.Add(pair.Key, pair.Value);
                }
            }

            return localDictionary;
        }
    }
}
