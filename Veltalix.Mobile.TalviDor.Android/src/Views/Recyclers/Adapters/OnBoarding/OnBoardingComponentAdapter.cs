/*
 * Shows onboarding elements, choosing each row's layout from the control type stored in the
 * element model. GetItemViewType reads that control type, and OnCreateViewHolder inflates a
 * matching cell with a minimum height in pixels. Button, switch and inappprov rows get their own
 * holders. Any other type defined in ControlType goes to the base path, which inflates Layout and
 * creates a button holder. Taps go to the base OnClick, so the base ItemClick event reports them
 * with the header shift applied.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.OnBoarding
{
    public class OnBoardingComponentAdapter : AdapterBase<OnBoardingElementModel, Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding.Base.OnBoardingViewHolderBase>
    {
        protected override int Layout => Resource.Layout.div_onboarding_text_and_button_cell;
        
        public override int GetItemViewType(int position)
        {
            var itemViewType = base.GetItemViewType(position);

            // The cast requires every entry at a bound position to be an OnBoardingElementModel,
            // and it replaces the base result. Control types without their own case map to the
            // plain item type.
            itemViewType = ((OnBoardingElementModel)_viewModels[position]).Element.Item1.Match()
                               .With(x => x == ControlType.Button, x => (int)ControlType.Button)
                               .With(x => x == ControlType.Switch, x => (int)ControlType.Switch)
                               .With(x => x == ControlType.AppReview, x => (int)ControlType.AppReview)
                               .With(x => x == ControlType.Inappprov, x => (int)ControlType.Inappprov)
                               .Else(x => (int)CellType.Item)
                               .Do();

            return itemViewType;
        }
        
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A view type that is not a ControlType value yields no view holder at all.
            if (!Enum.IsDefined(typeof(ControlType), viewType))
            {
                return null;
            }

            var controlType = (ControlType)viewType;

            if (controlType == ControlType.Button)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.div_onboarding_text_and_button_cell, parent, false);
                view.SetMinimumHeight(120);

                return new OnBoardingButtonViewHolder(view, OnClick);
            }

            if (controlType == ControlType.Switch)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.div_onboarding_text_and_switch_cell, parent, false);
                view.SetMinimumHeight(200);

                return new OnBoardingSwitchViewHolder(view, OnClick);
            }

            if (controlType == ControlType.Inappprov)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.div_onboarding_inappprov_cell, parent, false);
                view.SetMinimumHeight(150);

                return new OnBoardingInappprovViewHolder(view, OnClick);
            }

            // AppReview and any other defined type reach here and get the default layout through
            // InstantiateViewHolder.
            return base.OnCreateViewHolder(parent, viewType);
        }

        protected override RecyclerView.ViewHolder InstantiateViewHolder(View itemView, bool isNoResultView)
        {
            return new OnBoardingButtonViewHolder(itemView, OnClick);
        }
    }
}
