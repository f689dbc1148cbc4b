/*
 * Binds one of the user's cards: status text, displayed card number and expiration date go into
 * text views, and the card picture is one of two drawables depending on whether CardHelper accepts
 * the item's Csn for payment. The holder is built with false and no click callback, FindControls
 * must run before SetupControls, and SetupControls does not call base.SetupControls.
 */
#region

using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel
{
    public class UserCardsViewHolder : ItemViewModelViewHolderBase<UserCardsItemViewModel>
    {
        #region Fields

        private CustomTextView _statusCustomTextView, _csnCustomTextView, _expirationCustomTextView;

        private ImageView _cardImageView;

        #endregion

        #region Ctor

        public UserCardsViewHolder(View itemView) : base(itemView, false)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            _statusCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.status_customTextView);
            _csnCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.csn_customTextView);
            _expirationCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.expiration_customTextView);
            _cardImageView = view.FindViewById<ImageView>(Resource.Id.cardImageView);
        }

        /// <summary>
        /// Reads the item's value without checking HasValue, so an item must be bound before this
        /// runs.
        /// </summary>
        protected override void SetupControls()
        {
            _statusCustomTextView.Text = ItemViewModel.Value.StatusText;
            // The displayed number comes from DispayCsn, while the picture choice below tests the
            // raw Csn.
            _csnCustomTextView.Text = ItemViewModel.Value.DispayCsn;
            _expirationCustomTextView.Text = ItemViewModel.Value.ExpirationDate;

            //Update card image (new or old look)
            UIHelper.SetImageFromResource(_cardImageView, CardHelper.IsCsnSupportedForPayment(ItemViewModel.Value.Csn) ? "user_card_veltalix_new" : "user_card_veltalix");
        }

        #endregion
    }
}
