/*
 * Declares a portrait-locked Android activity bound to CardActionManagerViewModel through its
 * generic base class, whose only behaviour of its own is to name the fragment it contains.
 */
using Android.App;
using Android.Content.PM;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;

// ReSharper disable once CheckNamespace
namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Card
{
    /// <summary>
    /// Card action manager activity.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class CardActionManagerActivity : FragmentContainerActivityBase<CardActionManagerViewModel>
    {
        #region Methods

        /// <summary>
        /// Containings the fragment.
        /// </summary>
        protected override FragmentBase ContainingFragment()
        {
            // A new CardActionManagerFragment is built on every call and nothing is cached here,
            // so any state must live in the fragment or the view model.
            return new CardActionManagerFragment();
        }

        #endregion
    }
}
