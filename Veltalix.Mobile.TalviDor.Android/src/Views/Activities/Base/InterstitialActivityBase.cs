using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Base
{
    /// <summary>
    /// A pop-up screen made of one fragment, which the subclass creates.
    /// </summary>
    public abstract class InterstitialActivityBase<T> : FragmentContainerActivityBase<T> where T : ViewModelBase
    {
        protected abstract FragmentBase InstanciateIntersitialFragment();

        protected sealed override FragmentBase ContainingFragment() => InstanciateIntersitialFragment();
    }
}
