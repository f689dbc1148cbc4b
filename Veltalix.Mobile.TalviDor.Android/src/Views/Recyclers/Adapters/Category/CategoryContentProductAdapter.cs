/*
 * Shows category content product cells using the base adapter's list, binding and no-results
 * handling. Each view holder gets this class's own OnClick, which raises this class's ItemClick
 * with the raw adapter position, not the base event with a typed view model. The second
 * constructor stores the context and the padding and ratio settings.
 */
using System;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Category;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Category
{
    public class CategoryContentProductAdapter : AdapterBase<CategoryContentProductItemViewModel, CategoryContentProductViewHolder>
    {
        private string _title;

        private const int MARGIN_CELL = 20;
        private const float RATIO_CELL = 0.46031746f;
        private const float RATIO_IAB = 0.53968257f;
        private const int CELL_TYPE_IAB = 10;

        private readonly bool _useCompatPadding;
        private readonly float _cellRatio;

        public event EventHandler<int> ItemClick;

        /// <summary>
        /// Shadows the base OnClick, so taps here skip the header shift and the base ItemClick
        /// event.
        /// </summary>
        private void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }

        public CategoryContentProductAdapter()
        {
            
        }
        
        public CategoryContentProductAdapter(RecyclerView recyclerView, Context context, bool useCompatPadding = false, float cellRatio = RATIO_CELL)
        {
            // Set here so Context is available before any view holder is created.
            Context = context;
            _useCompatPadding = useCompatPadding;
            _cellRatio = cellRatio;
        }

        protected override int Layout => Resource.Layout.div_category_content_cell;

        protected override RecyclerView.ViewHolder InstantiateViewHolder(View itemView, bool isNoResultView)
            => new CategoryContentProductViewHolder(itemView, OnClick);
    }
}
