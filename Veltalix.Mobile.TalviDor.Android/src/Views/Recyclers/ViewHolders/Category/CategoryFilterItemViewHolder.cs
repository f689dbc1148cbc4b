/*
 * Binds a category entry in the filter list: its title goes into a TextView and its icon is set
 * from a drawable named after the item's image. The icon is cleared first, so it stays empty when
 * no item is bound or the item has no image name. FindControls must run before SetupControls.
 */
#region

using System;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Category
{
    public class CategoryFilterItemViewHolder : ItemViewModelViewHolderBase<CategoriesFilterItemViewModel>
    {
        #region Fields

        private TextView _title;

        private ImageView _icon;

        #endregion

        #region Ctor

        public CategoryFilterItemViewHolder(View itemView) : base(itemView, false)
        {
        }

        public CategoryFilterItemViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void SetupControls()
        {
            base.SetupControls();

            _icon.SetImageDrawable(null);

            if (!ItemViewModel.HasValue)
                return;

            _title.Text = ItemViewModel.Value.Category;

            if(ItemViewModel.Value.Image is null)
                return;

            // Dots become underscores and the whole name is upper-cased before lookup, e.g.
            // "cat.food" becomes "CAT_FOOD"; how that name maps to a drawable is left to
            // UIHelper.SetImageFromResource.
            var imageResourceName =  ItemViewModel.Value.Image.Replace(".", "_").ToUpper() ;
            UIHelper.SetImageFromResource(_icon, imageResourceName);
        }

        protected override void FindControls(View view)
        {
            _title = view.FindViewById<TextView>(Resource.Id.categoryFilterTitle);
            _icon = view.FindViewById<ImageView>(Resource.Id.categoryFilterIcon);
        }

        #endregion
    }
}
