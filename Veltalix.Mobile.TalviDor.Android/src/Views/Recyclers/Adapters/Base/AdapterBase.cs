/*
 * Shows a flat list of item view models in a RecyclerView and lets subclasses choose the cell
 * layout and view holder. Data goes in through UpdateItems into the shared _viewModels list, which
 * mixes item view models, a no-results placeholder and, in the sectioned variant, section entries.
 * After NotifyDataSetChanged, the RecyclerView drives GetItemViewType, OnCreateViewHolder and
 * OnBindViewHolder, and each entry's runtime type picks its view type. View holders report taps by
 * adapter position to OnClick, which turns that position into a list index and raises ItemClick.
 * The sectioned variant puts each section entry before its items, and the paginated variant adds a
 * trailing loader row while more pages may follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Listeners;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Object = System.Object;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base
{
    public abstract class
        AdapterBase<TItemViewModel, TViewHolder> : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
        where TItemViewModel : class
        where TViewHolder : ViewHolders.Base.Base.ItemViewModelViewHolderBase<TItemViewModel>
    {
        /// <summary>
        /// Copied onto every typed view holder as FilterType just before it is bound.
        /// </summary>
        private TypeEnum _filter = TypeEnum.All;
        
        /// <summary>
        /// Layout inflated for the no-results row, used in place of the subclass Layout.
        /// </summary>
        private const int EmtyResultLayout = Resource.Layout.div_no_results_cell;
       
        /// <summary>
        /// Set from the parent view when an item view holder is created, so it stays null until
        /// then unless a subclass constructor sets it.
        /// </summary>
        protected Context Context;
        
        protected abstract int Layout { get; }

        /// <summary>
        /// isNoResultView is true only when itemView was inflated from the no-results layout.
        /// </summary>
        protected abstract RecyclerView.ViewHolder InstantiateViewHolder(View itemView, bool isNoResultView);
        
        /// <summary>
        /// Typed as object because it holds TItemViewModel entries, the NoResultsItemViewModelBase
        /// placeholder and, in AdapterSectionBase, section view models.
        /// </summary>
        protected readonly List<object> _viewModels = new List<object>();
        
        /// <summary>
        /// UpdateItems adds the no-results placeholder only while this is true and IsLoading is
        /// false.
        /// </summary>
        protected virtual bool IsLoaderActive { get; set; }
        
        /// <summary>
        /// Only stores the value; rows already on screen show it only once they are bound again.
        /// </summary>
        public virtual void UpdateFilter(TypeEnum filter)
        {
            _filter = filter;
        }

        public bool IsLoading { get; set; }
        
        public bool HasHeader { get; set; }
        
        /// <summary>
        /// Subclasses override this to supply the placeholder shown when the list is empty.
        /// </summary>
        protected virtual Optional<NoResultsItemViewModelBase> NoResultViewModel { get; }

        /// <summary>
        /// Counts list entries plus one header row, so 5 entries with HasHeader gives 6; a null
        /// list gives 0.
        /// </summary>
        public override int ItemCount => _viewModels?.Count + (HasHeader ? 1 : 0) ?? 0;
        
        /// <summary>
        /// Also true when the list holds only the no-results placeholder.
        /// </summary>
        public bool HasItems => _viewModels?.Count > 0;

        /// <summary>
        /// Positions past the end of the list, such as an extra header row, report Item because
        /// IsNoResult is false for them.
        /// </summary>
        public override int GetItemViewType(int position)
            => position.Match()
                   .With(IsNoResult, p => (int)CellType.NoResult)
                   .Else(p => (int)CellType.Item)
                   .Do();

        /// <summary>
        /// The bounds check makes this false for any position outside the list, not an exception.
        /// </summary>
        public bool IsNoResult(int position)
            => position >= 0
               && position < _viewModels.Count
               && _viewModels[position] is NoResultsItemViewModelBase;

        protected AdapterBase()
        {
            _viewModels = new List<Object>();
        }
        
        /// <summary>
        /// With clear set to false the new items are appended after the current entries; a null
        /// sequence adds nothing. The placeholder is checked only after the add, so it appears just
        /// when the list is still empty.
        /// </summary>
        public virtual void UpdateItems(IEnumerable<TItemViewModel> items, bool clear = true)
        {
            if (clear)
            {
                _viewModels.Clear();
            }

            _viewModels.AddRange(items?.ToList() ?? new List<TItemViewModel>());

            if (_viewModels.Count == 0)
            {
                if (NoResultViewModel.HasValue && IsLoaderActive && !IsLoading)
                {
                    _viewModels.Add(NoResultViewModel.Value);    
                }
            }

            NotifyDataSetChanged();
        }

        public int ItemsCount() => _viewModels.Count;

        /// <summary>
        /// Uses position directly as the list index, with no header shift; positions outside the
        /// list are left unbound.
        /// </summary>
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position)
        {
            if (viewHolder == null)
            {
                throw new ArgumentNullException(nameof(viewHolder));
            }
            
            if (position < 0 || position >= _viewModels.Count)
            {
                return;
            }

            var viewModel = _viewModels[position];

            // The placeholder is bound only when the holder really is a NoResultsViewHolder;
            // either way, item binding is skipped.
            if (viewModel is NoResultsItemViewModelBase noResultsVm)
            {
                (viewHolder as NoResultsViewHolder)?.BindData(noResultsVm);
                return;
            }
            
            if (viewHolder is TViewHolder typedViewHolder
                && viewModel is TItemViewModel vm)
            {
                // Set before BindData so the holder can use the filter while it binds.
                typedViewHolder.FilterType = _filter;
                typedViewHolder.BindData(vm);
            }
        }
        
        /// <summary>
        /// The no-results view type gets its own layout; every other type, including any subclass
        /// type that reaches here, gets the subclass Layout.
        /// </summary>
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            => viewType.Match()
                       .With(x => x == (int) CellType.NoResult, x => CreateNoResultViewHolder(parent))
                       .Else(x => CreateViewHolder(parent))
                       .Do();

        protected virtual void OnClick(int position)
        {
            // With a header, adapter position 3 maps to list index 2; rows outside the list, such
            // as a header or footer row, are ignored.
            int positionChanged = HasHeader ? position - 1 : position;
            if (positionChanged < 0 || positionChanged >= _viewModels.Count) 
            {
                return;
            }

            var viewModel = _viewModels[positionChanged];

            if (viewModel is TItemViewModel typedViewModel)
            {
                HandleItemOnClick(positionChanged, typedViewModel);
                // The handler receives the list index, but NotifyItemChanged takes the adapter
                // position so the clicked row itself is redrawn.
                NotifyItemChanged(position);
            }
        }

        /// <summary>
        /// Subclasses override this to change what a tap does; the typed check in OnClick means the
        /// view model passed here is never null.
        /// </summary>
        protected virtual void HandleItemOnClick(int position, TItemViewModel itemViewModel)
        {
            ItemClick?.Invoke(this, new AdapterPositionEventArgsBase<TItemViewModel>(position, itemViewModel));
        }

        public event EventHandler<AdapterPositionEventArgsBase<TItemViewModel>> ItemClick;

        /// <summary>
        /// Records the parent's Context as a side effect, which is what fills the Context field.
        /// </summary>
        private AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder CreateViewHolder(ViewGroup parent)
        {
            Context = parent.Context;
            var itemView = LayoutInflater.From(parent.Context).Inflate(Layout, parent, false);
            return InstantiateViewHolder(itemView, false);
        }
        
        private AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder CreateNoResultViewHolder(ViewGroup parent)
        {
            var customView = LayoutInflater.From(parent.Context).Inflate(EmtyResultLayout, parent, false);
            return InstantiateViewHolder(customView, true);
        }
    }
    
    /// <summary>
    /// Carries the list index and view model of a tapped entry; a null view model is rejected at
    /// construction.
    /// </summary>
    public class AdapterPositionEventArgsBase<T> : EventArgs
        where T : class
    {
        public T ItemViewModel { get; }
        
        public int Position { get; }

        public AdapterPositionEventArgsBase(int position, T viewModel)
        {
            Position = position;
            ItemViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }
    }    
    
    /// <summary>
    /// Adds section entries to the flat list, each followed by its items, and gives them their own
    /// view type and layout.
    /// </summary>
    public abstract class AdapterSectionBase<TViewModel, TSectionViewModel, TItemViewHolder, TSectionViewHolder>
        : AdapterBase<TViewModel, TItemViewHolder>
        where TViewModel : class
        where TSectionViewModel : SectionViewModelBase
        where TItemViewHolder : ViewHolders.Base.Base.ItemViewModelViewHolderBase<TViewModel>
        where TSectionViewHolder : SectionViewHolderBase<TSectionViewModel>
    {
        protected abstract int SectionLayout { get; }

        protected abstract TSectionViewHolder InstantiateSectionViewHolder(View itemView);
        
        public event EventHandler<AdapterPositionEventArgsBase<TSectionViewModel>> SectionItemClick;
        
        /// <summary>
        /// Section entries are checked first; every other position falls back to the no-results or
        /// item type.
        /// </summary>
        public override int GetItemViewType(int position)
            => position.Match()
                       .With(IsSection, p => (int) CellType.Section)
                       .Else(p => base.GetItemViewType(position))
                       .Do();

        /// <summary>
        /// Unlike IsNoResult, this indexes the list directly, so position must lie within it.
        /// </summary>
        public bool IsSection(int position) => _viewModels[position] is TSectionViewModel;
        
        /// <summary>
        /// A tuple with a null section is dropped with all of its items, and a null item list adds
        /// only the section. For example, [(A,[a1,a2]), (null,[x]), (B,null)] becomes A, a1, a2, B.
        /// The placeholder here depends only on NoResultViewModel having a value, not on the loader
        /// flags.
        /// </summary>
        public void UpdateItems(List<(TSectionViewModel section, List<TViewModel> items)> items, bool clear = true)
        {
            if (clear)
            {
                _viewModels.Clear();
            }

            foreach (var (section, list) in items.Where(x => x.section != null))
            {
                _viewModels.Add(section);
                _viewModels.AddRange(list ?? new List<TViewModel>());
            }

            if (_viewModels.Count == 0)
            {
                if (NoResultViewModel.HasValue)
                {
                    _viewModels.Add(NoResultViewModel.Value);    
                }
            }

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Blocked so callers must pass section and item pairs through the other overload.
        /// </summary>
        public override void UpdateItems(IEnumerable<TViewModel> items, bool clear = true)
        {
            throw new NotSupportedException("This operation is not supported in AdapterSectionBase.");
        }
        
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) 
            => viewType.Match()
                       .With(x => x == (int) CellType.Section, x => CreateSectionViewHolder(parent))
                       .Else(x => base.OnCreateViewHolder(parent, viewType))
                       .Do();

        private AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder CreateSectionViewHolder(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(SectionLayout, parent, false);
            return InstantiateSectionViewHolder(itemView);
        }
        
        /// <summary>
        /// Uses position as the list index with no header shift; section entries do not raise
        /// ItemClick here and are reported through InvokeSectionItemClick instead.
        /// </summary>
        protected override void OnClick(int position)
        {
            if (position < 0 || position > _viewModels.Count) 
            {
                return;
            }

            var viewModel = _viewModels[position];

            if (viewModel is TViewModel typedViewModel)
            {
                HandleItemOnClick(position, typedViewModel);
                NotifyItemChanged(position);
            }
        }

        protected virtual void InvokeSectionItemClick(int position, TSectionViewModel viewModel)
        {
            SectionItemClick?.Invoke(this, new AdapterPositionEventArgsBase<TSectionViewModel>(position, viewModel));
        }
    }

    /// <summary>
    /// Registers a scroll listener on the given RecyclerView for its lifetime and adds a loader row
    /// after the list while _canLoadMore is true.
    /// </summary>
    public abstract class PaginatedAdapterBase<TItemViewModel, TViewHolder> :
        AdapterBase<TItemViewModel, TViewHolder>
        where TItemViewModel : class
        where TViewHolder : ViewHolders.Base.Base.ItemViewModelViewHolderBase<TItemViewModel>
    {
        /// <summary>
        /// Must stay distinct from every other view type this adapter returns, since
        /// OnCreateViewHolder picks the loader layout by this value alone.
        /// </summary>
        protected const int LOADER_VIEW = 99;
        
        private readonly RecyclerView _recyclerView;

        private bool _canLoadMore = true;

        public PaginatedScrollListener ScrollListener { get; } = new PaginatedScrollListener();

        public bool Loading { get; private set; }

        protected PaginatedAdapterBase(RecyclerView recyclerView)
        {
            _recyclerView = recyclerView ?? throw new ArgumentNullException(nameof(recyclerView));
            _recyclerView.AddOnScrollListener(ScrollListener);
        }

        /// <summary>
        /// Removes the listener the constructor added, so the RecyclerView drops its reference to
        /// it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing
                && _recyclerView != null)
            {
                _recyclerView.RemoveOnScrollListener(ScrollListener);
            }
            
            base.Dispose(disposing);
        }
        
        public override int GetItemViewType(int position)
        {
            // Any position past the last list entry, header included, is treated as the loader
            // row; list entries report their item or no-result type.
            if (position <= _viewModels.Count - 1)
            {
                return base.GetItemViewType(position);
            }
            
            return LOADER_VIEW;
        }
        
        /// <summary>
        /// For example, 10 entries with no header while more can load gives 11, and position 10
        /// maps to LOADER_VIEW.
        /// </summary>
        public override int ItemCount => base.ItemCount + (_canLoadMore ? 1 : 0);
        
        /// <summary>
        /// The loader row has no view model, so only other holders go to the base bind.
        /// </summary>
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is LoadMoreViewHolder))
                base.OnBindViewHolder(holder, position);
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == LOADER_VIEW)
            {
                var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.div_category_page_loader, parent, false);
                return new LoadMoreViewHolder(v);
            }

            return base.OnCreateViewHolder(parent, viewType);
        }

        /// <summary>
        /// No change notification is sent here, so the loader row appears or disappears only when
        /// the adapter is next refreshed.
        /// </summary>
        public void SetLoaded(bool canLoadMore)
        {
            _canLoadMore = canLoadMore;
        }
    }
}
