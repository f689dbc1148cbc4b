/*
 * Carries the app's configuration values as read from JSON: base addresses, client ids and secrets
 * for several services, feed and page links, deep-link schemes, cache lifetimes and regional
 * defaults. Every property is a string with a private setter. Json.NET can fill those setters only
 * because each property carries [JsonProperty], which opts non-public setters in, so outside code
 * can read the values but not change them. Properties with a bare attribute match a JSON key by
 * their own name, while the rest name their key explicitly.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.AppConfiguration
{
    public class InAppConfiguration
    {
        /// <summary>
        /// When reading, Json.NET matches unnamed keys to property names case-insensitively, so
        /// both baseAddress and BaseAddress fill this property.
        /// </summary>
        [JsonProperty]
        public string BaseAddress { get; private set; }
        [JsonProperty]
        public string ContainerBaseAddress { get; private set; }
        [JsonProperty]
        public string ContainerClientId { get; private set; }
        [JsonProperty]
        public string ContainerAppSecret { get; private set; }
        [JsonProperty]
        public string JalbebexClientId { get; private set; }
        [JsonProperty]
        public string JalbebexAppSecret { get; private set; }
        [JsonProperty]
        public string AppCenterKey { get; private set; }
        [JsonProperty]
        public string LoginUriBase { get; private set; }
        [JsonProperty]
        public string LoginClientId { get; private set; }
        [JsonProperty]
        public string LoginAppSecret { get; private set; }
        [JsonProperty]
        public string LoginScope { get; private set; }
        [JsonProperty]
        public string LoginTenant { get; private set; }
        [JsonProperty]
        public string HelpUri { get; private set; }
        [JsonProperty]
        public string GeneralConditionsUri { get; private set; }
        [JsonProperty]
        public string FirstPageRss { get; private set; }
        [JsonProperty]
        public string TreRss { get; private set; }
        [JsonProperty]
        public string EceRss { get; private set; }
        [JsonProperty]
        public string TceRss { get; private set; }
        [JsonProperty]
        public string SceRss { get; private set; }
        [JsonProperty]
        public string CveRss { get; private set; }
        [JsonProperty]
        public string Webshop { get; private set; }
        [JsonProperty]
        public string Legal { get; private set; }
        /// <summary>
        /// Gdpr_fr and Gdpr_nl keep their underscores, so their JSON keys must be gdpr_fr and
        /// gdpr_nl, in any letter case.
        /// </summary>
        [JsonProperty]
        public string Gdpr_fr { get; private set; }
        [JsonProperty]
        public string Gdpr_nl { get; private set; }
        [JsonProperty]
        public string GetConfiguration { get; private set; }
        [JsonProperty]
        public string BuildId { get; private set; }
        /// <summary>
        /// The next three properties read keys with different names. Renaming one of these
        /// properties leaves its JSON key unchanged, but changing the attribute string breaks the
        /// mapping.
        /// </summary>
        [JsonProperty("helpBackOfficePasswordApi")]
        public string HelpApiKey { get; private set; }
        [JsonProperty("helpBackOfficeUsernameApi")]
        public string HelpIdentifier { get; private set; }
        [JsonProperty("helpBackOfficeUrlApi")]
        public string HelpEndpoint { get; private set; }
        [JsonProperty]
        public string ReferenceFitness { get; private set; }
        /// <summary>
        /// Cache durations arrive as strings, so whoever uses them must parse them into a number of
        /// minutes. A missing key leaves the property null, and a non-numeric value is not rejected
        /// here.
        /// </summary>
        [JsonProperty("balanceCacheDurationMins")]
        public string BalanceCacheDurationMins { get; private set; }
        [JsonProperty("transactionsCacheDurationMins")]
        public string TransactionsCacheDurationMins { get; private set; }
        [JsonProperty("cardsCacheDurationMins")]
        public string CardsCacheDurationMins { get; private set; }
        [JsonProperty("outletsCacheDurationMins")]
        public string OutletsCacheDurationMins { get; private set; }
        [JsonProperty("onlineShopsCacheDurationMins")]
        public string OnlineShopsCacheDurationMins { get; private set; }
        [JsonProperty("remoteConfigCacheDurationMins")]
        public string RemoteConfigCacheDurationMins { get; private set; }
        [JsonProperty("blogsCacheDurationMins")]
        public string BlogsCacheDurationMins { get; private set; }
        [JsonProperty("EshopUrl")]
        public string EshopUrl { get; private set; }
        [JsonProperty("EcoShopUrl")]
        public string EcoShopUrl { get; private set; }
        [JsonProperty("ednConnectTargetEkivita")]
        public string EdnConnectTargetEkivita { get; private set; }
        [JsonProperty("LinkScheme")]
        public string LinkScheme { get; private set; }
        [JsonProperty("DeepLinkForgotPassword")]
        public string DeepLinkForgotPassword { get; private set; }
        [JsonProperty("DeepLinkForgotUsername")]
        public string DeepLinkForgotUsername { get; private set; }
        [JsonProperty("DeepLinkModifyPassword")]
        public string DeepLinkModifyPassword { get; private set; }
        [JsonProperty("DeepLinkCreationConfirmation")]
        public string DeepLinkCreationConfirmation { get; private set; }
        [JsonProperty("OAuthCallbackScheme")]
        public string OAuthCallbackScheme { get; private set; }
        [JsonProperty("EdcAuthScheme")]
        public string EdcAuthScheme { get; private set; }
        [JsonProperty("DeepLinkScheme")]
        public string DeepLinkScheme { get; private set; }
        /// <summary>
        /// AuthorizedLanguages, ProductClass and DefaultLatLng are single strings. Any list or
        /// coordinate pair inside them must be split by the reader, as no parsing happens in this
        /// class.
        /// </summary>
        [JsonProperty("AuthorizedLanguages")]
        public string AuthorizedLanguages { get; private set; }
        [JsonProperty("ProductClass")]
        public string ProductClass { get; private set; }
        [JsonProperty("DefaultLatLng")]
        public string DefaultLatLng { get; private set; }
        [JsonProperty("CountryCode")]
        public string CountryCode { get; private set; }
        /// <summary>
        /// The user service settings follow the same pattern as the container and login groups
        /// above: an address, a client id and a secret.
        /// </summary>
        [JsonProperty("userBaseAddress")]
        public string UserBaseAddress { get; private set; }
        [JsonProperty("userClientId")]
        public string UserClientId { get; private set; }
        [JsonProperty("userAppSecret")]
        public string UserAppSecret { get; private set; }
    }
}
