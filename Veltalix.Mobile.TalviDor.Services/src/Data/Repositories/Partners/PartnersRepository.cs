/*
 * Returns partner outlets cache first. GetPartners turns its filters into a key string, asks
 * CacheRepository for a stored list under that key, and returns it on a hit. On a miss it calls
 * the HTTP service through GetPartnersFromHttp, which saves the fetched list under the document id
 * that the cache lookup handed back. GetHomePartners and GetUniversePartners are shortcuts that
 * fix some of the filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.Framework.Extensions;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Data.Repositories.Partners
{
    public class PartnersRepository
    {
        #region Fields

        private readonly PartnersHttpService partnersHttpService;
        private readonly CacheRepository cacheRepository;

        #endregion

        #region Constructor

        public PartnersRepository(PartnersHttpService partnersHttpService, CacheRepository cacheRepository)
        {
            this.partnersHttpService = partnersHttpService;
            this.cacheRepository = cacheRepository;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the first page of 15 outlets, with no category, level, search or merchant filter.
        /// </summary>
        public Task<ResponseContainer<ICollection<OutletBE>>> GetHomePartners(ICollection<string> supportedProducts = null, Location location = null)
        {
            return GetPartners(supportedProducts, location, 0, 15);
        }

        /// <summary>
        /// The product code becomes the only supported-product filter, and the default paging of
        /// page 0 with size 15 applies.
        /// </summary>
        public async Task<ResponseContainer<ICollection<OutletBE>>> GetUniversePartners(WalletProductCode productCode, Location location = null)
        {
            return await GetPartners(new List<string> { productCode.ToString() } , location);
        }

        /// <summary>
        /// Search a partner by multiple filters
        /// </summary>
        public async Task<ResponseContainer<ICollection<OutletBE>>> GetPartners(ICollection<string> supportedProducts = null, Location location = null, int pageIndex = 0, int pageSize = 15, ICollection<string> categories = null, string level = null, string search = null, string merchantName = null, double radius = 5.0f)
        {
            var result = new ResponseContainer<ICollection<OutletBE>>();

            // The key builder has no level parameter, so level is appended here. For products
            // {"A"} and all other arguments left at their defaults, the key is
            // "Outlets:supportedProducts=A,pageIndex=0,pageSize=15,radius=5".
            string collectionItemId = BuildDbDocumentIdStringPartBasedOnUrl(supportedProducts, location, pageIndex, pageSize, categories, search, merchantName, radius) + (level.IsNullOrWhiteSpace() ? string.Empty : ",level=" + WebUtility.UrlEncode(level));

            // cacheDocumentId is also read on a miss, because the fetch below saves under that id,
            // so later lookups with the same filters find the saved list.
            if (cacheRepository.TryGetObjectFromCache<List<OutletBE>>(collectionItemId, out var cachedOutlets, out var cacheDocumentId, nameof(GetPartners)))
            {
                result.Data = cachedOutlets;
                return result;
            }

            // On an HTTP error Data is an empty list, and the container itself carries no error.
            result.Data = await GetPartnersFromHttp(cacheDocumentId, supportedProducts, location, pageIndex, pageSize, categories, level, search, merchantName, radius);
            return result;
        }

        #endregion

        #region Private Methods

        private async Task<List<OutletBE>> GetPartnersFromHttp(string collectionItemId,ICollection<string> supportedProducts, Location location, int pageIndex, int pageSize, ICollection<string> categories, string level, string search, string merchantName, double radius)
        {
            var outlets = await partnersHttpService.GetPartners(pageIndex, pageSize, supportedProducts, categories, location, search, merchantName, level, radius);
            if (outlets.HasError)
            {
                // An empty list is returned without being cached, so the next call with the same
                // filters tries the server again.
                return Enumerable.Empty<OutletBE>().ToList();
            }

            // The cache lifetime is the configured number of minutes, converted to an int before
            // the expiry time is built.
            var expirationTime = Convert.ToInt32(Instances.InAppConfig.OutletsCacheDurationMins).CreateExpirationDateTime();
            cacheRepository.SaveObject(outlets.Data, collectionItemId, expirationTime);

            return outlets.Data;
        }

        /// <summary>
        /// Builds the filter part of the cache key. Each filter present is written as name=value
        /// followed by a comma, so different filter sets give different strings.
        /// </summary>
        string BuildDbDocumentIdStringPartBasedOnUrl(ICollection<string> supportedProducts = null, Location location = null, int pageIndex = 0, int pageSize = 0, ICollection<string> categories = null, string search = null, string merchantName = null, double radius = 5.0f)
        {
            var stringBuilder = new StringBuilder("Outlets:");

            if (supportedProducts != null && supportedProducts.Any())
            {
                stringBuilder.Append("supportedProducts=");
                // Blank product codes are skipped, and each code kept is followed by a comma.
                for (byte y = 0; y < supportedProducts.Count; y++)
                {
                    var current = supportedProducts.ElementAt(y);
                    if (string.IsNullOrWhiteSpace(current) == false)
                    {
                        stringBuilder.Append(current + ",");
                    }
                }
            }

            if (location != null)
            {
                // Coordinates are rounded to three decimals in the invariant culture, so nearby
                // positions share a key. For example, latitude 51.50741 becomes "51.507".
                stringBuilder.Append($"location={location.Latitude.ToString("N3", System.Globalization.CultureInfo.InvariantCulture)},{location.Longitude.ToString("N3", System.Globalization.CultureInfo.InvariantCulture)},");
            }

            stringBuilder.Append($"pageIndex={pageIndex},pageSize={pageSize},");

            if (categories != null && categories.Any())
            {
                // Each non-blank category is written with its own "categories=" prefix.
                for (byte y = 0; y < categories.Count; y++)
                {
                    var current = categories.ElementAt(y);
                    if (string.IsNullOrWhiteSpace(current) == false)
                    {
                        stringBuilder.Append("categories=" + current + ",");
                    }
                }
            }

            if (search.IsNullOrWhiteSpace() == false)
            {
                // URL-encoding turns any comma in the text into %2C, so user text can't create a
                // separator that looks like one between fields.
                stringBuilder.Append("search=" + WebUtility.UrlEncode(search) + ",");
            }
            
            if (merchantName.IsNullOrWhiteSpace() == false)
            {
                stringBuilder.Append("merchantName=" + WebUtility.UrlEncode(merchantName) + ",");
            }
            // Radius always comes last and has no trailing comma.
            stringBuilder.Append($"radius={radius}");

            return  stringBuilder.ToString();
        }

        #endregion
    }
}
