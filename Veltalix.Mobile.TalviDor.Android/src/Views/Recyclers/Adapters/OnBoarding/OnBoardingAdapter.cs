/*
 * Presents onboarding page view models in cell_onboarding_page cells. Holders are built without a
 * click callback and no tap handling is overridden, so this adapter wires no item taps.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.OnBoarding
{
    public class OnBoardingAdapter : AdapterBase<OnBoardingViewModelBase, OnBoardingPageViewHolder>
    {
        protected override int Layout => Resource.Layout.cell_onboarding_page;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new OnBoardingPageViewHolder(itemView);
        }
    }
}
