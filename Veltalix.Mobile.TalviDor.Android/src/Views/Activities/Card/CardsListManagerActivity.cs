/*
 * Declares a portrait-locked Android activity typed on CardsListManagerViewModel through its
 * generic base, and supplies only the fragment the container shows.
 */
using Android.App;
using Android.Content.PM;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Card;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;

// ReSharper disable once CheckNamespace
namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Card
{
    /// <summary>
    /// Card manager activity.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class CardsListManagerActivity : FragmentContainerActivityBase<CardsListManagerViewModel>
    {
        #region Methods

        /// <summary>
        /// Containings the fragment.
        /// </summary>
        protected override FragmentBase ContainingFragment()
        {
            // A new CardsListManagerFragment is returned on each call, so the activity holds no
            // fragment state of its own.
            return new CardsListManagerFragment();
        }

        #endregion
    }
}
