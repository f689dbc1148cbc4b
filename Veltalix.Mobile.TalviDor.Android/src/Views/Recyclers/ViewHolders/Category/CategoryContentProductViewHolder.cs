/*
 * Binds a category tile with a title and an icon. The icon is cleared before anything else, so a
 * recycled tile shows no stale picture even when no item is bound or the item has no image. The
 * icon is found by lower-casing the image name and reading the matching static field of
 * Resource.Drawable through reflection; a name with no such field is caught and only logged.
 */
#region

using System;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;
using Console = System.Console;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Category
{
    public class CategoryContentProductViewHolder : ItemViewModelViewHolderBase<CategoryContentProductItemViewModel>
    {
        #region Fields

        private CustomTextView _title;

        private ImageView _icon;

        #endregion

        #region Ctor

        /// <summary>
        /// Both constructors pass true to the base; this one supplies no click callback.
        /// </summary>
        public CategoryContentProductViewHolder(View itemView) : base(itemView, true)
        {
        }

        public CategoryContentProductViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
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

            if (ItemViewModel.Value.Image is null)
                return;

            // Only lower-casing is applied, with no dot replacement, so "Food" resolves to a field
            // named "food" but a dotted name matches no field.
            var imageResourceName = ItemViewModel.Value.Image.ToLower();
            SetImageFromResource(_icon, imageResourceName);
        }

        protected override void FindControls(View view)
        {
            _title = view.FindViewById<CustomTextView>(Resource.Id.category_title);
            _icon = view.FindViewById<ImageView>(Resource.Id.category_icon);
        }

        private void SetImageFromResource(ImageView imageView, string imageResource)
        {
            try
            {
                // GetField returns null for an unknown name, so GetValue throws a
                // NullReferenceException that lands in the catch; the int pattern skips a field
                // whose value is not an int.
                if (typeof(Resource.Drawable).GetField(imageResource).GetValue(null) is int resourceId)
                    imageView.SetImageResource(resourceId);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        #endregion
    }
}
