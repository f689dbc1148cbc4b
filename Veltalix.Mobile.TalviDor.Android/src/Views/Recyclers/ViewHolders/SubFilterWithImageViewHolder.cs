/*
 * Binds a selectable subcategory chip: a name, a logo drawable and a circular background whose
 * drawable and tint depend on whether the item is selected. The two views are found once in the
 * constructor. When selected, the background is the full-circle drawable and the tint is white;
 * otherwise the stroked circle and a tint of RGB (21, 29, 97) are used.
 */
#region

using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;
using Color = Android.Graphics.Color;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders
{
    public class SubFilterWithImageViewHolder : ItemViewModelViewHolderBase<SelectableSubCategoryFilterItemViewModel>
    {
        #region Constants

        private const string SELECTED = "circleFull";

        private const string UNSELECTED = "circle_stroke";

        #endregion

        #region Properties

        private ImageView Logo { get; }

        private CustomTextView Name { get; }

        #endregion

        #region Ctor

        public SubFilterWithImageViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
            Logo = itemView.FindViewById<ImageView>(Resource.Id.subcategory_image);
            Name = itemView.FindViewById<CustomTextView>(Resource.Id.subcategory_text);
        }

        #endregion

        #region Controls

        protected override void SetupControls()
        {
            base.SetupControls();

            Logo.SetImageDrawable(null);

            if (!ItemViewModel.HasValue)
                return;

            Name.Text = ItemViewModel.Value.Name;

            var image     = ItemViewModel.Value.IsSelected ? SELECTED : UNSELECTED;
            var colorTint = ItemViewModel.Value.IsSelected ? Color.White : Color.Rgb(21, 29, 97);

            // Without a logo the method stops before the background and tint are touched, so a
            // recycled chip can keep the previous item's background while its logo stays cleared.
            if (ItemViewModel.Value.Logo == null)
                return;

            var logoselectable = ItemViewModel.Value.Logo.Replace(".", "_").ToUpper();
            UIHelper.SetImageFromResource(Logo, logoselectable);

            SetImageColor(image, colorTint);

            // For a selected item the background drawable just set is recoloured with the same RGB
            // value used as the unselected tint.
            if (ItemViewModel.Value.IsSelected)
            {
                UIHelper.ChangeDrawableColor(Logo.Background, Color.Rgb(21, 29, 97));
            }
        }

        /// <summary>
        /// An empty drawable name removes the background; otherwise the named drawable becomes the
        /// background and the tint goes on the ImageView's colour filter, which acts on the logo
        /// image rather than on the background.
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

        #endregion
    }
}
