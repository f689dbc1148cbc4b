/*
 * Shows the outcome of a card suspend, activate or block request. OnCreateView inflates the result
 * layout, finds its controls, sets the continue button text, and then styles the screen from the
 * view model's navigation data. The continue button and the hardware back press both run
 * GoToCardsListCommand. The click handler is added and removed through the base class's subscribe
 * and unsubscribe overrides.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Card
{
    /// <summary>
    /// Result screen shown after a suspend, activate or block request.
    /// </summary>
    [Activity(ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class CardsResultManagerFragment : FragmentBase<CardResultManagerViewModel>, IBackButtonListener
    {
        #region Fields

        /// <summary>
        /// Filled in OnCreateView. Only _csn is null-checked before use, so the layout must provide
        /// the title, purpose text and continue button ids or later assignments throw.
        /// </summary>
        TextView _viewTitle;
        TextView _purposeTitle;
        TextView _csn;
        ImageView _resultImage;
        CustomButton _continueBtn;

        #endregion

        #region Overrides

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.card_result_fragment, container, false);

            _viewTitle = view.FindViewById<TextView>(Resource.Id.viewTitle_CardResult);
            _purposeTitle = view.FindViewById<CustomTextView>(Resource.Id.purposeTitle_CardResult);
            _resultImage = view.FindViewById<ImageView>(Resource.Id.resultImage_CardResult);
            _continueBtn = view.FindViewById<CustomButton>(Resource.Id.continueBtn_CardResult);
            // A null lookup leaves _csn null, which ApplyActionStyle checks before use.
            _csn = _csn = view.FindViewById<TextView>(Resource.Id.csn_CardResult);

            // Localization runs before ApplyActionStyle. Neither touches the other's controls, so
            // this order only matters if the action styling ever changes the button.
            SetLocalization();
            ApplyActionStyle();

            return view;
        }

        public void OnBackPressed()
        {
            // Routes the back key through the continue handler, so both leave the screen the same
            // way and no separate back navigation exists here.
            ContinueBtnOnClick(null, null);
        }

        #endregion

        #region Events

        /// <summary>
        /// The click handler is attached after the base subscriptions and detached before the base
        /// unsubscriptions. This keeps the two overrides in mirrored order.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            _continueBtn.Click += ContinueBtnOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            _continueBtn.Click -= ContinueBtnOnClick;
            base.UnsubscribeFromEvents();
        }

        private void ContinueBtnOnClick(object sender, EventArgs e)
        {
            ViewModel.GoToCardsListCommand.Execute();
        }

        #endregion

        #region Inherited 
        void SetLocalization()
        {
            _continueBtn.Text = Strings.Button_Back;
        }

        void ApplyActionStyle()
        {
            // Without navigation data the image, title and purpose text keep their layout values.
            if (ViewModel.CardResultNavigationParameterData != null)
            {
                if (_csn != null)
                {
                    // The Csn is the only argument to the localized CM_Card_Info format string.
                    // Its placement in the text depends on that string.
                    _csn.Text = string.Format(Strings.CM_Card_Info, ViewModel.CardResultNavigationParameterData.Csn);
                }
                // Activate reuses the button label CM_Btn_Active_Card as its title, while suspend
                // and block have dedicated view title strings.
                switch (ViewModel.CardResultNavigationParameterData.Type)
                {
                    case CardManagementActionType.Suspend:
                        // Suspend and block share the same image.
                        SetImageFromResource(_resultImage, "ic_card_block");
                        _viewTitle.Text = Strings.CM_SuspendViewTitle;
                        _purposeTitle.Text = Strings.CM_Suspend_Success_text;
                        break;
                    case CardManagementActionType.Activate:
                        SetImageFromResource(_resultImage, "ic_card_success");
                        _viewTitle.Text = Strings.CM_Btn_Active_Card;
                        _purposeTitle.Text = Strings.CM_Activate_Success_Text;
                        break;
                    case CardManagementActionType.Block:
                        SetImageFromResource(_resultImage, "ic_card_block");
                        _viewTitle.Text = Strings.CM_BlockViewTitle;
                        _purposeTitle.Text = Strings.CM_Block_Success_Text;
                        break;
                    // Other action types leave the screen with only the localized button text set.
                    default:
                        break;
                }
            }
        }

        void SetImageFromResource(ImageView imageView, string imageResource)
        {
            try
            {
                // Looks up the drawable id by field name through reflection; an unknown name makes
                // GetField return null, and the resulting exception is caught and only logged.
                var imageId = typeof(Resource.Drawable).GetField(imageResource).GetValue(null) as int?;
                // Drawable fields hold boxed ints, so the as int? cast succeeds for any existing
                // name. A value of another type would give null and leave the image unchanged.
                if (imageId.HasValue)
                {
                    imageView.SetImageResource(imageId.Value);
                }
            }
            catch (Exception ex)
            {
                // A failed lookup, or a null imageView, is only written to the console. The image
                // view keeps whatever drawable the layout gave it.
                System.Console.WriteLine(ex);
            }
        }

        #endregion

    }
}
