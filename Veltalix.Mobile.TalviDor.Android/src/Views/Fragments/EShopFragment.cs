/*
 * Shop card for the e-shop: it supplies ShopFragment with its layout through ShopFragmentLayoutId
 * and fills the layout's main button and description with localized text. FindControls and
 * SetupControls override ShopFragment's hooks, and clicks on the main button go to the inherited
 * OnClick.
 */
#nullable enable
using Android.Views;

using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments
{
    public class EShopFragment : ShopFragment
    {
        #region Spender's Descriptor Views
        /// <summary>
        /// Null when the layout has no matching view; every use checks for that, so a missing
        /// control is skipped silently.
        /// </summary>
        private CustomTextView? mainButton;
        private CustomTextView? descriptionTextView;
        #endregion

        #region Properties
        protected override int ShopFragmentLayoutId => Resource.Layout.uxi_7_10_spender_card_virtual_list_item;
        #endregion

        #region BaseFragment
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // Subscribe and unsubscribe use the same null test, keeping the click handler added
            // and removed in pairs.
            if (mainButton != null)
            {
                mainButton.Click += OnClick;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            if (mainButton != null)
            {
                mainButton.Click -= OnClick;
            }
        }
        #endregion

        #region BaseViewModelFragment
        protected override void FindControls(View? view)
        {
            // A null view leaves both fields as they were, so SetupControls and the event methods
            // find nothing to work on.
            if (view == null)
            {
                return;
            }

            mainButton = view.FindViewById<CustomTextView>(Resource.Id.eshopSpenderCardMainBtn);
            descriptionTextView = view.FindViewById<CustomTextView>(Resource.Id.eshopSpenderCardDescription);
        }

        protected override void SetupControls()
        {
            if (descriptionTextView != null)
            {
                descriptionTextView.Text = Strings.Eshop_Description;
            }

            if (mainButton != null)
            {
                mainButton.Text = Strings.Eshop_Button_Label;
            }
        }
        #endregion
    }
}
