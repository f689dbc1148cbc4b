/*
 * A thanks delay of 1500, with no unit stated here, and three name strings, each equal to its
 * constant's own name.
 */
namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    public class RatingConstants
    {
        public const int RatingThanksDelay = 1500;

        public const string RatingMain = "RatingMain";
        public const string RatingThank = "RatingThank";
        public const string RatingComment = "RatingComment";
    }
}
