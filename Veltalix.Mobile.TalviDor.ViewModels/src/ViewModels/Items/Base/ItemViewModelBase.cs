namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base
{
    using Veltalix.Mobile.Framework.Commands;

    /// <summary>
    /// Represents an item in a list or a grid view.
    /// </summary>
    public class ItemViewModelBase
    {
        #region Public properties

        /// <summary>
        /// Gets or sets Title, to display in application bar.
        /// </summary>
        public string Title { get; protected set; }

        /// <summary>
        /// Gets the command which performs item selection.
        /// </summary>
        public SyncCommand ClickCommand
        {
            get
            {
                return new SyncCommand(Click);
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Perform item selection.
        /// </summary>
        /// <remarks>The action we should do does not depends of the class, but it needs to override in our new Page.</remarks>
        protected virtual void Click()
        {
        }

        #endregion
    }
}
