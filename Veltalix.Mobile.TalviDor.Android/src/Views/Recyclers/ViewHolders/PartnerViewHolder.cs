/*
 * Binds a partner row in the around-me list on top of AroundMeVerticalViewHolderBase: title and
 * distance text plus a category icon tinted with the primary colour. The compat-padding flag is
 * stored in the constructor body and applied to the root CardView in FindControls, so it takes
 * effect only when FindControls runs after that assignment. SetupControls returns early when no
 * item is bound.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders
{
    public class PartnerViewHolder : AroundMeVerticalViewHolderBase
    {
        #region Field

        private readonly bool _useCompatPadding;
        private CardView _rootCard;
        private TextView _namePartner, _distance;
        private ImageView _imgCategory;

        #endregion

        #region Ctor

        public PartnerViewHolder(View itemView, Action<int> onClickAction, bool useCompatPadding = false) : base(itemView, onClickAction)
        {
            _useCompatPadding = useCompatPadding;
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            _rootCard    = view.FindViewById<CardView>(Resource.Id.root_card);
            _namePartner = view.FindViewById<TextView>(Resource.Id.name_partner);
            _imgCategory = view.FindViewById<ImageView>(Resource.Id.img_category);
            _distance    = view.FindViewById<TextView>(Resource.Id.distance);

            // The root card may be missing from the layout, so the padding is set only when it was
            // found.
            if (null != _rootCard)
            {
                _rootCard.UseCompatPadding = _useCompatPadding;
            }
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!ItemViewModel.HasValue)
                return;

            var item = ItemViewModel.Value;

            _namePartner.Text = item.Title;
            _distance.Text = item.Distance;

            // The default icon is used when the item has no category image or names the default;
            // otherwise dots become underscores and the name is upper-cased, e.g. "food.pizza"
            // becomes "FOOD_PIZZA".
            var resourceName = "default_category";
            if (item.CategoryImage != null && item.CategoryImage != resourceName)
            {
                resourceName = item.CategoryImage.Replace(".", "_").ToUpper();
            }

            UIHelper.SetImageFromResource(_imgCategory, resourceName);
            // The tint is reapplied on every bind, so the icon carries the primary colour
            // whichever drawable was chosen.
            _imgCategory.SetColorFilter(ResourcesHelper.GetColorFromResources(ItemView.Context, Resource.Color.primaryColor));
        }

        #endregion
    }
}
