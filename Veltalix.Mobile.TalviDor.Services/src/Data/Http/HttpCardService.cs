/*
 * Wraps the card endpoints of a beneficiary HTTP API under relative paths starting with
 * v2/beneficiaries/{user}/cards. Each method first obtains an HttpClient, then sets its
 * Authorization header from the token, builds the path and calls the inherited Get or Post helper.
 * The three read methods hand back the helper's ResponseContainer unchanged. The action methods
 * first check their arguments and collect every problem as an AppError. They then post and unwrap
 * an envelope whose Meta.IsSucceeded decides success, returning a bool or the inner DTO.
 */
using Veltalix.Mobile.TalviDor.Models;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.Card;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Services.Data.Http.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Product;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Linq;


namespace Veltalix.Mobile.TalviDor.Services.Data.Http
{
    /// <summary>
    /// Holds no state of its own; the client, token and Get/Post helpers all come from
    /// AuthenticatedHttpServiceBase.
    /// </summary>
    public class HttpCardService : AuthenticatedHttpServiceBase
    {
        /// <summary>
        /// Only forwards the three dependencies to the base class.
        /// </summary>
        public HttpCardService(IAuthenticationService authenticationService, ILogService logService, IAnalyticsService analyticsService)
            : base(authenticationService, logService, analyticsService)
        {
        }

        /// <summary>
        /// The flag is written as the lowercase literals true/false rather than via bool.ToString,
        /// which would give "True". The default therefore yields ...cards?with_digitalization=true.
        /// The user value is inserted into the path as given, with no check in this method.
        /// </summary>
        public async Task<ResponseContainer<List<UserCardDto>>> GetUserCards(String user, bool withDigitalization = true)
        {
            HttpClient httpClient = await GetHttpClientAsync();
            // The header must be set after the client is obtained and before the request is sent,
            // so the Get call carries the token.
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            String urlServicePath = $"v2/beneficiaries/{user}/cards?with_digitalization={(withDigitalization ? "true" : "false")}";

           

            // Errors and data are passed through exactly as the base Get helper produced them; no
            // envelope unwrapping happens here.
            ResponseContainer<List<UserCardDto>> response = await this.Get<List<UserCardDto>>(httpClient, urlServicePath);

            return response;
        }
        /// <summary>
        /// Same flow as GetUserCards, but deserialises straight into the ProductBalance business
        /// object list rather than a DTO.
        /// </summary>
        public async Task<ResponseContainer<IReadOnlyList<ProductBalance>>> GetProductsBalances(string user)
        {
            var httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            string urlServicePath = $"v2/beneficiaries/{user}/cards/balances";

            

            var response = await Get<IReadOnlyList<ProductBalance>>(httpClient, urlServicePath);

            return response;
        }

        public async Task<ResponseContainer<IReadOnlyList<CardTransactionDto>>> GetTransactions(String user)
        {
            HttpClient httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            // Always requests the first page (page_index=0) of 50 operations, so at most 50
            // operations are reachable through this method.
            String urlServicePath = $"v2/beneficiaries/{user}/cards/operations?page_index=0&page_size=50";

            

            ResponseContainer<IReadOnlyList<CardTransactionDto>> response = await this.Get<IReadOnlyList<CardTransactionDto>>(httpClient, urlServicePath);

           
            return response;
        }

