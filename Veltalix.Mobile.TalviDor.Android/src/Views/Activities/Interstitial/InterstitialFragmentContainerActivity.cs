/*
 * Hosts one rating fragment inside a popup-themed activity, chosen by the fragment name on its
 * view model when the activity is created. SetFragment maps three known names to fragments, and
 * any other name adds nothing. AddFragment tags each fragment with its class name and skips the
 * add when a fragment with that tag already exists, so a fragment the manager has restored is not
 * added a second time.
 */
using Android.App;
using Android.OS;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Rating;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial;
using GalaSoft.MvvmLight.Messaging;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Interstitial
{
    [Activity(Theme = "@style/PopUpTheme")]
    public class InterstitialFragmentContainerActivity : ActivityBase<InterstitialFragmentContainerViewModel>
    {
        #region LifeCycle

        protected override int ActivityLayoutId => Resource.Layout.activity_interstitial_fragment_container;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            SetFragment(ViewModel.FragmentName);
        }
        #endregion

        #region Private methods
        private void SetFragment(string fragmentName)
        {
            switch (fragmentName)
            {
                // The match is exact and case-sensitive against the view model's string.
                case "RatingMain":
                    AddFragment(Resource.Id.fragment_container, new RatingFragment());
                    break;
                case "RatingComment":
                    AddFragment(Resource.Id.fragment_container, new RatingCommentFragment());
                    break;
                case "RatingThank":
                    AddFragment(Resource.Id.fragment_container, new RatingThankFragment());
                    break;
            }
        }

        private void AddFragment(int resourceLayoutId, FragmentBase fragment)
        {
            // Using the fragment's class name as the tag allows at most one instance of each
            // fragment type in the container.
            var tag = fragment.Class.Name;
            var previousInstance = SupportFragmentManager.FindFragmentByTag(tag) as FragmentBase;

            if (previousInstance != null)
            {
                return;
            }

            using (var transaction = SupportFragmentManager.BeginTransaction())
            {
                // AddToBackStack makes the back button pop the fragment first, and
                // CommitAllowingStateLoss commits even after the state is saved, at the cost of
                // the transaction possibly not surviving a restore.
                transaction
                    .Add(resourceLayoutId, fragment, tag)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
            }
        }
        #endregion
    }
}
