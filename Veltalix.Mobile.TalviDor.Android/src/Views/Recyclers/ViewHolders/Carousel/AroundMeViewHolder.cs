/*
 * Shows one nearby place in a carousel: a category icon, the place title and its distance text.
 * The icon is cleared first so a recycled row never shows the previous item's picture, and is then
 * set from a drawable whose name comes from the item's category image. SetupControls reads the
 * item's value without checking HasValue and uses the views found by FindControls, so a bound item
 * and an earlier FindControls call are both required.
 */
#region

using System;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel
{
    public class AroundMeViewHolder : ItemViewModelViewHolderBase<AroundMeItemViewModel>
    {
        #region Fields

        private ImageView _categoryIconImageView;

        private CustomTextView _restaurantNameCustomTextView, _distanceCustomTextView;

        #endregion

        #region Ctor

        /// <summary>
        /// Passes true to the base, with a click callback that defaults to null when none is given.
        /// </summary>
        public AroundMeViewHolder(View itemView, Action<int> onClickAction = null) : base(itemView, true, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            _categoryIconImageView = view.FindViewById<ImageView>(Resource.Id.icon_restaurant_image_view);
            _restaurantNameCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.restaurant_name_customTextView);
            _distanceCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.distance_customTextView);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            //Remove old image
            _categoryIconImageView.SetImageDrawable(null);

            // An empty or whitespace name and the literal default name both map to the default
            // icon; any other name has its dots turned into underscores, e.g. "food.pizza" becomes
            // "food_pizza", since Android resource names cannot contain dots.
            if (string.IsNullOrWhiteSpace(ItemViewModel.Value.CategoryImage) ||  ItemViewModel.Value.CategoryImage == "default_category")
            {
                UIHelper.SetImageFromResource(_categoryIconImageView, "default_category");
            }
            else
            {
                UIHelper.SetImageFromResource(_categoryIconImageView, ItemViewModel.Value.CategoryImage.Replace(".", "_"));
            }

            _restaurantNameCustomTextView.Text = ItemViewModel.Value.Title;
            _distanceCustomTextView.Text = ItemViewModel.Value.Distance;
        }

        #endregion
    }
}
