/*
 * Binds one transaction row: partner, label, amount, date and an extra information line shown only
 * when the item is expanded. Icon and amount colour come from a table keyed by transaction type,
 * built once into the static GetTransactionInformations delegate, which also carries a style
 * resource for each type. The logo background is recoloured with the item's own background colour,
 * and the amount is struck through only for reloads. Both static members are internal, so other
 * code in the assembly can reuse the same table and paint-flag rule.
 */
#region

using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders
{
    public class TransactionViewHolder : ItemViewModelViewHolderBase<TransactionItemViewModel>
    {
        #region Fields

        private ImageView _transactionLogo;

        private CustomTextView _restaurant, _transactionLabel, _amount, _transactionDate, _information;

        #endregion

        #region Ctor

        public TransactionViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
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

            UIHelper.ChangeDrawableColor(_transactionLogo.Background, UIHelper.ToNativeColor(ItemViewModel.Value.BackgroundColor));
            // The table is consulted twice per bind, once here for the icon and once for the
            // amount colour; a type with no entry throws from the dictionary indexer.
            _transactionLogo.SetImageResource(GetTransactionInformations(ItemViewModel.Value.Universe, ItemViewModel.Value.Type).Icon);
            _restaurant.Text = ItemViewModel.Value.Partner;

            _amount.Text = ItemViewModel.Value.Amount;

            var transactionType = ItemViewModel.Value.Type;
            _amount.SetTextColor(ResourcesHelper.GetColorFromResources(ItemView.Context, GetTransactionInformations(ItemViewModel.Value.Universe, transactionType).Color));
            // Assigns the value UpdatePaintFlags returns, which equals what that method has
            // already written into the view.
            _amount.PaintFlags = UpdatePaintFlags(transactionType, _amount);

            _transactionLabel.Text = ItemViewModel.Value.TransactionLabel;
            _transactionDate.Text = ItemViewModel.Value.TransactionDate;
            _information.Text = ItemViewModel.Value.InformationText;

            // Visibility is set both ways on every bind so a recycled row does not keep another
            // item's expanded state.
            _information.Visibility = ItemViewModel.Value.IsExpanded ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Resets the view's paint flags to AntiAlias alone, discarding any others, then adds or
        /// clears strike-through: ReLoad yields AntiAlias | StrikeThruText and every other type
        /// just AntiAlias. The result is both written to the view and returned.
        /// </summary>
        internal static PaintFlags UpdatePaintFlags(TransactionType transactionType, CustomTextView customTextView)
        {
            //Reset fonts
            customTextView.PaintFlags = PaintFlags.AntiAlias;

            if (transactionType != TransactionType.ReLoad)
                return customTextView.PaintFlags &= ~PaintFlags.StrikeThruText;

            return customTextView.PaintFlags |= PaintFlags.StrikeThruText;
        }

        /// <summary>
        /// Builds the type-to-resources dictionary once and returns a lambda that captures it; the
        /// universe argument is ignored, so every universe gets the same icon, style and colour for
        /// a given type. A type with no entry makes the indexer throw KeyNotFoundException.
        /// </summary>
        internal static Func<UniverseType, TransactionType, (int Icon, int Template, int Color)> GetTransactionInformationsCore()
        {
            var informations = new Dictionary<TransactionType, (int Icon, int Template, int Color)>
            {
                [TransactionType.Authorization] = (Resource.Drawable.icon_authorization, Resource.Style.TransactionExpandTextStyle, Resource.Color.primaryColor),
                [TransactionType.Done] = (Resource.Drawable.icon_payment, Resource.Style.TransactionExpandTextStyle, Resource.Color.paymentColor),
                [TransactionType.ReLoad] = (Resource.Drawable.icon_refund, Resource.Style.TransactionExpandTextStyleRefund, Resource.Color.refundColor)
            };

            return (_, transactionType) => informations[transactionType];
        }

        /// <summary>
        /// Initialised once with the type, so all holders share one dictionary; being a
        /// non-readonly field, it can be replaced with another delegate of the same signature.
        /// </summary>
        internal static Func<UniverseType, TransactionType, (int Icon, int Template, int Color)> GetTransactionInformations
            = GetTransactionInformationsCore();

        #endregion
    }
}
