/*
 * Shows category filter cells using the base adapter, and forwards taps as the raw adapter
 * position through its own ItemClick event instead of the base one.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Category;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Category
{
    public class CategoryFilterAdapter : AdapterBase<CategoriesFilterItemViewModel, CategoryFilterItemViewHolder>
    {
        public event EventHandler<int> ItemClick;
        private void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
        
        protected override int Layout => Resource.Layout.div_category_filter_cell;

        /// <summary>
        /// OnClick here binds to this class's private method, not the base one.
        /// </summary>
        protected override RecyclerView.ViewHolder InstantiateViewHolder(View itemView, bool isNoResultView)
            => new CategoryFilterItemViewHolder(itemView, OnClick);
    }  
}
