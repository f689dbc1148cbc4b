/*
 * Serves as the base for selectable filter items that show a code, a name and an optional logo,
 * colored from the current universe. It extends SelectableItemViewModelBase without a selection
 * callback, so selecting an item only flips IsSelected. Both colors are read from the universe
 * manager's current assets on every property read, so they follow a universe switch without the
 * item being rebuilt. SelectCommand builds a new command on each read, and each execution toggles
 * the selection.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base
{
    using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
    using System;
    using System.Drawing;
    using Framework.Commands;

    public abstract class FilterItemViewModelBase : SelectableItemViewModelBase
    {
        protected readonly IUniverseManager _universeManager;

        protected FilterItemViewModelBase(IUniverseManager universeManager, bool isSelected)
            : base(isSelected)
        {
            // A null manager is rejected here because the color properties dereference it on every
            // read.
            _universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
        }

        public virtual string Code { get; protected set; }

        #region Display of label
        /// <summary>
        /// This defines the label. 
        /// We chose to define "Name" instead of "Label" in order to reflect the substance of the model.
        /// </summary>
        public virtual string Name { get; protected set; }
        #endregion
        #region Display of logo

        /// <summary>
        /// Display the logo.
        /// </summary>
        public string Logo { get; protected set; }

        /// <summary>
        /// False for a null, empty or whitespace-only logo value.
        /// </summary>
        public bool HasLogo => !string.IsNullOrWhiteSpace(Logo);
        #endregion

        public virtual Color BorderColor => _universeManager.GetCurrentAssets().GetColor(Models.Enums.ColorTint.Full);
        public Color LightBackgroundColor => _universeManager.GetCurrentAssets().GetColor(Models.Enums.ColorTint.UltraLight);

        /// <summary>
        /// Select command.
        /// </summary>
        public SyncCommand SelectCommand
        {
            get
            {
                return new SyncCommand(Select);
            }
        }

        private void Select()
        {
            // Toggles rather than sets the selection, so running the command twice returns the
            // item to its first state.
            IsSelected = !IsSelected;
        }
    }
}
