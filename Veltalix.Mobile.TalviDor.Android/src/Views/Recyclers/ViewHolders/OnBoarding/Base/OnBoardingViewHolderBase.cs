#region

using System;
using Android.Views;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding.Base
{
    /// <summary>
    /// Control row of an onboarding page. Every row is clickable and shows the element's text
    /// (Item2 of its Element); a tap reports the row's position, which the page turns into a
    /// messenger message for the activity.
    /// </summary>
    public abstract class OnBoardingViewHolderBase : ItemViewModelViewHolderBase<OnBoardingElementModel>
    {
        #region Properties

        protected CustomTextView CellText { get; private set; }

        #endregion

        #region Ctor

        protected OnBoardingViewHolderBase(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            CellText = view.FindViewById<CustomTextView>(Resource.Id.onboarding_cell_text);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!ItemViewModel.HasValue)
                return;

            CellText.Text = ItemViewModel.Value.Element.Item2;
        }

        #endregion
    }
}
