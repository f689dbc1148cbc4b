/*
 * Shows a localized thank-you message, then closes the hosting activity once
 * RatingConstants.RatingThanksDelay has passed after the fragment resumes.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using GalaSoft.MvvmLight.Helpers;
using Veltalix.Mobile.TalviDor.Models.Constants;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Rating
{
    public class RatingThankFragment : FragmentBase
    {
         private View view;
         private CustomTextView mainRatingThank;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.rating_thank_fragment, container, false);
            mainRatingThank = view.FindViewById<CustomTextView>(Resource.Id.mainRatingThank);
            SetLocalization();
            return view;
        }

        private void SetLocalization()
        {
            mainRatingThank.Text = Strings.HelpThankYou;
        }
        /// <summary>
        /// Because this is async void, OnResume returns at the await and the activity closes later
        /// on its own; each resume starts a new delay.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            await Task.Delay(RatingConstants.RatingThanksDelay);
            // The fragment may be detached during the delay, which leaves Activity null, and then
            // nothing is closed.
            if (Activity != null)
            {
                Activity.Finish();
            }
        }
    }
}
