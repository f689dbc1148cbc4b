/*
 * Shows a selectable category filter with a name and a logo over a circular background. Binding
 * clears the logo, sets the name, loads the logo by a key built from its file name, then picks the
 * background drawable and tint from the selection state. Selected rows use a filled circle and a
 * white logo, and that background is then recolored with the same color that unselected logos are
 * tinted with, so the two states swap colors.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders
{
    public class FilterWithImageViewHolder : ItemViewModelViewHolderBase<SelectableCategoryFilterItemViewModel>
    {
        /// <summary>
        /// Drawable names resolved at runtime through ResourcesHelper.GetDrawableIdByName.
        /// </summary>
        const string SELECTED = "circleFull";
        const string UNSELECTED = "circle_stroke";

        private ImageView Logo { get; }
        private CustomTextView Name { get; }

        public FilterWithImageViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
            Logo = itemView.FindViewById<ImageView>(Resource.Id.poi_logo_image_view);
            Name = itemView.FindViewById<CustomTextView>(Resource.Id.poi_logo_name_text_view);
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            // Cleared first so a recycled row does not keep the previous item's logo when binding
            // stops early.
            Logo.SetImageDrawable(null);
            if (!ItemViewModel.HasValue)
                return;

            Name.Text = ItemViewModel.Value.Name;

            var background = ItemViewModel.Value.IsSelected ? SELECTED : UNSELECTED;
            var imageColor = ItemViewModel.Value.IsSelected ? Color.White : Color.Rgb(21, 29, 97);
            // With no logo the row shows only the name, and the background and tint steps are
            // skipped.
            if(ItemViewModel.Value.Logo==null)
                return;
            // Dots become underscores and the result is uppercased, so "a.b" gives "A_B".
            var imageKey = ItemViewModel.Value.Logo.Replace(".", "_").ToUpper();

            UIHelper.SetImageFromResource(Logo, imageKey);
            
            SetImageColor(background, imageColor);

            if (ItemViewModel.Value.IsSelected)
            {
                UIHelper.ChangeDrawableColor(Logo.Background, Color.Rgb(21, 29, 97));
            }
        }

        /// <summary>
        /// An empty or null drawable name removes the background and leaves the tint unchanged.
        /// </summary>
        private void SetImageColor(string ressourceImage, Color colorTint)
        {
            if (ressourceImage.IsNullOrEmpty())
            {
                Logo.Background = null;
                return;
            }
            Logo.SetBackgroundResource(ResourcesHelper.GetDrawableIdByName(ItemView.Context, ressourceImage));

            Logo.SetColorFilter(colorTint);
        }
    }
}
