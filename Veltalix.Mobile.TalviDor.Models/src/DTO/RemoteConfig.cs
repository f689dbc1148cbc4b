using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    /// <summary>
    /// Settings fetched remotely; the defaults below apply whenever the payload leaves a value out.
    /// </summary>
    public class RemoteConfig
    {
        #region Properties
        // This key is updated everytime the remote config is updated
        public string CacheKey { get; set; }

        // Is an update of the app forced ?
        public bool IsForceUpdate { get; set; }

        // Link for IOS store
        public string StoreIosLink { get; set; }

        // Link for Android store
        public string StoreGoogleLink { get; set; }

        // Is the Fit section visible ?
        public bool IsVeltalixFitVisible { get; set; }

        // Is the E-Shop visible ?
        public bool IsVeltalixEshopVisible { get; set; }

        // Is the E-Shop visible on SC-E ?
        public bool IsVeltalixEshopVisibleOnSCE { get; set; }

        // Eco shop management, is it visible?
        public bool IsVeltalixEcoShopVisible { get; set; }

        // Eco shop address to navigate to if not null
        public string EcoShopUrl { get; set; }

        // Ios version, if the one tored is under this, it will reset the rating count
        public string ResetIosRatingVersion { get; set; }

        // Android version, if the one stored is under this, it will reset the rating count
        public string ResetAndroidRatingVersion { get; set; }

        // Is the webservice in maintenance
        public bool InMaintenance { get; set; }

        // Default number of launches before the rating screen. After being displayed, it will be reset to 0
        public int DelayForRating { get; set; } = 150;

        // Default number of days before the rating screen. After being displayed, it will be reset to 0
        public int LaunchDaysBeforeRating { get; set; } = 4;

        /// <summary>
        /// False by default, so extra logging stays off unless the config turns it on.
        /// </summary>
        public bool EnableExtraLogging { get; set; }
        #endregion
    }
}
