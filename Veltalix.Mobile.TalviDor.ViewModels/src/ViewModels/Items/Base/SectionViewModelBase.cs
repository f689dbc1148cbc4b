namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base
{
    using Veltalix.Mobile.Framework.Commands;

    /// <summary>
    /// Section view model to be displayed in items selector screens (<see cref="DisplayView"/> and <see cref="PartnerView"/>).
    /// </summary>
    public abstract class SectionViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Sets the initial collapse state. SelectCommand toggles it afterwards.
        /// </summary>
        protected SectionViewModelBase(bool isCollapsed)
        {
            IsCollapsed = isCollapsed;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Indicate if the group is collapsed.
        /// </summary>
        public bool IsCollapsed { get; set; }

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

        #endregion

        #region Private methods

        /// <summary>
        /// The new value is not announced with any change notification in this class.
        /// </summary>
        private void Select()
        {
            IsCollapsed = !IsCollapsed;
        }

        #endregion
    }
}
