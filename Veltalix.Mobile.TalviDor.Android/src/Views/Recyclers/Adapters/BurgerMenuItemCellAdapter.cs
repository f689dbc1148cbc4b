/*
 * Binds burger menu item view models to rows inflated from the cell_burger_menu_item layout. The
 * base adapter handles creation and binding, and each holder receives the base OnClick callback as
 * its tap hook.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters
{
    public class BurgerMenuItemCellAdapter : AdapterBase<BurgerMenuItemViewModel, BurgerMenuItemViewHolder>
    {
        protected override int Layout => Resource.Layout.cell_burger_menu_item;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new BurgerMenuItemViewHolder(itemView, OnClick);
        }
    }
}
