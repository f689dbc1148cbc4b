#region

using System;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding.Base;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding
{
    /// <summary>
    /// Onboarding row with a text and a switch. The switch state is kept in the element's Data, so
    /// it survives the rebind that follows a tap and the receiver of the tap can read it.
    /// </summary>
    public class OnBoardingSwitchViewHolder : OnBoardingViewHolderBase
    {
        #region Fields

        private CheckBox _switch;

        #endregion

        #region Ctor

        public OnBoardingSwitchViewHolder(View itemView, Action<int> onClickAction) : base(itemView, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            base.FindControls(view);

            _switch = view.FindViewById<CheckBox>(Resource.Id.onboarding_cell_switch);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!ItemViewModel.HasValue)
                return;

            // Anything but a stored true, including no Data yet, shows the switch off.
            _switch.Checked = ItemViewModel.Value.Data is bool isChecked && isChecked;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            //Click
            _switch.Click += SwitchOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            //Click
            _switch.Click -= SwitchOnClick;
        }

        #endregion

        #region Events

        /// <summary>
        /// The switch has already toggled when its Click runs; the new state is stored before the
        /// tap is reported as a click of the row.
        /// </summary>
        private void SwitchOnClick(object sender, EventArgs e)
        {
            ItemViewModel.Value.Data = _switch.Checked;
            ItemView.PerformClick();
        }

        #endregion
    }
}
