/*
 * Declares a popup-themed activity typed on RatingThanksViewModel through
 * InterstitialActivityBase, supplying only the factory for the thank-you fragment.
 */
using Android.App;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Rating;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Rating
{
    [Activity(Theme = "@style/PopUpTheme")]
    public class RatingThanksFragmentContainerActivity : InterstitialActivityBase<RatingThanksViewModel>
    {
        protected override FragmentBase InstanciateIntersitialFragment()
        {
            // The fragment class name is singular while the activity's is plural; each call
            // returns a new instance.
            return new RatingThankFragment();
        }
    }
}
