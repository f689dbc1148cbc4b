/*
 * Wraps the Android HTTP handler so each request passes through an optional shared hook before the
 * first send and after the final response. A 401 triggers one authorization renewal and an
 * immediate resend within the same attempt. With retry on, failures other than 400, 401 and 403
 * are sent again, up to three attempts.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Android.Net;

namespace Veltalix.Mobile.ApiClient.Android
{
    public class AndroidMessageHandler : AndroidClientHandler
    {
        private readonly bool _useRetry;
        protected readonly ISharedClientHandler _clientHandler;

        public AndroidMessageHandler(ISharedClientHandler clientHandler, bool useRetry)
        {
            _clientHandler = clientHandler;
            _useRetry = useRetry;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The loop runs at least once, so response is set before AfterRequestAsync sees it.
            HttpResponseMessage response = null;
            if (_clientHandler != null)
            {
                await _clientHandler.PrepareRequestAsync(request).ConfigureAwait(false);
            }
            // The resend after renewal does not count as an attempt, so at most six sends happen.
            for (int i = 0; i < 3; i++)
            {
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                if (response.StatusCode == HttpStatusCode.Unauthorized && _clientHandler != null)
                {
                    await _clientHandler.RenewAuthorizationAsync().ConfigureAwait(false);
                    response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
                // Stops on success, when retry is off, or on 400, 401 or 403; any other failure,
                // such as a 503 with retry on, is sent again until the third attempt.
                if (response.IsSuccessStatusCode ||
                    !_useRetry ||
                   (response.StatusCode == HttpStatusCode.Unauthorized ||
                    response.StatusCode == HttpStatusCode.Forbidden ||
                    response.StatusCode == HttpStatusCode.BadRequest)
                    )
                {
                    break;
                }
            }
            // Receives the last response, even a failed one after all attempts.
            if (_clientHandler != null)
            {
                await _clientHandler.AfterRequestAsync(response).ConfigureAwait(false);
            }
            return response;
        }
    }
}
