#region

using System;
using Android.Views;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding
{
    /// <summary>
    /// Onboarding row offering to add the card to the phone's wallet: the element's text above
    /// the add button. A tap on the row or on the button reports the row.
    /// </summary>
    public class OnBoardingInappprovViewHolder : OnBoardingViewHolderBase
    {
        #region Fields

        private CustomButton _button;

        #endregion

        #region Ctor

        public OnBoardingInappprovViewHolder(View itemView, Action<int> onClickAction) : base(itemView, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            base.FindControls(view);

            _button = view.FindViewById<CustomButton>(Resource.Id.onboarding_cell_button);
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
