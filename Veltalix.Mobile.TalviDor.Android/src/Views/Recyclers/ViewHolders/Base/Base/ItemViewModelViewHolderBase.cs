#region

using System;
using Android.Views;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Models.Enums;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base
{
    /// <summary>
    /// Holder of a row bound to one item view model. Controls are found once, when the row is
    /// created; each BindData then detaches the events, stores the item, fills the controls and
    /// attaches the events again, so a recycled row never keeps the handlers of its previous item.
    /// </summary>
    public abstract class ItemViewModelViewHolderBase<T> : ViewHolderBase
    {
        #region Fields

        private readonly Action<int> _onClickAction;

        #endregion

        #region Properties

        /// <summary>
        /// Empty until the first BindData; a null item binds as an empty value.
        /// </summary>
        public Optional<T> ItemViewModel { get; private set; } = Optional.Empty;

        /// <summary>
        /// The adapter's current filter, set before each BindData.
        /// </summary>
        public TypeEnum FilterType { get; set; }

        #endregion

        #region Ctor

        protected ItemViewModelViewHolderBase(View itemView, bool clickable) : this(itemView, clickable, null)
        {
        }

        /// <summary>
        /// A clickable row reports its adapter position to onClickAction when its item view is
        /// clicked; a null action makes the click do nothing.
        /// </summary>
        protected ItemViewModelViewHolderBase(View itemView, bool clickable, Action<int> onClickAction) : base(itemView)
        {
            _onClickAction = onClickAction;

            if (clickable)
            {
                ItemView.Click += ItemViewOnClick;
            }
        }

        #endregion

        #region Binding

        public void BindData(T itemViewModel)
        {
            UnsubscribeFromEvents();

            ItemViewModel = Optional.Of(itemViewModel);

            SetupControls();
            SubscribeToEvents();
        }

        #endregion

        #region Controls

        protected virtual void SetupControls()
        {
        }

        protected virtual void SubscribeToEvents()
        {
        }

        protected virtual void UnsubscribeFromEvents()
        {
        }

        #endregion

        #region Events

        private void ItemViewOnClick(object sender, EventArgs e)
        {
            _onClickAction?.Invoke(AdapterPosition);
        }

        #endregion
    }
}
