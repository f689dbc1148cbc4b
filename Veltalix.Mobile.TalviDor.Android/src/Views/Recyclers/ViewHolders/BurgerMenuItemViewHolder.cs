/*
 * Shows a burger menu entry with a title and an icon, where the icon is looked up by reflection
 * from the view model's IconName. The second constructor enables tap handling with a position
 * callback, and the first does not.
 */
using System.Reflection;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders
{
    public class BurgerMenuItemViewHolder : ItemViewModelViewHolderBase<BurgerMenuItemViewModel>
    {   
        private ImageView _image;
        private TextView _label;
        
        public BurgerMenuItemViewHolder(View itemView)
            : base(itemView, false)
        {
        }
        
        public BurgerMenuItemViewHolder(View itemView, System.Action<int> onClickAction)
            : base(itemView, true, onClickAction)
        {
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            // Without a bound view model the label and icon keep whatever they showed before.
            if (!ItemViewModel.HasValue)
            {
                return;
            }

            _label.Text = ItemViewModel.Value.Title;
            // IconName must exactly match a field of Resource.Drawable; otherwise GetField returns
            // null and the GetValue call throws.
            var resourceId = (int)typeof(Resource.Drawable).GetField(ItemViewModel.Value.IconName).GetValue(null);
            _image.SetImageResource(resourceId);
        }

        /// <summary>
        /// Fills the two fields that SetupControls writes to, so it must run before SetupControls
        /// does.
        /// </summary>
        protected override void FindControls(View view)
        {
            _label = view.FindViewById<TextView>(Resource.Id.burger_menu_list_item_title_view);
            _image = view.FindViewById<ImageView>(Resource.Id.burger_menu_list_item_image_view);
        }
    }
}
