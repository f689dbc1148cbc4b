using Android.OS;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Base
{
    /// <summary>
    /// A screen made of one fragment, which the subclass creates; it shares the screen's view model.
    /// </summary>
    public abstract class FragmentContainerActivityBase<T> : ActivityBase<T> where T : ViewModelBase
    {
        protected override int ActivityLayoutId => Resource.Layout.activity_interstitial_fragment_container;

        protected abstract FragmentBase ContainingFragment();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddFragment(Resource.Id.fragment_container, ContainingFragment());
        }
    }
}
