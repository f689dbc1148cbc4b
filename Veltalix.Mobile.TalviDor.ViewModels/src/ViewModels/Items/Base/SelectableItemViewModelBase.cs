/*
 * Holds a selection flag and an optional callback that the setter invokes with the new value on
 * every assignment, including assignments of the same value.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base
{
    using System;

    public abstract class SelectableItemViewModelBase
    {
        private readonly Action<bool> _onSelection;

        protected SelectableItemViewModelBase(bool isSelected, Action<bool> onSelection = null)
        {
            // The callback is stored before IsSelected is set, so the initial value already
            // reaches it once.
            _onSelection = onSelection;
            IsSelected = isSelected;
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // There is no change check, so setting true twice calls the callback twice.
                _onSelection?.Invoke(value);
            }
        }
    }
}
