/*
 * Shows the home online payments section: it inflates its layout, finds the title and description
 * texts and adds the OnlinePaymentsCarouselFragment child into its container. The texts are filled
 * from localized strings on every resume rather than at creation.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.TemplateFragments
{
    public class OnlinePaymentsTemplateFragment : FragmentBase
    {
        private CustomTextView _titleCustomTextView;
        private CustomTextView _descriptionCustomTextView;

        public OnlinePaymentsTemplateFragment()
        {
            // Created in the constructor so the property is usable before OnCreateView adds the
            // child to the layout.
            OnlinePaymentsCarouselFragment = new OnlinePaymentsCarouselFragment();
        }

        public OnlinePaymentsCarouselFragment OnlinePaymentsCarouselFragment { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_home_online_payments, container, false);

            _titleCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.carouselFragmentTemplate_titleCustomTextView);
            _descriptionCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.carouselItemAroundMe_distanceCustomTextView);

            ((ActivityBase)Activity).AddFragment(Resource.Id.onlinePaymentsFragment_onlinePayments_fragment, OnlinePaymentsCarouselFragment);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The fields are filled in OnCreateView, which runs before the first resume, so they
            // are set by the time these texts are written.
            _titleCustomTextView.Text = Strings.Home_Online_Payments;
            _descriptionCustomTextView.Text = Strings.Home_Online_Payments_Text;
        }
    }
}
