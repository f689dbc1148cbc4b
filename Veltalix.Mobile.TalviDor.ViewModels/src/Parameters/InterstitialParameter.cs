namespace Veltalix.Mobile.TalviDor.ViewModels.Parameters
{
    using Veltalix.Mobile.TalviDor.Models.Enums;

    /// <summary>
    /// Represents the parameters required for navigating to specialized view models inheriting from InterstitialViewModelBase.
    /// </summary>
    public class InterstitialParameter
    {
        /// <summary>
        /// The value of <see cref="ScreenName"/> is used to differentiate the view model by switch case.
        /// </summary>
        public ScreenName ScreenName { get; set; }

        /// <summary>
        /// Gets or sets a flag which indicates whether the close button is to be displayed in the top right corner of the screen.
        /// </summary>
        public bool ShowXCloseButton { get; set; }

        /// <summary>
        /// Gets or sets a flag which indicates whether navigation should go back to previous screen.
        /// </summary>
        public bool DoNotGoBackAfterClickingCloseButton { get; set; }

        /// <summary>
        /// Gets or sets the target of the <see cref="CloseCommand" /> command if not null.
        /// </summary>
        public object TargetedObjectModel { get; set; }
    }
}
