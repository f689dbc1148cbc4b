/*
 * Declares a popup-themed activity typed on RatingCommentViewModel through
 * InterstitialActivityBase, whose only code of its own is the factory for the comment fragment.
 */
using Android.App;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Rating;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Rating
{
    [Activity(Theme = "@style/PopUpTheme")]
    public class RatingCommentFragmentContainerActivity : InterstitialActivityBase<RatingCommentViewModel>
    {
        protected override FragmentBase InstanciateIntersitialFragment()
        {
            // Returns a new RatingCommentFragment on each call.
            return new RatingCommentFragment();
        }
    }
}
