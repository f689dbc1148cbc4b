using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    /// <summary>
    /// The wallet button of the card screen. Its InnerButton takes the taps; UpdateButton shows it
    /// for the current card's payment button and tells whether the card is already in the wallet.
    /// </summary>
    public class CustomGPayButton : LinearLayout
    {
        public CustomButton InnerButton { get; private set; }

        protected CustomGPayButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomGPayButton(Context context) : base(context)
        {
            Init();
        }

        public CustomGPayButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public CustomGPayButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        /// <summary>
        /// PaymentButtonType.None, as for a card with no button data, hides the control. A card
        /// already available in the wallet shows the "added" text and cannot be added again; any
        /// other card gets the enabled add button.
        /// </summary>
        public void UpdateButton(PaymentButtonType paymentButtonType, bool available)
        {
            Visibility = paymentButtonType == PaymentButtonType.None ? ViewStates.Gone : ViewStates.Visible;

            InnerButton.Text = available ? Strings.GPay_Button_Added_To_Google_Pay : string.Empty;
            InnerButton.Enabled = !available;
        }

        private void Init()
        {
            Inflate(Context, Resource.Layout.custom_gpay_button, this);
            InnerButton = FindViewById<CustomButton>(Resource.Id.custom_gpay_button_inner_btn);
        }
    }
}
