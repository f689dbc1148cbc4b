/*
 * Builds new HttpClient instances that send JSON Accept headers, most of them pointed at one
 * backend endpoint with its credentials. Each public async method first makes sure
 * Instances.InAppConfig is loaded, then hands that endpoint's base address, client id and secret
 * to the private builder. Every call returns a freshly created client. The configuration endpoint
 * asks for "be-fr" while the other endpoints ask for "fr-FR". DefaultHttpClient runs synchronously
 * and adds no credentials or language.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Data.Http
{
    public static class HttpClientFactory
    {
        public static async Task<HttpClient> LoginHttpClient()
        {
            // Config is fetched only when none is cached, so an existing config is reused without
            // refresh; if loading leaves it null, the property reads below throw.
            if (Instances.InAppConfig == null)
            {
                await Instances.InitOrRefreshInAppConfig();
            }

            return await JalbebexBaseHttpClient(
                Instances.InAppConfig.LoginUriBase,
                Instances.InAppConfig.LoginClientId,
                Instances.InAppConfig.LoginAppSecret,
                "fr-FR");
        }

        public static async Task<HttpClient> JalbebexContainerHttpClient()
        {
            if (Instances.InAppConfig == null)
            {
                await Instances.InitOrRefreshInAppConfig();
            }

            return await JalbebexBaseHttpClient(
                Instances.InAppConfig.ContainerBaseAddress,
                Instances.InAppConfig.ContainerClientId,
                Instances.InAppConfig.ContainerAppSecret,
                "fr-FR");
        }

        public static async Task<HttpClient> JalbebexUserHttpClient()
        {
            if (Instances.InAppConfig == null)
            {
                await Instances.InitOrRefreshInAppConfig();
            }

            return await JalbebexBaseHttpClient(
                Instances.InAppConfig.UserBaseAddress,
                Instances.InAppConfig.UserClientId,
                Instances.InAppConfig.UserAppSecret,
                "fr-FR");
        }

        public static async Task<HttpClient> JalbebexBeneficiaryHttpClient()
        {
            if (Instances.InAppConfig == null)
            {
                await Instances.InitOrRefreshInAppConfig();
            }

            return await JalbebexBaseHttpClient(
                Instances.InAppConfig.BaseAddress,
                Instances.InAppConfig.JalbebexClientId,
                Instances.InAppConfig.JalbebexAppSecret,
                "fr-FR");
        }

        public static async Task<HttpClient> JalbebexBeneficiaryGetConfigHttpClient()
        {
            if (Instances.InAppConfig == null)
            {
                await Instances.InitOrRefreshInAppConfig();
            }

            // Pairs the GetConfiguration address with the beneficiary credentials and uses the
            // "be-fr" language.
            return await JalbebexBaseHttpClient(
                Instances.InAppConfig.GetConfiguration,
                Instances.InAppConfig.JalbebexClientId,
                Instances.InAppConfig.JalbebexAppSecret,
                "be-fr");
        }

        /// <summary>
        /// An empty or null base address leaves BaseAddress unset, so callers must send absolute
        /// URIs; a relative string makes new Uri throw.
        /// </summary>
        public static HttpClient DefaultHttpClient(string baseAddress)
        {
            var httpClient = new HttpClient();

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (!string.IsNullOrEmpty(baseAddress))
            {
                httpClient.BaseAddress = new Uri(baseAddress);
            }

            return httpClient;
        }

        /// <summary>
        /// Shared builder for the endpoint methods above, which all pass literal language tags.
        /// </summary>
        private static async Task<HttpClient> JalbebexBaseHttpClient(string baseAddress, string clientId, string clientSecret, string acceptLanguage)
        {
            var httpClient = new HttpClient();

            // A null or empty id or secret simply omits that header, so missing config values
            // yield a client without credentials rather than an error.
            if (!string.IsNullOrEmpty(clientId))
            {
                httpClient.DefaultRequestHeaders.Add("X-Client-Id", clientId);
            }

            if (!string.IsNullOrEmpty(clientSecret))
            {
                httpClient.DefaultRequestHeaders.Add("X-Client-Secret", clientSecret);
            }

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The tag is sent on every request from this client.
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(acceptLanguage));

            if (!string.IsNullOrEmpty(baseAddress))
            {
                httpClient.BaseAddress = new Uri(baseAddress);
            }

            return httpClient;
        }
    }
}
