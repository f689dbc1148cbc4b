/*
 * Supplies reference data to the app: remote configuration flags, the online partner shop list,
 * shop URLs and product-specific blog posts. The remote config, partner and blog lookups follow
 * one pattern. Each asks CacheRepository for an entry first. On a miss it fetches over HTTP
 * through ReferentialHttpService, saves the result with an expiry built from a minute count in
 * Instances.InAppConfig, and returns it in a ResponseContainer. The document id produced by the
 * failed cache lookup is the id the fresh data is saved under. Shop URLs are built from configured
 * templates by substituting the stored language and, for the e-shop, an auto-connect token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Data.Repositories
{
    public class ReferentialRepository
    {
        /// <summary>
        /// Fixed keys, so the remote config and the partner list each have one cache entry
        /// whichever user is signed in; blog posts are keyed by their feed URI instead.
        /// </summary>
        private const string remoteConfigCacheKey = "remoteConfigKey";
        private const string onlinePartnersCacheKey = "onlinePartnersConfigKey";

        private readonly IWalletManager walletManager;
        private readonly IAuthenticationService authenticationService;
        private readonly ReferentialHttpService _referentialHttpService;
        private readonly CacheRepository cacheRepository;

        public ReferentialRepository(
            IWalletManager walletManager,
            IAuthenticationService authenticationService,
            ReferentialHttpService referentialHttpService,
            CacheRepository cacheRepository)
        {
            this.walletManager = walletManager;
            this.authenticationService = authenticationService;
            _referentialHttpService = referentialHttpService;
            this.cacheRepository = cacheRepository;
        }

        /// <summary>
        /// Returns the cached remote config on a hit, with no network call. On a miss the out
        /// document id from the lookup is handed to the HTTP path so the freshly built config is
        /// saved under that id. Errors can only come from the HTTP path.
        /// </summary>
        public async Task<ResponseContainer<RemoteConfig>> GetRemoteConfig()
        {
            var cachedResponse = new ResponseContainer<RemoteConfig>();

            if (cacheRepository.TryGetObjectFromCache(RemoteConfigCacheKey, out RemoteConfig remoteConfig, out string cachedObjectDocumentId, "GetRemoteConfig"))
            {
                cachedResponse.Data = remoteConfig;

                return cachedResponse;
            }

            cachedResponse = await GetRemoteConfigFromHttp(cachedObjectDocumentId);

            return cachedResponse;
        }

        /// <summary>
        /// Same cache-then-HTTP flow as GetRemoteConfig, applied to the list of partner webshops.
        /// </summary>
        public async Task<ResponseContainer<List<Webshop>>> GetOnlinePartners()
        {
            var cachedResponse = new ResponseContainer<List<Webshop>>();

            if (cacheRepository.TryGetObjectFromCache(OnlinePartnersCacheKey, out List<Webshop> onlinePartnersConfig, out string cachedObjectDocumentId, "GetOnlinePartners"))
            {
                cachedResponse.Data = onlinePartnersConfig;

                return cachedResponse;
            }

            cachedResponse = await GetWebshopsFromHttp(cachedObjectDocumentId);

            return cachedResponse;
        }

        /// <summary>
        /// Builds the e-shop link by replacing {token} in the configured template with a generated
        /// auto-connect token and {lang} with the first two letters of the stored language. With no
        /// template configured, the container comes back with Data unset and no errors.
        /// </summary>
        public async Task<ResponseContainer<string>> GetEshopUrl()
        {
            var response = new ResponseContainer<string>();

            var lang = string.Empty;
            var token = await authenticationService.GenerateEshopAutoConnectToken();
            string uri = Instances.InAppConfig.EshopUrl;

            // There si no eshop URI in resources, return early with url null/empty
            if (string.IsNullOrEmpty(uri))
            {
                return response;
            }

            // Falls back to "fr-BE" when no language preference is stored, so the default link
            // language is "fr"; a stored "nl-BE" gives "nl".
            var language = Preferences.Get("language", "fr-BE");

            if (!string.IsNullOrEmpty(language))
            {
                lang = language.Substring(0, 2);
            }

            // String.Replace substitutes every occurrence literally; a template lacking a
            // placeholder keeps that part unchanged.
            response.Data = uri.Replace("{token}", token).Replace("{lang}", lang);
            return response;
        }

        /// <summary>
        /// Same template handling as GetEshopUrl but only {lang} is substituted, so no
        /// authentication call is made.
        /// </summary>
        public async Task<ResponseContainer<string>> GetEcoShopUrl()
        {
            var response = new ResponseContainer<string>();


            var lang = string.Empty;
            string uri = Instances.InAppConfig.EcoShopUrl;

            // There si no eshop URI in resources, return early with url null/empty
            if (string.IsNullOrEmpty(uri))
            {
                return response;
            }

            var language = Preferences.Get("language", "fr-BE");

            if (!string.IsNullOrEmpty(language))
            {
                lang = language.Substring(0, 2);
            }

            response.Data = uri.Replace("{lang}", lang);
            return response;
        }

        /// <summary>
        /// Picks the RSS feed for the current wallet product, fills in the two-letter language,
        /// then serves the posts from cache or fetches them. Any exception in this sequence,
        /// including the invalid-language one thrown below, is caught and returned as an AppError
        /// rather than propagated.
        /// </summary>
        public async Task<ResponseContainer<List<BlogPost>>> GetBlogPosts()
        {
            var response = new ResponseContainer<List<BlogPost>>();
            var rssUri = string.Empty;
            try
            {
                // With no current product the code is 0, which reaches the default case and
                // selects the first-page feed.
                var productCode = walletManager.CurrentProduct == null ? 0 : walletManager.CurrentProduct.Code;

                // Select the right rss client according to wallet product code
                switch (productCode)
                {
                    case WalletProductCode.ECE:
                        rssUri = Instances.InAppConfig.EceRss;
                        break;

                    case WalletProductCode.SCE:
                        rssUri = Instances.InAppConfig.SceRss;
                        break;

                    case WalletProductCode.TCE:
                        rssUri = Instances.InAppConfig.TceRss;
                        break;

                    case WalletProductCode.TRE:
                        rssUri = Instances.InAppConfig.TreRss;
                        break;

                    // CVE and the three QR code products share one feed.
                    case WalletProductCode.CVE:
                    case WalletProductCode.QRCodeECE:
                        rssUri = Instances.InAppConfig.CveRss;
                        break;

                    case WalletProductCode.QRCodeSCE:
                        rssUri = Instances.InAppConfig.CveRss;
                        break;

                    case WalletProductCode.QRCodeTCE:
                        rssUri = Instances.InAppConfig.CveRss;
                        break;

                    default:
                        rssUri = Instances.InAppConfig.FirstPageRss;
                        break;
                }
                // Uses the stored language, or the device culture name when none is stored; for
                // example a culture of "de-DE" gives "de".
                var currentLang = Preferences.Get("language", CultureInfo.CurrentCulture.Name).Substring(0, 2);

                if (string.IsNullOrWhiteSpace(currentLang) || currentLang.Length != 2)
                {
                    throw new ArgumentException("Invalid Language", "lang");
                }

                rssUri = rssUri.Replace("{lang}", currentLang);

                // The cache key is the final feed URI. Each product feed in each language is
                // therefore cached separately, and switching language leads to a different lookup.
                if (cacheRepository.TryGetObjectFromCache(rssUri, out List<BlogPost> blogPosts, out string cachedObjectDocumentId, "GetBlogPosts"))
                {
                    response.Data = blogPosts;

                    return response;
                }

                response = await GetBlogPostsFromHttp(rssUri, cachedObjectDocumentId);
            }
            catch (Exception ex)
            {
                response.Errors.Add(AppError.FromException(ex));
            }

            return response;
        }

        /// <summary>
        /// Maps the server's flat key/value list onto a RemoteConfig. Keys are lowercased before
        /// matching, so "InMaintenance" and "inmaintenance" are treated alike, and unknown keys are
        /// ignored. A repeated key is applied again, so its last value wins. Boolean and integer
        /// values that fail to parse leave the property at its default; for example, "yes" for
        /// inmaintenance leaves InMaintenance unset.
        /// </summary>
        private RemoteConfig BuildRemoteConfigFromKeys(IEnumerable<GetConfigurationKey> keys)
        {
            RemoteConfig result = new RemoteConfig();

            // When keys is null, num is null and i < num evaluates to false, so the loop is
            // skipped and a default RemoteConfig is returned.
            int? num = keys?.Count();
            for (int i = 0; i < num; i++)
            {
                GetConfigurationKey element = keys.ElementAt(i);
                switch (element.Key.ToLower())
                {
                    case "isforceupdate":
                        // This flag is not sent as a boolean. The server sends a version string,
                        // and the flag becomes true only when that version is newer than the
                        // installed app.
                        result.IsForceUpdate = IsUpdateNeeded(element.Value);
                        break;

                    case "storeioslink":
                        result.StoreIosLink = element.Value;
                        break;

                    case "storegooglelink":
                        result.StoreGoogleLink = element.Value;
                        break;

                    case "isveltalixfitvisible":
                        if (bool.TryParse(element.Value, out bool isVisible))
                        {
                            result.IsVeltalixFitVisible = isVisible;
                        }

                        break;

                    case "isveltalixeshopvisible":
                        if (bool.TryParse(element.Value, out isVisible))
                        {
                            result.IsVeltalixEshopVisible = isVisible;
                        }

                        break;

                    case "isveltalixeshopvisibleonsce":
                        if (bool.TryParse(element.Value, out isVisible))
                        {
                            result.IsVeltalixEshopVisibleOnSCE = isVisible;
                        }

                        break;

                    case "isveltalixecoshopvisible":
                        if (bool.TryParse(element.Value, out isVisible))
                        {
                            result.IsVeltalixEcoShopVisible = isVisible;
                        }

                        break;

                    case "delayforrating":
                        if (int.TryParse(element.Value, out int delay))
                        {
                            result.DelayForRating = delay;
                        }

                        break;

                    case "resetiosrating":
                        result.ResetIosRatingVersion = element.Value;
                        break;

                    case "resetandroidrating":
                        result.ResetAndroidRatingVersion = element.Value;
                        break;

                    case "inmaintenance":
                        if (bool.TryParse(element.Value, out var inMaintenance))
                        {
                            result.InMaintenance = inMaintenance;
                        }

                        break;

                    case "launchdaysbeforerating":
                        if (int.TryParse(element.Value, out var launchDays))
                        {
                            result.LaunchDaysBeforeRating = launchDays;
                        }

                        break;

                    case "enableextralogging":
                        if (bool.TryParse(element.Value, out var extraLogging))
                        {
                            result.EnableExtraLogging = extraLogging;
                        }

                        break;
                }
            }

            return result;
        }

        private static string RemoteConfigCacheKey => remoteConfigCacheKey;
        private static string OnlinePartnersCacheKey => onlinePartnersCacheKey;

        /// <summary>
        /// Compares with System.Version ordering; for example "2.4.0" against an installed 2.3.1
        /// gives true, while "2.3.1" against 2.3.1 gives false.
        /// </summary>
        private bool IsUpdateNeeded(string version)
        {
            var currentVersion = AppInfo.Version;
            // An empty or malformed version string is treated as no update needed.
            if (!Version.TryParse(version, out var newVersion))
            {
                return false;
            }

            return newVersion > currentVersion;
        }

        /// <summary>
        /// Fetches the partner list and caches it for OnlineShopsCacheDurationMins minutes. An
        /// error response is returned as is and nothing is cached. A successful response with null
        /// data is also returned but not cached, so the next call goes to the server again.
        /// </summary>
        private async Task<ResponseContainer<List<Webshop>>> GetWebshopsFromHttp(string listDocumentId)
        {
            var onlinePartnersResponse = await _referentialHttpService.GetOnlinePartners();

            if (onlinePartnersResponse.HasError)
            {
                return onlinePartnersResponse;
            }

            var expirationDateTime = Convert.ToInt32(Instances.InAppConfig.OnlineShopsCacheDurationMins).CreateExpirationDateTime();

            if (onlinePartnersResponse.Data != null)
            {
                cacheRepository.SaveObject(onlinePartnersResponse.Data, listDocumentId, expirationDateTime);
            }

            return onlinePartnersResponse;
        }

        /// <summary>
        /// Fetches the raw configuration keys, converts them with BuildRemoteConfigFromKeys and
        /// caches the result for RemoteConfigCacheDurationMins minutes. The document id is also
        /// recorded on the config as CacheKey. A response with no error but null data takes the
        /// else branch, which copies whatever errors that response holds.
        /// </summary>
        private async Task<ResponseContainer<RemoteConfig>> GetRemoteConfigFromHttp(string cachedObjectDocumentId)
        {
            var configData = new ResponseContainer<RemoteConfig>();
            var remoteConfigKeysResponse = await _referentialHttpService.GetRemoteConfig();

            if (!remoteConfigKeysResponse.HasError && remoteConfigKeysResponse.Data != null)
            {
                var remoteConfig = BuildRemoteConfigFromKeys(remoteConfigKeysResponse.Data);
                var expirationDateTime = Convert.ToInt32(Instances.InAppConfig.RemoteConfigCacheDurationMins).CreateExpirationDateTime();
                remoteConfig.CacheKey = cachedObjectDocumentId;

                cacheRepository.SaveObject(remoteConfig, cachedObjectDocumentId, expirationDateTime);
                configData.Data = remoteConfig;
            }
            else
            {
                configData.Errors.AddRange(remoteConfigKeysResponse.Errors);
            }

            return configData;
        }

        /// <summary>
        /// Downloads one feed using a dedicated HttpClient whose base address is the feed URI and
        /// whose Accept header asks for JSON. The body is turned into posts by
        /// HttpBlogResponseXmlDeserialize through the callback given to Get. On success the posts
        /// are cached for BlogsCacheDurationMins minutes; on error only the errors are copied.
        /// </summary>
        private async Task<ResponseContainer<List<BlogPost>>> GetBlogPostsFromHttp(string blogsUri, string cachedObjectDocumentId)
        {
            var responseData = new ResponseContainer<List<BlogPost>>();

            var client = new System.Net.Http.HttpClient();
            try
            {
                client.DefaultRequestHeaders.Accept.Add(
                    new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                client.BaseAddress = new Uri(blogsUri);

                var blogPostsResponse = await _referentialHttpService
                    .Get<List<BlogPost>>(client, blogsUri, async (x, r) =>
                    {
                        await _referentialHttpService.HttpBlogResponseXmlDeserialize(x, r);
                    });

                if (blogPostsResponse.HasError)
                {
                    responseData.Errors.AddRange(blogPostsResponse.Errors);
                    return responseData;
                }

                var expirationDateTime = Convert.ToInt32(Instances.InAppConfig.BlogsCacheDurationMins).CreateExpirationDateTime();

                cacheRepository.SaveObject(blogPostsResponse.Data, cachedObjectDocumentId, expirationDateTime);
                responseData.Data = blogPostsResponse.Data;

                return responseData;
            }
            finally
            {
                // Runs on every exit path, including the early error return and exceptions;
                // exceptions then reach the catch in GetBlogPosts.
                client.Dispose();
            }
        }
    }
}
