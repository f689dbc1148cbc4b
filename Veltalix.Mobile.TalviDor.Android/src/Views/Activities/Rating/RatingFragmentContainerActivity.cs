/*
 * Declares a popup-themed activity bound to RatingViewModel through InterstitialActivityBase,
 * whose only code of its own is the factory for the main rating fragment.
 */
using Android.App;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Rating;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Rating
{
    [Activity(Theme = "@style/PopUpTheme")]
    public class RatingFragmentContainerActivity : InterstitialActivityBase<RatingViewModel>
    {
        protected override FragmentBase InstanciateIntersitialFragment()
        {
            // A fresh RatingFragment is created on each call.
            return new RatingFragment();
        }
    }
}
