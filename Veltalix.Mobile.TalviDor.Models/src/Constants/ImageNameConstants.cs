namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    /// <summary>
    /// Names of image resources. Each value must match a bundled asset name.
    /// </summary>
    public class ImageNameConstants
    {
        // default icon for category when the requested category is not found
        public const string DefaultCategory = "default_category";

        public const string NewCardImageName = "user_card_veltalix_new";

        public const string CardImageName = "user_card_veltalix";
    }
}
