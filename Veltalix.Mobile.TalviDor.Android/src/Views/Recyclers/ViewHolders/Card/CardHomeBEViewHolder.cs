/*
 * Binds a product card item on the home screen: the card background and logo are drawables looked
 * up by the names the item supplies, and the remaining amount and a localized balance label go
 * into text views. FindControls resolves the four views from the inflated layout and must run
 * before SetupControls, which dereferences them. One constructor passes false and no click
 * callback to the base; the other passes true plus a callback taking an int.
 */
#region

using System;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Card
{
    public class CardHomeBEViewHolder : ItemViewModelViewHolderBase<ProductCardViewModel>
    {
        #region Fields

        private CustomTextView _cardBalanceAmountTextView;

        private ImageView _backgroundCardCell, _logoCardCell;

        private CustomTextView _cardBalanceTextView;

        #endregion

        #region Ctor

        public CardHomeBEViewHolder(View itemView) : base(itemView, false)
        {
        }

        public CardHomeBEViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void SetupControls()
        {
            base.SetupControls();

            // With no item bound there is nothing to show, so every view keeps whatever it last
            // displayed.
            if (!ItemViewModel.HasValue)
                return;

            // A failed drawable lookup is written to the console and swallowed, so the text fields
            // below are still filled; if only the logo lookup fails, the new background is shown
            // next to the previous logo.
            try
            {
                _backgroundCardCell.SetImageResource(ResourcesHelper.GetDrawableIdByName(ItemView.Context, ItemViewModel.Value.ProductCard));
                _logoCardCell.SetImageResource(ResourcesHelper.GetDrawableIdByName(ItemView.Context, ItemViewModel.Value.ProductLogo));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            _cardBalanceAmountTextView.Text = ItemViewModel.Value.RemainingAmount;
            // The label view may be missing from the inflated layout, in which case FindViewById
            // left the field null and the label is skipped.
            if (_cardBalanceTextView != null)
            {
                _cardBalanceTextView.Text = Strings.Home_Products_Balance;
            }
        }

        protected override void FindControls(View view)
        {
            _backgroundCardCell = view.FindViewById<ImageView>(Resource.Id.background_home_card);
            _logoCardCell = view.FindViewById<ImageView>(Resource.Id.logo_home_card);
            _cardBalanceAmountTextView = view.FindViewById<CustomTextView>(Resource.Id.cardBalanceAmountTextView);
            _cardBalanceTextView = view.FindViewById<CustomTextView>(Resource.Id.cardBalanceTextView);
        }

        #endregion
    }
}
