/*
 * Reuses the e-shop card and swaps in the eco-shop's button label and description after the base
 * has set up its controls.
 */
#nullable enable
using Android.Views;

using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments
{
    /// <summary>
    /// The eco-shop card: the e-shop card with the eco-shop's button and description.
    /// </summary>
    public class EcoShopFragment : EShopFragment
    {
        private CustomTextView? mainButton;
        private CustomTextView? descriptionTextView;

        protected override void FindControls(View? view)
        {
            base.FindControls(view);
            // A null view leaves both fields null, and SetupControls then skips them.
            mainButton = view?.FindViewById<CustomTextView>(Resource.Id.eshopSpenderCardMainBtn);
            descriptionTextView = view?.FindViewById<CustomTextView>(Resource.Id.eshopSpenderCardDescription);
        }

        protected override void SetupControls()
        {
            // Base setup runs first, so the texts set below replace whatever it may have put
            // there.
            base.SetupControls();

            if (descriptionTextView != null)
            {
                descriptionTextView.Text = Strings.EcoShop_Description;
            }

            if (mainButton != null)
            {
                mainButton.Text = Strings.EcoShop_Button_Label;
            }
        }
    }
}
