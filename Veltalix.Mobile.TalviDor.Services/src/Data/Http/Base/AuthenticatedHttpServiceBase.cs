/*
 * Adds bearer-token helpers and an envelope-unwrapping response step to the base HTTP service.
 * Derived services get an Authorization header from the authentication service, check whether the
 * token is still valid, or ask for a renewed one. The overridden deserialisation step reads the
 * body as text, reports it to analytics, parses it as TypedJalbebexData<T>, and fills either Data
 * or Errors on the shared ResponseContainer.
 */
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Newtonsoft.Json;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using System.Net.Http;

namespace Veltalix.Mobile.TalviDor.Services.Data.Http.Base
{
    public abstract class AuthenticatedHttpServiceBase : HttpServiceBase
    {
        private IAuthenticationService _authenticationService;
        /// <summary>
        /// The same analytics instance also goes to the base constructor; this copy is what the
        /// override below reports through.
        /// </summary>
        private IAnalyticsService _analyticsService;

        public AuthenticatedHttpServiceBase(IAuthenticationService authenticationService,
                                            ILogService logService,
                                            IAnalyticsService analyticsService)
            : base(logService, analyticsService)
        {
            _authenticationService = authenticationService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Each call asks the authentication service for the current token and wraps it as a
        /// "Bearer &lt;token&gt;" header, with no check on the token itself.
        /// </summary>
        protected async Task<AuthenticationHeaderValue> GetAuthorizationToken()
        {
            var token = await _authenticationService.GetToken();
            return new AuthenticationHeaderValue("Bearer", token);
        }

        protected async Task<bool> CheckTokenValidity()
        {
            var result = await _authenticationService.CheckTokenValidity();
            return result;
        }

        /// <summary>
        /// Same header shape as GetAuthorizationToken, but the token comes from RenewToken instead
        /// of GetToken.
        /// </summary>
        protected async Task<AuthenticationHeaderValue> GetRenewedAuthorizationToken()
        {
            var token = await _authenticationService.RenewToken();
            return new AuthenticationHeaderValue("Bearer", token);
        }

        protected override async Task HttpResponseContentDeserialisation<T>(HttpResponseMessage httpResponse, ResponseContainer<T> responseContainer)
        {
            var strBody = await httpResponse.Content.ReadAsStringAsync();

            // The request goes to analytics along with correlation and request ids so one reply
            // can be traced server-side.
            _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][CONTENT] \n " +
                $"{httpResponse.RequestMessage.RequestUri} \n " +
                $"Correlation Id: " + httpResponse.GetCorrelationId() + 
                $" \nXRequest Id: " + httpResponse.GetXRequestId());

            // The body is read as the envelope; if it is empty or JSON null, data is null and
            // an error is recorded.
            var data = JsonConvert.DeserializeObject<TypedJalbebexData<T>>(strBody);

            // The null-conditional yields a bool?, so comparing with true makes null data count as
            // failure rather than failing to compile.
            if (data?.Meta.IsSucceeded == true)
            {
                responseContainer.Data = data.Data;
            }
            else
            {
                _analyticsService.TrackEvent($"[HTTP][GET][ERROR]Content wrapper status is not succeded - {data?.Meta.Status} \n" +
                                              $"{httpResponse.RequestMessage.RequestUri}\n " +
                                              $"Correlation Id: " + httpResponse.GetCorrelationId() + 
                                              $" \nXRequest Id: " + httpResponse.GetXRequestId());

                // The error is appended, so earlier entries in Errors are kept, and Data is left
                // as it was on failure.
                responseContainer.Errors.Add(new AppError()
                {
                    Name = $"[HTTP][GET][ERROR]Content wrapper status is not succeded",
                    Detail = $"{httpResponse.RequestMessage.RequestUri}"
                });
            }
        }
    }
}
