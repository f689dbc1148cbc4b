/*
 * Drives identity verification against the user HTTP client. RequestIdentityVerification asks the
 * server to send a code over a chosen channel for a given context, and ValidateIdentity submits a
 * code for a context. Both methods check their string arguments into a ResponseContainer and set
 * an authorization header on the client. Each posts a small DTO whose enum fields the private
 * mappers turn into the server's lowercase strings, and reports true only when the envelope's
 * Meta.IsSucceeded is set. Failures carry a null-envelope error and any transport errors, and Data
 * stays false.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Http.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;

namespace Veltalix.Mobile.TalviDor.Services.Data.Http
{
    /// <summary>
    /// Both operations are internal, so only code in this assembly can call them.
    /// </summary>
    public class IdentityHttpService : AuthenticatedHttpServiceBase
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="authenticationService">The authentication service.</param>
        /// <param name="logService">The log service.</param>
        /// <param name="analyticsService">The analytics service.</param>
        public IdentityHttpService(IAuthenticationService authenticationService, ILogService logService, IAnalyticsService analyticsService) 
            : base(authenticationService, logService, analyticsService)
        {
        }

        /// <summary>
        /// Request an identity verification, using <paramref name="verificationMethod"/> <paramref name="verificationContext"/>, to <paramref name="user"/>
        /// <para>Swagger API: POST /v1/users/{id}/actions/request-identity-verification</para>
        /// </summary>
        /// <param name="verificationMethod"></param>
        /// <param name="verificationContext"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        internal async Task<ResponseContainer<bool>> RequestIdentityVerification(
            VerificationMethod verificationMethod,
            IdentityVerificationContext verificationContext,
            string user)
        {
            // Data starts false; only a fully successful call returns a container holding true.
            var response = new ResponseContainer<bool> { Data = false };

            // A blank user is rejected before the client is fetched or any token is requested.
            if (string.IsNullOrWhiteSpace(user))
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(user))));
            }

            if (response.HasError)
                return response;

            var httpClient = await GetHttpClientAsync();

            // When CheckTokenValidity reports the current token as invalid, a renewed token is
            // fetched, so the request is not sent with the token that failed the check.
            if (!await CheckTokenValidity())
            {
                httpClient.DefaultRequestHeaders.Authorization = await GetRenewedAuthorizationToken();
            }
            else
            {
                httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();
            }

            var url = $"v1/users/{user}/actions/request-identity-verification";
            // Both enum values are mapped while the body is built, so an unsupported value throws
            // before the request is sent. In this async method that exception surfaces when the
            // returned task is awaited, not as an entry in Errors.
            var result = await Post<JalbebexData>(httpClient, url, new RequestVerifyUserIdentityDto()
            {
                Channel = VerificationMethodToString(verificationMethod),
                Context = IdentityVerificationContextToString(verificationContext),
            }, DefaultHttpResponseContentDeserialisation<JalbebexData>).ConfigureAwait(false);

            // Success is decided in one test: no transport error, a non-null envelope and
            // Meta.IsSucceeded. A refusal with a readable envelope and no errors falls through and
            // returns false with an empty error list.
            if (!result.HasError && result.Data != null && result.Data.Meta.IsSucceeded)
            {
                return new ResponseContainer<bool> { Data = true };
            }

            // The added error is named "Data", because nameof keeps only the last member name.
            if (result.Data == null)
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(result.Data))));
            }

            if (result.Errors.Any())
            {
                response.Errors.AddRange(result.Errors);
            }

            return response;
        }


        /// <summary>
        /// Checks the <paramref name="code"/> of the <paramref name="user"/> identity with the server, using <paramref name="verificationContext"/>.
        /// <para>Swagger API: POST /v1/users/{id}/actions/verify-identity</para>
        /// </summary>
        /// <param name="verificationContext"></param>
        /// <param name="user"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        internal async Task<ResponseContainer<bool>> ValidateIdentity(
            IdentityVerificationContext verificationContext,
            string user,
            string code)
        {
            var response = new ResponseContainer<bool> { Data = false };

            if (string.IsNullOrWhiteSpace(user))
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(user))));
            }

            // Both checks run before returning, so a blank user and a blank code give two errors.
            if (string.IsNullOrWhiteSpace(code))
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(code))));
            }

            if (response.HasError)
                return response;

            var httpClient = await GetHttpClientAsync();
            // Unlike RequestIdentityVerification, the current token is used here without a
            // validity check or renewal.
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            var url = $"v1/users/{user}/actions/verify-identity";
            // The body carries only the code and the context string; no channel is sent.
            var result = await Post<JalbebexData>(httpClient, url, new VerifyUserIdentityDto()
            {
                VerificationCode = code,
                Context = IdentityVerificationContextToString(verificationContext),
            }, DefaultHttpResponseContentDeserialisation<JalbebexData>).ConfigureAwait(false);

            // This uses the same success rule as RequestIdentityVerification, and true is the only
            // Data returned on success.
            if (!result.HasError && result.Data != null && result.Data.Meta.IsSucceeded)
            {
                return new ResponseContainer<bool> { Data = true };
            }

            if (result.Data == null)
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(result.Data))));
            }

            if (result.Errors.Any())
            {
                response.Errors.AddRange(result.Errors);
            }

            return response;
        }


        #region Private methods

        /// <summary>
        /// Maps the channel to its wire string, Sms to "text-message" and Email to "email". Any
        /// other value throws ArgumentOutOfRangeException naming the parameter and the value.
        /// </summary>
        private string VerificationMethodToString(VerificationMethod verificationMethod)
        {
            return verificationMethod switch
            {
                VerificationMethod.Sms => @"text-message",
                VerificationMethod.Email => @"email",
                _ => throw new ArgumentOutOfRangeException(nameof(verificationMethod), verificationMethod,
                    "This type is not supported")
            };
        }

        /// <summary>
        /// Maps the context to its wire string, Digitalization to "digitalization" and DeleteCard
        /// to "delete-card". Other values throw ArgumentOutOfRangeException naming only the
        /// parameter.
        /// </summary>
        private string IdentityVerificationContextToString(IdentityVerificationContext identityVerificationContext)
        {
            return identityVerificationContext switch
            {
                IdentityVerificationContext.Digitalization => @"digitalization",
                IdentityVerificationContext.DeleteCard => @"delete-card",
                _ => throw new ArgumentOutOfRangeException(nameof(identityVerificationContext))
            };
        }

        /// <summary>
        /// Gets the <see cref="HttpClient"/> used by the current endpoint.
        /// Overrides the <see cref="AuthenticatedHttpServiceBase.GetHttpClientFromFactoryAsync"/> to implement correct http client.
        /// </summary>
        /// <returns>Returns the asynchronous operation.</returns>
        protected override Task<HttpClient> GetHttpClientFromFactoryAsync() => 
            HttpClientFactory.JalbebexUserHttpClient();

        #endregion
    }
}
