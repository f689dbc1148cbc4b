#region

using System;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Card
{
    /// <summary>
    /// Card transaction row: icon and amount colour by credit or debit, outlet, status and date.
    /// A transaction that can be extended shows a prolong line; tapping it asks to prolong.
    /// </summary>
    public class CardTransactionViewHolder : ItemViewModelViewHolderBase<CardTransactionItemViewModel>
    {
        #region Fields

        private ImageView _transactionLogo;

        private CustomTextView _restaurant, _transactionLabel, _amount, _transactionDate, _information;

        #endregion

        #region Ctor

        public CardTransactionViewHolder(View itemView, bool clickable, Action<int> onClickAction) : base(itemView, clickable, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            _transactionLogo = view.FindViewById<ImageView>(Resource.Id.transaction_logo);
            _restaurant      = view.FindViewById<CustomTextView>(Resource.Id.restaurant);
            _transactionLabel= view.FindViewById<CustomTextView>(Resource.Id.transaction_label);
            _amount          = view.FindViewById<CustomTextView>(Resource.Id.amount);
            _transactionDate = view.FindViewById<CustomTextView>(Resource.Id.transaction_date);
            _information     = view.FindViewById<CustomTextView>(Resource.Id.information);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!ItemViewModel.HasValue)
                return;

            var item = ItemViewModel.Value;
            // Credits take the reload look and every other type the payment look.
            var (icon, color) = item.TransType == TypeEnum.Credit
                ? (Resource.Drawable.icon_refund, Resource.Color.refundColor)
                : (Resource.Drawable.icon_payment, Resource.Color.paymentColor);

            _transactionLogo.SetImageResource(icon);
            _restaurant.Text = item.OutletRef;

            // Only cancelled transactions carry a status text; the others show an empty line.
            _transactionLabel.Text = item.TransactionStatusText;

            _amount.Text = item.DisplayAmount;
            _amount.SetTextColor(ResourcesHelper.GetColorFromResources(ItemView.Context, color));

            _transactionDate.Text = item.TransactionDate;

            _information.Text = Strings.Prolong_Trans_Name;
            // Gone rather than Invisible so rows that cannot be extended take no space for it.
            _information.Visibility = item.CanBeExtended ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            //Click
            _information.Click += InformationOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            //Click
            _information.Click -= InformationOnClick;
        }

        #endregion

        #region Events

        /// <summary>
        /// The view model's click shows the prolong prompt for this transaction.
        /// </summary>
        private void InformationOnClick(object sender, EventArgs e)
        {
            ItemViewModel.Value.ClickCommand.Execute();
        }

        #endregion
    }
}
