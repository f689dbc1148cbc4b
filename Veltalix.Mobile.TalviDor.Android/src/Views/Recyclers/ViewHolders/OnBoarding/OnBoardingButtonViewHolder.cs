#region

using System;
using Android.Views;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Models.Enums;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding
{
    /// <summary>
    /// Onboarding row for a button. The adapter also gives it every element without a row of its
    /// own (static text): a button element shows its text on the button only, any other element
    /// shows it as plain text without the button. Either way a tap on the row or on the button
    /// reports the row.
    /// </summary>
    public class OnBoardingButtonViewHolder : OnBoardingViewHolderBase
    {
        #region Fields

        private CustomButton _button;

        #endregion

        #region Ctor

        public OnBoardingButtonViewHolder(View itemView, Action<int> onClickAction) : base(itemView, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            base.FindControls(view);

            _button = view.FindViewById<CustomButton>(Resource.Id.onboarding_cell_button);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!ItemViewModel.HasValue)
                return;

            var isButton = ItemViewModel.Value.Element.Item1 == ControlType.Button;

            _button.Text = ItemViewModel.Value.Element.Item2;
            _button.Visibility = isButton ? ViewStates.Visible : ViewStates.Gone;
            CellText.Visibility = isButton ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            //Click
            _button.Click += ButtonOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            //Click
            _button.Click -= ButtonOnClick;
        }

        #endregion

        #region Events

        /// <summary>
        /// The button takes the tap from the row, so it passes it on as a click of the row.
        /// </summary>
        private void ButtonOnClick(object sender, EventArgs e)
        {
            ItemView.PerformClick();
        }

        #endregion
    }
}
