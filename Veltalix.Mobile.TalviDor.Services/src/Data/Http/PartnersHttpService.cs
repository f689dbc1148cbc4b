using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Models.Enums.Outlet;
using Veltalix.Mobile.TalviDor.Services.Data.Http.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Data.Http
{
    /// <summary>
    /// Deletes user accounts and searches outlets by product, category, name and location.
    /// </summary>
    public class PartnersHttpService : AuthenticatedHttpServiceBase
    {
        private const string partnerUrl = "v1/outlets";

        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="authenticationService">The authentication service.</param>
        /// <param name="logService">The log service.</param>
        /// <param name="analyticsService">The analytics service.</param>
        public PartnersHttpService(
           Interfaces.User.IAuthenticationService authenticationService,
           ILogService logService,
           IAnalyticsService analyticsService)
           : base(authenticationService, logService, analyticsService)
        {
        }


        /// <summary>
        /// Archives a user
        /// <para>Swagger API: DELETE /v1/users/{id}/</para>
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseContainer<bool?>> DeleteUserAsync(string userName, RemoveAccountDto removeAccountDto)
        {
            // Data is a nullable bool left null on failure, so callers see null rather than false
            // when the deletion did not succeed.
            var response = new ResponseContainer<bool?>();
            var url = $"v1/users/{userName}";
            var httpClient = await GetHttpClientAsync();
            httpClient.DefaultRequestHeaders.Authorization = await GetAuthorizationToken();
            var deleteResponse = await Delete<TypedJalbebexData<bool?>>(httpClient, url, removeAccountDto, DefaultHttpResponseContentDeserialisation<TypedJalbebexData<bool?>>)
                .ConfigureAwait(false);

            if (!deleteResponse.HasError)
            {
                if (deleteResponse.Data?.Meta != null && deleteResponse.Data.Meta.IsSucceeded)
                {
                    return new ResponseContainer<bool?>
                    {
                        Data = true
                    };
                }
            }

            if (deleteResponse.Data == null)
            {
                response.Errors.Add(AppError.FromException(new ArgumentNullException(nameof(deleteResponse.Data))));
            }

            if (deleteResponse.Errors.Any())
            {
                response.Errors.AddRange(deleteResponse.Errors);
            }

            return response;

        }

        /// <summary>
        /// Returns a list of Partners.
        /// <para>Swagger API: GET /v1/outlets/</para>
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="supportedProducts"></param>
        /// <param name="categories"></param>
        /// <param name="location"></param>
        /// <param name="search">
        /// Returns Outlets which name or address contains that string
        /// </param>
        /// <param name="merchantName">
        /// Returns Outlets which merchant name contains that string.
        /// </param>
        /// <param name="level">
        /// Returns Outlets according to result_level option:
        /// Country - Returns outlets from specified countries in country filter.
        /// Location - Returns nearby outlets to specified location with radius filter which
        /// indicates distance in kilometers(Currently, 5 km is used for radius filter as a
        /// default value). Location filter is required if result_level option is defined as 
        /// "Location".
        /// Country_Location - Returns outlets for given country and location.This is the default
        /// behavior when the parameter result_level is not provided.
        /// </param>
        /// <param name="radius">Returns outlets in the given radius.</param>
        /// <returns></returns>
        public async Task<ResponseContainer<List<OutletBE>>> GetPartners(
            int pageIndex = 0,
            int pageSize = 0,
            ICollection<string> supportedProducts = null,
            ICollection<string> categories = null,
            Location location = null,
            string search = null,
            string merchantName = null,
            string level = null,
            double radius= 5)
        {
            var parameters = new StringBuilder();

            // result_level is always sent. With no level given it is the lower-cased enum name,
            // "location". page_index is sent even when it is zero.
            parameters.Append($"result_level={(level.IsNullOrWhiteSpace() ? OutletLevel.Location.ToString("G").ToLowerInvariant() : level)}&page_index={pageIndex}");

            // A zero or negative page size omits the parameter and leaves the page size to the
            // server.
            if (pageSize > 0)
            {
                parameters.Append($"&page_size={pageSize}");
            }

            // Each non-blank entry becomes its own repeated parameter, e.g. "a" and "b" give
            // "&supported_products=a&supported_products=b". Duplicates are sent twice and blank
            // entries are skipped.
            if (supportedProducts != null && supportedProducts.Any())
            {
                for (byte index = 0; index < supportedProducts.Count; index++)
                {
                    var filter = supportedProducts.ElementAt(index);

                    if (!string.IsNullOrWhiteSpace(filter))
                    {
                        parameters.Append("&supported_products=" + filter);
                    }
                }
            }

            if (categories != null && categories.Any())
            {
                for (byte index = 0; index < categories.Count; index++)
                {
                    var filter = categories.ElementAt(index);

                    if (!string.IsNullOrWhiteSpace(filter))
                    {
                        parameters.Append("&categories=" + filter);
                    }
                }
            }

            if (!search.IsNullOrWhiteSpace())
            {
                // WebUtility.UrlEncode keeps spaces and reserved characters from breaking the
                // query; a space becomes "+".
                parameters.Append("&search=" + WebUtility.UrlEncode(search));
            }

            if (!merchantName.IsNullOrWhiteSpace())
            {
                parameters.Append("&merchant_name=" + WebUtility.UrlEncode(merchantName));
            }

            if (location != null)
            {
                // Coordinates are rounded to three decimals with a dot separator whatever the
                // device culture, e.g. 50.84659 becomes "50.847".
                parameters.Append("&location=" + location.Latitude.ToString("N3", CultureInfo.InvariantCulture) + "," + location.Longitude.ToString("N3", CultureInfo.InvariantCulture));
            }

            // A radius of zero or less omits the parameter, so the default of 5 is sent unless the
            // caller passes zero or less.
            if (radius > 0)
            {
                // Invariant formatting keeps a dot in fractional radii, e.g. 2.5 stays "2.5" on
                // cultures that use a decimal comma.
                parameters.Append(FormattableString.Invariant($"&radius={radius}"));
            }

            string query = parameters.ToString();
            var url = $"v1/outlets?{query}";
            var httpClient = await GetHttpClientAsync();

            var response = await Get<List<OutletBE>>(httpClient, url);
            return response;
        }

        /// <summary>
        /// Gets the <see cref="HttpClient"/> used by the current endpoint.
        /// Overrides the <see cref="AuthenticatedHttpServiceBase.GetHttpClientFromFactoryAsync"/> to implement correct http client.
        /// </summary>
        /// <returns>Returns the asynchronous operation.</returns>
        protected override Task<HttpClient> GetHttpClientFromFactoryAsync() =>
            HttpClientFactory.JalbebexContainerHttpClient();
    }
}
