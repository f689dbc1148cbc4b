/*
 * Shows a paged list of partner outlets with an optional header row at position 0. UpdateHeader
 * decides whether the header exists; GetItemViewType and OnCreateViewHolder give position 0 the
 * header layout, and OnBindViewHolder shifts the remaining positions down by one so they index the
 * view model list.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.Framework.Core;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Views;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters
{
    public class PartnerAdapter : PaginatedAdapterBase<AroundMeItemViewModel, AroundMeVerticalViewHolderBase>
    {
        protected override int Layout => Resource.Layout.cell_outlet;

        protected Optional<int> HeaderLayout { get; private set; }

        /// <summary>
        /// The recycler view goes to the paginated base, and the context is stored on the Context
        /// property.
        /// </summary>
        public PartnerAdapter(RecyclerView recyclerView, Context context) : base(recyclerView)
        {
            Context = context;
        }

        public override int GetItemViewType(int position)
        {
            // With no view models the header type is never reported, so an empty list gets only
            // item-type cells even when a header is set.
            if (_viewModels.Any() && IsHeader(position))
            {
                return (int)CellType.Header;
            }
            return (int)CellType.Item;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == (int)CellType.Header)
            {
                // Inflated against parent without attaching, as RecyclerView requires, then
                // wrapped in a holder that has no click callback.
                var layoutView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_partner_details_header, parent, false);
                return InstantiateHeaderViewHolder(layoutView);
            }

            return base.OnCreateViewHolder(parent, viewType);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Header binding goes only through SupplementaryViewHolderBase.BindData; a holder of
            // another type at position 0 gets no binding.
            if (IsHeader(position))
            {
                if (holder is SupplementaryViewHolderBase supplementaryViewHolderBase)
                {
                    supplementaryViewHolderBase.BindData();
                }
            }
            else
            {
                if (HeaderLayout.HasValue)
                {
                    // Example: with a header, adapter position 3 binds view model index 2.
                    position--;
                }
                base.OnBindViewHolder(holder, position);
            }
        }

        public void UpdateHeader(string title)
        {
            // The title is used only for the blank test: a non-blank title selects the header
            // layout, anything else clears it, and HasHeader is recomputed from the result on each
            // call.
            HeaderLayout = !string.IsNullOrWhiteSpace(title) ? Optional.Of(Resource.Layout.cell_partner_details_header) : Optional.Empty;
            HasHeader = HeaderLayout != Optional.Empty;
        }

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new PartnerViewHolder(itemView, OnClick, false);
        }

        protected override void HandleItemOnClick(int position, AroundMeItemViewModel aroundMeItemViewModel)
        {
            aroundMeItemViewModel.ClickCommand.Execute();
        }

        private bool IsHeader(int position)
        {
            if (position == 0)
            {
                return HeaderLayout.HasValue;
            }
            return false;
        }

        private AroundMeViewHolder InstantiateHeaderViewHolder(global::Android.Views.View itemView)
        {
            return new AroundMeViewHolder(itemView, null);
        }
    }
}
