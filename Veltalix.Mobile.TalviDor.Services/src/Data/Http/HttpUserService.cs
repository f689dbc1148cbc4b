/*
 * Wraps the account endpoints of the beneficiary HTTP client in methods that report bad input and
 * failed calls through a ResponseContainer. The four POST methods share one pattern. They first
 * check their arguments, record any problem in the container and return early. They then post
 * through the base class Post with DefaultHttpResponseContentDeserialisation and read the
 * envelope's Meta.IsSucceeded flag. When a call does not succeed, a missing envelope becomes an
 * ArgumentNullException error and the transport errors are copied over, so callers read HasError
 * and Errors. GetUserProfile sets the authorization header itself and returns the Get result
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Services.Data.Http.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;

namespace Veltalix.Mobile.TalviDor.Services.Data.Http
{
    /// <summary>
    /// User account operations using HTTP protocol.
    /// </summary>
    public class HttpUserService : AuthenticatedHttpServiceBase
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="authenticationService">The authentication service.</param>
        /// <param name="logService">The log service.</param>
        /// <param name="analyticsService">The analytics service.</param>
        public HttpUserService(IAuthenticationService authenticationService, ILogService logService, IAnalyticsService analyticsService) 
            : base(authenticationService, logService, analyticsService)
        {
        }

        /// <summary>
        /// Create a new user account
        /// <para>Swagger API: POST /v2/beneficiaries</para>
        /// </summary>
        /// <param name="userRequest">User account informations.</param>
        /// <returns>Returns <see cref="ResponseContainer{T}"/> of <see cref="bool"/></returns>
        public async Task<ResponseContainer<bool>> CreateNewUser(CreateUserAccountArguments userRequest)
        {
            // Data starts as false, so every early return and every failure path reports false;
            // only the success branch below builds a new container.
            var response = new ResponseContainer<bool> { Data = false };

            // A null request is rejected before any client is fetched, and the error is named
            // userRequest.
            if (userRequest == null)
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(userRequest))));
                return response;
            }

            const string url = "v2/beneficiaries";
            // The typed envelope comes back through the shared default deserialiser; its Meta
            // block carries the success flag tested below.
            var result = await Post<TypedJalbebexData<bool>>(await GetHttpClientAsync(), url, userRequest, DefaultHttpResponseContentDeserialisation<TypedJalbebexData<bool>>).ConfigureAwait(false);
            if (!result.HasError)
            {
                // Success needs a transport result with no error, a non-null envelope and Meta,
                // and IsSucceeded set, so the Data returned here is always true. If the server
                // answers with IsSucceeded false and no errors, control falls through and the
                // method returns false with an empty error list.
                if (result.Data?.Meta != null && result.Data.Meta.IsSucceeded)
                {
                    return new ResponseContainer<bool>
                    {
                        Data = result.Data.Meta.IsSucceeded
                    };
                }
            }

            // nameof(result.Data) yields just "Data", so the recorded error names Data rather than
            // result.Data.
            if (result.Data == null)
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(result.Data))));
            }

            // Transport errors are appended after the null-envelope error, so both are kept when
            // both apply.
            if (result.Errors.Any())
            {
                response.Errors.AddRange(result.Errors);
            }
            
            return response;
        }

        /// <summary>
        /// Resend activation account mail.
        /// </summary>
        /// <param name="userName">The User Name</param>
        /// <returns></returns>
        public async Task<ResponseContainer<bool>> ResendActivationAccountMail(string userName)
        {
            var response = new ResponseContainer<bool> { Data = false };

            // Null, empty and whitespace-only names are all rejected here, and the HasError check
            // below returns before any request is sent.
            if (string.IsNullOrWhiteSpace(userName))
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(userName))));
            }

            if (response.HasError)
                return response;

            // Unlike the other endpoints in this class, this path has no v2/beneficiaries prefix,
            // and userName is inserted into it as given.
            var uri = $"users/{userName}/actions/request-email-verification";

            // This overload sends no body, only the URI and the untyped envelope deserialiser.
            var result = await Post<JalbebexData>(
                await GetHttpClientAsync(), 
                uri, 
                DefaultHttpResponseContentDeserialisation<JalbebexData>)
                .ConfigureAwait(false);

            if (!result.HasError)
            {
                // Unlike CreateNewUser, any readable Meta is returned as is. A server refusal
                // therefore yields Data false with no errors, and callers must check Errors to
                // tell it apart from a failed call.
                if(result.Data?.Meta != null)
                {
                    return new ResponseContainer<bool>
                    {
                        Data = result.Data.Meta.IsSucceeded
                    };
                }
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

        /// <summary>
        /// <para>Swagger API: POST /v2/beneficiaries/{email}/actions/request-password-reset</para>
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public async Task<ResponseContainer<bool>> ResetPasswordUsingEmailCoreAsync(string email)
        {
            var response = new ResponseContainer<bool> { Data = false };

            if (string.IsNullOrWhiteSpace(email))
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(email))));
            }

            if (response.HasError)
                return response;

            // The email goes into the path as given; the response is mapped the same way as in
            // ResendActivationAccountMail.
            var uri = $"v2/beneficiaries/{email}/actions/request-password-reset";
            var result = await Post<JalbebexData>(await GetHttpClientAsync(), uri, DefaultHttpResponseContentDeserialisation<JalbebexData>).ConfigureAwait(false);

            if (!result.HasError)
            {
                // Meta.IsSucceeded is passed through, so false with no errors means the server
                // answered but did not accept the reset.
                if(result.Data?.Meta != null)
                {
                    return new ResponseContainer<bool>
                    {
                        Data = result.Data.Meta.IsSucceeded
                    };
                }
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

        /// <summary>
        /// <para>Swagger API: POST services/v2/beneficiaries/actions/request-username</para>
        /// </summary>
        /// <param name="csn"></param>
        /// <param name="niss"></param>
        /// <returns></returns>
        public async Task<ResponseContainer<string>> GetEmailUsingCsnAndNissCoreAsync(string csn, string niss)
        {
            var response = new ResponseContainer<string>();

            // Both arguments are checked before returning, so a call with two blank values reports
            // two errors.
            if (string.IsNullOrWhiteSpace(csn))
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(csn))));
            }

            if (string.IsNullOrWhiteSpace(niss))
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(niss))));
            }

            if (response.HasError)
                return response;

            const string url = "v2/beneficiaries/actions/request-username";
            // Spaces are stripped from csn only, so "1234 5678 90" is sent as "1234567890", while
            // niss is sent unchanged.
            var body = new GetEmailUsingCsnAndNissArguments()
            {
                Csn = csn.Replace(" ", string.Empty),
                Niss = niss		
            };
            var result = await Post<TypedJalbebexData<EmailRecoveryDataDto>>(await GetHttpClientAsync(), url, body, DefaultHttpResponseContentDeserialisation<TypedJalbebexData<EmailRecoveryDataDto>>).ConfigureAwait(false);
            
            if (!result.HasError)
            {
                // On success Data is the email from the inner payload, or null if that payload is
                // missing. On every other path the container's Data stays null, because it is
                // never set.
                if (result.Data?.Meta != null && result.Data.Meta.IsSucceeded)
                {
                    return new ResponseContainer<string>
                    {
                        Data = result.Data.Data?.Email
                    };
                }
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


        /// <summary>
        /// Returns the user(Beneficiary) profile.
        /// <para>Swagger API: GET /v2/beneficiaries/{id}</para>
        /// </summary>
        /// <param name="userName">User (Beneficiary) user name.</param>
        /// <returns></returns>
        public async Task<ResponseContainer<UserProfileDto>> GetUserProfile(string userName)
        {
            // There is no argument check here, so a null or blank userName still produces a
            // request.
            var uri = $"v2/beneficiaries/{userName}";
            var httpClient = await GetHttpClientAsync();
            // The token is set on the client's default headers, so it applies to every request
            // made with this client instance, not just this one.
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();
            // Get is called without a deserialiser, and its container is returned without the
            // error mapping used by the POST methods.
            var response = await Get<UserProfileDto>(httpClient, uri);
            return response;
        }

        /// <summary>
        /// Gets the <see cref="HttpClient"/> used by the current endpoint.
        /// Overrides the <see cref="AuthenticatedHttpServiceBase.GetHttpClientFromFactoryAsync"/> to implement correct http client.
        /// </summary>
        /// <returns>Returns the asynchronous operation.</returns>
        protected override Task<HttpClient> GetHttpClientFromFactoryAsync() => 
            HttpClientFactory.JalbebexBeneficiaryHttpClient();
    }
}
