/*
 * Key names for remote configuration values, covering forced updates, store links, feature
 * visibility, rating timing and resets, maintenance mode and extra logging; every key is lowercase
 * with no separators.
 */
namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    public class RemoteConfigConstants
    {
        public const string IsForceUpdate = "isforceupdate";

        public const string StoreIosLink = "storeioslink";

        public const string StoreGoogleLink = "storegooglelink";

        public const string IsVeltalixFitVisible = "isveltalixfitvisible";

        public const string IsVeltalixEshopVisible = "isveltalixeshopvisible";

        public const string IsVeltalixEshopVisibleOnSCE = "isveltalixeshopvisibleonsce";

        public const string IsVeltalixEcoShopVisible = "isveltalixecoshopvisible";

        /// <summary>
        /// Only the key names live here; the type and default of each value they name are decided
        /// by the code that reads them.
        /// </summary>
        public const string DelayForRating = "delayforrating";

        public const string ResetIosRatingVersion = "resetiosrating";

        public const string ResetAndroidRatingVersion = "resetandroidrating";

        public const string InMaintenance = "inmaintenance";

        public const string LaunchDaysBeforeRating = "launchdaysbeforerating";

        public const string EnableExtraLogging = "enableextralogging";
    }
}