        /// <summary>
        /// On any failure the result carries Data null plus the collected errors. On success it
        /// carries only the DTO unwrapped from the envelope.
        /// </summary>
        internal async Task<ResponseContainer<DigitalizationDataDto>> DigitalizeCard(string cardReference, string user, CardDigitalization cardDigitalization)
        {
            // This pre-built container is the single failure result, reused both for argument
            // errors and for a failed request.
            ResponseContainer<DigitalizationDataDto> response = new ResponseContainer<DigitalizationDataDto>()
            {
                Data = null
            };
            // Both checks run before the early return, so a caller with a blank user and a blank
            // card reference gets two errors at once.
            if (String.IsNullOrWhiteSpace(user))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(user))));

            if (String.IsNullOrWhiteSpace(cardReference))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(cardReference))));

            if (response.HasError)
                return response;

            HttpClient httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            // The card segment joins the configured ProductClass and the card reference with a
            // hyphen. For example, class P and reference 123 give
            // .../cards/P-123/actions/digitalize.
            String urlServicePath = $"v2/beneficiaries/{user}/cards/{Instances.InAppConfig.ProductClass}-{cardReference}/actions/digitalize";

            // A null cardDigitalization sends a null body. Otherwise the wallet enum maps to
            // "google_pay" or "apple_pay", and any other value sends a null Wallet. The reply is
            // read as a TypedJalbebexData envelope whose Data holds the DTO.
            ResponseContainer<TypedJalbebexData<DigitalizationDataDto>> resultResponse = await Post<TypedJalbebexData<DigitalizationDataDto>>(httpClient, urlServicePath, cardDigitalization == null ? null : new CardDigitalizationDto()
            {
                Wallet = cardDigitalization.Wallet == ContactLessPayment.GooglePay ? "google_pay" : cardDigitalization.Wallet == ContactLessPayment.ApplePay ? "apple_pay" : null,
                Nonce = cardDigitalization.Nonce,
                NonceSignature = cardDigitalization.NonceSignature,
                WspCertificates = cardDigitalization.WspCertificates
            }, base.DefaultHttpResponseContentDeserialisation<TypedJalbebexData<DigitalizationDataDto>>).ConfigureAwait(false);


            // Success needs all three: no transport error, a non-null envelope, and
            // Meta.IsSucceeded. If the envelope arrives with Meta reporting failure and no errors,
            // the returned container has Data null and an empty Errors list.
            if (!resultResponse.HasError && resultResponse.Data != null && resultResponse.Data.Meta.IsSucceeded)
            {
                return new ResponseContainer<DigitalizationDataDto>()
                {
                    Data = resultResponse.Data.Data
                };
            }
            else
            {
                // A missing envelope is recorded as an ArgumentNullException whose parameter name
                // is "Data", since nameof keeps only the last identifier.
                if (resultResponse.Data == null)
                    response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(resultResponse.Data))));

                // Errors from the HTTP layer are appended after the missing-envelope error, so
                // both can appear together.
                if (resultResponse.Errors.Any())
                    response.Errors.AddRange(resultResponse.Errors);
            }

            return response;
        }

        /// <summary>
        /// Returns true only when the block request succeeds. Data stays false whenever arguments
        /// are missing or the request fails. The reason argument is not checked and is sent as
        /// given, even when null or blank.
        /// </summary>
        internal async Task<ResponseContainer<bool>> BlockCard(string user, string cardCsn, string cardNiss, string reason)
        {
            ResponseContainer<bool> response = new ResponseContainer<bool>()
            {
                Data = false
            };

            if (String.IsNullOrWhiteSpace(user))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(user))));

            if (String.IsNullOrWhiteSpace(cardCsn))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(cardCsn))));

            if (String.IsNullOrWhiteSpace(cardNiss))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(cardNiss))));

            if (response.HasError)
                return response;

            HttpClient httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            // Like DigitalizeCard, the card segment uses the configured ProductClass rather than a
            // caller-supplied product reference.
            String urlServicePath = $"v2/beneficiaries/{user}/cards/{Instances.InAppConfig.ProductClass}-{cardCsn}/actions/block";

            // The cardNiss value travels in the body as BlockCode, alongside the free-text reason.
            ResponseContainer<JalbebexData> resultResponse = await Post<JalbebexData>(httpClient, urlServicePath, new BlockCardArguments()
            {
                Reason = reason,
                BlockCode = cardNiss
            }, base.DefaultHttpResponseContentDeserialisation<JalbebexData>).ConfigureAwait(false);

            // Same success rule as the other actions; a fresh container with Data true is
            // returned, so the false-valued response is only used for failures.
            if (!resultResponse.HasError && resultResponse.Data != null && resultResponse.Data.Meta.IsSucceeded)
            {
                return new ResponseContainer<bool>()
                {
                    Data = true
                };
            }
            else
            {
                if (resultResponse.Data == null)
                    response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(resultResponse.Data))));

                if (resultResponse.Errors.Any())
                    response.Errors.AddRange(resultResponse.Errors);
            }

            return response;
        }

        /// <summary>
        /// Unlike BlockCard, the product part of the card segment comes from the caller's
        /// productRef, and all four arguments must be non-blank.
        /// </summary>
        internal async Task<ResponseContainer<bool>> ActivateCard(string user, string productRef, string csn, string activationCode)
        {
            ResponseContainer<bool> response = new ResponseContainer<bool>()
            {
                Data = false
            };

            if (String.IsNullOrWhiteSpace(user))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(user))));

            if (String.IsNullOrWhiteSpace(productRef))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(productRef))));

            if (String.IsNullOrWhiteSpace(csn))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(csn))));

            if (String.IsNullOrWhiteSpace(activationCode))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(activationCode))));

            if (response.HasError)
                return response;

            HttpClient httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            // For example, productRef P and csn 123 give .../cards/P-123/actions/activate.
            String urlServicePath = $"v2/beneficiaries/{user}/cards/{productRef}-{csn}/actions/activate";

            // The activation code is the only field in the body.
            ResponseContainer<JalbebexData> resultResponse = await Post<JalbebexData>(httpClient, urlServicePath, new ActivateMobileArguments
            {
                ActivationCode = activationCode
            }, base.DefaultHttpResponseContentDeserialisation<JalbebexData>).ConfigureAwait(false);

            // Any failure leaves Data false. An envelope missing or a transport error adds an
            // entry to Errors, but a Meta failure alone adds none.
            if (!resultResponse.HasError && resultResponse.Data != null && resultResponse.Data.Meta.IsSucceeded)
            {
                return new ResponseContainer<bool>()
                {
                    Data = true
                };
            }
            else
            {
                if (resultResponse.Data == null)
                    response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(resultResponse.Data))));

                if (resultResponse.Errors.Any())
                    response.Errors.AddRange(resultResponse.Errors);
            }

            return response;
        }

        /// <summary>
        /// Mirrors ActivateCard, posting the suspend code to the suspend action instead.
        /// </summary>
        internal async Task<ResponseContainer<bool>> SuspendCard(string user, string productRef, string csn, string suspendCode)
        {
            ResponseContainer<bool> response = new ResponseContainer<bool>()
            {
                Data = false
            };

            if (String.IsNullOrWhiteSpace(user))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(user))));

            if (String.IsNullOrWhiteSpace(productRef))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(productRef))));

            if (String.IsNullOrWhiteSpace(csn))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(csn))));

            if (String.IsNullOrWhiteSpace(suspendCode))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(suspendCode))));

            if (response.HasError)
                return response;

            HttpClient httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            // Same path scheme as ActivateCard, with the caller's productRef and csn joined by a
            // hyphen.
            String urlServicePath = $"v2/beneficiaries/{user}/cards/{productRef}-{csn}/actions/suspend";

            ResponseContainer<JalbebexData> resultResponse = await Post<JalbebexData>(httpClient, urlServicePath, new SuspendArguments()
            {
                SuspendCode = suspendCode
            }, base.DefaultHttpResponseContentDeserialisation<JalbebexData>).ConfigureAwait(false);

            // True only when transport, envelope and Meta all report success.
            if (!resultResponse.HasError && resultResponse.Data != null && resultResponse.Data.Meta.IsSucceeded)
            {
                return new ResponseContainer<bool>()
                {
                    Data = true
                };
            }
            else
            {
                if (resultResponse.Data == null)
                    response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(resultResponse.Data))));

                if (resultResponse.Errors.Any())
                    response.Errors.AddRange(resultResponse.Errors);
            }

            return response;
        }
        /// <summary>
        /// Targets one operation of the card, identified by originalEcreditRef, which becomes its
        /// own path segment before actions/renew.
        /// </summary>
        internal async Task<ResponseContainer<bool>> RenewCardTransaction(string user, string productRef, string csn, string originalEcreditRef)
        {
            ResponseContainer<bool> response = new ResponseContainer<bool>()
            {
                Data = false
            };

            if (String.IsNullOrWhiteSpace(user))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(user))));

            if (String.IsNullOrWhiteSpace(productRef))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(productRef))));

            if (String.IsNullOrWhiteSpace(csn))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(csn))));

            // All four values form the path, so each must be non-blank before any request is made.
            if (String.IsNullOrWhiteSpace(originalEcreditRef))
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(originalEcreditRef))));

            if (response.HasError)
                return response;

            HttpClient httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();

            String urlServicePath = $"v2/beneficiaries/{user}/cards/{productRef}-{csn}/operations/{originalEcreditRef}/actions/renew";

            // Uses the Post overload without a body argument, since the path alone identifies what
            // to renew.
            ResponseContainer<JalbebexData> resultResponse = await Post<JalbebexData>(httpClient, urlServicePath, base.DefaultHttpResponseContentDeserialisation<JalbebexData>).ConfigureAwait(false);

            // Same envelope check as the other actions; any failure returns the false-valued
            // response with the collected errors.
            if (!resultResponse.HasError && resultResponse.Data != null && resultResponse.Data.Meta.IsSucceeded)
            {
                return new ResponseContainer<bool>()
                {
                    Data = true
                };
            }
            else
            {
                if (resultResponse.Data == null)
                    response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(resultResponse.Data))));

                if (resultResponse.Errors.Any())
                    response.Errors.AddRange(resultResponse.Errors);
            }
            return response;
        }

        /// <summary>
        /// Supplies this service's HttpClient from HttpClientFactory's beneficiary client.
        /// </summary>
        protected override Task<HttpClient> GetHttpClientFromFactoryAsync()
        {
            return HttpClientFactory.JalbebexBeneficiaryHttpClient();
        }
    }
}
