/*
 * Declares a portrait-locked Android activity tied to CardResultManagerViewModel by its generic
 * base, adding only the choice of which fragment it holds.
 */
using Android.App;
using Android.Content.PM;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Card;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Card
{
    /// <summary>
    /// Card result manager activity.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class CardResultManagerActivity : FragmentContainerActivityBase<CardResultManagerViewModel>
    {
        #region Methods

        /// <summary>
        /// Containings the fragment.
        /// </summary>
        protected override FragmentBase ContainingFragment()
        {
            // The fragment class name is plural while the activity's is singular; each call
            // returns a fresh instance and keeps no reference to it.
            return new CardsResultManagerFragment();
        }
        #endregion
    }
}
