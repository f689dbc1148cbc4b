/*
 * Lists selectable sub-category filters in cell_filter_image cells and applies tap selection to
 * them. Without multiselection a tap deselects every other sub-category first, then runs the
 * tapped item's SelectCommand; taps are ignored while ClickAllowed is false.
 */
using System.Linq;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Outlet
{
    public class OutletSubCategoryAdapter : AdapterBase<SelectableSubCategoryFilterItemViewModel, SubFilterWithImageViewHolder>
    {
        private readonly bool _multiselectionAllowed;
        public bool ClickAllowed { get; set; }

        protected override int Layout => Resource.Layout.cell_filter_image;

        public OutletSubCategoryAdapter(bool multiselectionAllowed = false, bool clickAllowed = true) : base()
        {
            _multiselectionAllowed = multiselectionAllowed;
            ClickAllowed = clickAllowed;
        }

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(View itemView, bool isNoResultView = false)
        {
            return new SubFilterWithImageViewHolder(itemView, OnClick);
        }

        protected override void HandleItemOnClick(int position, SelectableSubCategoryFilterItemViewModel viewModel)
        {
            if (!ClickAllowed) return;

            if (!_multiselectionAllowed)
            {
                // Only entries of the sub-category type are visited, and the tapped one is
                // recognised through Equals, so its own IsSelected is left for SelectCommand to
                // change.
                foreach (var item in _viewModels.OfType<SelectableSubCategoryFilterItemViewModel>())
                {
                    if (!item.Equals(viewModel))
                    {
                        item.IsSelected = false;
                    }
                }
            }

            viewModel.SelectCommand.Execute();

            // A full refresh redraws any rows deselected above as well as the tapped row, before
            // the base click handling runs.
            NotifyDataSetChanged();
            base.HandleItemOnClick(position, viewModel);
        }
    }
}
